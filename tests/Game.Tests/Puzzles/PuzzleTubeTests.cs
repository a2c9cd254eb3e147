using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class PuzzleTubeTests : PuzzleTest
    {
        [Fact]
        public void TurningTheTubeLinesTheSnippetUpWithTheWayToItsDestination()
        {
            // The tube stands on the y axis: its turning part turns about its local z, which is the world's up.
            Transform root = Make<Transform>("TubeRoot");
            root.rotation = Quaternion.Euler(-90, 0, 0);
            Transform turning = Make<Transform>("Turning", parent: root);
            PuzzleTubeWaypoint Waypoint(string name, Vector3 position, Transform parent, PuzzleTubeWaypoint.PuzzleTubeWayPointType type) =>
                Make<PuzzleTubeWaypoint>(name, w => w.Type = type, position, parent);
            // The lower way's start lies 45 degrees round from the upper way's entry.
            PuzzleTubeWaypoint start = Waypoint("Start", new Vector3(0.1414214f, 0, 0.1414214f), turning, PuzzleTubeWaypoint.PuzzleTubeWayPointType.Lower),
                entry = Waypoint("Entry", new Vector3(0, 0.1f, 0.2f), root, PuzzleTubeWaypoint.PuzzleTubeWayPointType.Upper),
                goal = Waypoint("Goal", new Vector3(0.2f, 0.1f, 0), root, PuzzleTubeWaypoint.PuzzleTubeWayPointType.Upper);
            start.AddConnection(entry);
            entry.AddConnection(goal);
            var tube = Make<PuzzleTubeRotation>("Tube", t =>
            {
                t.RotationTransform = turning;
                t.SnappingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                t.RotationSpeed = 4;
                t.Enabled = true;
            });
            PuzzleTubeSnippet snippet = Make<PuzzleTubeSnippet>("Snippet", s =>
            {
                s.transform.localRotation = Quaternion.Euler(0, 0, 45);
                s.PzRotation = tube;
                s.CurrentPoint = start;
                s.DestinationPoint = goal;
                s.ParentPathLower = turning;
                s.ParentPathUpper = root;
                s.SnippetMovementSpeed = new Vector2(1, 180);
            }, parent: turning);
            tube.PzSnippet = snippet;
            Hook(snippet.OnSolved, "solved");
            void Drag(string target, Vector2 move) { Swipe(target, move, 1); PlayerLoop.RunSeconds(0.6f); }

            // Out of line, the way up is no way up.
            Drag("Snippet", new Vector2(0, 50));
            Assert.Same(start, snippet.CurrentPoint);
            Assert.Equal(Vector3.zero, snippet.transform.position);

            // Dragged right, the tube turns 11.25 degrees back a step; four steps bring the start under the entry.
            for (int i = 0; i < 4; i++) Drag("Tube", new Vector2(30, 0));
            Assert.Equal(315f, turning.localEulerAngles.z, 2);
            Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0, 0.2f), start.transform.position), 4);

            Drag("Snippet", new Vector2(0, 50));
            Assert.Same(entry, snippet.CurrentPoint);
            Assert.Equal(0.1f, snippet.transform.position.y, 4);
            Assert.Same(root, snippet.transform.parent);
            Assert.Empty(Raised);
            Drag("Snippet", new Vector2(-50, 0));
            Assert.Equal(new[] { "solved" }, Raised);
            // It went a quarter round: its side toward the start (-y), then toward the entry at +z, faces the goal.
            Assert.Equal(1f, (snippet.transform.rotation * Vector3.down).x, 3);
        }
    }
}
