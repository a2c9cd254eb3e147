/*
 * Turns pointer drags into progress along a line between two transforms. OnDrag projects each drag
 * delta onto the screen direction from DragFrom to DragTo and adds the result to AnimationTime,
 * which is clamped to 0..1 and passed to the AnimationHandler from DragBase. When a drag ends,
 * AutoCompleteCoroutine can carry AnimationTime the rest of the way to 1 or back to 0, depending
 * on AutoCompleteThreshold. A new drag stops it unless it was started with controls locked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class LinearDrag : DragBase, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform DragFrom;
        public Transform DragTo;

        /// <summary>
        /// Normal adds signed progress, PreventBackwards ignores moves against the direction, and
        /// ModuloBackwards counts any move as forward progress.
        /// </summary>
        public enum AdditionType
        {
            Normal,
            PreventBackwards,
            ModuloBackwards
        };

        public AdditionType Addition;

        public bool CompleteAllowed = true;

        public bool AutoCompleteBackwards;

        [SerializeField]
        public bool AutoCompleteActive;

        [Range(0f, 1f)]
        public float AutoCompleteThreshold = 0.75f;

        public bool AutoCompleteForward = true;

        [Tooltip("This will keep track user input velocity in calculations. But you need to lower AnimationSpeed instead.")]
        public bool ConsiderMagnitude;

        /// <summary>
        /// Kept so a later drag can stop the running auto-complete.
        /// </summary>
        public Coroutine AutoCompleteCoroutineField;

        public float AutoCompleteSpeed = 3;
        public bool AllowControlsOnAutoComplete = true;

        private void Start()
        {
            base.Start();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            OnDragBegun();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            StopAutoComplete();

            AnimationTimePrevious = AnimationTime;

            Vector2 drag_from = MainCamera.WorldToScreenPoint(DragFrom.position);
            Vector2 drag_to = MainCamera.WorldToScreenPoint(DragTo.position);

            Vector2 screenDragDirection = (drag_to - drag_from).normalized;

            var ipDirection = eventData.delta.normalized;
            // By default only direction counts. A delta straight along the line gives 1 times
            // deltaTime times AnimationSpeed, for example 0.02 * 2 = 0.04 per frame, while
            // sideways moves give about 0.
            var ip = Vector2.Dot(ipDirection, screenDragDirection) * Time.deltaTime * AnimationSpeed;

            // Scaling by the delta length, capped at 50 pixels, makes fast drags move further. The
            // lower bound never applies because a length is never negative.
            if (ConsiderMagnitude)
                ip *= Mathf.Clamp(eventData.delta.magnitude, -50, 50);

            switch (Addition)
            {
                case AdditionType.Normal:
                    AnimationTime = Mathf.Clamp(AnimationTime + (ip), 0f, 1f);
                    break;
                case AdditionType.PreventBackwards:
                    if (ip > 0)
                    {
                        AnimationTime = Mathf.Clamp(AnimationTime + (ip), 0f, 1f);
                    }
                    break;
                case AdditionType.ModuloBackwards:
                    AnimationTime = Mathf.Clamp(AnimationTime + Mathf.Abs(ip), 0f, 1f);
                    break;
            }

            // When completing is not allowed, passing the threshold sends the progress back to 0
            // with controls locked, so the drag cannot interrupt the return.
            if (CompleteAllowed == false)
            {
                if (AnimationTime >= AutoCompleteThreshold && !AutoCompleteActive)
                    AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(0, false));
            }

            this.AnimationHandler.SetAnimationTime(AnimationTime);

            OnDragged();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            OnStopSound.Invoke();

            // While an auto-complete runs, OnDragEnded is not called here.
            if (AutoCompleteActive) return;

            // Below the threshold the drag can be sent back to 0, and at or above it forward to 1.
            // With neither option enabled, the drag simply ends.
            if (AutoCompleteBackwards && AnimationTime < AutoCompleteThreshold)
                AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(0));
            else if (AutoCompleteForward && AnimationTime >= AutoCompleteThreshold)
                AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(1));
            else
                OnDragEnded();
        }

        public virtual IEnumerator AutoCompleteCoroutine(float target, bool allowControls = true)
        {
            AutoCompleteActive = true;
            AllowControlsOnAutoComplete = allowControls;

            while (AnimationTime != target)
            {
                // Each frame closes a fraction deltaTime * 1.5 * AutoCompleteSpeed of the
                // remaining gap. For example, 0.09 at speed 3 and 0.02 s takes 0.8 to 0.818.
                // RoundLerp snaps to the target within 0.005, so the exact comparison in the loop
                // can end.
                AnimationTime = RoundLerp(Mathf.Lerp(AnimationTime, target, Time.deltaTime * 1.5f * AutoCompleteSpeed), target);
                this.AnimationHandler.SetAnimationTime(AnimationTime);
                yield return null;
            }

            AutoCompleteActive = false;
        }

        void StopAutoComplete()
        {
            // A return started with allowControls false skips this, so drags cannot stop it.
            if (AutoCompleteCoroutineField != null && AllowControlsOnAutoComplete)
            {
                StopCoroutine(AutoCompleteCoroutineField);
                AutoCompleteActive = false;
            }
        }

        public void AllowComplete(bool state)
        {
            CompleteAllowed = state;
        }

        public float RoundLerp(float value, float target)
        {
            if (Mathf.Abs(value - target) < 0.005f)
            {
                return target;
            }
            else
                return value;
        }

        /// <summary>
        /// Unity also calls Reset in the editor when the component is added or reset, and
        /// AnimationHandler may not be set at that point.
        /// </summary>
        public void Reset()
        {
            AnimationTime = 0f;
            if (this.AnimationHandler != null)
                this.AnimationHandler.Reset();
        }
    }
}
