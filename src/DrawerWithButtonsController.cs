/*
 * Runs a button-sequence puzzle on a drawer: presses arrive through CheckTapButton and must match
 * RightButtons in order. A correct press marks that button, lights it after a quarter second and
 * advances the step. Any other press clears all marks and lights and starts again from the first
 * button. Once every right button is marked, onSolved fires and the LineDragForBoxes on this
 * object gets AnimationTime 1. Start disables the button colliders and hides stalkerButton until
 * InitButtons turns the colliders back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core;




public class DrawerWithButtonsController : Singleton<DrawerWithButtonsController>
{
    public UnityEvent onSolved;
    public ButtonController[] buttons;
    public ButtonController[] RightButtons;
    private int step = 0;
    public GameObject stalkerButton;

    LineDragForBoxes _linedrag;
    void Start()
    {
        _linedrag = GetComponent<LineDragForBoxes>();
        TurnOffButtons();
        stalkerButton.SetActive(false);
    }

    public void InitButtons()
    {
         SetButtonsCollidersState(true);
    }


    public void TurnOffButtons()
    {
        if(buttons.Length > 0) SetButtonsCollidersState(false);
    }

    public void CheckTapButton(ButtonController but)
    {
        // After a solve, step equals RightButtons.Length and a further press does nothing.
        if (RightButtons.Length > 0 && step >= 0 && step < RightButtons.Length)
        {
            // If a button appears twice in RightButtons, its second occurrence is already marked,
            // so that press resets the sequence instead of advancing it.
            if (RightButtons[step] == but && !RightButtons[step].rightButton)
            {
                RightButtons[step].rightButton = true;
                StartCoroutine(SetLightOnButton(RightButtons[step]));
                step++;
                CheckOnSolved();
            }
            else
            {
                ResetStep();
            }
        }
    }

    public void SetButtonsCollidersState(bool state)
    {
        if (buttons.Length != 0)
        {
            foreach (var buttom in buttons)
            {
                
                buttom._collider.enabled = state;
            }
        }

    }

    private void ResetStep()
    {
        step = 0;
        // StopAllCoroutines cancels any pending light-ups, so a button pressed just before a
        // mistake does not light after the reset.
        StopAllCoroutines();
        if (RightButtons.Length != 0)
        {
            foreach (var RightBut in RightButtons)
            {
                RightBut.rightButton = false;
                RightBut.SetEmmision(false);
            }
        }
    }

    private void CheckOnSolved()
    {
        if(RightButtons.Length > 0)
        {
            foreach (var item in RightButtons)
            {
                if (!item.rightButton) return;
            }
            if (onSolved != null)
            {
                onSolved.Invoke();
                _linedrag.AnimationTime = 1;
            }

        }
    }

    private IEnumerator SetLightOnButton(ButtonController _but)
    {
        yield return new WaitForSeconds(0.25f);
        _but.SetEmmision(true);
    }



}
