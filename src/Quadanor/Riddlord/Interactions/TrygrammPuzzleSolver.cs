/*
 * Runs a place-the-plates puzzle. Plates rise to floating spots, the player selects one and clicks
 * an empty slot to send it there, and the puzzle is solved when every plate sits in its
 * CorrectSlot. Awake copies the world poses of the start markers, floating markers and slots into
 * parallel lists. Plates are matched to start and floating poses by their index, and to target
 * poses by the slot's index. Every slot click restarts a check that waits for plate moves to end,
 * then destroys ActivationObject, parents the plates to their slots and fires OnSolved.
 */
using Quadanor.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class TrygrammPuzzleSolver : Singleton<TrygrammPuzzleSolver>
    {
        public UnityEvent OnSolved;
        public bool IsSolved;

        [SerializeField] private TrygrammPlate m_selectedPlate;
        public TrygrammPlate SelectedPlate
        {
            get
            {
                return m_selectedPlate;
            }
            set
            {
                // The old plate is deselected first. Choosing the selected plate again clears the
                // selection, which toggles it off, while choosing another plate switches to that
                // one.
                if (m_selectedPlate != null)
                {
                    m_selectedPlate.Selected = false;
                }

                if(m_selectedPlate == value)
                {
                    m_selectedPlate = null;
                }
                else
                {
                    m_selectedPlate = value;
                }

                if(m_selectedPlate != null)
                {
                    m_selectedPlate.Selected = true;
                }

            }
        }
        public List<TrygrammPlate> Plates;
        public List<TrygrammSlot> Slots;

        public List<Transform> PlatesStart;
        public List<Transform> PlatesFloating;

        public List<Vector3> StartPosition;
        public List<Quaternion> StartRotation;
        public List<Vector3> FloatingPosition;
        public List<Quaternion> FloatingRotation;
        public List<Vector3> TargetPosition;
        public List<Quaternion> TargetRotation;

        public GameObject ActivationObject;

        public UnityEvent PlaySoundWhenPlaceInSlot;

        /// <summary>
        /// The poses are copied once, so moving the marker transforms later does not change where
        /// plates go. Slots are activated here before their poses are read.
        /// </summary>
        protected override void Awake()
        {
            StartPosition = new List<Vector3>();
            StartRotation = new List<Quaternion>();

            FloatingPosition = new List<Vector3>();
            FloatingRotation = new List<Quaternion>();

            TargetPosition = new List<Vector3>();
            TargetRotation = new List<Quaternion>();

            foreach (Transform t in PlatesStart)
            {
                StartPosition.Add(t.position);
                StartRotation.Add(t.rotation);
            }

            foreach (Transform t in PlatesFloating)
            {
                FloatingPosition.Add(t.position);
                FloatingRotation.Add(t.rotation);
            }

            foreach (TrygrammSlot slot in Slots)
            {
                slot.gameObject.SetActive(true);
                TargetPosition.Add(slot.Transform.position);
                TargetRotation.Add(slot.Transform.rotation);
            }
        }

        public void ActivatePlates()
        {
            if (Singleton<TrygrammPuzzleSolver>.Instance.IsSolved) return;

            for (int i = 0; i < Plates.Count; i++)
            {
                // Plate i flies to floating pose i, so FloatingPosition needs at least as many
                // entries as Plates.
                Plates[i].SetPosition(FloatingPosition[i], FloatingRotation[i]);
            }

            ActivationObject.SetActive(false);
        }

        public void LandPlates()
        {
            if (Singleton<TrygrammPuzzleSolver>.Instance.IsSolved) return;

            // Slots[i] uses the plate index, so this loop also needs Slots to have at least as
            // many entries as Plates.
            for (int i = 0; i < Plates.Count; i++)
            {
                Plates[i].SetPosition(StartPosition[i], StartRotation[i]);
                Plates[i].Selected = false;
                Plates[i].CurrentSlot = null;
                Plates[i].PlacedInSlot = false;

                Slots[i].Collider.enabled = true;
                Slots[i].Plate = null;
            }
            // The backing field is written directly, bypassing the setter; the loop has already
            // set Selected to false on every plate.
            m_selectedPlate = null;

            ActivationObject.SetActive(true);
        }

        public void OnPlateClick(TrygrammPlate plate)
        {
            if(plate.CurrentSlot == null)
            {
                SelectedPlate = plate;
            }
            else
            {
                // A plate that is already in a slot is not selected. It is sent back to its
                // floating spot, and its slot is freed and made clickable again.
                SetPlateFloat(plate);
                plate.CurrentSlot.Collider.enabled = true;

                plate.CurrentSlot.Plate = null;
                plate.CurrentSlot = null;

                plate.PlacedInSlot = false;
            }
        }

        public void OnSlotClick(TrygrammSlot slot)
        {
            // A filled slot is rejected here as well as by its disabled collider. With no selected
            // plate, the click only triggers a check.
            if(SelectedPlate != null && slot.Plate == null)
            {
                SetPlateTarget(SelectedPlate, slot);
                SelectedPlate.PlacedInSlot = true;
                SelectedPlate.CurrentSlot = slot;
                slot.Collider.enabled = false;
                slot.Plate = SelectedPlate;
                // Clearing the selection through the setter shrinks the plate back to its default
                // scale.
                SelectedPlate = null;
            }
            // The check runs on every slot click, even when nothing was placed.
            TrygrammPuzzleSolver.Instance.CheckSolve();
        }

        public void SetPlateFloat( TrygrammPlate plate )
        {
            int plateIndex = Plates.IndexOf(plate);

            plate.SetPosition(FloatingPosition[plateIndex], FloatingRotation[plateIndex]);
        }

        public void SetPlateTarget(TrygrammPlate plate, TrygrammSlot slot)
        {
            // The slot's index in Slots picks the pose that Awake captured from that slot.
            int slotIndex = Slots.IndexOf(slot);

            plate.SetPosition(TargetPosition[slotIndex], TargetRotation[slotIndex]);

            if (PlaySoundWhenPlaceInSlot is not null)
            {
                PlaySoundWhenPlaceInSlot.Invoke();
            }
        }

        private Coroutine m_checkPuzzleCoroutineInstance;
        public void CheckSolve()
        {
            if (IsSolved) return;

            // Only the latest check runs, and a newer click restarts the wait.
            if(m_checkPuzzleCoroutineInstance is not null)
            {
                StopCoroutine(m_checkPuzzleCoroutineInstance);
            }
            m_checkPuzzleCoroutineInstance = StartCoroutine(CheckSolveCoroutine());
        }
        private IEnumerator CheckSolveCoroutine()
        {
            // The loop waits until no plate is mid-flight, so the puzzle is solved only after the
            // last landing animation ends.
            foreach(TrygrammPlate plate in Plates)
            {
                while (plate.IsInTransition)
                {
                    yield return null;
                }
            }

            // IsSolved is set first and cleared at the first plate that is out of place.
            IsSolved = true;

            foreach (TrygrammPlate plate in Plates)
            {
                if (!plate.IsInCorrectPosition())
                {
                    IsSolved= false;
                    break;
                }
            }

            if (IsSolved)
            {
                Destroy(ActivationObject);

                foreach (TrygrammPlate plate in Plates)
                {
                    plate.ReparentToSlot();
                }

                if(OnSolved is not null)
                {
                    OnSolved.Invoke();
                }
            }

            m_checkPuzzleCoroutineInstance = null;
        }
        public void SetSolvedState(bool state)
        {
            IsSolved = state;
        }

        /// <summary>
        /// Snaps each plate straight onto its CorrectSlot pose, with no animation or sound, and
        /// leaves CurrentSlot and IsSolved as they are.
        /// </summary>
        public void PlaceAllPlatesCorrectly()
        {
            foreach (TrygrammPlate plate in Plates)
            {
                int slotIndex = Slots.IndexOf(plate.CorrectSlot);

                plate.Transform.SetParent(plate.CorrectSlot.Transform, true);
                plate.Transform.position = TargetPosition[slotIndex];
                plate.Transform.rotation = TargetRotation[slotIndex];
            }
        }
    }
}
