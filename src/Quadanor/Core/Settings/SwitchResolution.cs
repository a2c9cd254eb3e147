/*
 * Cycles a label through the screen modes from GraphicsSettings.ScreenResolutions, shown as width
 * x height, and writes the chosen one as the pending resolution used by GraphicsSettings.Apply.
 * The list is built once in Awake, so it reflects the full-screen state and current aspect ratio
 * at that moment; the selected index is re-read from the live resolution on every enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchResolution : MonoBehaviour
    {

        private Text m_label;
        private Dictionary<Resolution, string> m_states;
        private List<Resolution> m_keys;
        private int m_currState;
        private int m_statesCount;

        private void Awake()
        {
            InitDictonary();
            // Matched by size only, against the live resolution, not the pending one.
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrResolution);
            m_label = GetComponent<Text>();
            m_statesCount = m_states.Count;

        }

        private void OnEnable()
        {
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrResolution);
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
            // Right past the last entry returns to the first and Left before the first jumps to
            // the last; with five modes, index 5 becomes 0 and -1 becomes 4.
            if (m_currState == m_statesCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState = m_statesCount - 1;
            }

            Settings.GraphicsSettings.GetInstance().WriteResolution(m_keys[m_currState]);
            SetLabelText();
        }

        /// <summary>
        /// Compares width and height; the last match in the list wins. Returns 0 when none match.
        /// </summary>
        private int WhatCurrentState(Resolution currValue)
        {
            int index = 0;
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (m_keys[i].width == currValue.width && m_keys[i].height == currValue.height)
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
            Resolution[] resolutions = Settings.GraphicsSettings.GetInstance().ScreenResolutions();
            m_states = new Dictionary<Resolution, string>();
            for (int i = 0; i < resolutions.Length; i++)
            {
                // The label holds only width and height, e.g. 1280 x 720.
                string key = resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString();
                m_states.Add(resolutions[i], key);
            }
            m_keys = new List<Resolution>(m_states.Keys);
        }
    }
}
