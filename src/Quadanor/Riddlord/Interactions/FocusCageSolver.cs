/*
 * Runs the cage puzzle: clicking a plate selects it, clicking an empty slot sends the selected
 * plate there, and clicking an occupied slot sends that slot's plate back out. Routes come from a
 * breadth-first search over slot Connections that passes only through empty slots and starts or
 * ends at EntrySocket. Occupancy is stored on both the slot and the plate, and it is updated
 * before the plate starts moving. Each finished move calls CheckPuzzle, which sets IsSolved and
 * raises OnSolved once every plate sits on its CorrectSlot.
 */
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class FocusCageSolver : Singleton<FocusCageSolver>
	{
		[SerializeField] private FocusCageTrygramm m_selectedTrygramm;

		public bool IsSolved;
		public UnityEvent OnSolved;

		public bool IsInTransition; 
		public FocusCageSlot EntrySocket;

		public List<FocusCageSlot> Sockets;
		public List<FocusCageTrygramm> Trygramms;

		/// <summary>
		/// Setting the plate that is already selected clears the selection, so a second click on
		/// the same plate toggles it off. The old plate is deselected before the new one is
		/// selected.
		/// </summary>
		public FocusCageTrygramm SelectedTrygram
		{
			get { return m_selectedTrygramm; }
			set
			{
				if (m_selectedTrygramm != value)
				{
					if (m_selectedTrygramm != null)
					{
						m_selectedTrygramm.IsSelected = false;
					}

					m_selectedTrygramm = value;

					if (m_selectedTrygramm != null)
					{
						m_selectedTrygramm.IsSelected = true;
					}
				}
				else if (m_selectedTrygramm != null)
				{
					m_selectedTrygramm.IsSelected = false;
					m_selectedTrygramm = null;
				}
			}
		}

		public void ActivateTrygramms()
		{
			foreach (FocusCageTrygramm trygramm in Trygramms)
			{
				trygramm.gameObject.SetActive(true);
				trygramm.SetSlot(null, true);
				trygramm.PerlinNoisePosition.State = true;
			}
		}

		public void OnTrygrammPointerClick(FocusCageTrygramm trygramm)
		{
			if (IsSolved) return;
			SelectedTrygram = trygramm;
		}

		public void OnSlotPointerClick(FocusCageSlot slot)
		{
			// Slot clicks are ignored while any plate is moving, because every plate writes to
			// this one IsInTransition flag.
			if (IsInTransition | IsSolved)
			{
				return;
			}

			// Inbound paths start at EntrySocket. The path is null when EntrySocket is occupied or
			// when the slot cannot be reached through empty slots.
			if (SelectedTrygram != null && slot.Trygramm == null)
			{
				List<Transform> path = GetPath(EntrySocket, slot, false);
				if (path != null && path.Count > 0)
				{
					// Occupancy is claimed before the move starts, so later paths already route
					// around this slot; a plate moved from another slot frees that one.
					if (SelectedTrygram.Slot != null) SelectedTrygram.Slot.Trygramm = null;
					slot.Trygramm = SelectedTrygram;
					slot.Trygramm.Slot = slot;

					SelectedTrygram.MoveAlongPath(path, false);
					SelectedTrygram = null;
				}
			}
			else if (slot.Trygramm != null)
			{
				// An outbound path may start on an occupied slot, but EntrySocket and every step
				// in between must be empty.
				List<Transform> path = GetPath(slot, EntrySocket, true);

				Debug.Log("out path: " + path);

				if (path != null && path.Count > 0)
				{
					// The first element is the slot the plate already sits on. If that slot is
					// EntrySocket, the list becomes empty and the plate goes straight to its
					// UnusedSlot.
					path.RemoveAt(0);

					slot.Trygramm.MoveAlongPath(path, true);
					// The plate's Slot is cleared first, because slot.Trygramm is still needed
					// here to reach the plate.
					slot.Trygramm.Slot = null;
					slot.Trygramm = null;
				}
			}
		}

		/// <summary>
		/// Because the search is breadth-first, the path has the fewest hops. It runs from start to
		/// target inclusive: entry A linked to B linked to C gives [A, B, C], and start equal to
		/// target gives [A]. Visit marks and parents live on the slots, so all of Sockets is reset
		/// first.
		/// </summary>
		private List<Transform> GetPath(FocusCageSlot start, FocusCageSlot target, bool passIfEntryBlocked = false)
		{
			if (!passIfEntryBlocked && start.Trygramm != null)
			{
				Debug.Log("return null coz first slot is not empty");
				return null;
			}

			foreach (FocusCageSlot socket in Sockets)
			{
				socket.IsVisited = false;
				socket.ParentInTree = null;
			}

			start.IsVisited = true;

			Queue<FocusCageSlot> queue = new Queue<FocusCageSlot>();
			List<Transform> path = new List<Transform>();

			queue.Enqueue(start);

			while (queue.Count > 0)
			{
				FocusCageSlot point = queue.Dequeue();

				if (point == target)
				{
					Debug.Log("reached target. returning path");
					TracePath(point, ref path);

					path.Reverse();

					return path;
				}

				foreach (FocusCageSlot connection in point.Connections)
				{
					if (!connection.IsVisited && connection.Trygramm == null)
					{
						Debug.Log("visiting: " + connection.name + ". parent: " + point.name);

						connection.IsVisited = true;
						connection.ParentInTree = point;
						queue.Enqueue(connection);
					}
				}
			}

			Debug.Log("wut");

			return null;
		}

		/// <summary>
		/// Follows ParentInTree links from the target back to the start, whose parent is null, so
		/// the list comes out reversed.
		/// </summary>
		private void TracePath(FocusCageSlot point, ref List<Transform> path)
		{
			path.Add(point.Transform);

			if (point.ParentInTree != null)
			{
				TracePath(point.ParentInTree, ref path);
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// Transforms outside Sockets, such as a plate's UnusedSlot, get the same parked rotation
		/// that SetSlot uses for a null slot.
		/// </summary>
		public Quaternion GetSlotRotation(Transform slotTransform)
		{
			FocusCageSlot slot = Sockets.FirstOrDefault(x => x.Transform == slotTransform);

			if (slot != null)
			{
				return Quaternion.Euler(Sockets.First(x => x.Transform == slotTransform).TrygramRotation);
			}
			else
			{
				return Quaternion.Euler(-45, -45, -135);
			}
		}

		/// <summary>
		/// Snaps every plate onto its CorrectSlot without animation, then runs CheckPuzzle, which
		/// raises OnSolved.
		/// </summary>
		public static void Solve()
		{
			foreach (FocusCageTrygramm trygramm in Instance.Trygramms)
			{
				trygramm.Transform.SetParent(trygramm.CorrectSlot.Transform);
				trygramm.Slot = trygramm.CorrectSlot;

				trygramm.Transform.localPosition = Vector3.zero;
				trygramm.PerlinNoisePosition.State = false;
				trygramm.Transform.localEulerAngles = trygramm.CorrectSlot.TrygramRotation;
			}

			Instance.CheckPuzzle();
		}

		/// <summary>
		/// Returns at the first plate that is not on its CorrectSlot. An empty Trygramms list
		/// counts as solved.
		/// </summary>
		public void CheckPuzzle()
		{
			foreach (FocusCageTrygramm trygramm in Trygramms)
			{
				if (!trygramm.IsInCorrectSlot())
				{
					return;
				}
			}
			Debug.Log("focus cage solved");
			IsSolved = true;

			OnSolved?.Invoke();
		}

		/// <summary>
		/// Same snap as Solve, but without CheckPuzzle, so IsSolved and OnSolved are left alone.
		/// </summary>
		public void PlaceAllPlatesCorrectly()
		{
			foreach (FocusCageTrygramm trygramm in Instance.Trygramms)
			{
				trygramm.Transform.SetParent(trygramm.CorrectSlot.Transform);
				trygramm.Slot = trygramm.CorrectSlot;

				trygramm.Transform.localPosition = Vector3.zero;
				trygramm.PerlinNoisePosition.State = false;
				trygramm.Transform.localEulerAngles = trygramm.CorrectSlot.TrygramRotation;
			}
		}
	}
}
