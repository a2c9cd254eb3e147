using UnityEngine;
using Quadanor.Core.InventorySystem;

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
        /// <summary>
        /// The inventory item this outcome takes: it runs only when that item is dropped here, and
        /// an outcome without one only on a plain interaction.
        /// </summary>
        public ItemBase requiredItem;

        public bool CheckConditions(ItemBase item = null)
        {
            if (requiredItem != item)
                return false;
            for (int i = 0; i < requiredConditions.Length; i++)
            {
                if (!AllConditions.CheckCondition(requiredConditions[i]))
                    return false;
            }
            return true;
        }
    }
}
