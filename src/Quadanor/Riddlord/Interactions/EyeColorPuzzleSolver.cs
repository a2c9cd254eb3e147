/*
 * Shared state for a drag-and-drop colour puzzle: the rays, raycast camera, socket layer and flags
 * rays use to ignore input. CheckPuzzle marks it solved and raises OnSolved.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	using Camera = UnityEngine.Camera;
	public class EyeColorPuzzleSolver : Singleton<EyeColorPuzzleSolver>
	{
		public bool IsSolved;
		public UnityEvent OnSolved;
		public List<EyeColorRay> Rays;
		public EyeColorRay CurrentRay;
		public LayerMask SocketLayerMask;
		public Camera RaycastCamera;
		public bool IsRayInTransition;

		/// <summary>
		/// Every ray must sit in a socket of its own colour. With an empty Rays list the puzzle
		/// counts as solved at once.
		/// </summary>
		public void CheckPuzzle()
		{
			foreach (EyeColorRay ray in Rays)
			{
				if (!ray.IsInCorrectSocket())
				{
					return;
				}
			}
			IsSolved = true;
			if(OnSolved!=null)
			{
				OnSolved.Invoke();
			}
		}
	}
}
