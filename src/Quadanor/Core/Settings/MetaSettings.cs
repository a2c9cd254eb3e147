/*
 * Serializable holders for a user's saved settings: metaAudioSetting keeps the music and sound
 * volumes given to its constructor, and metaGraphicsSetting has no fields.
 */
namespace Quadanor.Core.Settings
{
    /// <summary>
    /// A user's saved volumes (Settings/Audio.json).
    /// </summary>
    [System.Serializable]
    public class metaAudioSetting
    {
        public float musicVolume;
        public float soundVolume;

        public metaAudioSetting(float music, float sound)
        {
            musicVolume = music;
            soundVolume = sound;
        }
    }

    [System.Serializable]
    public class metaGraphicsSetting
    {
    }
}
