using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class PinsInPaperTests : PuzzleRigTest
    {
        [Fact]
        public void AllPinsPutSolveAndClosingThePreviewTakesThemOut()
        {
            var scenes = new Scenes();
            scenes.BuildUI();
            PinPlacer Pin(string name) => Make<PinPlacer>(name, default(Vector3), p =>
            {
                p.Renderer = p.gameObject.AddComponent<MeshRenderer>();
                p.PlaceCollider = p.gameObject.AddComponent<BoxCollider>();
                var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                click.callback.AddListener(d => p.PlacePin());
                p.gameObject.AddComponent<EventTrigger>().triggers.Add(click);
            });
            PinPlacer first = Pin("Pin1"), second = Pin("Pin2");
            var paper = Make<PutPinsInPaper>("Paper", default(Vector3), s => s.Pins = new List<PinPlacer> { first, second });
            Hook(paper.OnSolved, "solved");
            PlayerLoop.RunFrames(1);
            Assert.False(first.Renderer.enabled);

            Gesture.Click("Pin1");
            Assert.True(first.Renderer.enabled && first.IsPut);
            scenes.UI.ClosePreviewPanel();
            Assert.False(first.Renderer.enabled || first.IsPut);

            Gesture.Click("Pin2");
            Gesture.Click("Pin2");
            Assert.Empty(Raised);
            Gesture.Click("Pin1");
            Assert.Equal(new[] { "solved" }, Raised);
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
    }
}
