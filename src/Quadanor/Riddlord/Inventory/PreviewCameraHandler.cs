/*
 * Finds the scene object named "CameraMain" on first use and caches its Camera, so it can be
 * turned on and off. If no such object exists, both calls do nothing, and the lookup is tried
 * again on each access.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Inventory
{
    using Camera = UnityEngine.Camera;
    public class PreviewCameraHandler : MonoBehaviour
    { 
        private Camera m_mainCamera;

        [HideInInspector]
        public Camera MainCamera
        {
            get
            {
                // Unity's null check is also true for a destroyed camera, which makes the lookup
                // run again.
                if (m_mainCamera == null)
                {
                    GameObject mainCamera = GameObject.Find("CameraMain");

                    if (mainCamera != null)
                    {
                        m_mainCamera = mainCamera.GetComponent<Camera>();
                    }
                }

                return m_mainCamera;
            }
        }

        public void DisableCamera()
        {
            if (MainCamera != null)
            {
                MainCamera.enabled = false;
            }
        }

        public void EnableCamera()
        {
            if (MainCamera != null)
            {
                MainCamera.enabled = true;
            }
        }
    }
}
