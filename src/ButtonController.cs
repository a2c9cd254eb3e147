/*
 * A drawer-puzzle button that plays its own tap animation and reports itself to the
 * DrawerWithButtonsController singleton; SetEmission switches the _EMISSION keyword on its own
 * material instance.
 */
using Quadanor.Core;
using UnityEngine;

public class ButtonController : MonoBehaviour {

	#region Public Fields
	public BoxCollider _collider;
	#endregion

	#region Private Fields
	private Animation tap;
	private Material mat;
	public bool rightButton;
	#endregion

	#region  Private Methods

    void Awake () {
		mat = GetComponent<MeshRenderer>().material;
		tap = GetComponent<Animation>();
		_collider = GetComponent<BoxCollider>();
		// The collider starts off, so the button cannot be tapped until something enables
		// _collider again.
		_collider.enabled = false;
	}
	public void SetEmmision(bool state)
	{
		if (state)
		{
			mat.EnableKeyword("_EMISSION");
		}
		else
		{
			mat.DisableKeyword("_EMISSION");
		}
	}
	public void TapOnButton()
	{
		if (tap != null)
		{
			tap.Play();
		}
		Singleton<DrawerWithButtonsController>.Instance.CheckTapButton(this);
	}
	#endregion
}
