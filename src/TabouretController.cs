/*
 * Fires the Onsolved interaction once every CrossPartController in CrossParts reports solved, and
 * can hide each part's animation object.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

public class TabouretController : MonoBehaviour
{
    public CrossPartController[] CrossParts;
    public Interactable Onsolved;

    public void CheckPuzzle()
    {

        // Returns at the first unsolved part; an empty array counts as solved.
        foreach (CrossPartController _ctrl in CrossParts)
        {
            if (_ctrl.solved == false)
            {
                return;
            }
        }

        if (Onsolved != null)
            Onsolved.Interact();
        return;
    }

    public void HideAllParts()
    {
        foreach (CrossPartController _ctrl in CrossParts)
        {
            _ctrl.PartAnimHandler.gameObject.SetActive(false);
        }
    }
}
