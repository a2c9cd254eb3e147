using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class FocusCageTests : PuzzleTest
    {
        [Fact]
        public void PlatesGoThroughFreeSlotsOnlyAndSolveInTheirOwn()
        {
            var cage = Make<FocusCageSolver>("Cage");
            FocusCageSlot entry = Make<FocusCageSlot>("Entry"), mid = Make<FocusCageSlot>("Mid", position: Vector3.right), end = Make<FocusCageSlot>("End", position: Vector3.right * 2);
            entry.Connections = new List<FocusCageSlot> { mid };
            mid.Connections = new List<FocusCageSlot> { entry, end };
            end.Connections = new List<FocusCageSlot> { mid };
            Transform unused = Make<Transform>("Unused", position: Vector3.down);
            FocusCageTrygramm Plate(string name, FocusCageSlot correct) => Make<FocusCageTrygramm>(name, p =>
            {
                p.CorrectSlot = correct;
                p.UnusedSlot = unused;
                p.PerlinNoisePosition = p.gameObject.AddComponent<PerlinNoisePosition>();
            });
            FocusCageTrygramm far = Plate("Far", end), near = Plate("Near", mid);
            cage.EntrySocket = entry;
            cage.Sockets = new List<FocusCageSlot> { entry, mid, end };
            cage.Trygramms = new List<FocusCageTrygramm> { far, near };
            Hook(cage.OnSolved, "solved");
            cage.ActivateTrygramms();

            Gesture.Click("Near");
            Gesture.Click("Mid");
            PlayerLoop.RunSeconds(2.1f);
            Assert.Same(mid.transform, near.transform.parent);
            Assert.Equal(Vector3.right, near.transform.position);

            // The near plate blocks the only way to the far slot; clicked, it goes back out by the entry.
            Gesture.Click("Far");
            Gesture.Click("End");
            Assert.Null(end.Trygramm);
            Gesture.Click("Mid");
            PlayerLoop.RunSeconds(3.1f);
            Assert.Same(unused, near.transform.parent);
            Assert.Null(mid.Trygramm);

            Gesture.Click("End");
            PlayerLoop.RunSeconds(3.1f);
            Gesture.Click("Near");
            Gesture.Click("Mid");
            PlayerLoop.RunSeconds(1.5f);
            Assert.Empty(Raised);
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(new[] { "solved" }, Raised);
            Assert.Same(end.transform, far.transform.parent);
        }
    }
}
