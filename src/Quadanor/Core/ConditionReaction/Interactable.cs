using Quadanor.Core.InventorySystem;
using Quadanor.Core.Saver;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    /// Runs the first condition collection whose required conditions all hold, else the default
    /// reactions, and records what it ran for the save when Save is set.
    /// </summary>
    public class Interactable : MonoBehaviour
    {
        public ConditionCollection[] conditionCollections = new ConditionCollection[0];
        public ReactionCollection defaultReactionCollection;
        public bool Save = true;

        public void Interact()
        {
            Interact(null);
        }

        private void Interact(ItemBase item)
        {
            for (int i = 0; i < conditionCollections.Length; i++)
            {
                if (conditionCollections[i].CheckConditions(item))
                {
                    Run(conditionCollections[i].reactionCollection, i);
                    return;
                }
            }
            Run(defaultReactionCollection, -1);
        }

        /// <summary>
        /// True when a collection's conditions hold for the active item, i.e. that item dropped
        /// here would be taken.
        /// </summary>
        public bool AreConditionsSatisfied()
        {
            for (int i = 0; i < conditionCollections.Length; i++)
            {
                if (conditionCollections[i].CheckConditions(InventoryBase.Instance.activeItem))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Interaction by an inventory item dropped on this object; the item is in
        /// InventoryBase.Instance.activeItem.
        /// </summary>
        public void InteractDrag()
        {
            Interact(InventoryBase.Instance.activeItem);
        }

        private void Run(ReactionCollection reactions, int index)
        {
            if (Save)
                PlayerReactStack.GetInstance().Push(new MetaReact(this, index));
            if (reactions)
                reactions.React();
        }
    }
}
