/*
 * Reaction that saves the game one second after it fires. The wait runs as a coroutine on the
 * shared CoroutineHandler rather than on this object.
 */
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core.Saver;
using Quadanor.Riddlord;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.ConditionReaction
{
	public class SaveReaction : Reaction
	{
		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()    // save game
		{
			Singleton<CoroutineHandler>.Instance.StartCoroutine(PushWaiter());
		}

		IEnumerator PushWaiter()
		{
			yield return new WaitForSeconds(1);
			Saver.Saver.GetInstance().Save();
		}
	}
}
