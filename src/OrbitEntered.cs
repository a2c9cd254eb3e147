/*
 * Polls the scene's camera orbit controller every frame and, the first time its current orbit
 * center is this object, raises OnEntered once and then disables itself.
 */
using Quadanor.Riddlord.Camera;
using UnityEngine;
using UnityEngine.Events;
public class OrbitEntered : MonoBehaviour
{
	public UnityEvent OnEntered;
	CameraOrbitController cameraController;

	void Start()
	{
		cameraController = FindObjectOfType<CameraOrbitController>();
	}

	void Update()
	{
		if(cameraController.CurrentOrbitCenter.gameObject == gameObject)
		{
			OnEntered.Invoke();
			enabled = false;
		}
	}

}
