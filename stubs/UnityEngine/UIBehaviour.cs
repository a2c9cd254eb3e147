// Stand-in for the messages of Unity's UIBehaviour: Start overridable, and OnRectTransformDimensionsChange sent when a RectTransform's size changes.
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour
    {
        protected virtual void Start() { }

        protected virtual void OnRectTransformDimensionsChange() { }
    }
}

namespace UnityEngine
{
    public partial class RectTransform
    {
        /// <summary>
        /// The rect's size changed: the active behaviours on this object get OnRectTransformDimensionsChange, and so
        /// do those of children stretched over it (anchors apart on an axis), whose size follows.
        /// </summary>
        void DimensionsChanged()
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (Component c in gameObject.m_components.ToArray())
                if (c is Behaviour b && b.m_awoken && b.isActiveAndEnabled) Lifecycle.Send(b, "OnRectTransformDimensionsChange");
            foreach (Transform child in m_children.ToArray())
                if (child is RectTransform r && (r.anchorMin.x != r.anchorMax.x || r.anchorMin.y != r.anchorMax.y)) r.DimensionsChanged();
        }
    }
}
