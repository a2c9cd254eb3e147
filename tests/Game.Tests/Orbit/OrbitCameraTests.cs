/*
 * Builds a location with an orbit camera and drives it through drags on a background and through
 * camera reactions, checking where the camera sits, where it faces, its pitch limits, the
 * reverse-X setting, transitions between orbit centers, radius changes and reaction delays. Open
 * adds scroll routing and a background whose drags go to the orbit controller and whose clicks
 * increase m_clicks, so tests can see when clicks get through. DragBy drags 5 steps from the
 * screen middle, and AssertNear compares positions within 0.01 units.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.EventSystems;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Orbit
{
    public class OrbitCameraTests : GameTest
    {
        readonly Scenes m_scenes = new Scenes();
        /// <summary>
        /// Clicks that reached the background; stays unchanged while a transition blocks clicks.
        /// </summary>
        int m_clicks;

        Transform Eye { get { return m_scenes.CameraMain.transform; } }

        /// <summary>The location with scroll routing, and a background whose drags reach the orbit (as on the scene's canvas) and whose clicks are counted.</summary>
        void Open()
        {
            m_scenes.BuildLocation();
            Build("Focus", go => go.AddComponent<ScrollFocusManager>());
            Build("Background", go =>
            {
                var trigger = go.AddComponent<EventTriggerExtended>();
                var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                click.callback.AddListener(data => m_clicks++);
                trigger.triggers.Add(click);
                go.AddComponent<CanvasInputController>().CameraOrbitController = m_scenes.Orbit;
            });
            // One frame so the built objects start before any input.
            PlayerLoop.RunFrames(1);
        }

        static void DragBy(Vector2 move) { Gesture.Drag("Background", Scenes.ScreenMiddle, Scenes.ScreenMiddle + move, 5); }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void DragsTurnTheCameraAroundTheCenterWithinItsPitchLimits()
        {
            Open();
            // The camera starts 5 units from the center along negative z.
            AssertNear(new Vector3(0, 0, -5), Eye.position);

            // 100 px at 0.2 degrees a pixel: 20 degrees of yaw, still facing the center.
            DragBy(new Vector2(100, 0));
            AssertNear(Quaternion.Euler(0, 20, 0) * new Vector3(0, 0, -5), Eye.position);
            // The camera's forward points from its position back to the origin.
            AssertNear(-Eye.position.normalized, Eye.forward);

            ApplicationSettings.GetInstance().SetReverseCameraX(true);
            ApplicationSettings.GetInstance().Apply();
            DragBy(new Vector2(100, 0));
            // With X reversed, the same rightward drag undoes the earlier 20 degrees.
            AssertNear(new Vector3(0, 0, -5), Eye.position);

            // Upwards 150 px would pitch to -30, but the center stops it at -20.
            DragBy(new Vector2(0, 150));
            AssertNear(Quaternion.Euler(-20, 0, 0) * new Vector3(0, 0, -5), Eye.position);

            Build("Changer", go =>
            {
                var changer = go.AddComponent<ChangerAngelsForCameras>();
                changer.CameraOrbit = m_scenes.Desk;
                changer.MinY = 10;
            }).GetComponent<ChangerAngelsForCameras>().ChangeAngelMinY();
            DragBy(new Vector2(0, 20));
            // The next small upward drag, which would otherwise add -4 degrees (20 px at 0.2),
            // ends at pitch 10 instead of -24.
            AssertNear(Quaternion.Euler(10, 0, 0) * new Vector3(0, 0, -5), Eye.position);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void CameraReactionsMoveToACenterOrASnapshotOrChangeTheRadius()
        {
            Open();
            var changes = new List<string>();
            m_scenes.Orbit.OnCurrentOrbitCenterChanged.AddListener(changes.Add);
            int deskExits = 0, shelfEntered = 0;
            m_scenes.Desk.OnAreaExit.AddListener(() => deskExits++);
            var entered = m_scenes.Shelf.gameObject.AddComponent<OrbitEntered>();
            entered.OnEntered = new UnityEvent();
            entered.OnEntered.AddListener(() => shelfEntered++);
            // A snapshot tied to the desk center, placed at (0, 2, -3) and pitched 30 degrees.
            Snapshot close = Snapshot.CreateSnapshot("DeskClose", "Location_01", m_scenes.Desk.Hash, new Vector3(0, 2, -3), Quaternion.Euler(30, 0, 0), true, false);
            ReactionCollection toShelf = Scenes.Reactions(Asset<CameraReaction>("ToShelf", r => r.CameraOrbit = m_scenes.Shelf));
            ReactionCollection toClose = Scenes.Reactions(Asset<CameraReaction>("Close", r => r.Snapshot = close));
            // Stays on the desk without activating it as a center, and doubles the orbit radius.
            ReactionCollection farther = Scenes.Reactions(Asset<CameraReaction>("Far", r => { r.CameraOrbit = m_scenes.Desk; r.ActivateOrbitCenter = false; r.RadiusMultiplier = 2f; }));
            PlayerLoop.RunFrames(2);
            Assert.Equal(0, shelfEntered);

            toShelf.React();
            PlayerLoop.RunFrames(3);
            Assert.True(m_scenes.Orbit.IsInTransition);
            Assert.Same(m_scenes.Shelf, m_scenes.Orbit.CurrentOrbitCenter);
            Assert.Equal(new[] { "Shelf" }, changes);
            Assert.Equal(1, deskExits);
            // Three frames in, the transition is running: the center is already the shelf, one
            // change is reported, the desk has been left once and the shelf entered once.
            Assert.Equal(1, shelfEntered);
            Gesture.Click("Background");
            // Clicks do not reach the background during a transition.
            Assert.Equal(0, m_clicks);
            PlayerLoop.RunSeconds(1f);
            Assert.False(m_scenes.Orbit.IsInTransition);
            AssertNear(new Vector3(10, 0, -5), Eye.position);
            Gesture.Click("Background");
            // After the transition the camera sits at its shelf position and clicks get through
            // again.
            Assert.Equal(1, m_clicks);

            toClose.React();
            PlayerLoop.RunSeconds(1.1f);
            Assert.Same(m_scenes.Desk, m_scenes.Orbit.CurrentOrbitCenter);
            AssertNear(close.Position, Eye.position);
            Assert.True(close.Rotation == Eye.rotation);
            DragBy(new Vector2(0, 100));
            // At the snapshot a vertical drag does not move the camera.
            AssertNear(close.Position, Eye.position);
            DragBy(new Vector2(100, 0));
            Assert.Equal(close.Position.magnitude, Eye.position.magnitude, 0.001f);
            // A horizontal drag turns about the vertical only: the distance stays about 3.61 (√13)
            // and the height stays 2.
            Assert.Equal(2f, Eye.position.y, 0.001f);

            farther.React();
            PlayerLoop.RunFrames(2);
            // 10 is twice the 5-unit starting distance, not twice the snapshot's distance of about
            // 3.61.
            Assert.Equal(10f, Eye.position.magnitude, 0.001f);
            // Across both later reactions only one "Desk" change is reported.
            Assert.Equal(new[] { "Shelf", "Desk" }, changes);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void CameraReactionMovesTheCameraAfterItsDelayOnce()
        {
            Open();
            ReactionCollection toShelf = Scenes.Reactions(Asset<CameraReaction>("ToShelf", r => { r.CameraOrbit = m_scenes.Shelf; r.delay = 0.5f; }));
            PlayerLoop.RunFrames(2);

            toShelf.React();
            PlayerLoop.RunSeconds(0.45f);
            Assert.False(m_scenes.Orbit.IsInTransition);
            // At 0.45 s into the 0.5 s delay nothing has moved yet.
            AssertNear(new Vector3(0, 0, -5), Eye.position);
            PlayerLoop.RunSeconds(0.1f);
            Assert.True(m_scenes.Orbit.IsInTransition);
            // By 0.55 s the move towards the shelf has begun.
            Assert.Same(m_scenes.Shelf, m_scenes.Orbit.CurrentOrbitCenter);
        }
    }
}
