/*
 * Retargets an AnimationHandler to a new interaction and clip, then removes this component so the
 * change happens only once.
 */
using UnityEngine;
using Quadanor.Riddlord.Interactions;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
	public class ChangerForAnimationHandler : MonoBehaviour {

		public AnimationHandler _animhandler;
		public Interactable _newInteracable;
		public AnimationClip _newClip;

		public void ChangeAnimatorHandlerData()
		{
			_animhandler.TargetInteraction = _newInteracable;
			_animhandler.Clip = _newClip;
			Destroy(this);
		}
	}
}
