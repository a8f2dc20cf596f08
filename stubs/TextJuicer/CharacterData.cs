// Stand-in for the TextJuicer library's CharacterData: what an effect knows about one character
// (its index in the text and the animation's progress).
namespace BrunoMikoski.TextJuicer
{
    public struct CharacterData
    {
        public int Order { get; private set; }
        public float Progress { get; private set; }

        public CharacterData(int order, float progress)
        {
            Order = order;
            Progress = progress;
        }
    }
}
