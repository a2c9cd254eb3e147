/*
 * Sets the orbit camera's YMin to MinY when ChangeAngelMinY is called, unless no camera is
 * assigned.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Camera;
using UnityEngine;

public class ChangerAngelsForCameras : MonoBehaviour
{
	public CameraOrbitCenter CameraOrbit;
    public float MinY;

	public void ChangeAngelMinY()
	{
		if (CameraOrbit != null)
			CameraOrbit.YMin = MinY;
	}
}
