/*
 * Linear drag that can be forced shut: AutoCloseBox stops its coroutines and auto-completes toward
 * animation time 0 with controls still allowed.
 */
using Quadanor.Riddlord.Interactions;

public class LineDragForBoxes : LinearDrag
{

    public LineDragForBoxes() { }

    public void AutoCloseBox()
    {
        StopAllCoroutines();
        StartCoroutine(AutoCompleteCoroutine(0, true));
    }
}
