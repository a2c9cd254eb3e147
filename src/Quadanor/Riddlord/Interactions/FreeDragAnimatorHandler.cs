/*
 * Samples the animation clip at a normalized drag time and fires one interaction at each end:
 * TargetInteraction when the time reaches exactly 1, and BackDragInteraction when it returns to
 * exactly 0. The moveForward and moveBackward flags let each end fire once until the other end is
 * reached. ResetRune restores the starting flags, turns off the rune's emission, clears the base's
 * DragRune flag and calls Reset.
 */
using UnityEngine;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
    [RequireComponent(typeof(Animation))]
    public class FreeDragAnimatorHandler : AnimationHandler
    {
        public int moveForward = 0;
        public int moveBackward = 1;

        public Interactable BackDragInteraction;
        private void Start()
        {
            if (BackDragInteraction != null)
            {

            }
        }

        public override void SetAnimationTime(float normalizedTime)
        {
            // The input is clamped to 0..1 for sampling, but the end checks below use the raw
            // value, so a value such as 1.2 shows the last frame without firing TargetInteraction.
            var time = Mathf.Lerp(0, Clip.length, Mathf.Clamp(normalizedTime, 0, 1));
            Clip.SampleAnimation(this.gameObject, time);
            if (this.OnAnimationProgress != null)
                this.OnAnimationProgress.Invoke();
            if (normalizedTime == 1f)
            {
                if (this.TargetInteraction != null && moveForward == 0)
                {
                    this.TargetInteraction.Interact();
                    moveForward = 1;
                    moveBackward = 0;
                }

            }

            if (normalizedTime == 0f)
            {
                if(BackDragInteraction != null && moveBackward == 0)
                {
                    BackDragInteraction.Interact();
                    moveBackward = 1;
                    moveForward = 0;
                }
                
            }

        }


        public void ResetRune()
        {
            
            var rc = GetComponent<RuneController>();
            rc.TurnOffEmmision();
            moveBackward = 1;
            moveForward = 0;
            ZodiacBaseRotation.Instance.DragRune = false;
            this.Reset();
        }
    }
}
