/*
 * Represents a clickable plate that flies between poses and grows while selected. Clicks are
 * forwarded to the TrygrammPuzzleSolver singleton, which decides whether to select the plate or
 * pull it out of its slot. The solver then drives it through SetPosition, Selected and
 * ReparentToSlot. SetPosition and the Selected setter each keep one coroutine, stopping the
 * earlier one before starting a new one. IsInTransition stays true while a move animates, and the
 * solver waits on it before checking the solution.
 */
using Quadanor.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class TrygrammPlate : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Transform Transform;
        public PerlinNoisePosition PerlinNoisePosition;

        public bool PlacedInSlot;
        public bool IsInTransition;

        [SerializeField] private bool m_selected;
        public bool Selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                // Setting the current value again does nothing, so a repeated deselection does not
                // restart the scale animation.
                if (m_selected != value)
                {
                    m_selected = value;
                    if (m_selectionCoroutineInstance is not null)
                    {
                        StopCoroutine(m_selectionCoroutineInstance);
                    }
                    m_selectionCoroutineInstance = StartCoroutine(SelectionCoroutine(value));
                }
            }
        }
        private Coroutine m_selectionCoroutineInstance;

        public int StartIndex;
        public int FloatingIndex;
        public int TargetIndex;

        public TrygrammSlot CurrentSlot;
        public TrygrammSlot CorrectSlot;

        public UnityEvent PlayFlySound;
        public UnityEvent StopFlySound;

        private Coroutine m_setPositionCoroutineInstance;
        private Vector3 m_defaultScale;

        private void Start()
        {
            // The scale is captured once here, and every selection animation targets either this
            // value or 1.5 times it.
            m_defaultScale = Transform.localScale;
        }

        public void SetPosition(Vector3 position, Quaternion rotation)
        {
            // An interrupted move never reaches StopFlySound. The new coroutine invokes
            // PlayFlySound again and keeps IsInTransition true until it finishes.
            if (m_setPositionCoroutineInstance != null)
            {
                StopCoroutine(m_setPositionCoroutineInstance);
            }
            m_setPositionCoroutineInstance = StartCoroutine(SetPositionCoroutine(position, rotation));

        }
        private IEnumerator SetPositionCoroutine(Vector3 position, Quaternion rotation)
        {
            IsInTransition = true;
            if (PlayFlySound is not null)
            {
                PlayFlySound.Invoke();
            }
            float lerp = 0;
            float speed = 1;
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                // Each frame lerps from the current pose, not from the start, so the motion eases
                // out. Since lerp grows by deltaTime, after about one second it reaches 1 and the
                // plate snaps onto the target.
                Transform.position = Vector3.Lerp(Transform.position, position, lerp);
                Transform.rotation = Quaternion.Lerp(Transform.rotation, rotation, lerp);
                yield return null;
            }
            if(StopFlySound is not null)
            {
                StopFlySound.Invoke();
            }
            IsInTransition = false;
        }

        public bool IsInCorrectPosition()
        {
            // The slot references are compared directly, so a plate with no slot matches only when
            // CorrectSlot is also null.
            return CurrentSlot == CorrectSlot;
        }

        #region Input

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored once the puzzle is solved.
            if (TrygrammPuzzleSolver.Instance.IsSolved) return;
            TrygrammPuzzleSolver.Instance.OnPlateClick(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
        #endregion
        public void ReparentToSlot()
        {
            // Passing true keeps the plate's world pose while it becomes a child of the slot.
            Transform.SetParent(CurrentSlot.Transform, true);
        }

        private IEnumerator SelectionCoroutine(bool state)
        {
            float lerp = 0;
            Vector3 targetScale = m_defaultScale;
            if (state)
            {
                targetScale *= 1.5f;
            }
            while (lerp !=1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime, 0, 1);
                Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);
                yield return null;
            }
            // Clearing the handle lets the setter skip StopCoroutine when no animation is running.
            m_selectionCoroutineInstance = null;
        }


    }
}
