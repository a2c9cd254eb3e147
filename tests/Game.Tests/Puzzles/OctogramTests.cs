using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class OctogramTests : PuzzleTest
    {
        /// <summary>One sideways drag frame of dx pixels on the named object, then the time for its turn.</summary>
        static void Nudge(string target, float dx)
        {
            Swipe(target, new Vector2(dx, 0), 1);
            PlayerLoop.RunSeconds(0.4f);
        }

        [Fact]
        public void LegsTurnAStepADragAndSolveAllAtTheirZero()
        {
            var legs = Enumerable.Range(0, 3).Select(i => Make<OctogramLegElement>("Leg" + i)).ToList();
            var plates = Make<BoxCollider>("Plates");
            var solver = Make<OctogramLegSolver>("Legs", s => { s.Elements = legs; s.PlatesCollider = plates; });
            Hook(solver.OnSolved, "solved");
            PlayerLoop.RunFrames(1);
            Assert.False(plates.enabled);
            Assert.All(legs, l => Assert.InRange(l.CurrentPosition, 1, 7));

            // A drag to the left turns a leg a step away from its zero; to the right, back toward it.
            int start = legs[0].CurrentPosition;
            Nudge("Leg0", -30);
            Assert.Equal((start + 1) % 8, legs[0].CurrentPosition);
            Assert.Equal(legs[0].CurrentPosition * 45f, legs[0].transform.localEulerAngles.y, 2);
            foreach (OctogramLegElement leg in legs)
                while (leg.CurrentPosition != 0) Nudge(leg.name, 30);
            Assert.Equal(new[] { "solved" }, Raised);
            Assert.All(legs, l => Assert.Equal(0f, Mathf.DeltaAngle(0, l.transform.localEulerAngles.y), 2));
            PlayerLoop.RunFrames(1);
            Assert.Null(legs[0].GetComponent<OctogramLegElement>());
            // Legs of two positions start at 1, never at their zero.
            var two = Enumerable.Range(0, 12).Select(i => Make<OctogramLegElement>("Two" + i, l => l.Positions = 2)).ToList();
            PlayerLoop.RunFrames(1);
            Assert.All(two, l => Assert.Equal(1, l.CurrentPosition));
        }

        [Fact]
        public void PlatesSwapWhenLiftedTurnAloftAndSolveWhenAllAreDown()
        {
            MainCamera();
            var grid = new List<Vector3> { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) };
            OctogramPlate Plate(string name, int correct, int current) => Make<OctogramPlate>(name, position: grid[current] + Vector3.up * OctogramPlate.IdleY, setup: p =>
            {
                p.gameObject.AddComponent<MeshRenderer>();
                p.PositionCorrect = correct;
                p.PositionCurrent = current;
            });
            OctogramPlate a = Plate("PlateA", 0, 1), b = Plate("PlateB", 1, 0);
            var solver = Make<OctogramPlateSolver>("Octogram", s => { s.Plates = new List<OctogramPlate> { a, b }; s.GridPositions = grid; });
            Hook(solver.OnSolved, "solved");

            Gesture.Click("PlateA");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(OctogramPlate.PlateState.Airborne, a.State);
            // A tap on the other plate sets the lifted one down in its place and lifts the other.
            Gesture.Click("PlateB");
            Assert.Equal(new[] { 0, 1 }, new[] { a.PositionCurrent, b.PositionCurrent });
            Assert.Equal(-1f, a.transform.position.x);
            Assert.Equal(OctogramPlate.PlateState.Airborne, b.State);
            PlayerLoop.RunSeconds(1.1f);

            // Turned a step off and set down, the plates are not solved; turned back, they are.
            Nudge("PlateB", 30);
            Assert.Equal(2, b.RotationCurrent);
            Gesture.Click("PlateB");
            PlayerLoop.RunSeconds(2.6f);
            Assert.Empty(Raised);
            Gesture.Click("PlateB");
            PlayerLoop.RunSeconds(1.1f);
            Nudge("PlateB", -30);
            Assert.Equal(1, b.RotationCurrent);
            Gesture.Click("PlateB");
            PlayerLoop.RunSeconds(2.6f);
            Assert.Equal(new[] { "solved" }, Raised);
            Assert.Equal(OctogramPlate.IdleY, b.transform.position.y, 3);
        }
    }
}
