/*
 * Tilting a hemisphere by drag rolls a ball through a labyrinth animation. Each frame, Update
 * compares the ball's facing direction with the tilt direction, and their dot product sets a
 * velocity that advances AnimationTime within [0, 1], which samples BallClip. Past 0.95 the puzzle
 * is marked solved, a coroutine eases the ball to the clip's end, and Solve raises OnSolved.
 * Rolling sounds follow whether the ball actually moved.
 */
using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class HemisphereLabyrinthSolver : Singleton<HemisphereLabyrinthSolver>, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public UnityEvent OnSolved;
		public bool IsSolved;

		public Transform HemisphereTransform;

		public GameObject BallObject;
		public Transform BallTransform;
		public AnimationClip BallClip;

		public float AnimationSpeed = 1f;
		public float Velocity;
		public float AnimationTime;

		public float RotationSpeed = 1;

		public Vector3 TiltRestrictionsMax;
		public Vector3 TiltRestrictionsMin;
		public Vector3 SphereRotation;

		public Vector3 BallDir;
		public Vector3 SphereDir;

		public float Parallel;

		public UnityEvent BallInLabyrintPlaySound;
		public UnityEvent PauseSoundBallInLabyrint;

		float clipLength;

		bool playSound = true;

		float previousAnimTime;

		protected override void Awake()
		{
			clipLength = BallClip.length;
			previousAnimTime = AnimationTime;
		}

		private void Start()
		{
		}

		private void Update()
		{
			if (IsSolved)
			{
				return;
			}

			BallDir = -BallTransform.right.normalized;
			// A tilt of (x, y) becomes the direction (y, -x) in the hemisphere's frame. With no
			// tilt the normalized vector is zero, so Parallel is 0 and the ball stays put.
			SphereDir = HemisphereTransform.TransformDirection(new Vector3(SphereRotation.y, -SphereRotation.x, 0).normalized);

			Parallel = Vector3.Dot(BallDir, SphereDir);

			// For example, Parallel 0.5 with AnimationSpeed 1 at 60 fps advances about 0.008 per
			// frame, and a negative Parallel rolls the ball back toward 0.
			Velocity = Mathf.Clamp(Parallel * AnimationSpeed, -1, 1);
			AnimationTime = Mathf.Clamp(AnimationTime + Time.deltaTime * Velocity, 0, 1);

			// Sound plays only while the ball moved at least 0.001 since last sounded;
			// previousAnimTime updates only then.
			if (HasAnimTimeChanged())
			{
				BallInLabyrintPlaySound?.Invoke();
				previousAnimTime = AnimationTime;
			}
			else
			{
				PauseSoundBallInLabyrint?.Invoke();
			}


			BallClip.SampleAnimation(BallObject, AnimationTime * (clipLength));

			// Setting IsSolved stops Update and dragging at once, so the finishing coroutine
			// starts only once.
			if (AnimationTime >= 0.95f)
			{
				IsSolved = true;
				StartCoroutine(FinishingAnimation());
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (IsSolved)
			{
				return;
			}

			Vector3 currentRotation = HemisphereTransform.localEulerAngles;
			// Angles above 180 become negative (350 becomes -10) so the limits can straddle zero.
			// Vertical pointer motion tilts around x, horizontal motion around y.
			SphereRotation = new Vector3(
				Mathf.Clamp((currentRotation.x > 180 ? currentRotation.x - 360 : currentRotation.x) - Time.deltaTime * RotationSpeed * eventData.delta.y, TiltRestrictionsMin.x, TiltRestrictionsMax.x),
				Mathf.Clamp((currentRotation.y > 180 ? currentRotation.y - 360 : currentRotation.y) - Time.deltaTime * RotationSpeed * eventData.delta.x, TiltRestrictionsMin.y, TiltRestrictionsMax.y),
				HemisphereTransform.localEulerAngles.z);

			HemisphereTransform.localEulerAngles = SphereRotation;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			PauseSoundBallInLabyrint?.Invoke();
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawRay(BallTransform.position, BallDir);
			Gizmos.color = Color.green;
			Gizmos.DrawRay(BallTransform.position, SphereDir);
		}

		IEnumerator FinishingAnimation()
		{
			while (AnimationTime != 1)
			{
				AnimationTime = Mathf.Lerp(AnimationTime, 1, Time.deltaTime);

				// Lerp only approaches 1, so the value snaps to 1 at 0.98 to let the loop end.
				if (AnimationTime >= 0.98f)
				{
					AnimationTime = 1;
				}

				BallClip.SampleAnimation(BallObject, AnimationTime * (clipLength));
				yield return null;
			}

			Solve();
		}

		public void Solve()
		{
			IsSolved = true;
			OnSolved?.Invoke();
		}

		/// <summary>
		/// Returns true once AnimationTime is at least 0.001 away from the last value that played a
		/// sound.
		/// </summary>
		private bool HasAnimTimeChanged()
		{
			float delta = (Mathf.Abs(Mathf.Abs(AnimationTime) - Mathf.Abs(previousAnimTime)));
			if (delta < 0.001f)
			{
				return false;
			}
			return true;
		}
	}
}
