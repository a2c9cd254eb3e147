/*
 * Cycles a label through the difficulty options, one entry per DifficultyOption value, and passes
 * each choice to ApplicationSettings as a pending difficulty that Apply later saves. The label
 * text comes from the assigned localization asset and is redrawn whenever LanguageSettings reports
 * a language change while the object is enabled.
 */
using System;
using System.Collections.Generic;
using Quadanor.Core.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchDifficulty : MonoBehaviour
    {
        public ScriptableLocalization Localization;
        
        private Text m_label;
        private Dictionary<int, string> m_states;
        private List<int> m_keys;
        private int m_currState;
        private int m_stateCount;

        private void Awake()
        {
            InitDictonary();
            m_label = GetComponent<Text>();

            m_currState = WhatCurrentState((int)ApplicationSettings.GetInstance().GetDifficulty());
            m_stateCount = m_states.Count;
        }

        private void OnEnable()
        {
            // GetDifficulty reads PlayerPrefs, so reopening the menu shows the saved difficulty,
            // not an unapplied choice.
            m_currState = WhatCurrentState((int)ApplicationSettings.GetInstance().GetDifficulty());
            // Subscribed only while enabled and removed in OnDisable, so a hidden switch does not
            // redraw and no listener is added twice.
            LanguageSettings.GetInstance().OnLanguageChanged.AddListener(SetLabelText);

            SetLabelText();
        }

        private void OnDisable()
        {
            LanguageSettings.GetInstance().OnLanguageChanged.RemoveListener(SetLabelText);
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
            // With two options both buttons just flip: Right from 1 wraps to 0 and Left from 0
            // wraps to 1.
            if (m_currState == m_stateCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState =  m_stateCount - 1;
            }
            
            Settings.ApplicationSettings.GetInstance().SetDifficulty(m_keys[m_currState]);
            SetLabelText();
        }

        private int WhatCurrentState(int currValue)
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

        /// <summary>
        /// Picks a localized entry per option; a key outside both cases leaves the label empty. The
        /// names kept in m_states are not used for display.
        /// </summary>
        private void SetLabelText()
        {
            string label = String.Empty;

            switch (m_keys[m_currState])
            {
                case (int) ApplicationSettings.DifficultyOption.Normal:
                label = Localization.GetText(20);
                break;

                case (int)ApplicationSettings.DifficultyOption.Hardcore:
                label = Localization.GetText(19);
                break;
            }

            m_label.text = label;
        }

        private void InitDictonary()
        {
            m_states = new Dictionary<int, string>();

            foreach (ApplicationSettings.DifficultyOption value in Enum.GetValues(typeof(ApplicationSettings.DifficultyOption)))
            {
                m_states.Add((int) value, value.ToString());
            }

            m_keys = new List<int>(m_states.Keys);
        }
    }
}
