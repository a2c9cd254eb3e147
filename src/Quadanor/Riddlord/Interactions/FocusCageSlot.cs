/*
 * Implements a slot in a graph of slots. Clicks are forwarded to the FocusCageSolver singleton,
 * and Connections lists the neighbouring slots, drawn as green lines in the editor while the
 * object is selected. IsEntry, IsVisited, ParentInTree, Trygramm and TrygramRotation are plain
 * public fields with no logic in this class.
 */
using Quadanor.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class FocusCageSlot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		Transform m_transform;
		public Transform Transform
		{
			get
			{
				if (m_transform==null)
				{
					m_transform = GetComponent<Transform>();
				}
				return m_transform;
			}
		}
		public bool IsEntry;

		public bool IsVisited;
		public FocusCageTrygramm Trygramm;
		public FocusCageSlot ParentInTree;
		public List<FocusCageSlot> Connections;

		public Vector3 TrygramRotation;

		public void OnPointerClick(PointerEventData eventData)
		{
			Singleton<FocusCageSolver>.Instance.OnSlotPointerClick(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}

		private void OnDrawGizmosSelected()
		{
			if (Connections != null)
			{
				Gizmos.color = Color.green;
				foreach (var connection in Connections)
				{
					// Every entry in Connections must be non-null, or drawing the gizmo throws.
					Gizmos.DrawLine(this.transform.position, connection.transform.position);
				}
			}
		}
	}
}
