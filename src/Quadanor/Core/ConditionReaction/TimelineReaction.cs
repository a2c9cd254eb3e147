/*
 * Reaction that starts playback of the assigned PlayableDirector when it fires.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine.Playables;

namespace Quadanor.Core.ConditionReaction
{
	public class TimelineReaction : DelayedReaction
	{
		public PlayableDirector Director;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Director.Play();
		}

	}
}
