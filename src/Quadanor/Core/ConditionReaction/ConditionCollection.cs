using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    /// The conditions an Interactable requires for one of its outcomes, and the reactions of that
    /// outcome.
    /// </summary>
    [System.Serializable]
    public class ConditionCollection
    {
        public string description;
        public Condition[] requiredConditions = new Condition[0];
        public ReactionCollection reactionCollection;

        public bool CheckConditions()
        {
            for (int i = 0; i < requiredConditions.Length; i++)
            {
                if (!AllConditions.CheckCondition(requiredConditions[i]))
                    return false;
            }
            return true;
        }
    }
}
