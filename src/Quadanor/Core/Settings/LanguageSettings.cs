using Quadanor.Core.Localization;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Settings
{
    /// <summary>
    /// Singleton holding the interface language. A change is in force at once for the labels;
    /// Apply keeps it for the next start.
    /// </summary>
    public class LanguageSettings
    {
        public UnityEvent OnLanguageChanged;

        private static LanguageSettings instance;

        private eLanguage m_language;
        private string m_languageKey = "Language";

        public LanguageSettings()
        {
            OnLanguageChanged = new UnityEvent();
            m_language = (eLanguage)PlayerPrefs.GetInt(m_languageKey, (int)eLanguage.English);
        }

        public static LanguageSettings GetInstance()
        {
            if (instance == null)
                instance = new LanguageSettings();
            return instance;
        }

        public eLanguage GetLanguge()
        {
            return m_language;
        }

        /// <summary>
        /// Index of the language in ScriptableLocalization.allLanguage.
        /// </summary>
        public int GetLangugeID()
        {
            return (int)m_language;
        }

        public void SetLanguage(eLanguage language)
        {
            if (m_language != language)
            {
                m_language = language;
                OnLanguageChanged.Invoke();
            }
        }

        public void Apply()
        {
            PlayerPrefs.SetInt(m_languageKey, (int)m_language);
            PlayerPrefs.Save();
        }
    }
}
