/*
 * Tests for the settings singletons and the UI switches, toggles and sliders that write them.
 * Values set through a switch or setter are pending, and only an Apply call (on the settings
 * object or through ApplySettings) fixes them. Restart then checks what was stored.
 * Screen.SetDisplay sets the available modes and the current mode before graphics options are
 * read, and Table builds a localization table that other test classes reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Game.Tests.Core
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Refresh rate is fixed at 60 Hz so that modes differ only by size.
        /// </summary>
        static Resolution Res(int width, int height) { return new Resolution { width = width, height = height, refreshRate = 60 }; }

        /// <summary>
        /// Sends a pointer click straight to the button.
        /// </summary>
        static void Click(Button button) { button.OnPointerClick(new PointerEventData(EventSystem.current)); }

        /// <summary>A localization table whose line n reads "&lt;language index&gt;:n".</summary>
        internal static ScriptableLocalization Table(int lines)
        {
            var table = Asset<ScriptableLocalization>("Table");
            // One JSON language per eLanguage value, in enum order, so a line's prefix is that
            // language's numeric value.
            table.AddLanguages(Enum.GetValues(typeof(eLanguage)).Cast<eLanguage>().Select(l =>
            {
                var language = new metaLanguage(lines);
                for (int i = 0; i < lines; i++) language.addLine(i, (int)l + ":" + i);
                return JsonUtility.ToJson(language);
            }).ToArray());
            return table;
        }

        [Fact]
        public void ApplicationSettingsArePendingUntilApplyThenKeptAndAnnounced()
        {
            ApplicationSettings settings = ApplicationSettings.GetInstance();
            var reversed = new List<bool>();
            settings.OnReverseCameraXChangedEvent.AddListener(reversed.Add);
            settings.OnReverseCameraYChangedEvent.AddListener(reversed.Add);

            // Difficulty and camera settings stay pending, so reads still return the defaults and
            // no event fires.
            settings.SetDifficulty((int)ApplicationSettings.DifficultyOption.Hardcore);
            settings.SetReverseCameraX(true);
            Assert.Equal(ApplicationSettings.DifficultyOption.Normal, settings.GetDifficulty());
            Assert.False(settings.GetReverseCameraX());
            Assert.Empty(reversed);

            settings.Apply();
            // Apply raises the X event with true and then the Y event with false.
            Assert.Equal(new[] { true, false }, reversed);

            Restart();
            Assert.Equal(ApplicationSettings.DifficultyOption.Hardcore, ApplicationSettings.GetInstance().GetDifficulty());
            Assert.True(ApplicationSettings.GetInstance().GetReverseCameraX());
            Assert.False(ApplicationSettings.GetInstance().GetReverseCameraY());
        }

        [Fact]
        public void AudioSettingsAnnounceChangesOnlyAndAreSavedPerUser()
        {
            Profile ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            AudioSettings audio = AudioSettings.GetInstance();
            var heard = new List<float>();
            audio.OnSoundVolumeChanged.AddListener(heard.Add);

            // 1 is expected to equal the current value, so only the change to 0.5 is heard; music
            // changes go to another event.
            audio.SoundVolume = 1f;
            audio.SoundVolume = 0.5f;
            audio.MusicVolume = 0.25f;
            Assert.Equal(new[] { 0.5f }, heard);

            audio.Apply();
            audio.SoundVolume = 0.1f;
            // Reset returns to the applied values and announces the restored sound volume again.
            audio.Reset();
            Assert.Equal(0.5f, audio.SoundVolume);
            Assert.Equal(0.25f, audio.MusicVolume);
            Assert.Equal(0.5f, heard.Last());

            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Bob"));
            // A new user has no stored audio settings, so Reset gives the default of 1.
            audio.Reset();
            Assert.Equal(1f, audio.SoundVolume);

            ProfilesManager.SetCurrentUser(ann);
            Restart();
            // The applied values were stored for the first user and return after a restart.
            Assert.Equal(0.5f, AudioSettings.GetInstance().SoundVolume);
        }

        [Fact]
        public void GraphicsSettingsOfferTheCurrentAspectInFullScreen()
        {
            Resolution[] modes = { Res(1280, 720), Res(1280, 1024), Res(1920, 1080), Res(2560, 1440) };
            Screen.SetDisplay(modes, modes[2], true, 96f);
            GraphicsSettings graphics = GraphicsSettings.GetInstance();

            // The current mode is 1920x1080 in full screen. Only the 1280 and 1920 wide modes are
            // expected, and the 1280x1024 and 2560x1440 modes are left out.
            Assert.Equal(new[] { 1280, 1920 }, graphics.ScreenResolutions().Select(r => r.width));
            Screen.fullScreen = false;
            // When windowed, all four modes are offered.
            Assert.Equal(4, graphics.ScreenResolutions().Length);
        }

        [Fact]
        public void LanguageChangeIsAnnouncedOnceAndKeptForTheNextStartAfterApply()
        {
            LanguageSettings language = LanguageSettings.GetInstance();
            int changes = 0;
            language.OnLanguageChanged.AddListener(() => changes++);

            language.SetLanguage(eLanguage.German);
            language.SetLanguage(eLanguage.German);
            Assert.Equal(1, changes);
            // German has language ID 2.
            Assert.Equal(2, language.GetLangugeID());

            Restart();
            // Without an apply, the change is lost on restart and the default language returns.
            Assert.Equal(eLanguage.English, LanguageSettings.GetInstance().GetLanguge());
            LanguageSettings.GetInstance().SetLanguage(eLanguage.French);
            ApplySettings.Apply();
            Restart();
            Assert.Equal(eLanguage.French, LanguageSettings.GetInstance().GetLanguge());
        }

        /// <summary>
        /// Adds the Text before T, so the switch finds its label when it starts.
        /// </summary>
        T Switch<T>() where T : MonoBehaviour
        {
            T result = null;
            Build(typeof(T).Name, go =>
            {
                go.AddComponent<Text>();
                result = go.AddComponent<T>();
            });
            return result;
        }

        [Fact]
        public void SwitchesCycleWithWrapAroundAndWriteTheirSetting()
        {
            Resolution[] modes = { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
            Screen.SetDisplay(modes, modes[2], true, 96f);
            ScriptableLocalization table = Table(21);
            GraphicsSettings graphics = GraphicsSettings.GetInstance();

            var language = Switch<SwitchLanguage>();
            // Left from the first language wraps to the last one, Japanese.
            language.Left();
            Assert.Equal("日本語", language.GetComponent<Text>().text);
            Assert.Equal(eLanguage.Japanese, LanguageSettings.GetInstance().GetLanguge());
            language.Right();
            Assert.Equal("English", language.GetComponent<Text>().text);

            SwitchDifficulty difficulty = null;
            Build("Difficulty", go =>
            {
                go.AddComponent<Text>();
                difficulty = go.AddComponent<SwitchDifficulty>();
                difficulty.Localization = table;
            });
            Assert.Equal("0:20", difficulty.GetComponent<Text>().text);
            difficulty.Right();
            Assert.Equal("0:19", difficulty.GetComponent<Text>().text);
            difficulty.Right();
            Assert.Equal("0:20", difficulty.GetComponent<Text>().text);
            LanguageSettings.GetInstance().SetLanguage(eLanguage.Russian);
            // A language change relabels the switch from the Russian part of the table.
            Assert.Equal("1:20", difficulty.GetComponent<Text>().text);

            var resolution = Switch<SwitchResolution>();
            // The switch starts on the current mode, which is the last of three, so Right wraps to
            // the first.
            Assert.Equal("1920 x 1080", resolution.GetComponent<Text>().text);
            resolution.Right();
            Assert.Equal("1280 x 720", resolution.GetComponent<Text>().text);

            var screenMode = Switch<SwitchScreenMode>();
            screenMode.Left();
            Assert.Equal("Windowed", screenMode.GetComponent<Text>().text);

            var shadows = Switch<SwitchShadowsResolution>();
            shadows.Left();
            // Two steps left from the starting shadow resolution reach VeryHigh.
            shadows.Left();
            Assert.Equal("VeryHigh", shadows.GetComponent<Text>().text);

            var antialiasing = Switch<SwitchAntialiasing>();
            antialiasing.Left();
            Assert.Equal("x8", antialiasing.GetComponent<Text>().text);
            // The x8 choice writes 8 samples into the graphics settings.
            Assert.Equal(8, graphics.CurrAntiAliasing);

            Screen.SetDisplay(new[] { Res(1280, 720), Res(1280, 1024) }, modes[0], false, 96f);
            // A new switch on a windowed 1280x720 display shows the current mode.
            Assert.Equal("1280 x 720", Switch<SwitchResolution>().GetComponent<Text>().text);
        }

        [Fact]
        public void TogglesAndSlidersWriteTheirSetting()
        {
            // Wires a toggle's onValueChanged to a handler on a new switch, so setting isOn calls
            // the switch.
            Toggle Toggled<T>(Func<T, Action<bool>> handler) where T : MonoBehaviour
            {
                Toggle toggle = null;
                Build(typeof(T).Name, go =>
                {
                    toggle = go.AddComponent<Toggle>();
                    toggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(handler(go.AddComponent<T>())));
                });
                return toggle;
            }

            Toggled<SwitchReverseCameraY>(s => s.OnToggleValueChanged).isOn = true;
            Toggled<SwitchMotionBlur>(s => s.OnToggleValueChanged).isOn = true;
            Toggled<SwitchAdvancedLighting>(s => s.OnToggleValueChanged).isOn = true;
            // Reverse Y is an application setting and needs Apply; the two graphics flags are read
            // back without one.
            ApplicationSettings.GetInstance().Apply();
            Assert.True(ApplicationSettings.GetInstance().GetReverseCameraY());
            Assert.True(GraphicsSettings.GetInstance().MotionBlur);
            Assert.True(GraphicsSettings.GetInstance().AdvancedLighting);

            Slider slider = null;
            Build("Music", go =>
            {
                slider = go.AddComponent<Slider>();
                var music = go.AddComponent<SwitchMusicVolume>();
                music.VolumeSlider = slider;
                slider.onValueChanged.AddListener(music.OnMusicVolumeSliderValueChanged);
            });
            // The slider is expected to start at the current music volume, 1.
            Assert.Equal(1f, slider.value);
            slider.value = 0.3f;
            Assert.Equal(0.3f, AudioSettings.GetInstance().MusicVolume);
        }

        [Fact]
        public void SwichSliderRelaysItsTwoButtons()
        {
            var sides = new List<string>();
            Button left = null, right = null;
            GameObject root = Build("Swich", go =>
            {
                left = Build("ButtonLeft", b => b.AddComponent<Button>(), go.transform).GetComponent<Button>();
                right = Build("ButtonRight", b => b.AddComponent<Button>(), go.transform).GetComponent<Button>();
                // The switch is added after both child buttons exist, so it can find them by name.
                var swich = go.AddComponent<SwichSlider>();
                swich.OnSwichLeft = new UnityEngine.Events.UnityEvent();
                swich.OnSwichRight = new UnityEngine.Events.UnityEvent();
                swich.OnSwichLeft.AddListener(() => sides.Add("left"));
                swich.OnSwichRight.AddListener(() => sides.Add("right"));
            });

            Click(right);
            Click(left);
            root.SetActive(false);
            root.SetActive(true);
            Click(left);
            // After the object is disabled and enabled again, one click is still recorded only
            // once.
            Assert.Equal(new[] { "right", "left", "left" }, sides);
        }

        [Fact]
        public void GraphicsOptionsReachTheScreenOnApply()
        {
            Resolution[] modes = { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
            Screen.SetDisplay(modes, modes[2], true, 96f);
            PostProcessingProfile[] profiles = { Asset<PostProcessingProfile>("Near"), Asset<PostProcessingProfile>("Far") };
            SwitchAntialiasing antialiasing = null;
            Build("Antialiasing", go =>
            {
                go.AddComponent<Text>();
                antialiasing = go.AddComponent<SwitchAntialiasing>();
                antialiasing.PostProcessProfiles = profiles;
            });
            // Resolution wraps to 1280x720, the screen mode becomes windowed and shadows step to
            // High.
            Switch<SwitchResolution>().Right();
            Switch<SwitchScreenMode>().Left();
            Switch<SwitchShadowsResolution>().Right();
            // Two steps right set FXAA, at its default preset, on every profile.
            antialiasing.Right();
            antialiasing.Right();
            // Vsync off is expected to give a vSyncCount of 0.
            GraphicsSettings.GetInstance().WriteVsync(false);
            GraphicsSettings.GetInstance().WriteMotionBlur(true);

            ApplySettings.Apply();

            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Equal(ShadowResolution.High, QualitySettings.shadowResolution);
            Assert.Equal(0, QualitySettings.vSyncCount);
            foreach (PostProcessingProfile profile in profiles)
            {
                Assert.True(profile.antialiasing.enabled && profile.motionBlur.enabled);
                Assert.Equal(AntialiasingModel.Method.Fxaa, profile.antialiasing.settings.method);
                Assert.Equal(AntialiasingModel.FxaaPreset.Default, profile.antialiasing.settings.fxaaSettings.preset);
            }

            antialiasing.Left();
            // Stepping back twice returns antialiasing to off.
            antialiasing.Left();
            GraphicsSettings.GetInstance().WriteMotionBlur(false);
            ApplySettings.Apply();
            Assert.All(profiles, p => Assert.False(p.antialiasing.enabled || p.motionBlur.enabled));
        }

        [Fact]
        public void AppliedLightingAndMotionBlurAreInForceAgainAfterARestart()
        {
            // Each toggle, once on, writes its switch's setting; the following Apply stores both.
            Build("Lighting", go => go.AddComponent<Toggle>().onValueChanged.AddListener(go.AddComponent<SwitchAdvancedLighting>().OnToggleValueChanged)).GetComponent<Toggle>().isOn = true;
            Build("Blur", go => go.AddComponent<Toggle>().onValueChanged.AddListener(go.AddComponent<SwitchMotionBlur>().OnToggleValueChanged)).GetComponent<Toggle>().isOn = true;
            ApplySettings.Apply();

            Restart();
            // Android is the platform on which the mobile lighting component acts.
            Application.platform = RuntimePlatform.Android;
            var cameraLight = new GameObject("CameraLight");
            // The light starts inactive, so seeing it active proves the stored lighting setting
            // was applied.
            cameraLight.SetActive(false);
            Build("Camera", go => go.AddComponent<AdvancedLightingMobile>().CameraLight = cameraLight);
            PostProcessingProfile profile = Asset<PostProcessingProfile>("Near");
            Build("Antialiasing", go =>
            {
                go.AddComponent<Text>();
                go.AddComponent<SwitchAntialiasing>().PostProcessProfiles = new[] { profile };
            });
            // One frame lets the new objects read the stored settings.
            PlayerLoop.RunFrames(1);
            Assert.True(cameraLight.activeSelf && profile.motionBlur.enabled);
        }
    }
}
