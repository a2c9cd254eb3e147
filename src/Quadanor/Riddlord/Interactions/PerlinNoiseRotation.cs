/*
 * Shakes an object's local Euler angles around their Awake values with per-axis Perlin noise,
 * easing Amplitude toward 1 when State is on and toward 0 when off.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class PerlinNoiseRotation : MonoBehaviour
    {
        // Shake States
        public bool State;

        public float Amplitude;
        public Vector3 SpeedByAxis;
        
        public Vector3 ScaleByAxis = Vector3.one;        
        public float Speed = 1f;
        
        public float FadeSpeed = 1f;
        
        private Transform m_transform;
        private Vector3 m_startingRotation;
        
        private void Awake()
        {
            m_transform = transform;
            m_startingRotation = m_transform.localEulerAngles;
        }
        
        private void Start()
        {
            // Start forces the shake on, overriding any Inspector value of State.
            State = true;
        }

        private void Update()
        {
            // Each frame closes a deltaTime * FadeSpeed share of the remaining gap, e.g. about
            // 1.7% at 60 fps with FadeSpeed 1, so Amplitude approaches its target without a fixed
            // end.
            Amplitude = Mathf.Lerp(Amplitude, (State == true) ? 1f : 0f, Time.deltaTime * FadeSpeed);
                    
            // The noise offset is in degrees and is added to the starting angles, not the current
            // ones.
            m_transform.localEulerAngles = m_startingRotation + 
                                        new Vector3
                                        (
                                            ScaleByAxis.x * (Mathf.PerlinNoise(Time.time * SpeedByAxis.x, 0) * 2 - 1),
                                            ScaleByAxis.y * (Mathf.PerlinNoise(Time.time * SpeedByAxis.y, 0) * 2 - 1),
                                            ScaleByAxis.z * (Mathf.PerlinNoise(Time.time * SpeedByAxis.z, 0) * 2 - 1)
                                        ) * Amplitude;
        }
        
        public void SetActive(bool state)
        {
            State = state;
        }
    }
}
