/*
 * Keeps a UI Text filled with the localized string for IDLanguageTitle. While the component is
 * enabled, it refills the text whenever the language setting changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Quadanor.Core.Settings;

namespace Quadanor.Core.Localization
{
    public class LocalizationText : MonoBehaviour
    {
        public Text Title;
        public ScriptableLocalization LocalizationObject;
        [HideInInspector]
        public int IDLanguageTitle;

        void Awake()
        {
            // Falls back to a Text component on the same GameObject when none is assigned.
            if (!Title)
                Title = this.GetComponent<Text>();
        }

        void OnEnable()
        {
            LanguageSettings.GetInstance().OnLanguageChanged.AddListener(Fill);
            Fill();
        }

        private void OnDisable()
        {
            LanguageSettings.GetInstance().OnLanguageChanged.RemoveListener(Fill);
        }

        void Fill()
        {
            Title.text = LocalizationObject.GetText(IDLanguageTitle);

        }
    }
}
