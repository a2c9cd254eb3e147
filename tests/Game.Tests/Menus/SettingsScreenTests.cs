/*
 * Drives the language, options and detailed options panels and checks which changes take effect at
 * once, which wait for Apply, what Back drops and what a restart keeps. LabelColor reads a
 * language entry's label colour; red marks the selected language and white the others. Most tests
 * start the menu for a new profile and work only through taps and slider values, so the settings
 * singletons are read afterwards to confirm what was applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Tests.Core;
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using Quadanor.Core.User;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Game.Tests.Menus
{
    public class SettingsScreenTests : MenuTest
    {
        static Color LabelColor(string language) { return GameObject.Find(language + "/LanguageLabel").GetComponent<Text>().color; }

        [Fact]
        public void LanguagePanelAppliesAClickAtOnceAndItsOkCallsBackAndSaves()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            // A localized title built on the menu; its text changes with the current language,
            // showing when a language choice is applied.
            Text title = Build("Title", go =>
            {
                var localized = go.AddComponent<LocalizationText>();
                localized.Title = go.AddComponent<Text>();
                localized.LocalizationObject = SettingsTests.Table(8);
                localized.IDLanguageTitle = 7;
            }).GetComponent<Text>();
            var chosen = new List<eLanguage>();
            // Opens the language panel with a callback that collects each language confirmed
            // through OK.
            UnityEngine.Object.FindObjectOfType<SelectLanguagePanel>().Show(chosen.Add);
            Settle();
            // The panel lists one child per eLanguage value, in the enum's order.
            Assert.Equal(Enum.GetNames(typeof(eLanguage)), GameObject.Find("Languages").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal(Color.red, LabelColor("English"));

            Tap("German");
            Assert.Equal(eLanguage.German, LanguageSettings.GetInstance().GetLanguge());
            // A click applies the language at once, before OK.
            Assert.Equal("2:7", title.text);
            Assert.Equal(Color.red, LabelColor("German"));
            Assert.Equal(Color.white, LabelColor("English"));
            Tap("ButtonLanguageOk");
            // OK passes the chosen language to the callback once and returns to the main menu.
            Assert.Equal(new[] { eLanguage.German }, chosen);
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Tap("ButtonOptions");
            Assert.Equal("Deutsch", TextOf("SwitchLanguage"));
            Tap("SwitchLanguage/ButtonRight");
            // The options switch shows the current language, and its right button moves to the
            // next one, again applied at once.
            Assert.Equal("Français", TextOf("SwitchLanguage"));
            Assert.Equal("3:7", title.text);
            Restart();
            // After a restart the language is the one confirmed with OK, not the one the switch
            // moved to without Apply.
            Assert.Equal(eLanguage.German, LanguageSettings.GetInstance().GetLanguge());
        }

        [Fact]
        public void OptionsApplySavesWhatTheSwitchesChangedAndBackDropsIt()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonOptions");
            GameObject.Find("SoundVolume").GetComponent<Slider>().value = 0.4f;
            Tap("ReverseCameraX");
            Tap("SwitchLanguage/ButtonRight");
            Assert.Equal(0.4f, AudioSettings.GetInstance().SoundVolume);
            // The volume slider takes effect immediately, while the camera reversal waits for
            // Apply.
            Assert.False(ApplicationSettings.GetInstance().GetReverseCameraX());
            Tap("ButtonApply");
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);
            Assert.True(ApplicationSettings.GetInstance().GetReverseCameraX());

            Tap("ButtonOptions");
            Assert.Equal(0.4f, GameObject.Find("SoundVolume").GetComponent<Slider>().value);
            GameObject.Find("SoundVolume").GetComponent<Slider>().value = 0.9f;
            Tap("ReverseCameraX");
            Tap("SwitchLanguage/ButtonRight");
            Tap("ButtonBack");
            // Back restores the volume saved by the earlier Apply, undoing the 0.9 set on the
            // slider.
            Assert.Equal(0.4f, AudioSettings.GetInstance().SoundVolume);
            Assert.Equal(eLanguage.Russian, LanguageSettings.GetInstance().GetLanguge());
            ApplicationSettings.GetInstance().Apply();
            // Calling Apply directly after Back leaves the reversal as before, so the dropped
            // toggle is no longer pending.
            Assert.True(ApplicationSettings.GetInstance().GetReverseCameraX());

            Restart();
            Assert.Equal(0.4f, AudioSettings.GetInstance().SoundVolume);
            Assert.True(ApplicationSettings.GetInstance().GetReverseCameraX());
            // A restart keeps the applied volume, reversal and language.
            Assert.Equal(eLanguage.Russian, LanguageSettings.GetInstance().GetLanguge());
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Bob"));
            AudioSettings.GetInstance().Reset();
            // Reset gives a newly created profile's volume the value 1.
            Assert.Equal(1f, AudioSettings.GetInstance().SoundVolume);
        }

        [Fact]
        public void DetailedOptionsReachShadowsAntialiasingLightingBlurAndDifficulty()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonOptions");
            // The first post-processing profile, whose antialiasing and motion blur are checked
            // after Apply.
            PostProcessingProfile profile = UnityEngine.Object.FindObjectOfType<SwitchAntialiasing>().PostProcessProfiles[0];
            Tap("SwitchShadowsResolution/ButtonRight");
            Tap("SwitchAntialiasing/ButtonRight");
            Tap("AdvancedLighting");
            Tap("MotionBlur");
            Tap("SwitchDifficulty/ButtonRight");
            // One step right on the difficulty switch shows "Hard", which is applied as the
            // Hardcore option.
            Assert.Equal("Hard", TextOf("SwitchDifficulty"));
            Tap("ButtonApply");
            Assert.Equal(ShadowResolution.High, QualitySettings.shadowResolution);
            Assert.True(profile.antialiasing.enabled && profile.motionBlur.enabled && GraphicsSettings.GetInstance().AdvancedLighting);
            Assert.Equal(ApplicationSettings.DifficultyOption.Hardcore, ApplicationSettings.GetInstance().GetDifficulty());
        }

        [Fact]
        public void AProfileSwitchBringsThatProfilesVolumes()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonOptions");
            GameObject.Find("SoundVolume").GetComponent<Slider>().value = 0.3f;
            Tap("ButtonApply");
            Tap("ButtonProfiles");
            Tap("ButtonCreateUser");
            GameObject.Find("InputName").GetComponent<Text>().text = "Bob";
            Tap("ButtonCreateOk");
            Tap("ButtonUsersOk");
            Tap("ButtonOptions");
            // Switching to a newly created profile shows its volume of 1, not the other profile's
            // 0.3.
            Assert.Equal(1f, GameObject.Find("SoundVolume").GetComponent<Slider>().value);
        }

        [Fact]
        public void BackDropsPendingAntialiasingLightingAndMotionBlur()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonOptions");
            PostProcessingProfile profile = UnityEngine.Object.FindObjectOfType<SwitchAntialiasing>().PostProcessProfiles[0];
            Tap("SwitchAntialiasing/ButtonRight");
            Tap("SwitchAntialiasing/ButtonRight");
            // Two steps right, applied, make "x4" the saved antialiasing.
            Tap("ButtonApply");

            Tap("ButtonOptions");
            Tap("SwitchAntialiasing/ButtonRight");
            Tap("AdvancedLighting");
            Tap("MotionBlur");
            Tap("ButtonBack");
            Tap("ButtonOptions");
            // After Back and reopening, the switch shows the applied "x4" and both toggles are off
            // again.
            Assert.Equal("x4", TextOf("SwitchAntialiasing"));
            Assert.False(GameObject.Find("AdvancedLighting").GetComponent<Toggle>().isOn || GameObject.Find("MotionBlur").GetComponent<Toggle>().isOn);
            Tap("ButtonApply");
            Assert.Equal(AntialiasingModel.FxaaPreset.Default, profile.antialiasing.settings.fxaaSettings.preset);
            // Applying after Back keeps the dropped antialiasing step, lighting and blur out of
            // force.
            Assert.False(profile.motionBlur.enabled || GraphicsSettings.GetInstance().AdvancedLighting);
        }

        [Fact]
        public void AnAppliedResolutionAndWindowModeAreInForceAfterARestart()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonOptions");
            Tap("SwitchResolution/ButtonRight");
            Tap("SwitchScreenMode/ButtonLeft");
            Tap("ButtonApply");
            Restart();
            // The next resolution to the right and the windowed mode, once applied, still hold
            // after a restart.
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        }

        [Fact]
        public void AnApplyOrBackThatChangesNoResolutionKeepsTheWindowsSize()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            // A window size chosen before the menu starts, to see whether the options change it.
            Screen.SetResolution(1600, 900, false);
            StartMenu();
            Tap("ButtonOptions");
            Tap("VSync");
            Tap("ButtonApply");
            Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
            Tap("ButtonOptions");
            Tap("ButtonBack");
            Tap("ButtonOptions");
            Tap("ButtonApply");
            // Neither an Apply that changes only VSync nor a Back followed by an Apply changes the
            // window's size or mode.
            Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        }
    }
}
