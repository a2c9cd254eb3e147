using Quadanor.Core.ConditionReaction;
using UnityEngine;

/// <summary>
/// Runs DialogReactions at most once until SetActiveti(false) clears IsActive; SetActiveti(true)
/// blocks it ahead of time.
/// </summary>
public class DialogController : MonoBehaviour
{
    public ReactionCollection DialogReactions;
    public bool IsActive;

    public void SetActiveti(bool _state)
    {
        IsActive = _state;
    }
    public void ShowDialogReactions()
    {
        if(DialogReactions != null && !IsActive)
        {
            DialogReactions.React();
            IsActive = true;
        }
    }
}
