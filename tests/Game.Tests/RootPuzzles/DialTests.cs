/*
 * Tests three drag-to-rotate puzzle components: clock hands, the main key with its lock ring, and
 * a bat ring. Each test builds its objects through Build callbacks and runs at least one frame of
 * the player loop. It then simulates pointer drags around or across the object and checks the
 * resulting z rotations, animation times and fired events.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class DialTests : PuzzleTest
    {
        /// <summary>A drag speed that turns the hands and rings as far as the pointer turns about them.</summary>
        const float OneToOne = 57.29578f;

        /// <summary>
        /// Unity reports local euler angles in the range 0 to 360, so the expected values compared
        /// against this are wrapped with Mathf.Repeat.
        /// </summary>
        static float Z(Transform t) { return t.localEulerAngles.z; }
        /// <summary>
        /// Wraps the angle into 0..360 first, then tests the open interval; for example, -300
        /// becomes 60, which lies within 55..70.
        /// </summary>
        static bool Within(float angle, float from, float to) { angle = Mathf.Repeat(angle, 360); return from < angle && angle < to; }

        [Fact]
        public void ClockHandsTurnTogetherAndSnapWhenLeftInTheRightWindow()
        {
            Camera cam = MainCamera();
            int solved = 0;
            GameObject clock = Build("Clock", go =>
            {
                Transform m = Build("MinuteHand", _ => { }, go.transform).transform, h = Build("HourHand", _ => { }, go.transform).transform;
                Animation mechanism = AddAnimation(go, "Tick", 1f);
                mechanism.wrapMode = WrapMode.Loop;
                mechanism.Play();
                var hands = Add<CircularDragForHands>(go);
                hands.mHand = m;
                hands.hHands = h;
                hands.MainCamera = cam;
                hands.AnimationSpeed = OneToOne;
                hands.mechanizmAnimation = mechanism;
                hands.onSolved = Event(() => solved++);
            });
            var c = clock.GetComponent<CircularDragForHands>();
            // After a little over two seconds of frames the clock is still expected to be
            // inactive; it only shows once MakeVisible is called.
            PlayerLoop.RunSeconds(2.1f);
            Assert.False(clock.activeSelf);
            c.MakeVisible();
            float m0 = Z(c.mHand), h0 = Z(c.hHands);
            // The hands start at one of three preset pairs, so the test reads the starting angles
            // instead of assuming one.
            Assert.Contains((Math.Round(m0), Math.Round(h0)), new[] { (180.0, 45.0), (270.0, 145.0), (60.0, 95.0) });

            // 90 degrees on: the hour hand goes a twelfth as far, and nothing is solved.
            DragAround("Clock", Scenes.ScreenMiddle, 100, 0, 105);
            // The minute hand follows the 90-degree turn exactly, and the hour hand moves 90 / 12
            // = 7.5 degrees.
            Assert.Equal(Mathf.Repeat(m0 + 90, 360), Z(c.mHand), 0.01f);
            Assert.Equal(Mathf.Repeat(h0 + 7.5f, 360), Z(c.hHands), 0.01f);
            Assert.Equal(0, solved);

            // The shortest turn that leaves the minute hand near 60 and the hour hand near 330.
            m0 = Z(c.mHand);
            h0 = Z(c.hHands);
            // Tries turns from -3000 to 2990 degrees in steps of 10 and moves the hour hand by d /
            // 12 for each. The candidate with the smallest absolute value wins.
            float turn = Enumerable.Range(-300, 600).Select(i => i * 10f)
                .Where(d => Within(m0 + d, 55, 70) && Within(h0 + d / 12, 320, 340)).OrderBy(Math.Abs).First();
            // Overshoots by 15 degrees in the turn's direction, so a turn of 40 is dragged as 55.
            // The exact 65 and 335 that follow show the hands snap.
            DragAround("Clock", Scenes.ScreenMiddle, 100, 0, turn + Math.Sign(turn) * 15);
            Assert.Equal(1, solved);
            Assert.Equal(65f, Z(c.mHand), 0.01f);
            Assert.Equal(335f, Z(c.hHands), 0.01f);
            // Solving stops the looping mechanism animation.
            Assert.False(clock.GetComponent<Animation>().isPlaying);
        }

        [Fact]
        public void MainKeySnapsToDiagonalsAndTellsRightFromWrongPerStep()
        {
            MainCamera();
            int right = 0, wrong = 0;
            var key = Build("MainKey", go =>
            {
                go.AddComponent<BoxCollider>();
                var k = go.AddComponent<CircularDragForMainKey>();
                k.objOfRotation = Build("KeyBit", _ => { }, go.transform).transform;
                k.DragCollider = go.GetComponent<BoxCollider>();
                k.PlaceOnRightPosition = Event(() => right++);
                k.PlaceWrongPosition = Event(() => wrong++);
            }).GetComponent<CircularDragForMainKey>();
            PlayerLoop.RunFrames(1);
            // Splits the swipe into about one step per 10 pixels, so a 40-pixel drag takes 4
            // steps.
            Action<Vector2> drag = by => Swipe("MainKey", by, (int)Math.Round(by.magnitude / 10));

            drag(new Vector2(40, 0));
            Assert.Equal(45f, Z(key.objOfRotation), 0.001f);
            key.InstallKey();
            // On step 0, installing at 45 counts as wrong.
            Assert.Equal((0, 1), (right, wrong));
            drag(new Vector2(-20, 0));
            // A short drag back leaves the key off a diagonal. The install that follows fires
            // neither event, as the (1, 1) count below shows.
            Assert.False(key.CanInstall);
            key.InstallKey();
            drag(new Vector2(-70, 0));
            // The two drags total -90 from 45, which wraps to 315.
            Assert.Equal(315f, Z(key.objOfRotation), 0.001f);
            key.InstallKey();
            Assert.Equal((1, 1), (right, wrong));

            // Step 1 turns by vertical drags the other way round and wants 45.
            key.NextStep();
            // In step 1 a horizontal drag leaves the key where it was.
            drag(new Vector2(90, 0));
            Assert.Equal(315f, Z(key.objOfRotation), 0.001f);
            key.DragCollider.enabled = false;
            drag(new Vector2(0, -90));
            Assert.Equal(315f, Z(key.objOfRotation), 0.001f);
            key.DragCollider.enabled = true;
            // A 90-pixel downward drag turns the key from 315 forward to 45.
            drag(new Vector2(0, -90));
            key.InstallKey();
            Assert.Equal(45f, Z(key.objOfRotation), 0.001f);
            Assert.Equal((2, 1), (right, wrong));

            // The lock ring turns its animation only while its collider is on.
            var ring = Build("MainLock", go =>
            {
                // The collider starts disabled, so the first drag must not move the animation.
                go.AddComponent<BoxCollider>().enabled = false;
                AddHandler(go, "LockTurn");
                go.AddComponent<CircularDragForMainLock>().DragCollider = go.GetComponent<BoxCollider>();
            }).GetComponent<CircularDragForMainLock>();
            PlayerLoop.RunFrames(1);
            DragAround("MainLock", Scenes.ScreenMiddle, 100, 0, 60);
            Assert.Equal(0f, ring.AnimationTime);
            ring.DragCollider.enabled = true;
            DragAround("MainLock", Scenes.ScreenMiddle, 100, 0, 60);
            // With the collider on, a 60-degree turn gives an animation time of 0.75, and the
            // clip's sampled time matches it.
            Assert.Equal(0.75f, ring.AnimationTime, 0.001f);
            Assert.Equal(0.75f, ring.GetComponent<Animation>().clip.sampledTime, 0.001f);
        }

        [Fact]
        public void BatRingTurnsWithThePointerFromWhereEachDragStarts()
        {
            MainCamera("CameraUI");
            var ring = Build("BatRing", go => go.AddComponent<CircularDragForBatRings>().AnimationSpeed = OneToOne).GetComponent<CircularDragForBatRings>();
            PlayerLoop.RunFrames(1);

            DragAround("BatRing", Scenes.ScreenMiddle, 100, 0, 90);
            // A 90-degree drag leaves the ring at 75 rather than 90.
            Assert.Equal(75f, Z(ring.transform), 0.01f);
            DragAround("BatRing", Scenes.ScreenMiddle, 100, 180, -45);
            // The second drag starts on the opposite side and lowers the ring by 30, from 75 to
            // 45.
            Assert.Equal(45f, Z(ring.transform), 0.01f);
        }
    }
}
