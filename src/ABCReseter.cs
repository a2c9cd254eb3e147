/*
 * On start, sets _STEP to 0 on this renderer's own material instance and zeroes _Emissive2amount
 * on both it and the assigned buttons material.
 */
using UnityEngine;

public class ABCReseter : MonoBehaviour 
{
	#region Public Fields
	public Material buttons;
	#endregion

	#region Private Fields
	private Material _puzzleMat;
	#endregion

	#region Private Methods
	void Start () 
	{
		_puzzleMat = GetComponent<MeshRenderer>().material;
		_puzzleMat.SetInt("_STEP", 0);
		_puzzleMat.SetFloat("_Emissive2amount", 0);
		buttons.SetFloat("_Emissive2amount", 0);
	}
	void Update () {
		
	}
	#endregion
}
