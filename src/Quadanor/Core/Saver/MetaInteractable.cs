/*
 * Carries an Interactable's conditionCollections array by reference. The constructor and Apply
 * both assign the same array, not a copy.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaInteractable
    {
        public ConditionCollection[] ConditionCollection;

        public MetaInteractable(Interactable interactable)
        {
            ConditionCollection = interactable.conditionCollections;
        }

        public void Apply(Interactable interactable)
        {
            interactable.conditionCollections = ConditionCollection;
        }
    }
}
