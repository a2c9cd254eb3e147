/*
 * Reaction that plays an Animation component, optionally switching its clip first.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class AnimationReaction : DelayedReaction
    {
        public Animation animationComponent;

        public AnimationClip animationClip; // Leave empty if the default state is to be used

        protected override void ImmediateReaction()
        {
            // Playing is skipped with a warning while the object is inactive in the hierarchy.
            if (!animationComponent.gameObject.activeInHierarchy)
            {
                Debug.LogWarning(animationComponent.gameObject.name + " is disabled");
                return;
            }

            // A null clip keeps the component's current clip.
            if (animationClip != null)
            {
                animationComponent.clip = animationClip;
            }

            Debug.Log(animationComponent.gameObject.name + ": " + animationComponent.clip.name);

            animationComponent.Play();
        }
    }
}
