/*
 * Binds a toggle to vertical sync: enabling shows whether QualitySettings.vSyncCount is above
 * zero, and changes set the pending flag that Apply turns into a count of 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchVSync : MonoBehaviour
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
            Toggle.isOn = GraphicsSettings.GetInstance().VSync;
        }

        public void OnToggleValueChanged(bool value)
        {
            GraphicsSettings.GetInstance().WriteVsync(value);
        }
    }
}
