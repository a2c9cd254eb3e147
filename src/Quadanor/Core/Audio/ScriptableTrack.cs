/*
 * Describes an audio track that fills an AudioSource with its clip, volume, pitch and loop
 * settings and starts it after the given delay.
 */
using UnityEngine;

namespace Quadanor.Core.Audio
{
    /// Scriptable track for audio sources
    [CreateAssetMenu(menuName = "ScriptableTracks/Track")]
    public class ScriptableTrack : BaseScriptableTrack
    {
        /// Pitch level of track
        [Range(0f, 2f)]
        public float Pitch;
        /// Loop
        public bool Loop;

        /// Play method
        public override void Play(AudioSource source, float Delay = 0f)
        {
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Length-1 can be picked.
            source.clip = Tracks[Random.Range(0, Tracks.Length)];
            source.volume = Volume;
            source.pitch = Pitch;
            source.loop = Loop;
            source.PlayDelayed(Delay);
        }
    }
}
