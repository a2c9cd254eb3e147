/*
 * Waits for both RedSt and BlueSt to be active, then fires OnSolved after OnSolvedDelay seconds;
 * Reset deactivates both unless both are already active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CasketWithBattleController : MonoBehaviour 
{
	#region  Public Fields
	public UnityEvent OnSolved;
	public GameObject RedSt;
	public GameObject BlueSt;
	public float OnSolvedDelay = 0.5f;
	#endregion
	
	#region Public Methods

	public void CheckState()
	{
		// Each call made while both are active starts its own delayed invocation, so two such
		// calls fire OnSolved twice.
		if (RedSt.activeInHierarchy && BlueSt.activeInHierarchy)
		{
			StartCoroutine(OnSolvedInvoke(OnSolvedDelay));
		}
	}
	public void Reset()
	{
		// With both active this condition is false, so a solved pair is left untouched.
		if (!RedSt.activeInHierarchy || !BlueSt.activeInHierarchy)
		{
			RedSt.SetActive(false);
			BlueSt.SetActive(false);
		}
	}
	IEnumerator OnSolvedInvoke(float Delay)
	{
		yield return new WaitForSeconds(Delay);
		OnSolved.Invoke();
	}
	#endregion
}
