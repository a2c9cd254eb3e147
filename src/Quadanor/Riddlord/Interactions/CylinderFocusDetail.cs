/*
 * One rotatable detail of the cylinder focus puzzle. Dragging turns it about its local z axis, and
 * releasing asks the CylinderFocusSolver singleton whether the details line up. Drags are ignored
 * once the puzzle is solved.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	public class CylinderFocusDetail : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
	{
		public UnityEvent PlayRotationSound;

		public float RotationSpeed = 1.0f;

		public float Direction = 1.0f;

		private Transform m_transform;

		private void Awake()
		{
			m_transform = GetComponent<Transform>();
		}

		#region IBeginDragHandler Methods

		public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
		}

		#endregion

		#region IDragHandler Methods

		public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (CylinderFocusSolver.Instance.IsSolved)
			{
				return;
			}

			if (PlayRotationSound != null)
			{
				PlayRotationSound.Invoke();
			}

			// Direction is the dot product of world right and this detail's forward axis. A detail
			// facing the other way therefore turns in the opposite sense for the same drag.
			// Mathf.Sign gives 1 for zero.
			Direction = Vector3.Dot(Vector3.right, m_transform.forward);
			// Each drag event adds vertical pointer delta × deltaTime × RotationSpeed degrees,
			// with the sign set by Direction.
			m_transform.localEulerAngles = new Vector3(m_transform.localEulerAngles.x, m_transform.localEulerAngles.y, m_transform.localEulerAngles.z + eventData.delta.y * Time.deltaTime * RotationSpeed * Mathf.Sign(Direction));
		}

		#endregion

		#region IEndDragHandler Methods

		public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			CylinderFocusSolver.Instance.CheckPuzzle();
		}

		#endregion
	}
}
