/*
 * JSON snapshot of every Condition in an AllConditions asset. On restore, each saved entry is
 * matched to the live conditions that have the same hash.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaAllConditions
    {
        public MetaCondition[] MetaConditions;

        public MetaAllConditions(AllConditions allConditions)
        {
            MetaConditions = new MetaCondition[allConditions.conditions.Length];
            for (int count = 0; count < allConditions.conditions.Length; count++)
            {
                MetaConditions[count] = new MetaCondition(allConditions.conditions[count]);
            }
        }

        public void Apply(AllConditions allConditions)
        {
            // The nested scan costs the saved count times the live count. Saved entries with no
            // matching hash are dropped, and live conditions with no saved entry keep their
            // current state.
            for (int mC = 0; mC < MetaConditions.Length; mC++)
            {
                for (int tC = 0; tC < allConditions.conditions.Length; tC++)
                {
                    if (MetaConditions[mC].Hash == allConditions.conditions[tC].hash)
                    {
                        MetaConditions[mC].Apply(allConditions.conditions[tC]);
                    }
                }
            }
        }
    }
}
