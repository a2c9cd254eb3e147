using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// Options screen holding the Switch* controls of Quadanor.Core.Settings. The switches change
    /// pending values; Apply puts them in force and saves them, Back (or Escape) drops them.
    /// </summary>
    public class OptionsPanel : PanelBase
    {
        //Data
        public PanelType Type = PanelType.OptionsDetailed;

        //Components
        public Button ButtonApply;
        public Button ButtonBack;

        //Instances
        eLanguage m_language;
        int m_antiAliasing;
        AntialiasingModel.FxaaPreset m_antiAliasingPreset;
        bool m_advancedLighting;
        bool m_motionBlur;

        //Methods
        public override void Show()
        {
            // The language switch changes the language at once, so the one in force is kept here.
            m_language = LanguageSettings.GetInstance().GetLanguge();
            // GraphicsSettings keeps no applied antialiasing, lighting or motion blur, so the pending
            // ones, which are those in force while no options are open, are kept here too.
            GraphicsSettings graphics = GraphicsSettings.GetInstance();
            m_antiAliasing = graphics.CurrAntiAliasing;
            m_antiAliasingPreset = graphics.CurrAntiAliasingPreset;
            m_advancedLighting = graphics.AdvancedLighting;
            m_motionBlur = graphics.MotionBlur;
            ButtonApply.onClick.AddListener(Apply);
            ButtonBack.onClick.AddListener(Close);
            PanelsController.Instance.ShowPanel(Type);
        }

        public override void Close()
        {
            DropChanges();
            Hide();
        }

        public void Apply()
        {
            ApplySettings.Apply();
            Hide();
        }

        void Hide()
        {
            ButtonApply.onClick.RemoveAllListeners();
            ButtonBack.onClick.RemoveAllListeners();
            PanelsController.Instance.HidePanel(Type);
        }

        /// <summary>
        /// Pending values go back to those in force: saved volumes, the language and the
        /// application settings as last applied, the screen, shadows and vertical sync, and the
        /// antialiasing, lighting and motion blur kept on Show.
        /// </summary>
        void DropChanges()
        {
            AudioSettings.GetInstance().Reset();
            LanguageSettings.GetInstance().SetLanguage(m_language);

            ApplicationSettings application = ApplicationSettings.GetInstance();
            application.SetDifficulty((int)application.GetDifficulty());
            application.SetReverseCameraX(application.GetReverseCameraX());
            application.SetReverseCameraY(application.GetReverseCameraY());

            GraphicsSettings graphics = GraphicsSettings.GetInstance();
            graphics.WriteResolution(new Resolution { width = Screen.width, height = Screen.height });
            graphics.WriteFullScreen(graphics.IsFullScreen);
            graphics.WriteShadowResolution(graphics.CurrShadowResolution);
            graphics.WriteVsync(graphics.VSync);
            graphics.WriteAntiAliasing(m_antiAliasing);
            graphics.WriteAntiAliasing(m_antiAliasingPreset);
            graphics.WriteAdvancedLighting(m_advancedLighting);
            graphics.WriteMotionBlur(m_motionBlur);
        }
    }
}
