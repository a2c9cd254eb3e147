/*
 * Forwards a tap on this button to the ABCPuzzleController singleton, which reads the button's
 * GameObject name as the tapped letter.
 */
using UnityEngine;
using Quadanor.Riddlord.Interactions;
using Quadanor.Core;

public class ABCButtons : MonoBehaviour 
{
	#region Private Methods
	public void GetNameOfButton()
    {
		Singleton<ABCPuzzleController>.Instance.GetNameTapButton(this);
    }
	public void SetMoreIntensety()
    {
		Material mainMaterial = GetComponent<MeshRenderer>().material;
    }
    #endregion
}
