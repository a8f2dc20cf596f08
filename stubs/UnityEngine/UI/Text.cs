// Stand-in for Unity's UI Text component: holds its text (never null) and colour.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get => m_Text ?? "";
            set => m_Text = value ?? "";
        }
    }
}
