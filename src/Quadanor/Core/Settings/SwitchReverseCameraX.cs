/*
 * Binds a toggle to the reverse-camera-X flag: enabling reads the saved value from PlayerPrefs
 * through ApplicationSettings, and changes set the pending flag, which Apply saves and announces.
 */
using Quadanor.Core.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchReverseCameraX : MonoBehaviour
    {
        private Toggle m_toggle;

        public Toggle Toggle
        {
            get
            {
                if (m_toggle == null)
                    m_toggle = GetComponent<Toggle>();
                return m_toggle;
            }
        }

        private void OnEnable()
        {
            Toggle.isOn = ApplicationSettings.GetInstance().GetReverseCameraX();
        }

        public void OnToggleValueChanged(bool value)
        {
            ApplicationSettings.GetInstance().SetReverseCameraX(value);
        }
    }
}
