// Stand-in for Unity's UI LayoutGroup / VerticalLayoutGroup: stacks the active children from the
// top edge down, padding.top first and spacing between them (upper alignment; x is left as it is,
// child sizes are not driven).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get => m_Padding ??= new RectOffset();
            set => m_Padding = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The active RectTransform children, in sibling order: the ones a layout places.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var children = new List<RectTransform>();
                for (int i = 0; rectTransform != null && i < rectTransform.childCount; i++)
                {
                    if (rectTransform.GetChild(i) is RectTransform child && child.gameObject.activeSelf)
                    {
                        children.Add(child);
                    }
                }
                return children;
            }
        }

        public abstract void SetLayoutVertical();

        // Unity lays out before the canvas draws; here after each frame's LateUpdate messages.
        private void LateUpdate()
        {
            SetLayoutVertical();
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        /// <summary>Each active child's top edge goes padding.top + (heights and spacing of those above) below this rect's top edge.</summary>
        public override void SetLayoutVertical()
        {
            RectTransform self = rectTransform;
            if (self == null)
            {
                return;
            }
            float top = self.rect.yMax;
            float offset = padding.top;
            foreach (RectTransform child in rectChildren)
            {
                Rect r = child.rect;
                child.anchoredPosition = new Vector2(child.anchoredPosition.x, top - offset - r.yMax);
                offset += r.height + spacing;
            }
        }
    }
}
