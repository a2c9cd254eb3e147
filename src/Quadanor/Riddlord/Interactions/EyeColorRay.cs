/*
 * Implements a draggable coloured ray that either snaps into a socket or returns to its start
 * point. The drag handlers do nothing while the solver is solved or a ray is moving. On release, a
 * raycast from the solver's camera, limited to the socket layer, finds the socket under the mouse.
 * Placement links ray and socket both ways, then Translate animates the move, holds the solver's
 * transition flag and finally calls CheckPuzzle.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Interactions
{
	public class EyeColorRay : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
	{
		public SkinnedMeshRenderer MeshRenderer;
		Coroutine m_translateCoroutine;
		Vector3 m_defaultPosition;
		[SerializeField] Transform m_transform;
		public Transform Transform
		{
			get
			{
				if(m_transform == null)
				{
					m_transform = GetComponent<Transform>();
				}
				return m_transform;
			}
		}
		public PuzzleColor Color;
		public EyeColorSocket CurrentSocket;

		private void Start()
		{
			// The world position at Start is the home that PlaceIntoDefault returns to.
			m_defaultPosition = Transform.position;
		}
		public bool IsInCorrectSocket()
		{
			if(CurrentSocket == null)
			{
				return false;
			}
			return Color == CurrentSocket.Color;
		}
		public UnityEvent PlayApplyRaySound;
		public UnityEvent PlayOnRayClickSound;
		public void OnBeginDrag(PointerEventData eventData)
		{
			if (Singleton<EyeColorPuzzleSolver>.Instance.IsSolved || Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition)
			{
				return;
			}
			if (PlayOnRayClickSound != null)
			{
				PlayOnRayClickSound.Invoke();
			}
			Singleton<EyeColorPuzzleSolver>.Instance.CurrentRay = this;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (Singleton<EyeColorPuzzleSolver>.Instance.IsSolved || Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition)
			{
				return;
			}
		}
		public void OnEndDrag(PointerEventData eventData)
		{
			if (Singleton<EyeColorPuzzleSolver>.Instance.IsSolved || Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition)
			{
				return;
			}
			Singleton<EyeColorPuzzleSolver>.Instance.CurrentRay = null;

			Ray ray = Singleton<EyeColorPuzzleSolver>.Instance.RaycastCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit,float.MaxValue, Singleton<EyeColorPuzzleSolver>.Instance.SocketLayerMask))
			{
				EyeColorSocket socket = hit.transform.GetComponent<EyeColorSocket>();
				// The ray goes into a socket only if the hit object has a socket component, that
				// socket is empty, and this ray is not already in a socket. Otherwise it goes
				// home, which also frees the socket it held.
				if (socket!=null && socket.Ray==null && CurrentSocket==null)
				{
					PlaceIntoSocket(socket);
				}
				else
				{
					PlaceIntoDefault();
				}
			}
			else
			{
				PlaceIntoDefault();
			}
			
		}
		public void PlaceIntoSocket(EyeColorSocket socket)
		{
			CurrentSocket = socket;
			socket.Ray = this;
			if(m_translateCoroutine!=null)
			{
				StopCoroutine(m_translateCoroutine);
			}
			m_translateCoroutine = StartCoroutine(Translate(socket.transform.position));
		}
		public void PlaceIntoDefault()
		{
			if (CurrentSocket != null) CurrentSocket.Ray = null;
			CurrentSocket = null;
			if (m_translateCoroutine != null)
			{
				StopCoroutine(m_translateCoroutine);
			}
			m_translateCoroutine = StartCoroutine(Translate(m_defaultPosition));
		}
		/// <summary>
		/// lerp grows by deltaTime each frame and is also the fraction covered from the current
		/// position, so the ray eases in and lands exactly when lerp reaches 1, after about one
		/// second. CheckPuzzle runs after every move, including a return home.
		/// </summary>
		IEnumerator Translate(Vector3 position)
		{
			Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition = true;
			float lerp = 0;
			float speed = 1;
			while(lerp!=1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
				Transform.position = Vector3.Lerp(Transform.position, position, lerp);
				yield return null;
			}
			if(PlayApplyRaySound!=null)
			{
				PlayApplyRaySound.Invoke();
			}

			Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition = false;
			Singleton<EyeColorPuzzleSolver>.Instance.CheckPuzzle();
		}
	}
}
