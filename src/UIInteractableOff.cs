/*
 * Each time this object is enabled, sets Save to false on every active Interactable on it and its
 * children.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

public class UIInteractableOff : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        Interactable[] childInteractables = GetComponentsInChildren<Interactable>();
        for(int count = 0; count < childInteractables.Length; count++)
        {
            childInteractables[count].Save = false;
        }
    }
}
