/*
 * Reaction that sets an assigned HintActivator's enabled state to EnabledState, and logs an error
 * instead when none is assigned.
 */
using UnityEngine;
namespace Quadanor.Core.ConditionReaction
{
	public class HintActivatorReaction : DelayedReaction
	{
		public HintActivator HintActivator;
		public bool EnabledState;

		protected override void ImmediateReaction()
		{
			if(this.HintActivator != null)
			{
				this.HintActivator.enabled = EnabledState;
			}
			else
				Debug.LogError("HintActivator is null");
		}
	}
}
