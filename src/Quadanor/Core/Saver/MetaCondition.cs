/*
 * Serializable copy of a Condition's description, satisfied flag and hash. Apply overwrites all
 * three on the target, including the hash that MetaAllConditions uses for matching.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    [System.Serializable]
    public class MetaCondition
    {
        public string Description;
        public bool Satisfied;
        public int Hash;

        public MetaCondition(Condition Condition)
        {
            Description = Condition.description;
            Satisfied = Condition.satisfied;
            Hash = Condition.hash;
        }

        public void Apply(Condition Condition)
        {
            Condition.description = Description;
            Condition.satisfied = Satisfied;
            Condition.hash = Hash;
        }
    }
}
