/*
 * Moves a draggable piece that occupies one HemispherePoint at a time. While dragging, a raycast
 * under the mouse picks the nearest point, HemisphereSumSolver supplies a path of transforms, and
 * Update moves the piece along it at 0.25 units per second, claiming free points it nears. On
 * release the piece returns to its current point and the solver checks the puzzle. Once the solver
 * reports solved, the piece removes its collider and this component, so it stays where it is.
 */
using Quadanor.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


namespace Quadanor.Riddlord.Interactions
{
	public class HemisphereSumSnippet : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{

		public int Value;
		public HemispherePoint CurrentPoint;
		public HemispherePoint TargetPoint;

		public List<Transform> CurrentPath;
		public LayerMask RaycastMask;

		public bool Drag;

		private HemispherePoint newCurrentPoint;

		private Transform m_transform;

		public UnityEvent SnippetPlaySound;

		private void Awake()
		{
			m_transform = GetComponent<Transform>();
		}

		private void Start()
		{
			// Claims the nearest point at startup so occupancy is known before any drag.
			CurrentPoint = HemisphereSumSolver.Instance.GetClosestPoint(m_transform.position);
			CurrentPoint.Snippet = this;
		}

		private void OnEnable()
		{
			HemisphereSumSolver.Instance.OnSolved.AddListener(OnSolved);
		}

		private void OnDisable()
		{
			HemisphereSumSolver.Instance.OnSolved.RemoveListener(OnSolved);
		}

		private void OnSolved()
		{
			HemisphereSumSolver.Instance.OnSolved.RemoveListener(OnSolved);
			Destroy(GetComponent<BoxCollider>());
			Destroy(this);
		}

		private void Update()
		{
			if (Drag && CurrentPath.Count > 0)
			{
				for (int i = 0; i < CurrentPath.Count; i++)
				{
					if (i == 0)
					{
						Debug.DrawLine(CurrentPoint.Transform.position, CurrentPath[i].position, Color.cyan);
					}
					else
					{
						Debug.DrawLine(CurrentPath[i - 1].position, CurrentPath[i].position, Color.cyan);
					}
				}

				// The list is consumed from its end: Update heads for the last transform and
				// removes it once within 0.01. The point nearest that waypoint becomes
				// CurrentPoint only if it is free; otherwise the old claim stays.
				newCurrentPoint = HemisphereSumSolver.Instance.GetClosestPoint(CurrentPath[CurrentPath.Count - 1].position);
				if (newCurrentPoint.Snippet == null && CurrentPoint != newCurrentPoint)
				{
					CurrentPoint.Snippet = null;

					CurrentPoint = newCurrentPoint;
					CurrentPoint.Snippet = this;
				}

				m_transform.Translate((CurrentPath[CurrentPath.Count - 1].position - m_transform.position).normalized * Time.deltaTime * 0.25f, Space.World);

				if (Vector3.Distance(m_transform.position, CurrentPath[CurrentPath.Count - 1].position) < 0.01f)
				{
					CurrentPath.RemoveAt(CurrentPath.Count - 1);
				}
			}
			else
			{
				// With no drag, or with the path used up, the piece drifts back to its
				// CurrentPoint.
				if (Vector3.Distance(m_transform.position, CurrentPoint.Transform.position) > 0.01f)
					// ReSharper disable once PossibleNullReferenceException
					m_transform.Translate((CurrentPoint.Transform.position - m_transform.position).normalized * Time.deltaTime * 0.25f, Space.World);
			}
		}

		#region Drag
		public void OnBeginDrag(PointerEventData eventData)
		{
			Drag = true;
			SnippetPlaySound?.Invoke();
		}

		public void OnDrag(PointerEventData eventData)
		{
			Ray ray = HemisphereSumSolver.Instance.Camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, RaycastMask))
			{
				HemispherePoint point = HemisphereSumSolver.Instance.GetClosestPoint(hit.point);
				// A new path is requested only when the pointer lands nearest a different point.
				if (TargetPoint != point)
				{
					TargetPoint = point;

					CurrentPath = new List<Transform>();

					CurrentPath = HemisphereSumSolver.Instance.GetPath(CurrentPoint, TargetPoint);

					// Because it is appended last, CurrentPoint's transform is the first waypoint
					// Update visits.
					CurrentPath.Add(CurrentPoint.Transform);

				}
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Drag = false;
			HemisphereSumSolver.Instance.CheckPuzzle();
		} 
		#endregion

		private void OnDragGizmos()
		{
			Gizmos.color = Color.yellow;

			if (CurrentPath != null)
			{
				for (int i = 0; i < CurrentPath.Count; i++)
				{
					Gizmos.DrawSphere(CurrentPath[i].position, 5);
				}
			}
		}
	}
}
