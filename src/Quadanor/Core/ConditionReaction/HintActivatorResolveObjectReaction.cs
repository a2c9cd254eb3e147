/*
 * Reaction that, when it fires, sets the assigned HintActivatorResolveObject component's enabled
 * state to EnabledState.
 */
using UnityEngine;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Core.ConditionReaction
{
	public class HintActivatorResolveObjectReaction : DelayedReaction
	{
		public HintActivatorResolveObject HintActivator;
		public bool EnabledState;

		protected override void ImmediateReaction()
		{
			HintActivator.enabled = EnabledState;
		}
	}
}
