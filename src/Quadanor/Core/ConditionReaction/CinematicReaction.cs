/*
 * Starts the assigned VideoPlayer when the reaction fires. If no player is assigned, it logs a
 * warning instead of throwing.
 */
using UnityEngine;
using UnityEngine.Video;


namespace Quadanor.Core.ConditionReaction
{
    public class CinematicReaction : Reaction
    {
        public VideoPlayer player;

        protected override void ImmediateReaction()
        {
            if (player)
            {
                player.Play();
            }
            else
            {
                Debug.LogWarning("CinematicReaction: VideoPlayer == null");
            }
        }
    }
}
