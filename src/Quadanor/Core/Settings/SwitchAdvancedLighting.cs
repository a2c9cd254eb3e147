/*
 * Binds a toggle to the pending advanced-lighting choice: enabling syncs the toggle from
 * GraphicsSettings, and changes are written back to take effect on Apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchAdvancedLighting : MonoBehaviour
    {
        private Toggle m_toggle;

        public Toggle Toggle
        {
            get
            {
                // Looked up once on first use and then cached.
                if (m_toggle == null)
                    m_toggle = GetComponent<Toggle>();
                return m_toggle;
            }
        }

        private void OnEnable()
        {
            Toggle.isOn = GraphicsSettings.GetInstance().AdvancedLighting;
        }

        public void OnToggleValueChanged(bool value)
        {
            GraphicsSettings.GetInstance().WriteAdvancedLighting(value);
        }
    }
}
