// Stand-in for Unity's UI ScrollRect: dragging moves its content with the pointer and measures
// the drag velocity (no inertia, elasticity or clamping).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStartPosition;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public Vector2 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null)
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        /// <summary>Content follows the pointer along the enabled axes; velocity eases toward the movement per second.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null)
            {
                return;
            }
            Vector2 offset = eventData.position - m_PointerStart;
            Vector2 previous = content.anchoredPosition;
            Vector2 position = m_ContentStartPosition + offset;
            if (!m_Horizontal)
            {
                position.x = previous.x;
            }
            if (!m_Vertical)
            {
                position.y = previous.y;
            }
            content.anchoredPosition = position;
            if (Time.deltaTime > 0f)
            {
                Vector2 newVelocity = (position - previous) / Time.deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, Time.deltaTime * 10f);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
