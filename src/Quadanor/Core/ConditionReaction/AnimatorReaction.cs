/*
 * Reaction that fires an Animator trigger; SpecificInit hashes the trigger name once, so each
 * reaction passes the cached int.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class AnimatorReaction : DelayedReaction
    {
        public Animator animator;

        public string trigger;

        private int triggerHash;

        protected override void SpecificInit()
        {
            triggerHash = Animator.StringToHash(trigger);
        }

        protected override void ImmediateReaction()
        {
            animator.SetTrigger(triggerHash);
        }
    }
}
