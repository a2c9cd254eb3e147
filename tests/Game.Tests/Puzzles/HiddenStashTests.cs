/*
 * Checks a stash of eight buttons pressed in code order: a pressed button sinks, a wrong one sets
 * the index back to 0 and raises every button, and the full code solves once, leaves all buttons
 * pressed and reparents the stash bottom to the drawer. A click after solving keeps its button
 * pressed and raises nothing more.
 */
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class HiddenStashTests : PuzzleTest
    {
        [Fact]
        public void TheCodeOpensTheStashAndAWrongButtonStartsItOver()
        {
            // Buttons rest at local y -0.4013091; a pressed one is expected at -0.377.
            var buttons = Enumerable.Range(1, 8).Select(i => Make<HiddenStashPuzzleButton>("Button" + i, position: new Vector3(i, -0.4013091f, 0))).ToList();
            var stash = Make<HiddenStashPuzzleSolver>("Stash", s =>
            {
                s.Buttons = buttons;
                s.Bottom = Make<Transform>("Bottom");
                s.NewParent = Make<Transform>("Drawer");
            });
            Hook(stash.OnSolved, "solved");

            Gesture.Click("Button1");
            Gesture.Click("Button6");
            PlayerLoop.RunSeconds(1);
            Assert.Equal(-0.377f, buttons[5].transform.localPosition.y, 4);
            // Button2 breaks the code after 1 and 6: the index goes to 0 and every button comes
            // back up.
            Gesture.Click("Button2");
            PlayerLoop.RunSeconds(1);
            Assert.Equal(0, stash.Index);
            Assert.DoesNotContain(buttons, b => b.Pressed);
            Assert.Equal(-0.4013091f, buttons[5].transform.localPosition.y, 4);

            // The sequence 1, 6, 1 is accepted but not complete; Button8 finishes it.
            foreach (int i in new[] { 1, 6, 1 }) Gesture.Click("Button" + i);
            Assert.Empty(Raised);
            Gesture.Click("Button8");
            Assert.Equal(new[] { "solved" }, Raised);
            Assert.All(buttons, b => Assert.True(b.Pressed));
            Assert.Equal("Drawer", stash.Bottom.parent.name);
            // After solving, a click keeps its button pressed and raises no second solve.
            Gesture.Click("Button3");
            Assert.True(buttons[2].Pressed);
            Assert.Equal(new[] { "solved" }, Raised);
        }
    }
}
