/*
 * Cycles a label through the four shadow resolutions from Low to VeryHigh and writes each choice
 * to GraphicsSettings as a pending value, which Apply assigns to QualitySettings.shadowResolution.
 * The index is taken from the live quality setting in Awake and again on each enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchShadowsResolution : MonoBehaviour
    {

        private Text m_label;
        private Dictionary<ShadowResolution, string> m_states;
        private List<ShadowResolution> m_keys;
        private int m_currState;
        private int m_stateCount;

        private void Awake()
        {
            InitDictonary();
            m_label = GetComponent<Text>();

            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrShadowResolution);
            m_stateCount = m_states.Count;
        }

        private void OnEnable()
        {
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrShadowResolution);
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
            // Wraps at both ends: Right from VeryHigh, index 3, returns to Low, and Left from Low
            // goes to VeryHigh.
            if (m_currState == m_stateCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState = m_stateCount - 1;
            }

            Settings.GraphicsSettings.GetInstance().WriteShadowResolution(m_keys[m_currState]);
            SetLabelText();
        }

        /// <summary>
        /// The last match wins; a value missing from the table falls back to index 0, the first
        /// key.
        /// </summary>
        private int WhatCurrentState(ShadowResolution currValue)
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
            // Labels use the enum member names as written, e.g. VeryHigh.
            m_label.text = m_states[m_keys[m_currState]];
        }

        private void InitDictonary()
        {
            m_states = new Dictionary<ShadowResolution, string>
        {
            {ShadowResolution.Low, "Low"},
            {ShadowResolution.Medium, "Medium"},
            {ShadowResolution.High, "High"},
            {ShadowResolution.VeryHigh, "VeryHigh"}
        };
            m_keys = new List<ShadowResolution>(m_states.Keys);
        }
    }
}
