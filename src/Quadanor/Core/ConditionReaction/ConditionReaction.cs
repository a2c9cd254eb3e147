/*
 * Overwrites the referenced Condition's satisfied flag with the configured value when the reaction
 * fires.
 */
namespace Quadanor.Core.ConditionReaction
{
    public class ConditionReaction : Reaction
    {
        public Condition condition;
        public bool satisfied;

        protected override void ImmediateReaction()
        {
            // sets the condition state
            condition.satisfied = satisfied;
        }
    }
}
