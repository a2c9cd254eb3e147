/*
 * Keeps sound and music volume for the current profile behind a lazily created single instance.
 * Setting a volume raises its event at once, so listeners hear the change live, but nothing is
 * stored until Apply writes both values as JSON under the current user's settings folder. Reset
 * reloads them from that file, and it runs again whenever the current profile changes because the
 * constructor subscribes it.
 */
using Quadanor.Core.Events;
using Quadanor.Core.Saver;
using Quadanor.Core.User;

namespace Quadanor.Core.Settings
{
    public class AudioSettings
    {
        private static AudioSettings instance;

        private float m_soundVolume = 1;
        private static float m_musicVolume = 1;

        public EventFloat OnSoundVolumeChanged;
        public EventFloat OnMusicVolumeChanged;

        public AudioSettings()
        {
            OnSoundVolumeChanged = new EventFloat();
            OnMusicVolumeChanged = new EventFloat();
            ProfilesManager.OnCurrentProfileChanged.AddListener(Reset);

            Reset();
        }

        public float SoundVolume
        {
            get { return m_soundVolume; }
            set
            {
                // Raises the event only when the value actually changes, so assigning the same
                // volume again stays silent.
                if (m_soundVolume != value)
                {
                    m_soundVolume = value;
                    if (OnSoundVolumeChanged != null)
                        OnSoundVolumeChanged.Invoke(m_soundVolume);
                }
            }
        }

        public float MusicVolume
        {
            get { return m_musicVolume; }
            set
            {
                if (m_musicVolume != value)
                {
                    m_musicVolume = value;
                    if (OnMusicVolumeChanged != null)
                        OnMusicVolumeChanged.Invoke(m_musicVolume);
                }
            }
        }

        public static AudioSettings GetInstance()
        {
            if (instance == null)
                instance = new AudioSettings();
            return instance;
        }

        public void Apply()
        {
            metaAudioSetting audio = new metaAudioSetting(m_musicVolume, m_soundVolume);
            Profile user = ProfilesManager.GetCurrentUser();
            if (user != null)
            {
                // Skipped when no profile is current, so volumes changed without a user are not
                // written.
                MetaSerializer.SerializeToJson(audio, user.UserID + "/Settings", "Audio");
            }
        }

        public void Reset()
        {
            Profile user = ProfilesManager.GetCurrentUser();
            // With no current user the volumes keep their present values, yet both events below
            // still fire.
            if (user != null)
            {
                string currUser = user.UserID;

                metaAudioSetting audio = (metaAudioSetting)MetaSerializer.DeserializeFromJson<metaAudioSetting>(currUser + "/Settings", "Audio");

                if (audio != null)
                {
                    m_soundVolume = audio.soundVolume;
                    m_musicVolume = audio.musicVolume;
                }
                else
                {
                    // When nothing is loaded, both volumes return to full scale, 1.
                    m_soundVolume = 1;
                    m_musicVolume = 1;
                }
            }

            if (OnSoundVolumeChanged != null)
                OnSoundVolumeChanged.Invoke(m_soundVolume);

            if (OnMusicVolumeChanged != null)
                OnMusicVolumeChanged.Invoke(m_musicVolume);
        }
    }
}
