/*
 * Tests two hemisphere puzzles. The labyrinth test swipes to tilt the hemisphere within its limits
 * and expects the ball clip to advance only while tilted toward the ball's way, solving at the
 * clip's end. The sum test moves value tokens between linked points with press, move and release
 * gestures; a token reaches only a free point, and the puzzle solves when both lines add to 3.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class HemisphereTests : PuzzleTest
    {
        [Fact]
        public void LabyrinthRollsTheBallWhileTiltedTowardItsWayUntilTheEnd()
        {
            var clip = new AnimationClip { length = 2f };
            var labyrinth = Make<HemisphereLabyrinthSolver>("Labyrinth", s =>
            {
                s.HemisphereTransform = Make<Transform>("Hemisphere", parent: s.transform);
                s.BallObject = Make<Transform>("Ball", parent: s.HemisphereTransform).gameObject;
                s.BallTransform = s.BallObject.transform;
                s.BallClip = clip;
                s.RotationSpeed = 30;
                // Tilt is held to ±20 degrees on x and y, with z fixed at 0.
                s.TiltRestrictionsMin = new Vector3(-20, -20, 0);
                s.TiltRestrictionsMax = new Vector3(20, 20, 0);
            });
            Hook(labyrinth.OnSolved, "solved");

            // Tilted away from the ball's way, the ball stays at the start.
            Swipe("Labyrinth", new Vector2(-200, 0), 5);
            Assert.Equal(20f, labyrinth.HemisphereTransform.localEulerAngles.y, 3);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(0f, clip.sampledTime);

            Swipe("Labyrinth", new Vector2(400, 0));
            // The 400 px swipe the other way stops at -20, which localEulerAngles reports as 340.
            Assert.Equal(340f, labyrinth.HemisphereTransform.localEulerAngles.y, 3);
            PlayerLoop.RunSeconds(0.5f);
            // Half a second tilted toward the way moves the 2 s clip to between 0.5 and 1.5.
            Assert.InRange(clip.sampledTime, 0.5f, 1.5f);
            Assert.Empty(Raised);
            PlayerLoop.RunSeconds(2);
            // At the clip's 2 s end OnSolved is raised once.
            Assert.Equal(2f, clip.sampledTime);
            Assert.Equal(new[] { "solved" }, Raised);
        }

        [Fact]
        public void SumTokensWalkFreePointsOnlyAndSolveWhenEachLineAddsUp()
        {
            MainCamera();
            // Tokens go on the UI layer, while their RaycastMask of 1 selects layer 0 only, where
            // the Sphere collider is.
            int layer = LayerMask.NameToLayer("UI");
            // Five points in a row on the sphere's face, each linked to its neighbours; a scene file
            // gives the lines their own copies of the points.
            var transforms = Enumerable.Range(0, 5).Select(i => Make<Transform>("P" + i, position: new Vector3(i * 0.2f - 0.4f, 0, -0.05f))).ToList();
            // Each call builds a new point, linked to the transforms one index either side: P0
            // links only P1, P2 links P1 and P3.
            HemispherePoint Point(int i) => new HemispherePoint { Name = "P" + i, Transform = transforms[i], Links = transforms.Where((t, j) => j == i - 1 || j == i + 1).ToList() };
            var solver = Make<HemisphereSumSolver>("Sum", s =>
            {
                s.Camera = Camera.main;
                s.Sum = 3;
                s.Points = Enumerable.Range(0, 5).Select(Point).ToList();
                // The lines P0 + P1 and P3 + P4 must each add up to Sum = 3.
                s.Lines = new List<HemisphereSumLine> { new HemisphereSumLine { Points = new List<HemispherePoint> { Point(0), Point(1) } }, new HemisphereSumLine { Points = new List<HemispherePoint> { Point(3), Point(4) } } };
            });
            // A 4 × 4 collider, 0.1 deep, centred on z = 0 so the points at z = -0.05 lie on its
            // face.
            Make<BoxCollider>("Sphere", c => c.size = new Vector3(4, 4, 0.1f));
            HemisphereSumSnippet Token(string name, int value, int at) => Make<HemisphereSumSnippet>(name, position: transforms[at].position, setup: t =>
            {
                t.gameObject.layer = layer;
                t.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
                t.Value = value;
                t.RaycastMask = 1;
            });
            Token("One", 1, 0);
            Token("Two", 2, 1);
            HemisphereSumSnippet third = Token("Third", 1, 3), fourth = Token("Fourth", 2, 2);
            Hook(solver.OnSolved, "solved");
            PlayerLoop.RunFrames(1);

            void Walk(string token, int from, int to)
            {
                // Presses on the token's point, moves to the target point and holds for a second,
                // then releases and lets a frame pass.
                Gesture.Press(token, OnScreen(transforms[from].position));
                PlayerLoop.RunFrames(1);
                Gesture.Move(OnScreen(transforms[to].position));
                PlayerLoop.RunSeconds(1);
                Gesture.Release();
                PlayerLoop.RunFrames(1);
            }

            // The way to P4 leads through the third token's point: the fourth stays where it is.
            Walk("Fourth", 2, 4);
            Assert.Equal(transforms[2].position, fourth.transform.position);
            // A token turned on its own axis still walks straight along the points.
            third.transform.rotation = Quaternion.Euler(0, 0, 90);
            Walk("Third", 3, 4);
            Assert.Equal(0f, Vector3.Distance(transforms[4].position, third.transform.position), 1);
            Assert.Same(third, solver.Points[4].Snippet);
            Assert.Null(solver.Points[3].Snippet);
            Assert.Empty(Raised);

            Walk("Fourth", 2, 3);
            Assert.Equal(new[] { "solved" }, Raised);
            PlayerLoop.RunFrames(1);
            // A frame after solving, the token's collider is gone.
            Assert.Null(fourth.GetComponent<BoxCollider>());
        }
    }
}
