/*
 * When ManualInit is set, Start invokes the configured event, after Delay seconds if Delay is
 * positive. Ticking ApplyNow reruns that logic once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions{
	public class Cheats : Singleton<Cheats> {
		public float Delay;
		public UnityEvent Event;

		public bool ManualInit = false;

		public bool ApplyNow;

		public void Start () {
			if(ManualInit){
				if(Delay > 0)
					StartCoroutine(InitializationCoroutine(Delay));
				else
					Initialize();
			}
		}

		void Update(){
			if(ApplyNow){
				// Cleared before Start runs, so each tick triggers only one run.
				ApplyNow = false;
				Start();
			}
		}

		public void Initialize(){
			if(Event != null)
				Event.Invoke();
		}

		IEnumerator InitializationCoroutine(float delay){
			yield return new WaitForSeconds(delay);
			Initialize();
		}
	}
}
