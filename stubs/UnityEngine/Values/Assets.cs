// Stand-in for Unity's UnityEngine.Sprite, AudioClip and Material assets: named placeholders (a
// Material keeps its colour).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }
}
