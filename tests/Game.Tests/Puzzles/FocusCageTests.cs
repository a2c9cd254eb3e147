using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class FocusCageTests : PuzzleTest
    {
        /// <summary>The cage as its scene holds it, plates out: entry, middle and end slots in a line, the far plate belonging to the end, the near one to the middle.</summary>
        FocusCageSolver Cage()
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
            cage.EntrySocket = entry;
            cage.Sockets = new List<FocusCageSlot> { entry, mid, end };
            cage.Trygramms = new List<FocusCageTrygramm> { Plate("Far", end), Plate("Near", mid) };
            Hook(cage.OnSolved, "solved");
            cage.ActivateTrygramms();
            return cage;
        }

        [Fact]
        public void PlatesGoThroughFreeSlotsOnlyAndSolveInTheirOwn()
        {
            FocusCageSolver cage = Cage();
            FocusCageSlot mid = cage.Sockets[1], end = cage.Sockets[2];
            FocusCageTrygramm far = cage.Trygramms[0], near = cage.Trygramms[1];
            Transform unused = near.UnusedSlot;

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

        [Fact]
        public void APlateMovedOnFromASlotLeavesItFree()
        {
            FocusCageSolver cage = Cage();
            FocusCageSlot entry = cage.Sockets[0], end = cage.Sockets[2];
            entry.Connections.Add(end);
            end.Connections.Add(entry);

            // The near plate is put in the end slot, then moved on to its own; the far plate then goes in the end.
            foreach (string slot in new[] { "End", "Mid" })
            {
                Gesture.Click("Near");
                Gesture.Click(slot);
                PlayerLoop.RunSeconds(2.1f);
            }
            Gesture.Click("Far");
            Gesture.Click("End");
            PlayerLoop.RunSeconds(2.1f);
            Assert.Equal(new[] { "solved" }, Raised);
        }
    }
}
