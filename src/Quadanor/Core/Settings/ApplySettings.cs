/*
 * Commits every settings group by calling each singleton's Apply in turn: graphics, language,
 * application, then audio.
 */
namespace Quadanor.Core.Settings
{
    public static class ApplySettings
	{
        public static void Apply()
        {
            Settings.GraphicsSettings.GetInstance().Apply();  
            Settings.LanguageSettings.GetInstance().Apply();
            Settings.ApplicationSettings.GetInstance().Apply();
            Settings.AudioSettings.GetInstance().Apply();
        }
    }
}
