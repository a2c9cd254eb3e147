using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    /// <summary>
    /// Toggle bound to motion blur. The choice stays pending until graphics Apply.
    /// </summary>
    public class SwitchMotionBlur : MonoBehaviour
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
            Toggle.isOn = GraphicsSettings.GetInstance().MotionBlur;
        }

        public void OnToggleValueChanged(bool value)
        {
            GraphicsSettings.GetInstance().WriteMotionBlur(value);
        }
    }
}
