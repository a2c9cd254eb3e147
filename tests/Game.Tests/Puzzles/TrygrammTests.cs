/*
 * Walks the trygramm puzzle through clicks. ActivatePlates floats the plates up, a plate tapped
 * and then a slot tapped seats it there, and tapping a seated plate floats it again. Seating
 * plates in the wrong slots does not solve. If LandPlates runs between the plate tap and the slot
 * tap, the slot stays empty.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class TrygrammTests : PuzzleTest
    {
        [Fact]
        public void PlatesSeatedInTheirSlotsSolveAndASeatedPlateTappedFloatsAgain()
        {
            // Slots sit at z 1 and plates start at y -1, so each position shows plainly whether a
            // plate is at its start, afloat or seated.
            TrygrammSlot Slot(string name, float x) => Make<TrygrammSlot>(name, s => s.Collider = s.gameObject.AddComponent<BoxCollider>(), new Vector3(x, 0, 1));
            TrygrammSlot left = Slot("LeftSlot", -1), right = Slot("RightSlot", 1);
            TrygrammPlate Plate(string name, float x, TrygrammSlot correct) => Make<TrygrammPlate>(name, p => { p.Transform = p.transform; p.CorrectSlot = correct; }, new Vector3(x, -1, 0));
            TrygrammPlate fire = Plate("Fire", -1, left), water = Plate("Water", 1, right);
            var solver = Make<TrygrammPuzzleSolver>("Trygramm", s =>
            {
                s.Plates = new List<TrygrammPlate> { fire, water };
                s.Slots = new List<TrygrammSlot> { left, right };
                s.PlatesStart = new List<Transform> { Make<Transform>("Start1", position: new Vector3(-1, -1, 0)), Make<Transform>("Start2", position: new Vector3(1, -1, 0)) };
                // Start and float points pair with Plates by index: Fire starts at (-1,-1,0) and
                // floats to (-1,1,0).
                s.PlatesFloating = new List<Transform> { Make<Transform>("Float1", position: new Vector3(-1, 1, 0)), Make<Transform>("Float2", position: new Vector3(1, 1, 0)) };
                s.ActivationObject = Make<Transform>("Activator").gameObject;
            });
            Hook(solver.OnSolved, "solved");
            PlayerLoop.RunFrames(1);
            solver.ActivatePlates();
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(-1, 1, 0), fire.transform.position);

            void Seat(string plate, string slot)
            {
                Gesture.Click(plate);
                Gesture.Click(slot);
                PlayerLoop.RunSeconds(1.1f);
            }
            Seat("Fire", "RightSlot");
            Seat("Water", "LeftSlot");
            // Fire sits in the right slot at (1,0,1). A seated plate takes its slot's position
            // even when it is the wrong one.
            Assert.Equal(new Vector3(1, 0, 1), fire.transform.position);
            Assert.Empty(Raised);
            Assert.False(solver.IsSolved);

            Gesture.Click("Fire");
            // Tapping the seated Fire floats it back to its float point, and afterwards both slot
            // colliders are enabled again.
            Gesture.Click("Water");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(-1, 1, 0), fire.transform.position);
            Assert.True(left.Collider.enabled && right.Collider.enabled);
            // Plates landed while one is selected: a slot tapped then takes none.
            Gesture.Click("Fire");
            solver.LandPlates();
            Gesture.Click("LeftSlot");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Null(fire.CurrentSlot);
            Seat("Fire", "LeftSlot");
            Seat("Water", "RightSlot");
            Assert.Equal(new[] { "solved" }, Raised);
            // A seated plate is parented to its slot's transform.
            Assert.Same(left.transform, fire.transform.parent);
        }
    }
}
