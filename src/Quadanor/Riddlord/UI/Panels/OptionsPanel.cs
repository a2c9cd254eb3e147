using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using UnityEngine;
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

        //Methods
        public override void Show()
        {
            // The language switch changes the language at once, so the one in force is kept here.
            m_language = LanguageSettings.GetInstance().GetLanguge();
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
        /// application settings as last applied, and the screen, shadows and vertical sync.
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
        }
    }
}
