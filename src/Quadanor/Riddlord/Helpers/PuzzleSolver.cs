/*
 * Keeps the latest active-object name as Area. Solve runs Interact on every interactable of the
 * first solution whose AreaName equals Area.
 */
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using UnityEngine;
using System.Linq;

namespace Quadanor.Riddlord.Helpers{
	public class PuzzleSolver : Quadanor.Core.Singleton<PuzzleSolver> {
		public string Area;
		public List<AreaSolution> Solutions;

		/// <summary>
		/// Serializable so the per-area interactable lists can be filled in the inspector.
		/// </summary>
		[System.Serializable]
		public class AreaSolution{
			public string AreaName;
			public List<Interactable> Interactables;
		}

		void Start(){
			Initialize();
		}

		/// <summary>
		/// Follows the active object, so Solve picks the area the player is in.
		/// </summary>
		public void Initialize(){
			Singleton<ActiveObjectResolver>.Instance.OnActiveObjectChanged.AddListener(OnActiveObjectChanged);
		}

		void OnActiveObjectChanged(string area){
			Area = area;
		}

		public void Solve(){
			// When no solution matches Area, Solve does nothing.
			var solution = Solutions.FirstOrDefault(x=>x.AreaName == Area);
			if(solution != null){
				foreach(var s in solution.Interactables)
					s.Interact();
			}
		}
	}
}
