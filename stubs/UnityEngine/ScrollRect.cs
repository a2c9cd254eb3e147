// Stand-in for Unity's UI ScrollRect: a drag moves its content with the pointer (no inertia or elasticity), and a moved content fires onValueChanged in LateUpdate.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        Vector2 m_pointerStart;
        Vector2 m_contentStart;
        bool m_dragging;
        Vector2? m_previous;

        RectTransform ViewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        /// <summary>Where the content stands in its scroll range, 0 to 1 on each axis (0 = left and bottom edges aligned).</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                RectTransform view = ViewRect;
                Rect v = view.rect, c = content.rect;
                Vector3 cMin = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x, c.y, 0f)));
                Vector3 cMax = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x + c.width, c.y + c.height, 0f)));
                return new Vector2(Normalized(v.x, v.width, cMin.x, cMax.x - cMin.x), Normalized(v.y, v.height, cMin.y, cMax.y - cMin.y));
            }
        }

        /// <summary>
        /// When the content is smaller than the view, hidden is negative, so the ratio can fall
        /// outside 0 to 1; Unity returns 0 or 1 whenever the content is no larger than the view.
        /// </summary>
        static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            float hidden = contentSize - viewSize;
            if (Math.Abs(hidden) < 1e-6f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        /// <summary>
        /// The body is empty here; Unity clears the scroll velocity at this point, and this stub
        /// keeps no velocity.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || content == null) return;
            m_dragging = RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, eventData.eventCamera, out m_pointerStart);
            m_contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_dragging || eventData.button != PointerEventData.InputButton.Left) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, eventData.eventCamera, out Vector2 cursor)) return;
            Vector3 move = content.parent.InverseTransformVector(ViewRect.TransformVector(cursor - m_pointerStart));
            content.anchoredPosition = new Vector2(m_contentStart.x + (horizontal ? move.x : 0f), m_contentStart.y + (vertical ? move.y : 0f));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            Vector2 position = content.anchoredPosition;
            if (m_previous.HasValue && m_previous.Value != position) onValueChanged.Invoke(normalizedPosition);
            m_previous = position;
        }
    }
}
