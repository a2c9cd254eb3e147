using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Camera
{
	/// <summary>
	/// A point the camera orbits around, at Radius (times a multiplier) and between YMin and YMax degrees
	/// of pitch. OnAreaExit is raised when the camera moves on to another center.
	/// </summary>
	public class CameraOrbitCenter : MonoBehaviour
	{
		public float Radius = 5f;
		public float YMin = -20f;
		public float YMax = 80f;
		public UnityEvent OnAreaExit = new UnityEvent();

		float m_radiusMultiplier = 1f;

		public float CurrentRadius
		{
			get { return Radius * m_radiusMultiplier; }
		}

		/// <summary>
		/// The hash snapshots name their center by; taken from the name, so it holds across runs.
		/// </summary>
		public int Hash
		{
			get { return Animator.StringToHash(name); }
		}

		public void ActivateThisOrbitCenter(float delay)
		{
			CameraOrbitController.Instance.ActivateOrbitCenter(this, delay);
		}

		public void SetRadiusMultiplier(float multiplier)
		{
			m_radiusMultiplier = multiplier;
		}
	}
}
