/*
 * Plays a BaseScriptableTrack through the AudioSource on the same object and scales the track's
 * volume by a global setting. OnEnable picks the sound or music volume from Settings.AudioSettings
 * by Type and subscribes to its change event. OnDisable removes that subscription. Voice players
 * also duck the music: Update drops the music volume to 30% when the voice starts and restores it
 * when the voice stops or the player is disabled. Awake runs Init, which every member touching
 * AudioSource depends on.
 */
using System.Security.AccessControl;
using Quadanor.Core.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Audio
{
    /// Plays tracks with AudioSource
    [RequireComponent(typeof(AudioSource))]
    public class TrackPlayer : MonoBehaviour
    {
        public SoundType Type = SoundType.Sound;
        [HideInInspector]
        public AudioSource AudioSource;

        /// Track to play
        public BaseScriptableTrack Track;

        // Turn object off at the end of sound
        public bool TurnOffAtTheEnd;
        // Play on awake
        public bool PlayOnAwake;
        // Delay sound to play
        public int Delay;
        // Loop sound
        public bool Loop;
        // Pitch sound
        public float Pitch;

        // Volume of player
        public float Volume;
        // Volume from settings
        private float VolumeSetting;

        /// <summary>
        /// Set by PlayTrack, so Update does not deactivate a TurnOffAtTheEnd object that has never
        /// started playing.
        /// </summary>
        public bool playing;

        #region Unity Lifecycle

        private void Awake()
        {
            // Init must run before the optional Play, because Play uses AudioSource.
            Init();
            if (PlayOnAwake)
            {
                Play(Delay);
            }
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            if (Type == SoundType.Sound || Type == SoundType.Voice)
            {
                VolumeSetting = Settings.AudioSettings.GetInstance().SoundVolume;
                Settings.AudioSettings.GetInstance().OnSoundVolumeChanged.AddListener(OnVolumeChanged);
            }
            else
            {
                VolumeSetting = Settings.AudioSettings.GetInstance().MusicVolume;
                Settings.AudioSettings.GetInstance().OnMusicVolumeChanged.AddListener(OnVolumeChanged);
            }
            // OnEnable runs after Awake, so this reapplies the volume with the setting just read,
            // even when PlayOnAwake has already started the track.
            SetVolumePlayer();
        }

        /// <summary>
        /// The voice's playing state as seen in the previous Update, used to catch start and stop
        /// transitions.
        /// </summary>
        bool prevIsPlaying = false;
        /// <summary>
        /// The music volume saved when a voice started, restored when it stops or the player is
        /// disabled.
        /// </summary>
        float prevMusicVolume;

        private void OnDisable()
        {
            if (Type == SoundType.Sound || Type == SoundType.Voice)
            {
                Settings.AudioSettings.GetInstance().OnSoundVolumeChanged.RemoveListener(OnVolumeChanged);
            }
            else
            {
                Settings.AudioSettings.GetInstance().OnMusicVolumeChanged.RemoveListener(OnVolumeChanged);
            }
            // A voice switched off while playing gives the music its volume back.
            if (prevIsPlaying)
            {
                Settings.AudioSettings.GetInstance().MusicVolume = prevMusicVolume;
                prevIsPlaying = false;
            }
        }

        void Update()
        {
            if (TurnOffAtTheEnd && playing)
            {
                if (AudioSource.isPlaying != true)
                {
                    // Deactivating runs OnDisable, which unsubscribes the player and, for a voice,
                    // gives the music back its volume.
                    gameObject.SetActive(false);
                }
            }
            
            if (Type == SoundType.Voice)
            {
                if (prevIsPlaying != AudioSource.isPlaying)
                {
                    if (AudioSource.isPlaying)
                    {
                        prevMusicVolume = Settings.AudioSettings.GetInstance().MusicVolume;
                        // For example, music at 0.8 is saved and drops to 0.24 while the voice
                        // plays, then returns to 0.8 once it stops.
                        Settings.AudioSettings.GetInstance().MusicVolume = Settings.AudioSettings.GetInstance().MusicVolume * 0.3f;
                    }
                    else
                    {
                        Settings.AudioSettings.GetInstance().MusicVolume = prevMusicVolume;
                    }                    
                }                
                prevIsPlaying = AudioSource.isPlaying;
            }
        }

        #endregion
        private void OnVolumeChanged(float Value)
        {
            // The value is always stored, but it is applied only while playing; a stopped source
            // picks it up at its next PlayTrack.
            VolumeSetting = Value;
            if (AudioSource.isPlaying)
            {
                SetVolumePlayer();
            }
        }

        /// <summary>
        /// Final volume is the track volume times the setting, so 0.5 and 0.8 give 0.4; without a
        /// Track nothing changes.
        /// </summary>
        private void SetVolumePlayer()
        {
            if (Track)
            {
                AudioSource.volume = Track.Volume * VolumeSetting;

            }
        }

        public void Play(float Delayed)
        {
            // While a save is loading, only PlayOnAwake players start, and they start without
            // delay; all other calls are ignored.
            if (Saver.Saver.isLoading)
            {
                if (PlayOnAwake)
                {
                    PlayTrack(0);
                }
            }
            else
            {
                PlayTrack(Delayed);
            }
        }

        private void PlayTrack(float Delay)
        {
            Track.Play(AudioSource, Delay);
            // Must follow Track.Play, which sets the raw track volume that this call then scales
            // by the setting.
            SetVolumePlayer();
            playing = true;
        }

        /// Plays track with pitch level
        public void PlayWithPich(float Value)
        {
            Play(0);
            // Set after Play so it overrides any pitch the track assigned.
            AudioSource.pitch = Value;
        }
        /// Play only if track does not play
        public void PlayToEnd(float Delayed)
        {
            if (!AudioSource.isPlaying)
            {
                Play(Delayed);
            }
        }
        /// Play track if track was paused or not played (No Delay)
        public void PlayToPause()
        {
            if (!AudioSource.isPlaying)
            {
                // Without a clip, a full Play picks one from the track; otherwise the existing
                // clip is reused, with no delay and no save-loading check.
                if (!AudioSource.clip)
                {
                    Play(0);
                }
                else
                {
                    AudioSource.Play();
                }
            }
        }
        // Pause track
        public void Pause()
        {
            AudioSource.Pause();
        }
        //-- Stop the current track
        public void Stop()
        {
            AudioSource.Stop();
        }

        public void Init()
        {
            AudioSource = GetComponent<AudioSource>();
        }
    }
}
