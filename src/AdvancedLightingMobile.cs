/*
 * On mobile platforms, turns the camera light object on or off to match the advanced lighting
 * graphics setting. It does this once at Start and again on every change event. On other platforms
 * the light is never touched.
 */
using UnityEngine;
using Quadanor.Core.Settings;
using UnityEngine.Events;

public class AdvancedLightingMobile : MonoBehaviour
{
    public GameObject CameraLight;
    GraphicsSettings m_graphics;

	void Start () 
    {
        m_graphics = GraphicsSettings.GetInstance();
        if (m_graphics != null)
        {
            m_graphics.OnAdvancedLightingValueChanged.AddListener(OnAdvancedLightingChanged);
        }
        ChangeAdvanceLightingRuntime();
	}

    void ChangeAdvanceLightingRuntime()
    {
        if (Application.isMobilePlatform && m_graphics != null)
        {
            if (CameraLight == null)
            {
                Debug.LogWarning("You didn't specify the Camera Light object!");
                // A missing CameraLight only logs a warning, so the setting is ignored without
                // throwing.
                return;
            }
            CameraLight.SetActive(m_graphics.AdvancedLighting);
            Debug.Log("Advanced Lighting is active: " + CameraLight.activeInHierarchy);
        }
    }

    void OnAdvancedLightingChanged(bool value)
    {
        ChangeAdvanceLightingRuntime();
    }
}
