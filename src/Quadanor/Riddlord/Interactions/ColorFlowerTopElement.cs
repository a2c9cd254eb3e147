/*
 * A movable piece of the color-flower top puzzle. Clicking an unplaced piece hands it to the
 * ColorFlowerTopSolver singleton, which selects it. Selection scales the piece up and enables
 * PlacedCollider, the collider at its target spot. When the solver calls Place, the piece glides
 * to that spot's pose over about a second, then shows the spot's mesh, asks the solver to check
 * the puzzle and destroys itself.
 */
using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class ColorFlowerTopElement : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		#region Properties

		public Transform Transform
		{
			get
			{
				if (m_transform == null)
				{
					m_transform = GetComponent<Transform>();
				}

				return m_transform;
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
				if (m_isSelected != value)
				{
					// The target collider is active only while this piece is selected.
					PlacedCollider.enabled = value;
					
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
		public bool IsPlaced;
		public MeshRenderer PlacedMeshRenderer;
		public Collider PlacedCollider;

		[SerializeField] private Transform m_transform;
		[SerializeField] private bool m_isSelected;

		private Coroutine m_selectionCoroutineInstance;
		private Vector3 m_defaultScale;

		#endregion

		private void Start()
		{
			m_defaultScale = Transform.localScale;
		}

		#region IPointerClickHandler implementation
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsPlaced)
			{
				return;
			}
			
			Singleton<ColorFlowerTopSolver>.Instance.OnElementClick(this);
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

			// Uses the same easing as the body pieces: t reaches 1 after about one second at speed
			// 1, and lerping from the current scale lands exactly on the target at that point.
			while (lerp != 1.0f)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0.0f, 1.0f);
				Transform.localScale = Vector3.Lerp(Transform.localScale, targetScale, lerp);
				yield return null;
			}

			m_selectionCoroutineInstance = null;
		}

		public void Place()
		{
			// Set first so clicks during the move are ignored.
			IsPlaced = true;

			StartCoroutine(MoveCoroutine());
		}
		private IEnumerator MoveCoroutine()
		{
			// StartCoroutine runs this coroutine up to its first yield right away. Start and
			// target are therefore read inside Place, before the solver deselects this piece and
			// disables PlacedCollider.
			Vector3 startPosition = Transform.position;
			Quaternion startRotation = Transform.rotation;
			Vector3 targetPosition = PlacedCollider.transform.position;
			Quaternion targetRotation = PlacedCollider.transform.rotation;

			float lerp = 0.0f;
			float speed = 1.0f;

			// Unlike the scale animation, this lerps between a fixed start and target, so the move
			// is linear: at t=0.5, after about half a second, the piece is halfway.
			while (lerp != 1.0f)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0.0f, 1.0f);
				Transform.position = Vector3.Lerp(startPosition, targetPosition, lerp);
				Transform.rotation = Quaternion.Lerp(startRotation, targetRotation, lerp);
				yield return null;
			}

			PlacedCollider.enabled = false;
			PlacedMeshRenderer.enabled = true;

			// Runs before Destroy, and IsPlaced is already true, so this piece counts as placed in
			// the check.
			Singleton<ColorFlowerTopSolver>.Instance.CheckPuzzle();
			Destroy(gameObject);
		}
	}
}
