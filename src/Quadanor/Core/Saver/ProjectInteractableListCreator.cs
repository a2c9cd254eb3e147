/*
 * Lazily created singleton that collects InteractableListParcer registrations and merges their
 * Interactables into one array on demand. DeleteObject drops the instance, so the next GetInstance
 * starts with an empty registration list.
 */
using Quadanor.Core.ConditionReaction;
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class ProjectInteractableListCreator
    {
        static private ProjectInteractableListCreator instance;
        List<Interactable> allInteractable;
        public List<InteractableListParcer> ListParcers = new List<InteractableListParcer>();

        public static ProjectInteractableListCreator GetInstance()
        {
            if (instance == null)
            {
                instance = new ProjectInteractableListCreator();
            }

            return instance;
        }

        public Interactable[] GetAllInteractable()
        {
            // The list is rebuilt on every call, and an Interactable reported by two parsers
            // appears twice.
            allInteractable = new List<Interactable>();
            for (int count = 0; count < ListParcers.Count; count++)
            {
                allInteractable.AddRange(ListParcers[count].GetInteractables());
            }

            return allInteractable.ToArray();
        }

        public void DeleteObject()
        {
            instance = null;
        }
    }
}
