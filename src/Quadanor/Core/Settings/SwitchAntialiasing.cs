/*
 * Cycles a label through anti-aliasing levels with Left and Right, wrapping at both ends, and
 * writes each chosen level and its FXAA preset to GraphicsSettings as pending values. On Awake it
 * hands the inspector-assigned post-processing profiles to GraphicsSettings, which then controls
 * their anti-aliasing and motion blur.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

namespace Quadanor.Core.Settings
{
    public class SwitchAntialiasing : MonoBehaviour
    {
        public PostProcessingProfile[] PostProcessProfiles;

        private Text m_label;
        private Dictionary<int, string> m_states;
        private List<int> m_keys;
        /// <summary>
        /// FXAA presets listed in the same order as the labels: Off and x2 both use
        /// ExtremePerformance, x4 uses Default, and x8 uses ExtremeQuality.
        /// </summary>
        private List<AntialiasingModel.FxaaPreset> m_values;
        private int m_currState;
        private int m_statesCount;

        private void Awake()
        {
            InitDictonary();
            m_label = GetComponent<Text>();
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrAntiAliasing);
            m_statesCount = m_states.Count;

            Settings.GraphicsSettings.GetInstance().SetPostProcessingProfiles(PostProcessProfiles);
        }

        private void OnEnable()
        {
            // Re-read on every enable so the label follows the pending level held by
            // GraphicsSettings.
            m_currState = WhatCurrentState(Settings.GraphicsSettings.GetInstance().CurrAntiAliasing);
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

        /// <summary>
        /// Wraps the index: with four levels, Right from index 3 gives 4 and returns to 0, and Left
        /// from 0 gives -1 and moves to 3.
        /// </summary>
        private void CreateState()
        {
            if (m_currState == m_statesCount)
            {
                m_currState = 0;
            }
            else if (m_currState == -1)
            {
                m_currState = m_statesCount - 1;
            }

            Settings.GraphicsSettings.GetInstance().WriteAntiAliasing(m_keys[m_currState]);
            Settings.GraphicsSettings.GetInstance().WriteAntiAliasing(m_values[m_currState]);

            SetLabelText();
        }

        /// <summary>
        /// The last matching key wins; an unknown level such as 3 falls back to index 0, shown as
        /// Off.
        /// </summary>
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

        public void SetLabelText()
        {
            m_label.text = m_states[m_keys[m_currState]];
        }

        private void InitDictonary()
        {
            m_states = new Dictionary<int, string>
        {
            {0, "Off"},
            {2, "x2"},
            {4, "x4"},
            {8, "x8"}
        };
            m_keys = new List<int>(m_states.Keys);
            m_values = new List<AntialiasingModel.FxaaPreset>(m_keys.Count)
            {
                AntialiasingModel.FxaaPreset.ExtremePerformance,
                AntialiasingModel.FxaaPreset.ExtremePerformance,
                AntialiasingModel.FxaaPreset.Default,
                AntialiasingModel.FxaaPreset.ExtremeQuality
            };
        }
    }
}
