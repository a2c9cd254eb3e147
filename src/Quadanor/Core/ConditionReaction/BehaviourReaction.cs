/*
 * Reaction that sets a Behaviour's enabled flag to enabledState.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class BehaviourReaction : DelayedReaction
    {
        public Behaviour behaviour;

        public bool enabledState;
        
        protected override void ImmediateReaction()
        {
            behaviour.enabled = enabledState;
        }

    }
}
