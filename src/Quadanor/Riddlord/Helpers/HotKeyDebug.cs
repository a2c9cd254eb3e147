/*
 * Maps function keys to debug actions on key release: F1 solves the current area's puzzle, F5
 * saves, F9 loads and F10 runs the saver's LoadStep.
 */
using Quadanor.Riddlord.Managers;
using Quadanor.Core;
using Quadanor.Core.Saver;
using UnityEngine;

namespace Quadanor.Riddlord.Helpers{
	public class HotKeyDebug : MonoBehaviour {
		void Start () {
			
		}

		void Update () {
			if(Input.GetKeyUp(KeyCode.F1))
				SolvePuzzle();
			if(Input.GetKeyUp(KeyCode.F5))
				Save();
			if(Input.GetKeyUp(KeyCode.F9))
				Load();
			if(Input.GetKeyUp(KeyCode.F10))
				LoadStep();
		}

		void SolvePuzzle(){
			// Skips solving when no PuzzleSolver instance exists.
			if(Singleton<PuzzleSolver>.Instance != null)
				Singleton<PuzzleSolver>.Instance.Solve();
		}

		void Save(){
			Saver.GetInstance().Save();	
		}

		void Load(){
			Saver.GetInstance().Load();
		}

		void LoadStep(){
			Saver.GetInstance().LoadStep();
		}
	}
}
