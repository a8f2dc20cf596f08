// Stand-in for Unity's UI Graphic: a coloured screen rectangle that may be a raycast target.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// True if this graphic takes a UI raycast at the screen point: active and enabled, a raycast
        /// target, the point inside its screen rect (its world corners: UI positions are screen
        /// pixels), no enabled CanvasGroup above it with blocksRaycasts off, no disabled Canvas above it.
        /// </summary>
        public virtual bool Raycast(Vector2 screenPoint)
        {
            if (!isActiveAndEnabled || !raycastTarget || rectTransform == null)
            {
                return false;
            }
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            float xMin = corners[0].x, xMax = corners[0].x, yMin = corners[0].y, yMax = corners[0].y;
            foreach (Vector3 c in corners)
            {
                xMin = System.Math.Min(xMin, c.x);
                xMax = System.Math.Max(xMax, c.x);
                yMin = System.Math.Min(yMin, c.y);
                yMax = System.Math.Max(yMax, c.y);
            }
            if (screenPoint.x < xMin || screenPoint.x > xMax || screenPoint.y < yMin || screenPoint.y > yMax)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
