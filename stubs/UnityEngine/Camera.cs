// Stand-in for Unity's Camera: a perspective view from its transform over the whole Screen, with world/screen/viewport conversions; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Looks along its transform's forward axis with a vertical field of view in degrees; screen points are
    /// pixels from the lower-left corner, and their z is the depth along the view axis.
    /// </summary>
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = v.z * TanHalfFov;
            return new Vector3((v.x / (h * Aspect) + 1f) * 0.5f, (v.y / h + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalfFov;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * h * Aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>From the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
