/*
 * Advances a step counter and, for the new step, swaps the AnimationHandler's clip and target
 * interaction from the Clips and Interactions arrays, zeroing the optional CircularDrag first.
 */
using UnityEngine;
using Quadanor.Riddlord.Interactions;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Audio;
using Quadanor.Riddlord.Inventory;
using Quadanor.Core;

public class ChangeClipForAnimationhandler : MonoBehaviour 
{
	public AnimationHandler anim;
	public AnimationClip[] Clips;
	public Interactable[] Interactions;
	public CircularDrag _dragbase;
	public int step;

	#region Private Methods
	public void ChangeClipAndInteraction()
	{
		// step rises before indexing, so with step starting at 0 the first call uses Clips[1] and
		// Interactions[1]; once step passes an array's end, that array no longer changes anything.
		step++;

		if(_dragbase != null)
        {
			_dragbase.AnimationTime = 0;
			_dragbase.OnEndDrag(null);
		}
		
		if (0 <= step && step < Clips.Length)
		{
			anim.m_isComplete = false;
			anim.Clip = Clips[step];
		}
		if (0 <= step && step < Interactions.Length)
		{
			anim.TargetInteraction = Interactions[step];
		}
		
	}

	public void ClosePreviewPanel() => InventoryUI.Instance.ClosePreviewPanel();
	#endregion
}
