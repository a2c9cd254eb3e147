/*
 * A clickable slot that forwards clicks to the TrygrammPuzzleSolver singleton and records which
 * plate occupies it. The solver sets Plate and toggles Collider as plates are placed or removed,
 * and reads Transform for the slot's pose.
 */
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class TrygrammSlot : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
    {
        private Transform m_transform;
        public Transform Transform
        {
            get
            {
                // The transform is fetched lazily, so the solver's Awake can read it even if this
                // component has not initialised yet.
                if (m_transform == null)
                {
                    m_transform = GetComponent<Transform>();
                }
                return m_transform;
            }
        }

        public TrygrammPlate Plate;

        public Collider Collider;

        #region Input

        public void OnPointerClick(PointerEventData eventData)
        {
            Singleton<TrygrammPuzzleSolver>.Instance.OnSlotClick(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
        #endregion

    }
}
