/*
 * Registers itself with the ProjectInteractableListCreator singleton at Start and supplies
 * Interactables to it. These are either the ones found on its transforms array or, when that array
 * is empty, every active Interactable in the loaded scenes.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class InteractableListParcer : MonoBehaviour
    {
        List<Interactable> interactables;
        public Transform[] transforms;

        void Start()
        {
            // Null entries and entries without an Interactable are skipped, so the list can be
            // shorter than transforms.
            if (transforms.Length > 0)
            {
                interactables = new List<Interactable>();
                for (int count = 0; count < transforms.Length; count++)
                {
                    if (transforms[count] != null)
                    {
                        Interactable interactable = transforms[count].GetComponent<Interactable>();
                        if (interactable != null)
                        {
                            interactables.Add(interactable);
                        }
                    }
                }
            }
            ProjectInteractableListCreator.GetInstance().ListParcers.Add(this);
        }

        void Update()
        {
        }

        public List<Interactable> GetInteractables()
        {
            List<Interactable> result;
            if (transforms.Length > 0)
            {
                // This is the list built in Start, so a call made before Start returns null.
                result = interactables;
            }
            else result = new List<Interactable>(FindObjectsOfType<Interactable>());
            return result;
        }

        public void CreateList()
        {
            // Includes this object's own Transform. The interactables list is built only in Start,
            // so a later call leaves it unchanged.
            transforms = GetComponentsInChildren<Transform>();
        }
    }
}
