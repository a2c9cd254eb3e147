/*
 * One piece of a rotatable cube puzzle. It records the piece's correct and current position and
 * orientation, and turns pointer drags into rotation requests sent to the shared CubeSolver
 * singleton. It also animates its renderers' emissive multiplier toward a level chosen by whether
 * the puzzle or this piece is solved. Drag state is kept in static fields, so every piece shares
 * one accumulated drag and one hit normal, and OnBeginDrag must run before OnDrag to set that
 * normal. Emission animations run on the CoroutineHandler singleton, and SetEmission stops any one
 * still running before starting the next.
 */
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class CubeSubCube : MonoBehaviour
    {
        #region Public Fields

        public Transform Transform;
        /// <summary>
        /// Refreshed every frame in Update from the transform's rotation.
        /// </summary>
        public Quaternion Rotation;
        public BoxCollider Collider;

        /// <summary>
        /// Compared with Unity's Vector3 equality, which tolerates only tiny floating-point
        /// differences.
        /// </summary>
        public Vector3 CorrectPosition, CurrentPosition;
        public Vector3 CorrectOrientation, CurrentOrientation;
        public Transform OrientationPointer;
        public List<MeshRenderer> Renderers;
        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Backing field for Interactable; the setter also toggles the collider, so a
        /// non-interactable piece stops catching pointer raycasts.
        /// </summary>
        [SerializeField] private bool m_interactable;
        /// <summary>
        /// Handle to the emission coroutine running on CoroutineHandler; reset to null when the
        /// animation finishes.
        /// </summary>
        private Coroutine m_coroutineInstance;

        #endregion Private Fields

        #region Public Properties

        public bool Interactable { get => m_interactable;
            set
            {
                m_interactable = value;
                Collider.enabled = m_interactable;
            } }
        public Vector3 Forward { get => OrientationPointer.forward; }
        public Vector3 Right { get => OrientationPointer.right; }
        public Vector3 Up { get => OrientationPointer.up; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Collider must be cached here before anything sets Interactable, because the setter
        /// dereferences it.
        /// </summary>
        private void Awake()
        {
            Transform = GetComponent<Transform>();
            Collider = Transform.GetComponent<BoxCollider>();
        }

        private void Update()
        {
            // Store rotation
            Rotation = Transform.rotation;
        }

        /// <summary>
        /// Both position and orientation must match exactly; a piece in the right slot but flipped
        /// counts as incorrect.
        /// </summary>
        public bool IsInCorrectPosition()
        {
            return CorrectPosition == CurrentPosition && CorrectOrientation == CurrentOrientation;
        }

        /// <summary>
        /// Orientation here is compared by absolute components, unlike IsInCorrectPosition: for
        /// correct (0,0,1) and current (0,0,-1) it logs True, yet the piece is still incorrect.
        /// </summary>
        public void LogState()
        {
            Debug.Log($"{CorrectPosition} :\t{CurrentPosition} = ({CorrectPosition == CurrentPosition})\t - \t {CorrectOrientation} :\t{CurrentOrientation} = ({CompareDirectionAbs(CorrectOrientation, CurrentOrientation)})");
        }

        #endregion Private Methods

        #region Event Methods

        /// <summary>
        /// Static, so all pieces share one drag accumulator and one grabbed-face normal.
        /// </summary>
        private static float dragSpeed = 5;
        private static Vector2 drag = Vector2.zero;
        /// <summary>
        /// Measured in accumulated units of delta times deltaTime times dragSpeed. At 60 fps, a 30
        /// px per frame move adds about 2.5 per frame, so a rotation fires on the third frame (7.5
        /// &gt; 5).
        /// </summary>
        private static float dragThreshold = 5;
        private static Vector3 worldNormal;

        public void OnBeginDrag(BaseEventData eventData)
        {
            // While disabled, solved or mid-transition the drag is ignored, and the shared drag
            // and normal keep their old values.
            if (Interactable == false || CubeSolver.Instance.Solved || CubeSolver.Instance.IsInTransition) return;

            drag = Vector2.zero;

            var pointer = (PointerEventData)eventData;
            // The normal of the face hit when the drag starts is reused for the whole drag and
            // tells the solver which face was grabbed.
            worldNormal = pointer.pointerCurrentRaycast.worldNormal;
        }

        public void OnDrag(BaseEventData eventData)
        {
            if (Interactable == false || CubeSolver.Instance.Solved || CubeSolver.Instance.IsInTransition) return;

            var pointer = (PointerEventData)eventData;
            drag += pointer.delta * Time.deltaTime * dragSpeed;

            if (drag.magnitude > dragThreshold)
            {
                // After each request the accumulator resets, so one long drag can trigger several
                // rotations in a row.
                CubeSolver.Instance.Rotate(CurrentPosition, worldNormal, drag);
                drag = Vector2.zero;
            }
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            if (Interactable == false || CubeSolver.Instance.Solved || CubeSolver.Instance.IsInTransition) return;
        }

        /// <summary>
        /// Emission is 5 once the puzzle is solved, 2.25 for a piece in place and 0.8 otherwise.
        /// </summary>
        public float GetEmissionState()
        {
            if (CubeSolver.Instance.Solved) return 5;

            return IsInCorrectPosition() ? 2.25f : 0.8f;
        }

        public void SetEmission()
        {
            // The old animation is stopped first so two coroutines don't write the same material
            // value in opposite directions.
            if(m_coroutineInstance != null) CoroutineHandler.Instance.StopCoroutine(m_coroutineInstance);
            m_coroutineInstance = CoroutineHandler.Instance.StartCoroutine(EmissionAnimation(GetEmissionState()));
        }

        IEnumerator EmissionAnimation(float targetEmission)
        {
            float lerp = 0;
            float speed = 1;
            // Every renderer is lerped from the first renderer's current value, so they end in
            // step; an empty Renderers list throws here.
            float startEmission = Renderers[0].material.GetFloat("_Emissivemultiplier");

            // Ends when lerp clamps to exactly 1; at speed 1 this takes about one second.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

                for (int i = 0; i < Renderers.Count; i++)
                {
                    Renderers[i].material.SetFloat("_Emissivemultiplier", Mathf.Lerp(startEmission, targetEmission, lerp));
                }

                yield return null;
            }

            m_coroutineInstance = null;
        }

        private bool CompareDirectionAbs(Vector3 v1, Vector3 v2)
        {
            return Mathf.Abs(v1.x) == Mathf.Abs(v2.x) && Mathf.Abs(v1.y) == Mathf.Abs(v2.y) && Mathf.Abs(v1.z) == Mathf.Abs(v2.z);
        }

        /// <summary>
        /// Draws one-unit rays for the orientation pointer's axes: green forward, red right, blue
        /// up.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawRay(OrientationPointer.position, Forward);

            Gizmos.color = Color.red;
            Gizmos.DrawRay(OrientationPointer.position, Right);

            Gizmos.color = Color.blue;
            Gizmos.DrawRay(OrientationPointer.position, Up);
        }
        #endregion Event Methods
    }
}
