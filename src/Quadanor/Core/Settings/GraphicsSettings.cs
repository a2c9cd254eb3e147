/*
 * Holds pending graphics choices in a lazily created single instance: the menu switches write them
 * through the Write methods, and Apply puts them in force through Unity's Screen and
 * QualitySettings, stores lighting and motion blur in PlayerPrefs, and updates any post-processing
 * profiles handed over by SetPostProcessingProfiles. Several getters read the engine's live values
 * (full screen, resolution, shadows, vertical sync) rather than the pending fields, so a menu
 * reopened before Apply shows what is in force; the anti-aliasing, lighting and motion blur
 * getters return the pending fields instead. ScreenResolutions supplies the list the resolution
 * switch cycles through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

namespace Quadanor.Core.Settings
{
    // bool event type
    public class BooleanGraphicOptionEvent : UnityEngine.Events.UnityEvent<bool>
    {
    }

    public class GraphicsSettings
    {
        // options
        private metaGraphicsSetting metaGraphics;

        /// <summary>
        /// PlayerPrefs keys; a missing key reads as 0, so both options start off until first saved.
        /// </summary>
        private string m_advancedLightingKey = "graphicsSettingsAdvancedLightingValue";
        private string m_MotionBlurKey = "graphicsSettingsMotionBlurValue";

        // event
        public BooleanGraphicOptionEvent OnAdvancedLightingValueChanged;
        public BooleanGraphicOptionEvent OnMotionBlurValueChanged;

        private static GraphicsSettings instance;

        // graphic options
        private Resolution resolution;
        private bool isFullScreen;
        /// <summary>
        /// Pending anti-aliasing level; only zero versus non-zero matters when profiles are
        /// updated, and the FXAA preset sets the quality.
        /// </summary>
        private int antiAliasing;
        private AntialiasingModel.FxaaPreset m_antiAliasingPreset;
        /// <summary>
        /// Null until SetPostProcessingProfiles is called; while null, Apply leaves post-processing
        /// alone.
        /// </summary>
        private PostProcessingProfile[] m_postProcessingProfiles;
        private ShadowResolution shadowResolution;
        private bool vSync;

        private bool advancedLighting;
        private bool motionBlur;

        /// <summary>
        /// Anti-aliasing and its preset are not seeded here, so they start at 0 and the enum's
        /// default value until the anti-aliasing switch writes them.
        /// </summary>
        public GraphicsSettings()
        {
            OnAdvancedLightingValueChanged = new BooleanGraphicOptionEvent();

            // Pending values start from the ones in force, so an Apply with no edits keeps them.
            resolution = new Resolution { width = Screen.width, height = Screen.height };
            isFullScreen = Screen.fullScreen;
            shadowResolution = QualitySettings.shadowResolution;
            // Any vSyncCount above zero counts as on; Apply writes back 1 or 0.
            vSync = QualitySettings.vSyncCount > 0;
            advancedLighting = PlayerPrefs.GetInt(m_advancedLightingKey) > 0;
            motionBlur = PlayerPrefs.GetInt(m_MotionBlurKey) > 0;
        }

        public static GraphicsSettings GetInstance()
        {
            if (instance == null)
                instance = new GraphicsSettings();
            return instance;
        }

        /// <summary>
        /// Reads the engine's live mode, not the pending value set by WriteFullScreen.
        /// </summary>
        public bool IsFullScreen
        {
            get
            {
                return Screen.fullScreen;
            }
        }

        public Resolution CurrResolution
        {
            get
            {
                return Screen.currentResolution;
            }
        }

        /// <summary>
        /// Returns the pending level, unlike AntiAliasing(), which reads QualitySettings.
        /// </summary>
        public int CurrAntiAliasing
        {
            get
            {
                return antiAliasing;
            }
        }

        public AntialiasingModel.FxaaPreset CurrAntiAliasingPreset
        {
            get
            {
                return m_antiAliasingPreset;
            }
        }

        public ShadowResolution CurrShadowResolution
        {
            get { return QualitySettings.shadowResolution; }
        }

        public bool VSync
        {
            get { return QualitySettings.vSyncCount > 0; }
        }

        public bool AdvancedLighting
        {
            get
            {
                return advancedLighting;
            }
        }

        public bool MotionBlur
        {
            get
            {
                return motionBlur;
            }
        }

        public void WriteFullScreen(bool Value)
        {
            isFullScreen = Value;
        }

        public void WriteResolution(Resolution Resolution)
        {
            resolution = Resolution;
        }

        /// <summary>
        /// Applies motion blur to the new profiles at once, using the pending flag, so they match
        /// the saved choice before any Apply; anti-aliasing waits for Apply.
        /// </summary>
        public void SetPostProcessingProfiles(PostProcessingProfile[] profiles)
        {
            m_postProcessingProfiles = profiles;
            if (m_postProcessingProfiles != null)
                SwitchMotionBlur();
        }

        public void WriteAntiAliasing(int Value)
        {
            antiAliasing = Value;
        }

        public void WriteAntiAliasing(AntialiasingModel.FxaaPreset Value)
        {
            m_antiAliasingPreset = Value;
        }

        public void WriteShadowResolution(ShadowResolution Value)
        {
            shadowResolution = Value;
        }

        public void WriteVsync(bool value)
        {
            vSync = value;
        }

        public void WriteAdvancedLighting(bool value)
        {
            advancedLighting = value;
        }

        public void WriteMotionBlur(bool value)
        {
            motionBlur = value;
        }

        public Resolution[] ScreenResolutions()
        {
            return SortByCurrRatio();
        }

        public int AntiAliasing()
        {
            return QualitySettings.antiAliasing;
        }

        /// <summary>
        /// In full screen, keeps only modes no taller than 1080 pixels whose width-to-height ratio
        /// matches the current resolution within 0.0001; in a window, returns every mode
        /// unfiltered. Example: with 1920 x 1080 current (ratio about 1.778), 1280 x 720 is kept,
        /// 1280 x 1024 (1.25) is dropped, and 2560 x 1440 is dropped for its height.
        /// </summary>
        private static Resolution[] SortByCurrRatio()
        {
            Resolution[] filteredResolutions;
            List<Resolution> resolutionsWithCurrRatio = new List<Resolution>();
            Resolution[] allResolutions = Screen.resolutions;

            if (Screen.fullScreen)
            {
                Resolution currResolution = Screen.currentResolution;
                float currRatio = (float)currResolution.width / (float)currResolution.height;

                for (int i = 0; i < allResolutions.Length; i++)
                {
                    if (allResolutions[i].height > 1080)
                        continue;
                    float ratio = (float)allResolutions[i].width / (float)allResolutions[i].height;

                    if (Mathf.Abs(currRatio - ratio) < 0.0001)
                    {
                        resolutionsWithCurrRatio.Add(allResolutions[i]);
                    }
                }
                filteredResolutions = resolutionsWithCurrRatio.ToArray();
            }
            else
            {
                filteredResolutions = allResolutions;
            }
            return filteredResolutions;
        }


        /// <summary>
        /// Puts the pending values in force: screen mode, shadows and vertical sync, the
        /// post-processing profiles once SwitchAntialiasing has handed them over, and the lighting
        /// event; lighting and motion blur are kept for the next start.
        /// </summary>
        public void Apply()
        {
            // Applies size and mode together; the pending resolution starts as the window size
            // read in the constructor.
            Screen.SetResolution(resolution.width, resolution.height, isFullScreen);
            QualitySettings.shadowResolution = shadowResolution;
            QualitySettings.vSyncCount = vSync ? 1 : 0;
            PlayerPrefs.SetInt(m_advancedLightingKey, advancedLighting ? 1 : 0);
            PlayerPrefs.SetInt(m_MotionBlurKey, motionBlur ? 1 : 0);

            if (m_postProcessingProfiles != null)
            {
                SwitchAntiAliasing();
                SwitchMotionBlur();
            }

            if (OnAdvancedLightingValueChanged != null)
                OnAdvancedLightingValueChanged.Invoke(advancedLighting);
        }

        /// <summary>
        /// Updates every profile: level 0 turns anti-aliasing off; any other level turns it on with
        /// fresh FXAA settings carrying the pending preset, so other anti-aliasing settings return
        /// to their defaults. An empty array logs an error and changes nothing.
        /// </summary>
        private void SwitchAntiAliasing()
        {
            if (m_postProcessingProfiles.Length == 0)
            {
                Debug.LogError("Missing post-processing profiles! Consider to add them into SwitchAntialiasing script!");
                return;
            }

            foreach (PostProcessingProfile profile in m_postProcessingProfiles)
            {
                if (antiAliasing == 0)
                {
                    profile.antialiasing.enabled = false;
                }
                else
                {
                    profile.antialiasing.enabled = true;

                    var settings = new AntialiasingModel.Settings();
                    settings.fxaaSettings.preset = m_antiAliasingPreset;
                    settings.method = AntialiasingModel.Method.Fxaa;
                    profile.antialiasing.settings = settings;

                    Debug.Log("Post-Processing antialiasing changed its value to: " + m_antiAliasingPreset.ToString());
                }
            }
        }

        /// <summary>
        /// Replaces each profile's motion blur model with a new one whose enabled flag is the
        /// pending MotionBlur value, so any other motion blur settings in the profile return to
        /// defaults. An empty array logs an error and changes nothing.
        /// </summary>
        private void SwitchMotionBlur()
        {
            if (m_postProcessingProfiles.Length == 0)
            {
                Debug.LogError("Missing post-processing profiles! Consider to add them into SwitchAntialiasing script!");
                return;
            }

            foreach (PostProcessingProfile profile in m_postProcessingProfiles)
            {
                var motionBlurModel = new MotionBlurModel();
                motionBlurModel.enabled = MotionBlur;
                profile.motionBlur = motionBlurModel;

                Debug.Log("Post-Processing motion blur changed its value to: " + MotionBlur);
            }
        }
    }
}
