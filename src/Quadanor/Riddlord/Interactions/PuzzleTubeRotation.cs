/*
 * Turns a tube about its local Z axis in fixed steps as the pointer is dragged horizontally, and
 * can ease it back to zero later. OnDrag sums horizontal movement, and each time the sum passes
 * DragThreshold it moves SnapAngle by one SnappingStep and starts SnappingCoroutine. The coroutine
 * animates to that angle, then invokes OnSnappingComplete. Input is ignored while the snippet is
 * in transition, while a snap runs, or when Enabled is false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class PuzzleTubeRotation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public UnityEvent OnSnappingComplete;
        public bool Enabled;
        public PuzzleTubeSnippet PzSnippet;

        public float Drag;
        public float SnapAngle;
        public bool Snapping;

        [Range(-1, 1)]
        public int Direction = 1;
        public float RotationSpeed = 1f;
        /// <summary>
        /// 11.25 degrees is a 32nd of a full turn.
        /// </summary>
        public float SnappingStep = 11.25f;
        public float DragThreshold = 20;

        public AnimationCurve SnappingCurve;
        public UnityEvent OnPlaySound;

        public Transform RotationTransform;


        void Awake()
        {
            // SnapAngle starts from the current Z angle and then accumulates without wrapping.
            SnapAngle = RotationTransform.localEulerAngles.z;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (PzSnippet.IsInTransition) return;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (PzSnippet.IsInTransition) return;
            if (Snapping | !Enabled) return;

            Drag += eventData.delta.x;

            if (Mathf.Abs(Drag) > DragThreshold)
            {
                OnPlaySound.Invoke();
                // Dragging right lowers the angle. For example, Drag 21 with the defaults moves
                // SnapAngle from 0 to -11.25.
                SnapAngle = SnapAngle - Mathf.Sign(Drag) * SnappingStep;
                Drag = 0;
                StartCoroutine(SnappingCoroutine(SnapAngle));
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (PzSnippet.IsInTransition) return;
        }

        IEnumerator SnappingCoroutine(float targetAngle)
        {
            Snapping = true;
            var lerp = 0f;

            float startAngle = RotationTransform.localEulerAngles.z;

            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
                Vector3 eulerAngles = RotationTransform.localEulerAngles;
                // LerpAngle takes the shorter way round, so an unwrapped target such as -11.25 is
                // reached from 0 without a full turn, the same as 348.75.
                eulerAngles.z = Mathf.LerpAngle(startAngle, targetAngle, SnappingCurve.Evaluate(lerp));
                RotationTransform.localEulerAngles = eulerAngles;
                yield return null;
            }

            Snapping = false;
            if (OnSnappingComplete != null)
                OnSnappingComplete.Invoke();
        }

        public void ResetRotation(float delay)
        {
            StartCoroutine(ResetRotationCoroutine(delay));
        }

        IEnumerator ResetRotationCoroutine(float delay)
        {
            // Waits delay seconds, then over one second moves Z to 0.
            yield return new WaitForSeconds(delay);

            float duration = 1;
            float time = 0;
            float targetZ = 0;
            float lerp = 0;

            while (time < duration)
            {
                time += Time.deltaTime;
                lerp = Mathf.Clamp(time / duration, 0, 1);
                Vector3 eulerAngles = RotationTransform.localEulerAngles;
                // Lerping from the current angle with a growing factor eases out. The factor
                // reaches 1 on the final frame, so Z lands on 0.
                eulerAngles.z = Mathf.LerpAngle(eulerAngles.z, targetZ, lerp);
                RotationTransform.localEulerAngles = eulerAngles;
                yield return null;
            }
        }

        public void SetState(bool state)
        {
            Enabled = state;
        }
    }
}
