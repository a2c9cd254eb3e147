/*
 * Checks whether all details of the cylinder focus puzzle sit at nearly the same angle around z.
 * Awake keeps the first detail's rotation as the reference and scrambles the rest. CheckPuzzle,
 * called when a drag ends, measures the spread of the angles. On success it raises OnSolved and
 * rotates every detail back to the reference.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

using Quadanor.Core;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Riddlord.Interactions
{
	public class CylinderFocusSolver : Singleton<CylinderFocusSolver>
	{
		public UnityEvent OnSolved;

		public bool IsSolved;

		public Transform[] Details;

		public Transform Container;

		public Material DetailsMaterial;

		private Quaternion m_defaultDetailRotation;

		protected override void Awake()
		{
			m_defaultDetailRotation = Details[0].localRotation;

			// Starts at 1 so the first detail keeps its rotation.
			for (int i = 1; i < Details.Length; i++)
			{
				Transform detail = Details[i];
				detail.localEulerAngles = new Vector3(detail.localEulerAngles.x, detail.localEulerAngles.y, UnityEngine.Random.Range(0.0f, 360.0f));
			}
		}

		private void Start()
		{
			// Resets the dissolve value on the assigned material asset itself, so every renderer
			// using it sees the change.
			DetailsMaterial.SetFloat("_DissolveAmount", 0.0f);
		}

		public void CheckPuzzle()
		{
			if (IsSolved)
			{
				return;
			}

			float minAngle = 180;
			float maxAngle = -180;

			foreach (Transform detail in Details)
			{
				// The rings turn about z. Euler angles are 0 to 360, so values above 180 are
				// shifted into -180 to 180.
				float angle = detail.localEulerAngles.z;

				if (angle < -180)
				{
					angle += 360;
				}
				else if (angle > 180)
				{
					angle -= 360;
				}

				if (angle < minAngle)
				{
					minAngle = angle;
				}

				if (angle > maxAngle)
				{
					maxAngle = angle;
				}
			}

			// Example: details at 355 and 5 degrees become -5 and 5, a spread of 10, which solves
			// the puzzle; 350 and 5 give 15, which does not.
			float difference = Mathf.Abs(maxAngle - minAngle);

			if (-15.0f < difference && difference < 15.0f)
			{
				IsSolved = true;

				if (OnSolved != null)
				{
					OnSolved.Invoke();
				}

				Singleton<PreviewItemController>.Instance.ResetItemRotationAndScale(1.0f);

				// Each frame slerps from the current rotation with a growing t, so every detail
				// lands exactly on the reference when t reaches 1, after about one second.
				StartCoroutine(AlignDetails());
			}
		}

		private IEnumerator AlignDetails()
		{
			float lerp = 0.0f;
			float speed = 1.0f;

			while (lerp != 1.0f)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0.0f, 1.0f);

				foreach (Transform detail in Details)
				{
					detail.localRotation = Quaternion.Slerp(detail.localRotation, m_defaultDetailRotation, lerp);
				}
				yield return null;
			}
		}
	}
}
