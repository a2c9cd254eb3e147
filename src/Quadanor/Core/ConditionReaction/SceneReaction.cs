/*
 * Requests a scene transition from the TransitionManager singleton when the reaction fires.
 */
using UnityEngine;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Core.ConditionReaction
{
    public class SceneReaction : Reaction
    {
        public float delay;
        public string sceneName;

        protected override void SpecificInit()
        {
        }

        protected override void ImmediateReaction()
        {
            // sceneName must exactly match a Scenes member name, or Enum.Parse throws
            // ArgumentException.
            Singleton<TransitionManager>.Instance.Transition((TransitionManager.Scenes)System.Enum.Parse(typeof(TransitionManager.Scenes), sceneName));
        }
    }
}
