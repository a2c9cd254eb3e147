/*
 * Wobbles an object around the local position it had at Awake using per-axis Perlin noise, with
 * State fading Amplitude between 0 and 1 over a coroutine. LateUpdate rebuilds the position from
 * the starting point every frame, so the offset never accumulates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class PerlinNoisePosition : MonoBehaviour
    {
        [SerializeField]
        private bool m_state;

        private Coroutine m_setStateCoroutineInstance;

        public float Amplitude;
        public Vector3 SpeedByAxis;
        
        public Vector3 ScaleByAxis = Vector3.one;        
        public float Speed = 1f;
        
        public float FadeSpeed = 1f;
        
        private Transform m_transform;
        private Vector3 m_startingPosition;

        public bool State
        {
            get
            {
                return m_state;
            }
            set
            {
                if (m_state != value)
                {
                    m_state = value;

                    if (m_setStateCoroutineInstance != null)
                    {
                        StopCoroutine(m_setStateCoroutineInstance);
                    }
                    m_setStateCoroutineInstance = StartCoroutine(SetStateCoroutine(m_state));
                }
            }
        }
        
        private void Awake()
        {
            m_transform = transform;
            m_startingPosition = m_transform.localPosition;
        }
        
        private void LateUpdate()
        {
            // At zero amplitude the position is not written at all, so the object stays wherever
            // the last frame left it.
            if (Mathf.Abs(Amplitude) == 0) 
            {
                return;
            }
                                            
            // PerlinNoise gives about 0 to 1, so * 2 - 1 centres each axis on zero; with Amplitude
            // 0.5 and scale 1 an axis wanders within about ±0.5 of the start, and an axis with
            // speed 0 holds a fixed offset.
            m_transform.localPosition = m_startingPosition + 
                                        new Vector3
                                        (
                                            ScaleByAxis.x * (Mathf.PerlinNoise(Time.time * SpeedByAxis.x, 0) * 2 - 1),
                                            ScaleByAxis.y * (Mathf.PerlinNoise(Time.time * SpeedByAxis.y, 0) * 2 - 1),
                                            ScaleByAxis.z * (Mathf.PerlinNoise(Time.time * SpeedByAxis.z, 0) * 2 - 1)
                                        ) * Amplitude;
        }
        
        private IEnumerator SetStateCoroutine(bool state)
        {
            float lerp = 0;

            // The fade always starts from the full 0 or 1 end rather than the current Amplitude,
            // so reversing mid-fade jumps the value; at FadeSpeed 1 it takes about one second.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * FadeSpeed, 0, 1);

                Amplitude = Mathf.Lerp(state ? 0 : 1, state ? 1 : 0, lerp);

                yield return null;
            }
            // Clearing the handle means the next state change has nothing to stop.
            m_setStateCoroutineInstance = null;
        }
        
        public void SetActive(bool state)
        {
            State = state;
        }
    }
}
