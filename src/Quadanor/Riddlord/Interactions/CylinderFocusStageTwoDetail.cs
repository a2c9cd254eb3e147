/*
 * A detail for the second stage of the cylinder focus puzzle that turns pointer drags into
 * discrete rotate requests to the CylinderFocusStageTwoSolver singleton. Drags are ignored while
 * that solver is in transition or solved.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
	public class CylinderFocusStageTwoDetail : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Transform Transform;
		public Vector2 Drag;

		public UnityEvent PlayRotationSound;

		public float m_dragThreshold;

		private void Awake()
		{
			Transform = GetComponent<Transform>();
		}
		private void Start()
		{
			// Overwrites any inspector value; the threshold is measured in the units of the
			// event's pointer delta.
			m_dragThreshold = 7.0f;
		}

		#region IBeginDragHandler Methods
		public void OnBeginDrag(PointerEventData eventData)
		{
			Drag = Vector2.zero;
		}

		#endregion

		#region IDragHandler Methods
		public void OnDrag(PointerEventData eventData)
		{
			if (Singleton<CylinderFocusStageTwoSolver>.Instance.IsInTransition || Singleton<CylinderFocusStageTwoSolver>.Instance.IsSolved)
			{
				return;
			}

			if (PlayRotationSound != null)
			{
				PlayRotationSound.Invoke();
			}

			Drag += eventData.delta;

			// Example: deltas (3,1), (4,-1) and (2,0) sum to (9,0), longer than 7 and mostly
			// horizontal, so one horizontal rotation is requested. Resetting Drag lets a long drag
			// trigger several steps.
			if (Drag.magnitude > m_dragThreshold)
			{
				if (Mathf.Abs(Drag.x) > Mathf.Abs(Drag.y))
				{
					Singleton<CylinderFocusStageTwoSolver>.Instance.RotateHorizontally(this);
				}
				else
				{
					Singleton<CylinderFocusStageTwoSolver>.Instance.RotateVertically(this, Mathf.Sign(Drag.y));

				}
				Drag = Vector2.zero;
			}
		}

		#endregion

		#region IEndDragHandler Methods
		public void OnEndDrag(PointerEventData eventData)
		{
		}
		#endregion
	}
}
