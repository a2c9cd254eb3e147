/*
 * Drives one puzzle plate: it reports clicks to FocusCageSolver, grows its scale while selected,
 * and travels waypoint by waypoint along paths the solver computes. Each move reparents the plate
 * to the waypoint and eases its local position to zero and its rotation to the slot's rotation.
 * While moving, it holds the solver's IsInTransition flag. When a path ends, it asks the solver to
 * check the puzzle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class FocusCageTrygramm : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] private bool m_isInTransition;
		/// <summary>
		/// Mirrors the value into FocusCageSolver.IsInTransition, which blocks slot clicks while
		/// set.
		/// </summary>
		public bool IsInTransition
		{
			get { return m_isInTransition; }
			set
			{
				m_isInTransition = value;
				FocusCageSolver.Instance.IsInTransition = value;
			}
		}

		[SerializeField] private Transform m_transform;
		public Transform Transform
		{
			get
			{
				if (m_transform == null)
				{
					m_transform = GetComponent<Transform>();
				}
				return m_transform;
			}
		}

		[SerializeField] private bool m_isSelected;
		/// <summary>
		/// Only a real change restarts the scale animation, and any animation still running is
		/// stopped so the newest state wins.
		/// </summary>
		public bool IsSelected
		{
			get { return m_isSelected; }
			set
			{
				if (m_isSelected != value)
				{
					m_isSelected = value;

					if (m_selectionCoroutineInstance != null)
					{
						StopCoroutine(m_selectionCoroutineInstance);
					}

					m_selectionCoroutineInstance = StartCoroutine(SelectionCoroutine());
				}
			}
		}

		public FocusCageSlot Slot;
		public FocusCageSlot CorrectSlot;

		public Transform UnusedSlot;

		public PerlinNoisePosition PerlinNoisePosition;

		public static Vector3 DefaultLocalRotationInSlot = new Vector3(0.597f, -0.751f, 1.731f);

		public UnityEvent PlayForwardMoveSound;
		public UnityEvent PlayBackwardMoveSound;

		private Coroutine m_moveAlongPathCoroutineInstance;

		#region Engouncrments

		public bool IsInCorrectSlot()
		{
			if (Slot == null)
			{
				return false;
			}

			return Slot == CorrectSlot;
		}

		#endregion

		#region SetSlot
		/// <summary>
		/// Does nothing while a move runs. A null slot parks the plate under UnusedSlot with
		/// rotation (-45, -45, -135); a real slot uses DefaultLocalRotationInSlot. instant snaps at
		/// once, otherwise MoveCoroutine eases the plate there.
		/// </summary>
		public void SetSlot(FocusCageSlot slot, bool instant = false)
		{
			if (IsInTransition)
			{
				return;
			}

			if (slot != null)
			{
				Slot = slot;
				Transform.SetParent(Slot.Transform);
			}
			else
			{
				Slot = null;
				Transform.SetParent(UnusedSlot);
			}

			Vector3 euler = slot == null ? new Vector3(-45, -45, -135) : DefaultLocalRotationInSlot;

			if (instant)
			{
				Transform.localPosition = Vector3.zero;
				Transform.localEulerAngles = euler;
			}
			else
			{
				StartCoroutine(MoveCoroutine(euler));
			}
		}
		IEnumerator MoveCoroutine(Vector3 euler)
		{
			IsInTransition = true;

			float lerp = 0;
			float speed = 1;

			Quaternion rotation = Quaternion.Euler(euler);

			// lerp is both the progress and the blend factor against the current value, so motion
			// eases out and lands exactly once lerp clamps to 1, after about 1/speed = 1 second.
			// At 60 fps the first frame blends about 0.017 of the way.
			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

				Transform.localPosition = Vector3.Lerp(Transform.localPosition, Vector3.zero, lerp);
				Transform.localRotation = Quaternion.Lerp(Transform.localRotation, rotation, lerp);

				yield return null;
			}

			IsInTransition = false;
		} 
		#endregion

		#region Selection animation
		private Coroutine m_selectionCoroutineInstance;
		IEnumerator SelectionCoroutine()
		{
			float lerp = 0;
			float speed = 1;

			// The target is read once. A later change to IsSelected starts a new coroutine
			// instead.
			Vector3 targetScale = IsSelected ? Vector3.one * 1.3f : Vector3.one;
			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

				Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);

				yield return null;
			}

			m_selectionCoroutineInstance = null;
		}
		#endregion

		#region MoveAlomgPath
		/// <summary>
		/// A return appends UnusedSlot to the caller's list so the plate ends parked. Any running
		/// move is stopped first, so each plate follows one path at a time.
		/// </summary>
		public void MoveAlongPath(List<Transform> path, bool moveToDefaultPosition = false)
		{
			if (moveToDefaultPosition)
			{
				path.Add(UnusedSlot);
			}

			if (m_moveAlongPathCoroutineInstance != null)
			{
				StopCoroutine(m_moveAlongPathCoroutineInstance);
			}

			m_moveAlongPathCoroutineInstance = StartCoroutine(MoveAlongPathCoroutine(path, moveToDefaultPosition));
		}
		IEnumerator MoveAlongPathCoroutine(List<Transform> path, bool enabledPerlinNoise)
		{
			IsInTransition = true;
			PerlinNoisePosition.State = false;

			float lerp = 0;
			float speed = 1;

			// lerp is reset after each waypoint, so every hop takes about one second whatever its
			// length.
			foreach (Transform point in path)
			{
				PlayMoveSound(path);

				Transform.SetParent(point);

				Quaternion rotation = FocusCageSolver.Instance.GetSlotRotation(point);

				// Idle drift resumes only on the final waypoint of a return trip.
				if (path.IndexOf(point) == path.Count - 1 && enabledPerlinNoise)
				{
					PerlinNoisePosition.State = true;			
				}

				while (lerp != 1)
				{
					lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

					Transform.localPosition = Vector3.Lerp(Transform.localPosition, Vector3.zero, lerp);
					Transform.localRotation = Quaternion.Lerp(Transform.localRotation, rotation, lerp);

					yield return null;
				}
				lerp = 0;
			}
			// The move that places the last plate correctly is the one that solves the puzzle.
			FocusCageSolver.Instance.CheckPuzzle();

			m_moveAlongPathCoroutineInstance = null;
			IsInTransition = false;
		} 
		#endregion

		public void OnPointerClick(PointerEventData eventData)
		{
			FocusCageSolver.Instance.OnTrygrammPointerClick(this);
		}

		#region Drag
		public void OnPointerDown(PointerEventData eventData)
		{
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}
		#endregion

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(CorrectSlot.Transform.position, 0.1f);
		}

		/// <summary>
		/// Runs once per waypoint. A path ending at UnusedSlot plays the backward sound.
		/// </summary>
		void PlayMoveSound(List<Transform> path)
		{
			if (path[path.Count - 1] == UnusedSlot)
			{
				PlayBackwardMoveSound?.Invoke();
			}
			else
			{
				PlayForwardMoveSound?.Invoke();
			}
		}
	}
}
