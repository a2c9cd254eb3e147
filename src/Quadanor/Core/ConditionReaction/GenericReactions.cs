/*
 * Two reactions: one sets a GameObject's active flag, and the other reparents a Transform.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{    
    public class GameObjectReaction : DelayedReaction
    {
        public GameObject gameObject;
        public bool activeState;

        protected override void ImmediateReaction()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(activeState);
            }
        }
    }

    public class SetParentReaction : DelayedReaction
    {
        public Transform parent;
        public Transform child;
        public bool worldPositionStays = true;

        protected override void ImmediateReaction()
        {
            // With worldPositionStays true, the child keeps its world position, rotation and
            // scale; with false, it keeps its local values under the new parent.
            child.SetParent(parent, worldPositionStays);
        }
    }
}
