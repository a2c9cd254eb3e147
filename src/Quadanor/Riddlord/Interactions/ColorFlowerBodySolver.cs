/*
 * Runs the color-flower body puzzle: elements report clicks, the solver collects them in pairs,
 * and after a short pause it tries to attach the non-base piece of a pair to the base piece.
 * Spheres are accepted first until the counter reaches 7, then planes, which must go on in
 * ascending Order; the counter reaching 8 marks the puzzle solved. DeselectionCoroutineActive
 * blocks clicks while a pair is being resolved, and the selection list and base flag are reset
 * after each pair.
 */
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	public class ColorFlowerBodySolver : Singleton<ColorFlowerBodySolver>
	{
		public bool IsSolved;
		public UnityEvent OnSolved;

		public Animation Animation;

		public List<ColorFlowerBodyElement> Elements;
		public List<ColorFlowerBodyElement> SelectedElements;

		public bool DeselectionCoroutineActive;
		public ColorFlowerElementType ExpectedElementType;
		public int PlacedExpectedElements;
		public bool IsBaseSelected;

		public UnityEvent PlayPlaceSound;
		public UnityEvent PlayMoveSound;
		public UnityEvent PlayClickOnElementSound;
		public UnityEvent PlayClickOnBaseSound;

		public Transform OriginalParent;
		public ParticleSystem IsSolvedPartical;

		public void OnElementClick(ColorFlowerBodyElement element)
		{
			if (IsSolved)
			{
				return;
			}

			if (DeselectionCoroutineActive)
			{
				return;
			}

			// Clicking a selected element again deselects it, so the list never holds the same
			// element twice.
			if (SelectedElements.Contains(element))
			{
				element.IsSelected = false;
				SelectedElements.Remove(element);

				if (element.Base)
				{
					IsBaseSelected = false;
				}
				
			}
			else
			{
				element.IsSelected = true;
				SelectedElements.Add(element);

				if (element.Base)
				{
					if (PlayClickOnBaseSound != null)
					{
						PlayClickOnBaseSound.Invoke();
					}

					IsBaseSelected = true;
				}
				else
				{
					if (PlayClickOnElementSound != null)
					{
						PlayClickOnElementSound.Invoke();
					}
				}
			}

			// A pair is resolved whether or not it includes the base; two non-base pieces are
			// simply deselected.
			if (SelectedElements.Count == 2)
			{
				StartCoroutine(DeselectionCoroutine());
			}
		}

		private IEnumerator DeselectionCoroutine()
		{
			// Set before the wait so further clicks are ignored until the pair is fully handled,
			// including any placement animation.
			DeselectionCoroutineActive = true;

			yield return new WaitForSeconds(0.5f);

			ColorFlowerBodyElement baseElement = null;

			// This first pass finds the base, so the second pass can reparent onto it no matter
			// which of the two was clicked first.
			foreach (ColorFlowerBodyElement element in SelectedElements)
			{
				if (element.Base)
				{
					baseElement = element;
				}

				element.IsSelected = false;
			}

			foreach (ColorFlowerBodyElement element in SelectedElements)
			{
				if (IsBaseSelected && !element.Base && ExpectedElementType == element.Type)
				{
					// Planes go on in sequence. After the spheres the counter is 1, so the plane
					// with Order 1 is accepted first, then Order 2, and so on; a plane clicked out
					// of turn is not placed.
					if (ExpectedElementType == ColorFlowerElementType.Plane && PlacedExpectedElements != element.Order)
					{
						break;
					}
					
					PlacedExpectedElements++;

					element.IsPlaced = true;
					// With its collider off, a placed piece no longer receives clicks.
					element.Collider.enabled = false;

					Animation.clip = element.PlacementAnimation;

					PlayAllSounds();

					Animation.Play();

					// Waits for the clip's length so the piece is reparented only after the
					// animation has played.
					yield return new WaitForSeconds(element.PlacementAnimation.length);

					Vector3 position = element.Transform.position;
					Quaternion rotation = element.Transform.rotation;

					yield return null;

					// worldPositionStays keeps the world pose, and the saved pose is written back,
					// so the piece stays where it stood when the clip's time ran out.
					element.Transform.SetParent(baseElement.Transform, true);
					element.Transform.position = position;
					element.Transform.rotation = rotation;
				}
			}

			// Example: with the counter at 6, one more sphere makes it 7, which switches the
			// expected type to Plane with the counter at 1. Seven planes with Order 1 to 7 then
			// bring the counter to 8.
			if (ExpectedElementType == ColorFlowerElementType.Sphere && PlacedExpectedElements == 7)
			{
				ExpectedElementType = ColorFlowerElementType.Plane;
				PlacedExpectedElements = 1;
			}
			else if (ExpectedElementType == ColorFlowerElementType.Plane && PlacedExpectedElements == 8)
			{
				Debug.Log("Color flower solved");
				IsSolved = true;

				if (OnSolved != null)
				{
					OnSolved.Invoke();

					if (IsSolvedPartical != null)
					{
						IsSolvedPartical.Play();
					}
				}
			}

			SelectedElements.Clear();
			IsBaseSelected = false;

			DeselectionCoroutineActive = false;
		}

		/// <summary>
		/// Moves every element back under OriginalParent, keeping each one's world pose.
		/// </summary>
		public void SetOriginalParent()
		{
			foreach (ColorFlowerBodyElement element in Elements)
			{
				element.Transform.SetParent(OriginalParent, true);
			}
		}
		public void DisableElementsColliders()
		{
			foreach (ColorFlowerBodyElement element in Elements)
			{
				// Removes the collider components outright rather than disabling them.
				Destroy(element.GetComponent<Collider>());
			}
		}

		private void PlayAllSounds()
		{
			if (PlayMoveSound != null)
			{
				PlayMoveSound.Invoke();
			}

			if (PlayPlaceSound != null)
			{
				PlayPlaceSound.Invoke();
			}
		}
	}
}
