// Stand-in for Unity's audio: an AudioSource keeps its settings and is "playing" for its clip's length divided by pitch (unscaled game time); no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float m_startedAt;
        float m_pausedAt = -1f;
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>Seconds of the clip played so far.</summary>
        public float time
        {
            // A looping clip's time keeps growing past its length here, while Unity's playback
            // position wraps back within the clip.
            get { return m_playing ? Mathf.Max(0f, ((m_pausedAt >= 0f ? m_pausedAt : Time.unscaledTime) - m_startedAt) * Mathf.Abs(pitch)) : 0f; }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_pausedAt >= 0f || clip == null || !isActiveAndEnabled) return false;
                return loop || time < clip.length;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_pausedAt = -1f;
            m_startedAt = Time.unscaledTime + delay;
        }

        public void Pause()
        {
            if (isPlaying) m_pausedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_playing = false;
            m_pausedAt = -1f;
        }
    }
}
