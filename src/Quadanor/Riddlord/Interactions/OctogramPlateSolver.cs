using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// The octogram plates: once every plate is placed, a tap lifts a plate, a tap on another
    /// plate swaps the two (the lifted one comes down in the other's place), and a drag turns a
    /// lifted plate. Solved when every plate is down in its place and turn.
    /// </summary>
    public class OctogramPlateSolver : Singleton<OctogramPlateSolver>
    {
        public List<OctogramPlate> Plates;
        /// <summary>
        /// The plates' places, indexed by PositionCurrent.
        /// </summary>
        public List<Vector3> GridPositions;
        public bool IsPuzzleSolved;
        public UnityEvent OnSolved;

        public bool AllPlatesPlaced()
        {
            return Plates.TrueForAll(p => p.State != OctogramPlate.PlateState.Disabled);
        }

        public void OnPlatePointerClick(OctogramPlate plate)
        {
            OctogramPlate lifted = Plates.Find(p => p != plate && p.State == OctogramPlate.PlateState.Airborne);
            if (lifted == null)
            {
                return;
            }

            int position = lifted.PositionCurrent;
            lifted.PositionCurrent = plate.PositionCurrent;
            plate.PositionCurrent = position;
            MoveToPlace(lifted);
            MoveToPlace(plate);
            lifted.SetStateIdle();
        }

        void MoveToPlace(OctogramPlate plate)
        {
            Vector3 place = GridPositions[plate.PositionCurrent];
            plate.Transform.position = new Vector3(place.x, plate.Transform.position.y, place.z);
        }

        public void CheckPuzzle()
        {
            if (IsPuzzleSolved || !Plates.TrueForAll(p => p.IsInCorrectPosition()))
            {
                return;
            }
            IsPuzzleSolved = true;
            OnSolved?.Invoke();
        }
    }
}
