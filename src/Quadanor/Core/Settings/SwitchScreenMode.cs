/*
 * Switches a label between Fullscreen and Windowed and writes the choice to GraphicsSettings as
 * the pending mode, which Apply uses when it resizes the screen. The index comes from the live
 * Screen.fullScreen value on every enable; Awake only builds the table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchScreenMode : MonoBehaviour
    {

        private Text m_label;
        private Dictionary<bool, string> m_states;
        private List<bool> m_keys;
        private int m_currState;
        private int m_statesCount;

        private void Awake()
        {
            InitDictonary();
            m_label = GetComponent<Text>();
            m_statesCount = m_states.Count;
        }

        private void OnEnable()
        {
            // Setting the index here, not in Awake, keeps it in step with the mode actually in
            // force each time the menu opens.
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().IsFullScreen);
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
            // With two states both buttons flip the mode: Right from 1 wraps to 0, and Left from 0
            // wraps to 1.
            if (m_currState == m_statesCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState = m_statesCount - 1;
            }

            Settings.GraphicsSettings.GetInstance().WriteFullScreen(m_keys[m_currState]);
            SetLabelText();
        }

        /// <summary>
        /// The last match wins; with only true and false as keys, a match always exists.
        /// </summary>
        private int WhatCurrentState(bool currValue)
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

        public void SetLabelText()
        {
            m_label.text = m_states[m_keys[m_currState]];
        }

        private void InitDictonary()
        {
            m_states = new Dictionary<bool, string>
        {
            {true, "Fullscreen"},
            {false, "Windowed"}
        };
            m_keys = new List<bool>(m_states.Keys);
        }
    }
}
