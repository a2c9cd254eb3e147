/*
 * Represents one clickable piece of the color-flower body puzzle. A click hands the piece to the
 * ColorFlowerBodySolver singleton, unless the puzzle is solved or the piece is already placed. The
 * solver then drives selection and placement. Selection is shown by scaling the piece up to 1.5
 * and later back to the scale it had at Start.
 */
using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class ColorFlowerBodyElement : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		#region Properties

		public Transform Transform
		{
			get
			{
				// Looks the component up only while no reference is stored, so a reference
				// assigned in the inspector is used as is.
				if (m_transform == null)
				{
					m_transform = GetComponent<Transform>();
				}

				return m_transform;
			}
		}
		public Collider Collider
		{
			get
			{
				if (m_collider == null)
				{
					m_collider = GetComponent<Collider>();
				}

				return m_collider;
			}
		}

		public bool IsSelected
		{
			get
			{
				return m_isSelected;
			}
			set
			{
				// Only a real change restarts the animation. A running scale coroutine is stopped
				// first so that two coroutines never write localScale at the same time.
				if (m_isSelected != value)
				{
					m_isSelected = value;

					if (m_selectionCoroutineInstance != null)
					{
						StopCoroutine(m_selectionCoroutineInstance);
					}

					m_selectionCoroutineInstance = StartCoroutine(SelectionCoroutine(value));
				}
			}
		}
		#endregion

		#region Attributes

		public bool Base;
		public AnimationClip PlacementAnimation;
		public bool IsPlaced;
		public ColorFlowerElementType Type;
		public int Order;

		[SerializeField] private Transform m_transform;
		[SerializeField] private Collider m_collider;
		[SerializeField] private bool m_isSelected;

		private Coroutine m_selectionCoroutineInstance;
		private Vector3 m_defaultScale;

		#endregion

		private void Start()
		{
			// Deselection scales the piece back to this value, captured at Start, rather than to a
			// fixed size.
			m_defaultScale = Transform.localScale;
		}

		#region IPointerClickHandler implementation
		public void OnPointerClick(PointerEventData eventData)
		{
			if (Singleton<ColorFlowerBodySolver>.Instance.IsSolved || IsPlaced)
			{
				return;
			}

			Singleton<ColorFlowerBodySolver>.Instance.OnElementClick(this);
		}
		#endregion

		#region IPointerDownHandler implementation
		public void OnPointerDown(PointerEventData eventData)
		{
		}
		#endregion

		#region IPointerUpHandler implementation
		public void OnPointerUp(PointerEventData eventData)
		{
		}
		#endregion

		private IEnumerator SelectionCoroutine(bool state)
		{
			float lerp = 0.0f;
			float speed = 1.0f;
			Vector3 targetScale = state ? Vector3.one * 1.5f : m_defaultScale;

			// t grows by deltaTime each frame and is clamped, so the loop ends when it reaches
			// 1.0, after about one second at speed 1. Each step lerps from the current scale, so
			// the motion eases out and lands exactly on the target when t hits 1. At 60 fps the
			// first frame uses t≈0.017.
			while (lerp != 1.0f)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0.0f, 1.0f);
				Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);
				yield return null;
			}

			// Clearing the handle tells the setter that no animation is running.
			m_selectionCoroutineInstance = null;
		}
	}
}
