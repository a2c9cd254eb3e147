using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    ///     Reaction is a ScriptableObject that doesn't know when or whom they are going to affect. Instead of reaction
    ///     receiving references from the object when it's created, it is this component that is aware of what specific
    ///     settings are applicable for when the reaction happens. <br />
    ///     For example. If a reaction results in part of the model being replaced this class would be able to specify what
    ///     part of a particular actor is affected. <br />
    ///     Many different ReactionCollection components can handle exactly the same reactions -
    ///     something which is useful when multiple characters are supposed to react slightly differently during the same event.
    /// </summary>
    public class ReactionCollection : MonoBehaviour
    {
        /// <summary>
        ///     A ScriptableObject is supposed to be created for each one of these reactions that include generalised data.
        /// </summary>
        [SerializeField]
        public Reaction[] reactions = new Reaction[0];

        void Start()
        {
            for (int i = 0; i < reactions.Length; i++)
            {
                // Init and React on Reaction are not virtual, so a DelayedReaction must be called
                // through its own type to reach its versions.
                var del = reactions[i] as DelayedReaction;
                if (del)
                {
                    del.Init();
                }
                else
                    reactions[i].Init();
            }
        }

        public void React()
        {
            for (int i = 0; i < reactions.Length; i++)
            {
                var del = reactions[i] as DelayedReaction;
                if (del)
                {
                    // Chooses whether the shared CoroutineHandler or this component is passed as
                    // the host.
                    if (del.UseCoroutineHandler)
                    {
                        del.React(CoroutineHandler.Instance);
                    }
                    else
                        del.React(this);
                }
                else
                    reactions[i].React(this);
            }
        }
    }
}
