/*
 * Tests the three cylinder puzzles: the button ring, the first focus stage with its rolling rings,
 * and the second stage's grid of pieces. Each test builds objects with Make and Build, drives them
 * with Gesture clicks or swipes and player-loop time, and counts OnSolved. StageTwo builds the
 * second-stage layout shared by its two tests, and Roll converts a wanted angle into two
 * single-step swipes.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class CylinderPuzzleTests : PuzzleTest
    {
        [Fact]
        public void CylinderButtonsAreSolvedWhenEveryButtonIsPressed()
        {
            // The click handlers capture solver before it is assigned on the line below, so it
            // must be declared first.
            CylinderButtonsSolver solver = null;
            var buttons = new Transform[7];
            for (int i = 0; i < 7; i++)
            {
                // A copy per pass gives each handler its own button index.
                int index = i;
                buttons[i] = Build("CylinderButton" + i, go => On(go, EventTriggerType.PointerClick, e => solver.OnButtonClick(index))).transform;
            }
            solver = Make<CylinderButtonsSolver>("CylinderButtons", s => s.Buttons = buttons);
            System.Func<int> solved = Count(solver.OnSolved);
            PlayerLoop.RunFrames(1);
            // The buttons start with only 3 and 5 on.
            Assert.Equal(new[] { 3, 5 }, Enumerable.Range(0, 7).Where(i => solver.States[i]));

            // A press flips the button and its neighbours; 0, 3, 4 and 5 press them all.
            foreach (int i in new[] { 6, 6, 0, 3, 4 })
                Gesture.Click("CylinderButton" + i);
            Assert.Equal(0, solved());
            Gesture.Click("CylinderButton5");
            Assert.Equal(1, solved());
            PlayerLoop.RunSeconds(1.1f);
            // 1.1 s after solving, every button has moved to local z of -1.174.
            Assert.All(buttons, b => Assert.Equal(-1.174f, b.localPosition.z, 3));
            // After solving, a click leaves button 6 on.
            Gesture.Click("CylinderButton6");
            Assert.True(solver.States[6]);
        }

        /// <summary>Drags a ring of the first stage up by the given degrees (a pixel a degree at RotationSpeed 60).</summary>
        static void Roll(string ring, float degrees)
        {
            // The two swipes add up to the wanted degrees. For 90, the first moves -210 px and the
            // second 300 px, a net 90.
            Swipe(ring, new Vector2(0, degrees - 300), 1);
            Swipe(ring, new Vector2(0, 300), 1);
        }

        [Fact]
        public void CylinderFocusIsSolvedWhenTheRingsAreLinedUp()
        {
            Scenes scenes = OpenPreview();
            var rings = new Transform[3];
            for (int i = 0; i < 3; i++)
                rings[i] = Make<CylinderFocusDetail>("FocusRing" + i, r => r.RotationSpeed = 60).transform;
            CylinderFocusSolver solver = Make<CylinderFocusSolver>("CylinderFocus", s => { s.Details = rings; s.DetailsMaterial = NewMaterial("Details"); });
            System.Func<int> solved = Count(solver.OnSolved);
            PlayerLoop.RunFrames(1);
            // The ring's z rotation as a signed angle, within -180 to 180.
            float Off(int i) => Mathf.DeltaAngle(0, rings[i].localEulerAngles.z);

            // Ring 2 set 90 degrees off is not solved. Ring 1 set to 0 and ring 2 rolled back by
            // 90 solve it.
            Roll("FocusRing2", 90 - Off(2));
            Assert.Equal(90, Off(2), 1);
            Assert.False(solver.IsSolved);
            Roll("FocusRing1", -Off(1));
            Roll("FocusRing2", -90);
            Assert.Equal(1, solved());
            PlayerLoop.RunSeconds(1.1f);
            // 1.1 s after solving, every ring sits at 0 degrees, to one decimal.
            Assert.All(rings, r => Assert.Equal(0, Mathf.DeltaAngle(0, r.localEulerAngles.z), 1));
        }

        /// <summary>The second stage as its scene holds it: four columns of three pieces at their right angles, and their triangles.</summary>
        static CylinderFocusStageTwoSolver StageTwo()
        {
            OpenPreview();
            var rows = new List<Transform>[3];
            var triangles = new List<Transform>();
            for (int r = 0; r < 3; r++)
            {
                rows[r] = new List<Transform>();
                for (int c = 1; c <= 4; c++)
                    rows[r].Add(Make<CylinderFocusStageTwoDetail>("c" + c + "_p" + (r + 1), d => d.transform.localEulerAngles = new Vector3(-90, 0, new[] { 0, 60, -60 }[r])).transform);
            }
            foreach (string name in new[] { "c1_triangle_1", "c2_triangle_2", "c3_triangle_3", "c4_triangle" })
                triangles.Add(Build(name, go => go.transform.localEulerAngles = new Vector3(-90, 0, 0)).transform);
            return Make<CylinderFocusStageTwoSolver>("StageTwo", s =>
            {
                s.Row1 = rows[0]; s.Row2 = rows[1]; s.Row3 = rows[2];
                s.Triangles = triangles;
                s.RotationPoint = new GameObject("Pivot").transform;
                s.Arrows = new GameObject("Arrows");
            });
        }

        [Fact]
        public void CylinderFocusStageTwoIsSolvedWhenTheTurnsAreUndone()
        {
            CylinderFocusStageTwoSolver solver = StageTwo();
            System.Func<int> solved = Count(solver.OnSolved), blocked = Count(solver.BlockInputReaction);

            // Up turns the first column a third round, sideways flips the first row; each is then undone.
            foreach (var (piece, move) in new[] { ("c1_p2", new Vector2(0, 20)), ("c2_p1", new Vector2(20, 0)), ("c2_p1", new Vector2(20, 0)) })
            {
                Swipe(piece, move, 1);
                PlayerLoop.RunSeconds(2);
                Assert.False(solver.IsSolved);
            }
            // Row 2's first piece has left its starting angle while the column turn is not yet
            // undone.
            Assert.NotEqual(new Vector3(-90, 0, 60), solver.Row2[0].localEulerAngles);
            Swipe("c1_p2", new Vector2(0, -20), 1);
            PlayerLoop.RunSeconds(2);
            // The down swipe undoes the column turn and solves the puzzle. BlockInputReaction
            // fired 4 times, once per swipe.
            Assert.Equal(1, solved());
            Assert.Equal(4, blocked());
            // Ten seconds after solving, the arrows object is inactive.
            PlayerLoop.RunSeconds(10);
            Assert.False(solver.Arrows.activeSelf);
        }

        [Fact]
        public void CylinderFocusStageTwoTurnsAColumnDownAfterTheMiddleRowIsFlipped()
        {
            CylinderFocusStageTwoSolver solver = StageTwo();
            Swipe("c1_p2", new Vector2(20, 0), 1);
            PlayerLoop.RunSeconds(2);
            // Down moves the column's top piece to the bottom row.
            Swipe("c1_p1", new Vector2(0, -20), 1);
            PlayerLoop.RunSeconds(2);
            // Row1[0] now reports row index 2, the bottom row.
            Assert.Equal(2, solver.GetRow(solver.Row1[0].GetComponent<CylinderFocusStageTwoDetail>()));
        }
    }
}
