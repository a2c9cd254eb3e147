/*
 * Copies the LinearDrag's current animation time into a second AnimationHandler so a second
 * animation follows the dragged one; it does nothing unless both references are set.
 */
using Quadanor.Riddlord.Interactions;
using UnityEngine;

public class InteractionWithTwoAnimation : MonoBehaviour
{

    public AnimationHandler SecondAnimationHandler;
    public LinearDrag _lineDrag;

    void Start() {}

    void Update() {}

    public void SetTimeForSecondAnimation()
    {
        if (SecondAnimationHandler != null && _lineDrag != null)
        {
            SecondAnimationHandler.SetAnimationTime(_lineDrag.AnimationTime);
        }
    }
}
