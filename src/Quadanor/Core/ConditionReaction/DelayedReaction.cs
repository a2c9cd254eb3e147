using System.Collections;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    /// A reaction that waits delay seconds of game time before it runs. Init and React hide the
    /// base versions, so callers reach them through this type (see ReactionCollection).
    /// </summary>
    public abstract class DelayedReaction : Reaction
    {
        public float delay;
        /// <summary>
        /// Runs the wait on the shared CoroutineHandler, so it goes on when the collection's
        /// object is switched off.
        /// </summary>
        public bool UseCoroutineHandler;

        protected WaitForSeconds wait;

        public new void Init()
        {
            wait = new WaitForSeconds(delay);
            SpecificInit();
        }

        public new void React(MonoBehaviour monoBehaviour)
        {
            monoBehaviour.StartCoroutine(ReactCoroutine());
        }

        protected IEnumerator ReactCoroutine()
        {
            yield return wait;
            ImmediateReaction();
        }
    }
}
