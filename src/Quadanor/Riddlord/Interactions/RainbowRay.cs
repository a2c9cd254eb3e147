/*
 * A clickable ray of the linking puzzle that forwards clicks to the solver singleton and glides
 * between three spots: its start position at full scale, and the reanimator point or its socket at
 * half scale. Every move goes through one coroutine handle, stopped before a new move starts so
 * only one animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class RainbowRay : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Transform Transform
        {
            // Uses the serialized reference if one was assigned, otherwise fetches and caches the
            // component on first use.
            get 
            {
                if(m_transform == null)
                {
					m_transform = GetComponent<Transform>();
                }
                
                return m_transform;
            }
        }

        public SphereCollider Collider
        {
            get 
            {
                if(m_collider == null)
                {
					m_collider = GetComponent<SphereCollider>();
                }
                
                return m_collider;
            }
        }
                
        public Vector3 DefaultPosition;
        public bool Solved;
        
        [SerializeField]
        private Transform m_transform;
        
        [SerializeField]
        private SphereCollider m_collider;

        public Transform CorrectLinkPosition;
        public Collider CorrectLinkCollider;

		private Coroutine m_moveCoroutine;

        private void Start()
        {
            // Records the world position at Start, overwriting any serialized value, so returning
            // home means going back to this spot.
            DefaultPosition = Transform.position;
        }

		public void OnPointerClick(PointerEventData eventData) 
		{
			// No solved check here; the solver ignores ray clicks once the puzzle is solved.
			Singleton<RainbowLinkingSolver>.Instance.OnRayClick(this);
		}

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }                        
        
        public void MoveToReanimatorPosition()
        {
            if (m_moveCoroutine != null)
            {
                StopCoroutine(m_moveCoroutine);
            }
            // The reanimator point is read at call time, so moving it later changes where the next
            // selected ray goes.
            m_moveCoroutine = StartCoroutine(MoveCoroutine(Singleton<RainbowLinkingSolver>.Instance.RayReanimatorPosition.position, Vector3.one * 0.5f));
        }
        
        public void MoveToDefaultPosition()
        {
            if (m_moveCoroutine != null)
            {
                StopCoroutine(m_moveCoroutine);
            }
            m_moveCoroutine = StartCoroutine(MoveCoroutine(DefaultPosition, Vector3.one));
        }
        
        public void MoveToSocketPosition()
        {
			if (m_moveCoroutine != null)
			{
				StopCoroutine(m_moveCoroutine);
			}
			m_moveCoroutine = StartCoroutine(MoveCoroutine(CorrectLinkPosition.position, Vector3.one * 0.5f));
        }

		private IEnumerator MoveCoroutine(Vector3 position, Vector3 scale)
		{
			float lerp = 0;
			float speed = 1f;

			// Each step lerps from the current position and scale, so motion eases out; lerp hits
			// 1 after about one second at speed 1 and the last step lands exactly on the target.
			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

				Transform.position = Vector3.Lerp(Transform.position, position, lerp);
				Transform.localScale = Vector3.Lerp(Transform.localScale, scale, lerp);
				yield return null;
			}
			
			// Clearing the handle lets the next move skip StopCoroutine.
			m_moveCoroutine = null;
		}
    }
}
