/*
 * Links a screwdriver drag to a cross part. SetData points the screwdriver's animation handler at
 * EndInteractions and mirrors its progress onto the part's animation. ReturnScrewDriverInInventory
 * marks the part solved, removes that mirroring and resets the screwdriver's animation and drag
 * time.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Quadanor.Riddlord.Inventory;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;

public class CrossPartController : MonoBehaviour
{
    public Interactable EndInteractions;
    public Quadanor.Riddlord.Interactions.AnimationHandler ScrewDriverAnimHandler;
    public Quadanor.Riddlord.Interactions.AnimationHandler PartAnimHandler;
    public Quadanor.Riddlord.Interactions.LinearDrag ScrewDriverLinedrag;
    public bool solved;
    private void Update()
    {
    }

    public void ReturnScrewDriverInInventory()
    {
        solved = true;
        Inventory.Instance.CheckItemsInPlay();
        ScrewDriverAnimHandler.OnAnimationProgress.RemoveAllListeners();
        ScrewDriverAnimHandler.Reset();
        ScrewDriverLinedrag.AnimationTime = 0;
    }

    public void SetAnimTimeForPart()
    {

        // Copies the drag's AnimationTime, so the part's animation follows the screwdriver each
        // time the progress event fires.
        PartAnimHandler.SetAnimationTime(ScrewDriverLinedrag.AnimationTime);
    }

    public void SetData()
    {
        ScrewDriverAnimHandler.TargetInteraction = EndInteractions;
        // Each call adds one more listener; ReturnScrewDriverInInventory removes all of them.
        ScrewDriverAnimHandler.OnAnimationProgress.AddListener(SetAnimTimeForPart);

    }
}
