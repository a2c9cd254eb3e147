/*
 * Cycles a label through eight languages, each shown in its own script, and passes every choice to
 * LanguageSettings through SetLanguage. The index is re-read from LanguageSettings on each enable,
 * and Left and Right wrap past either end.
 */
using System.Collections.Generic;
using Quadanor.Core.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchLanguage : MonoBehaviour
    {

        private Text m_label;
        /// <summary>
        /// Display names are fixed native names, so the label needs no localization.
        /// </summary>
        private Dictionary<eLanguage, string> m_states;
        private List<eLanguage> m_keys;
        private int m_currState;
        private int m_stateCount;

        private void Awake()
        {
            InitDictonary();
            m_label = GetComponent<Text>();

            // Awake also sets the index so it is valid before the first enable.
            m_currState = WhatCurrentState(Settings.LanguageSettings.GetInstance().GetLanguge());
            m_stateCount = m_states.Count;
        }

        private void OnEnable()
        {
            m_currState = WhatCurrentState(Settings.LanguageSettings.GetInstance().GetLanguge());
            SetLabelText();
        }

        public void Left()
        {
            m_currState--;
            CreateState();
        }

        public void Right()
        {
            m_currState++;
            CreateState();
        }

        private void CreateState()
        {
            // With eight entries, Right from index 7 returns to 0 and Left from 0 moves to 7.
            if (m_currState == m_stateCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState = m_stateCount - 1;
            }

            Settings.LanguageSettings.GetInstance().SetLanguage(m_keys[m_currState]);
            SetLabelText();
        }

        /// <summary>
        /// The last matching entry wins; a language not in the table falls back to index 0, the
        /// first key.
        /// </summary>
        private int WhatCurrentState(eLanguage currValue)
        {
            int index = 0;
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (m_keys[i] == currValue)
                {
                    index = i;
                }
            }
            return index;
        }

        private void SetLabelText()
        {
            m_label.text = m_states[m_keys[m_currState]];
        }

        private void InitDictonary()
        {
            m_states = new Dictionary<eLanguage, string>
        {
            {eLanguage.English, "English"},
            {eLanguage.Russian, "Русский"},
            {eLanguage.German, "Deutsch"},
            {eLanguage.French, "Français"},
            {eLanguage.Spanish, "Español"},
            {eLanguage.Italian, "Italiano"},
            {eLanguage.Сhinese, "中文"},
            {eLanguage.Japanese, "日本語"}
        };
            m_keys = new List<eLanguage>(m_states.Keys);
        }
    }
}
