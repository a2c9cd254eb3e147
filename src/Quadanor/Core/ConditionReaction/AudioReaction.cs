/*
 * Plays the assigned track on a TrackPlayer after the given delay, but does nothing while a saved
 * game is being loaded.
 */
using UnityEngine;
using Quadanor.Core.Audio;
using Quadanor.Core.Saver;

namespace Quadanor.Core.ConditionReaction
{
    public class AudioReaction : Reaction
    {
        public TrackPlayer player;
        public ScriptableTrack track;
        public float delay;

        protected override void ImmediateReaction()
        {
            if (Saver.Saver.isLoading == true) return;

            player.Track = track;
            player.Play(delay);
        }
    }
}
