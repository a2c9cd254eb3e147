/*
 * Animated code-lock button: a click is passed to the stash solver singleton, which decides
 * whether to flip Pressed, and each change of Pressed starts a coroutine that slides the button's
 * local y toward one of two fixed heights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class HiddenStashPuzzleButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {    
        [SerializeField]
        private bool m_pressed;

        private Coroutine m_repositioningCoroutineInstance;

        private Transform m_transform;
        
        public bool Pressed
        {
            get
            {
                return m_pressed;
            }
            set
            {
                // Only a real change restarts the movement, so assigning the current value leaves
                // a running slide alone.
                if (m_pressed != value)
                {
                    m_pressed = value;

                    // Stopping the old slide first keeps two coroutines from fighting over the y
                    // coordinate when the state flips mid-move.
                    if (m_repositioningCoroutineInstance != null)
                    {
                        StopCoroutine(m_repositioningCoroutineInstance);
                    }

                    var y = m_pressed ? -0.377f : -0.4013091f;
                    m_repositioningCoroutineInstance = StartCoroutine(RepositioningCoroutine(y));
                }
            }
        }
        
        private void Awake()
        {
            m_transform = GetComponent<Transform>();
        }
     
        public void OnPointerClick(PointerEventData eventData) 
        {
            // After the solve the buttons stay in the all-pressed state the solver set, since
            // clicks no longer reach it.
            if (Singleton<HiddenStashPuzzleSolver>.Instance.IsSolved)
            {
                return;
            }
            
            Singleton<HiddenStashPuzzleSolver>.Instance.OnButtonClick(this);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        private IEnumerator RepositioningCoroutine(float y)
        {
            float lerp = 0;
            float speed = 1f;

            // Each frame interpolates from the current y, not the start, so the slide eases out;
            // lerp reaches 1 after about one second at speed 1, and that step lands exactly on the
            // target.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

                m_transform.localPosition = new Vector3(m_transform.localPosition.x, Mathf.Lerp(m_transform.localPosition.y, y, lerp), m_transform.localPosition.z);
                yield return null;
            }
        }
    }
}
