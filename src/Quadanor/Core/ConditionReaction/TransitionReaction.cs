/*
 * Reaction that asks the TransitionManager singleton to transition to the configured Scenes value,
 * which SROptions combines as flags.
 */
using UnityEngine;
using Quadanor.Riddlord.Managers;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.ConditionReaction
{
    public class TransitionReaction : DelayedReaction
    {
		public TransitionManager.Scenes Scene;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<TransitionManager>.Instance.Transition(Scene);
		}
	}
}
