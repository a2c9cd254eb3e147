using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    ///     Reaction is an abstract class, which is to be inherited by scripted object classes, which are want to contain
    ///     customized reactions. <br />
    ///     For example, this could be used to create a material swap condition. <br />
    ///     The defining of a specific case where the changes are to take place is left to the ReactionCollection, which holds
    ///     reactions.
    /// </summary>
    public abstract class Reaction : ScriptableObject
    {
        /// <summary>
        /// Non-virtual entry points; subclasses customise behaviour through SpecificInit and
        /// ImmediateReaction.
        /// </summary>
        public void Init()
        {
            SpecificInit();
        }

        /// <summary>
        ///     Node: Reactions shouldn't be confused with specific class e.g. ConditionManager,
        ///     since reaction doesn't know anything about the purpose of the reaction
        /// </summary>
        /// <param name="monoBehaviour"> MonoBehaviour, in Unity 5 it has to be passed these sorts of date indirectly</param>
        public void React(MonoBehaviour monoBehaviour)
        {
            // The base reaction runs at once and ignores monoBehaviour.
            ImmediateReaction();
        }

        protected virtual void SpecificInit()
        {
        }

        /// <summary>
        ///     Called when reaction occurs.
        /// </summary>
        protected abstract void ImmediateReaction();
    }
}
