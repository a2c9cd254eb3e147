using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// Settles the slot list on the slot nearest the middle of its view once a drag ends. Drag is true
    /// while the list is dragged; Snap is true while it still has to settle.
    /// </summary>
    public class Snapping : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Public Fields

        public ScrollRect ScrollRect;
        public float Speed = 10f;
        public bool Drag;
        public bool Snap;

        #endregion Public Fields

        #region Private Methods

        private void LateUpdate()
        {
            if (!Snap || Drag) return;

            RectTransform content = ScrollRect.content;
            RectTransform view = ScrollRect.viewport != null ? ScrollRect.viewport : (RectTransform)ScrollRect.transform;
            Rect viewRect = view.rect;
            Vector3 middle = view.TransformPoint(new Vector3(viewRect.x + viewRect.width / 2, viewRect.y + viewRect.height / 2, 0));

            Transform nearest = null;
            foreach (Transform slot in content)
            {
                if (slot.gameObject.activeSelf && (nearest == null || (slot.position - middle).sqrMagnitude < (nearest.position - middle).sqrMagnitude))
                {
                    nearest = slot;
                }
            }
            if (nearest == null)
            {
                Snap = false;
                return;
            }

            // The way from the slot to the middle, in the units of the content's anchored position.
            Vector3 offset = content.parent.InverseTransformVector(middle - nearest.position);
            Vector2 target = content.anchoredPosition + new Vector2(ScrollRect.horizontal ? offset.x : 0, ScrollRect.vertical ? offset.y : 0);
            Vector2 position = Vector3.Lerp(content.anchoredPosition, target, Time.unscaledDeltaTime * Speed);

            if ((target - position).magnitude < 0.5f)
            {
                position = target;
                Snap = false;
            }
            content.anchoredPosition = position;
        }

        #endregion Private Methods

        #region Public Methods

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // A touch on the list stops it settling.
            Snap = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Drag = true;
            Snap = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Drag = false;
            Snap = true;
        }

        #endregion Public Methods
    }
}
