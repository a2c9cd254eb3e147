namespace Quadanor.Core.Audio
{
    /// <summary>
    /// Sound and Voice follow the sound volume, Music the music volume.
    /// </summary>
    public enum SoundType
    {
        Sound,
        Voice,
        Music
    }
}
