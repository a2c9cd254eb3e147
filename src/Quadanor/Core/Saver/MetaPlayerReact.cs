/*
 * Wraps an array of MetaReact entries as one object for JSON. Apply hands the stored array back to
 * the caller through the ref parameter.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaPlayerReact
    {
        public MetaReact[] PlayerReactions;

        public MetaPlayerReact(MetaReact[] playerReactions)
        {
            PlayerReactions = playerReactions;
        }

        public void Apply(ref MetaReact[] playerReactions)
        {
            playerReactions = PlayerReactions;
        }
    }
}
