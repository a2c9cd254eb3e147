// Stand-in for Unity's RectTransform and RectTransformUtility: layout fields over the Transform (anchors, pivot, size, anchored position) and screen-to-rectangle conversion.
namespace UnityEngine
{
    /// <summary>
    /// The pivot sits at the anchor reference point plus anchoredPosition; the reference point is taken
    /// inside the parent's rect (a parent that is no RectTransform counts as a zero-size rect at its origin).
    /// Changing anchors or pivot keeps anchoredPosition, so the rect moves. Layout is not rebuilt when a
    /// parent's size changes.
    /// </summary>
    public partial class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_anchorMin; } set { Keep(() => m_anchorMin = value); } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { Keep(() => m_anchorMax = value); } }
        public Vector2 pivot { get { return m_pivot; } set { Keep(() => m_pivot = value); } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { bool changed = m_sizeDelta != value; m_sizeDelta = value; if (changed) DimensionsChanged(); } }

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        /// <summary>The rectangle in this transform's own space: its lower-left corner lies at -pivot * size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentRect().size;
                var size = new Vector2((m_anchorMax.x - m_anchorMin.x) * parentSize.x + m_sizeDelta.x,
                                       (m_anchorMax.y - m_anchorMin.y) * parentSize.y + m_sizeDelta.y);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        (Vector2 min, Vector2 size) ParentRect()
        {
            if (!(parent is RectTransform p)) return (Vector2.zero, Vector2.zero);
            Rect r = p.rect;
            return (new Vector2(r.x, r.y), new Vector2(r.width, r.height));
        }

        Vector2 AnchorReference()
        {
            var (min, size) = ParentRect();
            float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
            float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
            return new Vector2(min.x + ax * size.x, min.y + ay * size.y);
        }

        void Keep(System.Action change)
        {
            Vector2 anchored = anchoredPosition;
            change();
            anchoredPosition = anchored;
        }

        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            if (other is RectTransform r)
            {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point seen through cam (null: a screen-space overlay, where world units are pixels)
        /// meets the rectangle's plane; false when the line of sight runs along the plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, 0f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.forward;
            float facing = Vector3.Dot(ray.direction, normal);
            if (System.Math.Abs(facing) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
            return true;
        }
    }
}
