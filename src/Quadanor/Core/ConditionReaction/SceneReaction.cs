using UnityEngine;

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
            // This reaction only writes to the error log when it fires.
            Debug.LogError("Please, connect your game Scene Contoller to this reaction!");
        }
    }
}
