using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.Events;
using Quadanor.Core.Settings;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Camera
{
	/// <summary>
	/// Orbits the main camera around the current CameraOrbitCenter: X is the yaw and Y the pitch in
	/// degrees, the distance is the center's radius. Drags turn it (reversed as the settings say); a new
	/// center or a snapshot is reached by a move of TransitionDuration seconds.
	/// </summary>
	public class CameraOrbitController : Singleton<CameraOrbitController>
	{
		#region Public Fields

		/// <summary>
		/// The first one is current from the start.
		/// </summary>
		public List<CameraOrbitCenter> OrbitCenters = new List<CameraOrbitCenter>();
		public Transform CameraTransform;
		/// <summary>
		/// Degrees turned per pixel dragged.
		/// </summary>
		public float XSpeed = 0.2f;
		public float YSpeed = 0.2f;
		public float TransitionDuration = 1f;
		public EventString OnCurrentOrbitCenterChanged = new EventString();

		#endregion Public Fields

		#region Private Fields

		float m_x;
		float m_y;
		float m_radius;
		/// <summary>
		/// The center's radius when last seen, so a changed multiplier is noticed.
		/// </summary>
		float m_centerRadius;
		bool m_useX = true;
		bool m_useY = true;
		bool m_dragging;
		bool m_reverseX;
		bool m_reverseY;
		Coroutine m_transition;

		#endregion Private Fields

		#region Properties

		public CameraOrbitCenter CurrentOrbitCenter { get; private set; }
		public bool IsInTransition { get; private set; }

		Transform TargetCamera
		{
			get
			{
				if (CameraTransform == null) CameraTransform = UnityEngine.Camera.main.transform;
				return CameraTransform;
			}
		}

		#endregion Properties

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			if (OrbitCenters.Count > 0) CurrentOrbitCenter = OrbitCenters[0];
		}

		void Start()
		{
			if (CurrentOrbitCenter == null) return;
			TakeAnglesFromCamera();
			m_y = Mathf.Clamp(m_y, CurrentOrbitCenter.YMin, CurrentOrbitCenter.YMax);
			m_radius = m_centerRadius = CurrentOrbitCenter.CurrentRadius;
			PlaceCamera();
		}

		void LateUpdate()
		{
			// A changed radius multiplier takes effect at once.
			if (!IsInTransition && CurrentOrbitCenter != null && m_centerRadius != CurrentOrbitCenter.CurrentRadius)
			{
				m_radius = m_centerRadius = CurrentOrbitCenter.CurrentRadius;
				PlaceCamera();
			}
		}

		#endregion MonoBehaviour

		#region Drag

		public void OnBeginDrag(BaseEventData eventData)
		{
			if (IsInTransition || CurrentOrbitCenter == null) return;
			m_dragging = true;
			m_reverseX = ApplicationSettings.GetInstance().GetReverseCameraX();
			m_reverseY = ApplicationSettings.GetInstance().GetReverseCameraY();
		}

		public void OnDrag(BaseEventData eventData)
		{
			var pointer = eventData as PointerEventData;
			if (!m_dragging || IsInTransition || pointer == null) return;

			if (m_useX) m_x += pointer.delta.x * XSpeed * (m_reverseX ? -1 : 1);
			if (m_useY) m_y = Mathf.Clamp(m_y - pointer.delta.y * YSpeed * (m_reverseY ? -1 : 1), CurrentOrbitCenter.YMin, CurrentOrbitCenter.YMax);
			PlaceCamera();
		}

		public void OnEndDrag(BaseEventData eventData)
		{
			m_dragging = false;
		}

		#endregion Drag

		#region Centers and Snapshots

		public void ActivateOrbitCenter(CameraOrbitCenter center, float delay)
		{
			StopTransition();
			m_transition = StartCoroutine(OrbitCenterCoroutine(center, delay));
		}

		/// <summary>
		/// Moves the camera to the snapshot's pose around the center it names; while it holds, drags turn
		/// only the axes it uses.
		/// </summary>
		public void ActivateSnapshot(Snapshot snapshot, float delay)
		{
			CameraOrbitCenter center = OrbitCenters.Find(c => c.Hash == snapshot.OrbitCenterHash);
			if (center == null)
			{
				Debug.LogWarning("Snapshot " + snapshot.Name + " names no orbit center of this scene");
				return;
			}
			StopTransition();
			m_transition = StartCoroutine(SnapshotCoroutine(snapshot, center, delay));
		}

		#endregion Centers and Snapshots

		#region Private Methods

		IEnumerator OrbitCenterCoroutine(CameraOrbitCenter center, float delay)
		{
			yield return new WaitForSeconds(delay);
			if (center == CurrentOrbitCenter) yield break;

			SetCurrentOrbitCenter(center);
			m_useX = m_useY = true;
			m_y = Mathf.Clamp(m_y, center.YMin, center.YMax);
			m_radius = m_centerRadius = center.CurrentRadius;
			Quaternion rotation = Quaternion.Euler(m_y, m_x, 0);
			yield return MoveCamera(center.transform.position + rotation * new Vector3(0, 0, -m_radius), rotation);
		}

		IEnumerator SnapshotCoroutine(Snapshot snapshot, CameraOrbitCenter center, float delay)
		{
			yield return new WaitForSeconds(delay);
			if (center != CurrentOrbitCenter) SetCurrentOrbitCenter(center);

			m_useX = snapshot.UseX;
			m_useY = snapshot.UseY;
			yield return MoveCamera(snapshot.Position, snapshot.Rotation);
			// Drags go on around the center from the snapshot's place, at its distance.
			TakeAnglesFromCamera();
			m_radius = Vector3.Distance(center.transform.position, TargetCamera.position);
			m_centerRadius = center.CurrentRadius;
		}

		void SetCurrentOrbitCenter(CameraOrbitCenter center)
		{
			CameraOrbitCenter previous = CurrentOrbitCenter;
			CurrentOrbitCenter = center;
			if (previous != null) previous.OnAreaExit.Invoke();
			OnCurrentOrbitCenterChanged.Invoke(center.name);
		}

		IEnumerator MoveCamera(Vector3 position, Quaternion rotation)
		{
			IsInTransition = true;
			m_dragging = false;
			Vector3 startPosition = TargetCamera.position;
			Quaternion startRotation = TargetCamera.rotation;
			float lerp = 0;

			while (lerp != 1)
			{
				lerp = TransitionDuration > 0 ? Mathf.Clamp01(lerp + Time.deltaTime / TransitionDuration) : 1;
				TargetCamera.position = Vector3.Lerp(startPosition, position, lerp);
				TargetCamera.rotation = Quaternion.Slerp(startRotation, rotation, lerp);
				yield return null;
			}
			IsInTransition = false;
			m_transition = null;
		}

		void StopTransition()
		{
			if (m_transition != null) StopCoroutine(m_transition);
			m_transition = null;
			IsInTransition = false;
		}

		/// <summary>
		/// Yaw and pitch of the camera's place seen from the current center.
		/// </summary>
		void TakeAnglesFromCamera()
		{
			Vector3 toCenter = (CurrentOrbitCenter.transform.position - TargetCamera.position).normalized;
			m_y = Mathf.Atan2(-toCenter.y, Mathf.Sqrt(toCenter.x * toCenter.x + toCenter.z * toCenter.z)) * Mathf.Rad2Deg;
			m_x = Mathf.Atan2(toCenter.x, toCenter.z) * Mathf.Rad2Deg;
		}

		void PlaceCamera()
		{
			Quaternion rotation = Quaternion.Euler(m_y, m_x, 0);
			TargetCamera.position = CurrentOrbitCenter.transform.position + rotation * new Vector3(0, 0, -m_radius);
			TargetCamera.rotation = rotation;
		}

		#endregion Private Methods
	}
}
