/*
 * Tracks completion of the wooden box puzzle and animates two parts of the scene falling away.
 * Each piece calls CheckPuzzle when it is removed, and OnSolved fires once, when every listed
 * piece is either removed or already destroyed. OnVioletButtonPress works only after all
 * ButtonActivationPieces are removed. It then sets the flag that enables button-gated pieces and
 * drops the button.
 */
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class WoodenBoxSolver : Singleton<WoodenBoxSolver>
    {
        public bool IsSolved;
        public UnityEvent OnSolved;
        public List<WoodenBoxPiece> Pieces;

        public bool VioletButtonPressed;
        public Transform ButtonTransform;
        public Transform BoxTransform;
        public List<WoodenBoxPiece> ButtonActivationPieces;

        public void CheckPuzzle()
        {
            if (IsSolved) return;

            foreach (WoodenBoxPiece piece in Pieces)
            {
                // A destroyed piece compares equal to null under Unity's object equality, so a
                // piece whose ten-second removal has already run still counts as removed.
                if (!(piece == null || piece.Removed))
                {
                    return;
                }
            }

            // Setting IsSolved here makes the guard at the top stop OnSolved from firing twice.
            IsSolved = true;

            if (OnSolved is not null)
            {
                OnSolved.Invoke();
            }
        }

        public void OnVioletButtonPress()
        {
            foreach (WoodenBoxPiece piece in ButtonActivationPieces)
            {
                if (!piece.Removed)
                {
                    return;
                }
            }
            VioletButtonPressed = true;
            // The button falls straight down in world space and is destroyed after ten seconds,
            // the same as the box in OnMemoriesAnimatorTaken.
            FreeFly(ButtonTransform, new Vector3(0, -1, 0), 0.9f, 10f);
        }

        public void OnMemoriesAnimatorTaken()
        {
            FreeFly(BoxTransform, new Vector3(0, -1, 0), 0.9f, 10f);
        }

        private void FreeFly(Transform t, Vector3 direction, float speed, float magnitude)
        {
            StartCoroutine(FreeFlyCoroutine(t, direction, speed, magnitude));
        }
        private IEnumerator FreeFlyCoroutine(Transform t, Vector3 direction, float speed, float magnitude, bool destroy = true)
        {
            if (destroy)
            {
                Destroy(t.gameObject, 10f);
            }
            float randomRotationStrength = 3;
            Vector3 randomRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // With the arguments used here, 0.9 times 10 times 0.1 gives a fall of 0.9 units per
            // second.
            float moveSpeed = 0.1f;
            while (true)
            {
                yield return null;
                Vector3 movement = direction * speed * magnitude * Time.deltaTime * moveSpeed;
                // This null check ends the loop once the scheduled destruction has happened.
                if(t != null)
                {
                    t.localRotation *= Quaternion.Euler(randomRotation * Time.deltaTime * randomRotationStrength);

                    t.Translate(movement, Space.World);
                }
                else
                {
                    break;
                }
            }
        }


    }

}
