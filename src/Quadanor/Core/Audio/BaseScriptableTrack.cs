using UnityEngine;

namespace Quadanor.Core.Audio
{
    /// <summary>
    /// Shared data for a track asset; subclasses decide how a clip is chosen and played.
    /// </summary>
    public abstract class BaseScriptableTrack : ScriptableObject
    {
        /// Volume level for track
        [Range(0f, 1f)]
        public float Volume;
        /// Temporary Randomizer for tracks
        public AudioClip[] Tracks;
        public abstract void Play(AudioSource source, float Delay = 0f);
    }
}
