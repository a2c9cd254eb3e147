/*
 * Drives a fluid reaction from how far two flasks are tipped by their LinearDrags: each drag's
 * AnimationTime inside its own window adds a share to the time passed to FluidReaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quadanor.Riddlord.Interactions;

public class ChemicalReactionController : MonoBehaviour 
{
	#region Public Fields
	public AnimationHandler FluidReaction;
	public LinearDrag KOHlineDrag;
	public LinearDrag HCNlineDrag;
	public ParticleSystem chemicalReact1;
	public ParticleSystem chemicalReact2;
	public float animaTime;
	#endregion

	#region Private Fields
	public bool applyKOHFlask;
	public bool applyHCNFlask;
	
	private float kohAnimTime;
	private float hcnAnimTime;
	private float t1 = 0;
	private float t2 = 0;
	#endregion

	#region Public Methods

	void Start () 
	{
		
	}
	
	public void SetAnimationTime()
	{
		kohAnimTime = KOHlineDrag.AnimationTime;
		hcnAnimTime = HCNlineDrag.AnimationTime;

		// Outside a window, t1 or t2 keeps its last value and the apply flags never clear, so the
		// sum reflects the last in-window positions. Worked: KOH at 0.68 gives t1 = 0.28 × 1.82 ≈
		// 0.51, and HCN at 0.8 gives t2 = 0.31 × 1.65 ≈ 0.51, so the sum is about 1.02.
		if (0.4 <= kohAnimTime && kohAnimTime <= 0.68)
		{
			applyKOHFlask = true;
			t1 = (kohAnimTime - 0.4f) * 1.82f;
		}
		if (0.49 <= hcnAnimTime && hcnAnimTime <= 0.8)
		{
			applyHCNFlask = true;
			t2 = (hcnAnimTime - 0.49f) * 1.65f;
		}
		// The first particle system plays only once both flasks have entered their windows.
		PlayChemReact1();
		animaTime = t1 + t2;

		// With both drags exactly at 1, the reaction time is forced to 1 and both particle systems
		// are stopped two seconds later.
		if (kohAnimTime == 1 && hcnAnimTime == 1)
		{
			StartCoroutine(Wait());
			animaTime = 1;
		}

		FluidReaction.SetAnimationTime(animaTime);
	}

	void PlayChemReact1()
	{
		if (applyHCNFlask && applyKOHFlask && chemicalReact1 != null)
		{
			chemicalReact1.Play();
		}
	}

	public void PlayChemReact2()
	{
		if (chemicalReact2 != null)
		{
			chemicalReact2.Play();
		}
	}

	public void StopChemicalReactions()
	{
		if (chemicalReact1 != null && chemicalReact1.isPlaying)
		{
			chemicalReact1.Stop();
		}
		if (chemicalReact2 != null && chemicalReact2.isPlaying)
		{
			chemicalReact2.Stop();
		}
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(2);
		StopChemicalReactions();
	}
	#endregion
}
