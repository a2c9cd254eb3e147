/*
 * Lists one button per eLanguage value and lets the player pick one. Start builds the buttons from
 * a prefab and records them in LanguageOptions. Each click sets SelectedLanguage, which recolours
 * the labels so the chosen one is red, and passes the language to LanguageSettings. Show
 * preselects the language LanguageSettings reports. OK runs the caller's callback with the
 * selection and closes, and Close applies the settings.
 */
using Quadanor.Core;
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Quadanor.Riddlord.UI.Panels
{
    public class SelectLanguagePanel : PanelBase
    {
        /// <summary>
        /// Groups each created option with its label, button and language, so the highlight pass
        /// can match labels to languages.
        /// </summary>
        private class LanguageOption
        {
            public GameObject GameObject;
            public RectTransform Transform;
            public Text Text;
            public Button Button;
            public eLanguage Language;
            public bool IsSelected;
        }

        //Components
        public Button ButtonOk;

        //Data
        [SerializeField]
        eLanguage m_selectedLanguage;

        //Associated Prefabs
        public GameObject LanguageOptionPrefab;

        //Parent
        public RectTransform Parent;

        //Instances
        List<LanguageOption> LanguageOptions;

        /// <summary>
        /// The setter always reruns the highlight, even when the value is unchanged.
        /// </summary>
        public eLanguage SelectedLanguage
        {
            get => m_selectedLanguage;
            set
            {
                m_selectedLanguage = value;
                // LanguageOptions must already have been built by Start, or the highlight loop
                // finds a null list.
                OnSelectedLanguageChanged(m_selectedLanguage);
            }
        }

        private void Start()
        {
            //Initialize list
            LanguageOptions = new List<LanguageOption>();

            // One option per enum member, in the order Enum.GetValues returns them, which is
            // ascending by underlying value.
            Array values = Enum.GetValues(typeof(eLanguage));

            foreach (eLanguage language in values)
            {
                GameObject optionGO = Instantiate(LanguageOptionPrefab);
                // Both the object name and the label show the enum identifier as it is, not a
                // localized name.
                optionGO.name = language.ToString();
                RectTransform t = optionGO.transform as RectTransform;
                t.SetParent(Parent);
                // Position and scale are reset after SetParent so the prefab's own transform
                // values do not offset the item.
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                // The prefab needs a child named "LanguageLabel" with a Text component, and a
                // Button on its root.
                Text text = t.Find("LanguageLabel").GetComponent<Text>();
                text.text = language.ToString();
                Button button = optionGO.GetComponent<Button>();
                //Create temporary variable inside loop for clousure problem
                eLanguage specificLanguage = language;
                button.onClick.AddListener(() => OnLanguageOptionButtonClick(specificLanguage));

                //Create instance of Local Class to handle date
                LanguageOption option = new LanguageOption();
                option.GameObject = optionGO;
                option.Transform = t;
                option.IsSelected = false;
                option.Text = text;
                option.Language = language;
                option.Button = button;

                LanguageOptions.Add(option);
            }
        }

        //Methods
        public override void Show()
        {
            Show(null);
        }
        public void Show(UnityAction<eLanguage> callback)
        {
            SelectedLanguage = LanguageSettings.GetInstance().GetLanguge();
            // The callback is added before Close, so it reads SelectedLanguage before the panel
            // hides.
            if (callback != null)
                ButtonOk.onClick.AddListener(() => callback(SelectedLanguage));
            ButtonOk.onClick.AddListener(Close);
            PanelsController.Instance.ShowPanel(PanelType.SelectLanguage);
        }
        public override void Close()
        {
            // Apply runs on every close, so the last clicked language takes effect even when no
            // callback was given.
            LanguageSettings.GetInstance().Apply();
            ButtonOk.onClick.RemoveAllListeners();
            PanelsController.Instance.HidePanel(PanelType.SelectLanguage);
        }
        public void OnLanguageOptionButtonClick(eLanguage language)
        {
            SelectedLanguage = language;
            LanguageSettings.GetInstance().SetLanguage(language);
        }
        public void OnSelectedLanguageChanged(eLanguage language)
        {
            foreach(LanguageOption option in LanguageOptions)
            {
                // Red marks the selected language; every other label is white.
                option.Text.color = option.Language == language ? Color.red : Color.white;
            }
        }
    }
}
