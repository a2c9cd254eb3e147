/*
 * Tests for TrackPlayer and SoundManager audio playback against the audio settings. Track builds
 * clips whose length in seconds follows from samples over frequency. Player builds a configured
 * player whose volume is the track's volume times the setting for its sound type. The tests then
 * change settings or advance time and check the audio source.
 */
using Quadanor.Core.Audio;
using UnityEngine;
using Xunit;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Game.Tests.Core
{
    public class SoundTests : GameTest
    {
        static ScriptableTrack Track(float seconds, float volume)
        {
            return Asset<ScriptableTrack>("Track", t =>
            {
                // At 1000 samples per second, seconds * 1000 samples gives a clip of that many
                // seconds.
                t.Tracks = new[] { AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false) };
                t.Volume = volume;
                t.Pitch = 1f;
            });
        }

        static TrackPlayer Player(string name, SoundType type, ScriptableTrack track, bool playOnAwake = false, bool turnOff = false)
        {
            return Build(name, go =>
            {
                var player = go.AddComponent<TrackPlayer>();
                player.Type = type;
                player.Track = track;
                player.PlayOnAwake = playOnAwake;
                player.TurnOffAtTheEnd = turnOff;
            }).GetComponent<TrackPlayer>();
        }

        [Fact]
        public void TrackPlaysAtTrackVolumeTimesTheSettingAndFollowsIt()
        {
            AudioSettings.GetInstance().SoundVolume = 0.8f;
            TrackPlayer player = Player("Sound", SoundType.Sound, Track(1f, 0.5f), playOnAwake: true, turnOff: true);

            Assert.True(player.AudioSource.isPlaying);
            // Track volume 0.5 times sound setting 0.8 gives 0.4; later 0.5 × 0.4 gives 0.2.
            Assert.Equal(0.4f, player.AudioSource.volume, 3);
            AudioSettings.GetInstance().SoundVolume = 0.4f;
            Assert.Equal(0.2f, player.AudioSource.volume, 3);
            AudioSettings.GetInstance().MusicVolume = 0.1f;
            // A music volume change leaves a sound-type player untouched.
            Assert.Equal(0.2f, player.AudioSource.volume, 3);
            player.PlayWithPich(2f);
            // The pitch is set on the source only, and the track asset keeps 1.
            Assert.Equal((2f, 1f), (player.AudioSource.pitch, ((ScriptableTrack)player.Track).Pitch));

            PlayerLoop.RunSeconds(1.05f);
            // The clip lasts 1 s, so after 1.05 s it has ended, and TurnOffAtTheEnd deactivates
            // the object.
            Assert.False(player.gameObject.activeSelf);
        }

        [Fact]
        public void VoiceLowersTheMusicWhileItPlays()
        {
            AudioSettings.GetInstance().MusicVolume = 0.8f;
            TrackPlayer music = Player("Music", SoundType.Music, Track(10f, 1f));
            music.Play(0);
            TrackPlayer voice = Player("Voice", SoundType.Voice, Track(1f, 1f));

            voice.Play(0);
            PlayerLoop.RunFrames(2);
            // While the voice plays, music drops from 0.8 to 0.24, which is 0.3 of the setting, on
            // both the setting and the source.
            Assert.Equal(0.24f, AudioSettings.GetInstance().MusicVolume, 3);
            Assert.Equal(0.24f, music.AudioSource.volume, 3);
            PlayerLoop.RunSeconds(1.1f);
            // The 1 s voice clip has ended by 1.1 s, and the music setting is back to 0.8.
            Assert.Equal(0.8f, AudioSettings.GetInstance().MusicVolume, 3);

            voice.Play(0);
            PlayerLoop.RunFrames(2);
            voice.gameObject.SetActive(false);
            // Deactivating the voice mid-play also restores the music volume.
            Assert.Equal(0.8f, AudioSettings.GetInstance().MusicVolume, 3);
        }

        [Fact]
        public void SoundManagerLoopsItsMusic()
        {
            // 1000 samples at 1000 Hz give a one-second clip.
            AudioClip clip = AudioClip.Create("theme", 1000, 2, 1000, false);
            // Only SoundManager is added, so the AudioSource found here is the one it plays
            // through.
            AudioSource source = Build("Sound", go => go.AddComponent<SoundManager>().Music = clip).GetComponent<AudioSource>();

            // Three seconds exceed the clip's length, so playing afterwards shows it loops.
            PlayerLoop.RunSeconds(3f);

            Assert.Equal(clip, source.clip);
            Assert.True(source.isPlaying);
        }
    }
}
