/*
 * Checks the pin puzzle through taps. Each PinPlacer's click handler calls PlacePin, and a
 * PutPinsInPaper over both pins raises its solved event once both are put. Closing the preview
 * panel takes a put pin out again, so the sequence checks that pin state resets rather than piling
 * up.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class PinsInPaperTests : PuzzleTest
    {
        [Fact]
        public void AllPinsPutSolveAndClosingThePreviewTakesThemOut()
        {
            Scenes scenes = OpenPreview();
            PinPlacer Pin(string name) => Make<PinPlacer>(name, p =>
            {
                p.Renderer = p.gameObject.AddComponent<MeshRenderer>();
                p.PlaceCollider = p.gameObject.AddComponent<BoxCollider>();
                On(p.gameObject, EventTriggerType.PointerClick, d => p.PlacePin());
            });
            PinPlacer first = Pin("Pin1"), second = Pin("Pin2");
            var paper = Make<PutPinsInPaper>("Paper", s => s.Pins = new List<PinPlacer> { first, second });
            Hook(paper.OnSolved, "solved");
            PlayerLoop.RunFrames(1);
            // The pin's renderer is hidden after the first frame, before any pin is put.
            Assert.False(first.Renderer.enabled);

            Gesture.Click("Pin1");
            Assert.True(first.Renderer.enabled && first.IsPut);
            scenes.UI.ClosePreviewPanel();
            Assert.False(first.Renderer.enabled || first.IsPut);

            // Pin1 came out when the panel closed, so however often Pin2 is tapped, nothing may be
            // solved until Pin1 goes in again.
            Gesture.Click("Pin2");
            Gesture.Click("Pin2");
            Assert.Empty(Raised);
            Gesture.Click("Pin1");
            Assert.Equal(new[] { "solved" }, Raised);
        }
    }
}
