/*
 * Lets the player slide one piece of a puzzle box along a fixed axis by dragging, and flings the
 * piece away once it has travelled far enough. A piece responds only when Enabled: either the
 * solver's violet button has been pressed, or every piece in ParentPieces has been removed. Each
 * drag frame projects the pointer motion onto the on-screen direction between two marker points
 * and moves the piece along DislocationVector by that amount. Past the travel threshold, the piece
 * is marked Removed and WoodenBoxSolver checks for completion. A coroutine then keeps the piece
 * flying until it is destroyed ten seconds later.
 */
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class WoodenBoxPiece : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Transform m_transform;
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
        public Camera MainCamera;
        public Transform DragPointLeft;
        public Transform DragPointRight;
        public bool ReverseInput;
        public float Speed = 1;

        public Vector3 DislocationVector = Vector3.zero;
        public Vector3 Dislocation = Vector3.zero;
        public float DislocationLength;
        public float DislocationLengthThreshold = 5;

        public bool RestrictY;
        public float RestrictionY;

        public UnityEvent PlayMoveSound;
        public UnityEvent StopSound;
        public bool Removed;
        public List<WoodenBoxPiece> ParentPieces;
        public bool RequiresButtonPress;

        public bool Enabled
        {
            get
            {
                if (RequiresButtonPress)
                {
                    // A piece that needs the button ignores ParentPieces entirely.
                    return WoodenBoxSolver.Instance.VioletButtonPressed;
                }

                if (ParentPieces == null || ParentPieces.Count == 0)
                {
                    return true;
                }

                foreach (WoodenBoxPiece piece in ParentPieces)
                {
                    if (!piece.Removed)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(Removed | !Enabled)
            {
                return;
            }

            if(PlayMoveSound is not null)
            {
                PlayMoveSound.Invoke();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Removed | !Enabled)
            {
                return;
            }

            Vector2 positionLeft = MainCamera.WorldToScreenPoint(DragPointLeft.position);
            Vector2 positionRight = MainCamera.WorldToScreenPoint(DragPointRight.position);

            // Projecting both markers to the screen gives the drag direction that moves the piece
            // forward, whatever the camera angle.
            Vector2 boardDirection = (positionRight - positionLeft).normalized;
            // Only the direction of the delta is used here, and its length returns in the movement
            // scale below. ReverseInput flips which way counts as forward.
            Vector2 mouseDirection = eventData.delta.normalized * (ReverseInput ? -1 : 1);

            // Dragging along the board gives 1, dragging against it gives -1, and dragging across
            // it gives 0.
            float directionDotProduct = Vector2.Dot(mouseDirection, boardDirection);

            // DislocationVector (1,0,0), dot 0.5, delta length 20, Speed 1 and deltaTime 0.02 give
            // a move of 0.2 along local x, since Translate works in local space by default.
            Vector3 movementVector = DislocationVector * directionDotProduct * eventData.delta.magnitude * Speed * Time.deltaTime;

            Dislocation += movementVector;

            // Travel is signed, so dragging back and forth cancels out, and only net travel past
            // DislocationLengthThreshold removes the piece.
            DislocationLength += movementVector.magnitude * Mathf.Sign(directionDotProduct);

            Transform.Translate(movementVector);

            if (RestrictY)
            {
                // RestrictY keeps the local height from dropping below RestrictionY.
                if (Transform.localPosition.y < RestrictionY)
                {
                    Transform.localPosition = new Vector3(Transform.localPosition.x, RestrictionY, Transform.localPosition.z);
                }
            }

            if (Mathf.Abs(DislocationLength) > DislocationLengthThreshold)
            {
                // Removed is set before CheckPuzzle so the solver already counts this piece, and
                // it also stops any further drag handling.
                Removed = true;
                Singleton<WoodenBoxSolver>.Instance.CheckPuzzle();
                // The last dot product and delta length set the fling's direction and speed, so
                // the piece keeps going the way it was last dragged.
                FreeFly(directionDotProduct, eventData.delta.magnitude);
            }
           
        }

        private void FreeFly(float speed, float magnitude)
        {
           StartCoroutine(FreeFlyCoroutine(speed, magnitude));
        }
        private IEnumerator FreeFlyCoroutine(float speed, float magnitude)
        {
            // Destruction is scheduled first, and the endless loop below stops when the object is
            // gone.
            Destroy(gameObject, 10f);
            float randomRotationStrength = 3;
            Vector3 randomRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            while (true)
            {
                yield return null;
                // These values are fixed at launch, so the piece moves in a straight line at a
                // constant rate while spinning about a random axis.
                Vector3 movement = DislocationVector * speed * magnitude * Time.deltaTime * Speed;

                Transform.localRotation *= Quaternion.Euler(randomRotation * Time.deltaTime * randomRotationStrength);

                Transform.Translate(movement);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if(StopSound is not null)
            {
                StopSound.Invoke();
            }
        }
    }
}
