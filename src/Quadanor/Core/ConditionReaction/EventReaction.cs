/*
 * Invokes the configured UnityEvent, calling each of its listeners, when the reaction fires. A
 * null event only logs a message.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.ConditionReaction
{
    public class EventReaction : DelayedReaction
    {
        public UnityEvent eventToTrigger;

        protected override void ImmediateReaction()
        {
            if(eventToTrigger != null)
            {
                eventToTrigger.Invoke();
            }
            else
            {
                Debug.Log("No events");
            }
        }
    }
}
