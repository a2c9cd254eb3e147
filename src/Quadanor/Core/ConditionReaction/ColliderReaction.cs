/*
 * Either destroys the assigned Collider or sets its enabled flag to enabledState. Destroy takes
 * precedence, and a null collider is ignored.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class ColliderReaction: DelayedReaction
    {
        public Collider collider;
        public bool enabledState;
        public bool destroy;

        protected override void ImmediateReaction()
        {
            if (collider == null) return;
            if (destroy == true) Object.Destroy(collider);
            else   collider.enabled = enabledState;
        }
    }
}
