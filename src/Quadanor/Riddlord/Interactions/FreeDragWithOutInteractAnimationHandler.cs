/*
 * Plays the clip by sampling it at normalizedTime clamped to 0..1 and scaled by clip length, e.g.
 * 0.5 gives the middle, but only while the ABC puzzle is unsolved.
 */
using UnityEngine;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    [RequireComponent(typeof(Animation))]
    public class FreeDragWithOutInteractAnimationHandler : AnimationHandler
    {
        public CircularDrag _drag;
        public bool onPlace = false;

        public override void SetAnimationTime(float normalizedTime)
        {
            if (!ABCPuzzleController.Instance.solved)
            {
                var time = Mathf.Lerp(0f, Clip.length, Mathf.Clamp(normalizedTime, 0f, 1f));
                Clip.SampleAnimation(gameObject, time);

                if (OnAnimationProgress != null)
                    OnAnimationProgress.Invoke();

                // Flips the drag's AnimationTime between 0 and 1 when it is exactly either; other
                // values stay.
                if (_drag.AnimationTime == 1f)
                {
                    _drag.AnimationTime = 0f;
                }
                else if (_drag.AnimationTime == 0f)
                {
                    _drag.AnimationTime = 1f;
                }
            }
        }
    }
}
