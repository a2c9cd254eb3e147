/*
 * Tests four lock puzzles through simulated drags, swipes and clicks. The letter lock turns two
 * animated rings to their ends, which enables the letter buttons, then expects a word tapped
 * letter by letter and resets on a wrong letter. The paper lock flicks rotating circles in
 * snapping steps until each sits in place, and the flask lock steps rings with vertical swipes to
 * their marks. The cache doors turn within angle limits and push the neighbouring door when moving
 * into it.
 */
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class LockPuzzleTests : PuzzleTest
    {
        [Fact]
        public void LetterLockOpensWhenTheRingsAreAtTheirEndsAndTheWordIsTapped()
        {
            // The puzzle is built under the opened scenes' preview panel; after a frame the
            // preview no longer allows dragging.
            Scenes scenes = OpenPreview();
            ABCPuzzleController abc = null;
            GameObject root = Build("ABC", go =>
            {
                go.AddComponent<MeshRenderer>();
                abc = Add<ABCPuzzleController>(go);
                abc.ButtonMat = NewMaterial("Buttons");
                for (int i = 0; i < 2; i++)
                    Build("Ring" + i, ring =>
                    {
                        ring.transform.position = new Vector3(i * 0.4f - 0.2f, 0, 0);
                        ring.AddComponent<BoxCollider>();
                        AddAnimation(ring, "Ring", 1);
                        var drag = Add<CircularDrag>(ring);
                        var handler = Add<FreeDragWithOutInteractAnimationHandler>(ring);
                        handler._drag = drag;
                        // Ring progress feeds the controller; turning both rings to their ends
                        // sets abc.solved and enables the letters.
                        handler.OnAnimationProgress.AddListener(abc.CheckTimesOfAnimations);
                        drag.AnimationHandler = handler;
                        drag.MainCamera = MainCamera("CameraUI", 1);
                    }, go.transform);
                foreach (char letter in "ALPHBETKIRZ")
                    Build(letter.ToString(), button =>
                    {
                        // Letters start unclickable until the rings are done.
                        button.AddComponent<BoxCollider>().enabled = false;
                        On(button, EventTriggerType.PointerClick, e => button.GetComponent<ABCButtons>().GetNameOfButton());
                        button.AddComponent<ABCButtons>();
                    }, go.transform);
            }, scenes.UI.PreviewPanel.transform);
            System.Func<int> solved = Count(abc.onSolved), resets = Count(abc.OnResetLighting);
            PlayerLoop.RunFrames(1);
            Assert.False(scenes.Preview.AllowDrag);

            // Each ring is turned on to its end (60 degrees a whole turn).
            foreach (CircularDrag ring in abc.Circles)
            {
                Assert.InRange(ring.AnimationTime, 0.1f, 0.9f);
                // The sweep is what is left of the turn plus one degree: a ring at 0.4 needs 0.6 ×
                // 60 + 1 = 37 degrees, in ten steps starting outward.
                DragAround(ring.name, OnScreen(ring.transform.position), 150, 0, (1 - ring.AnimationTime) * 60 + 1, 10, startOutward: true);
            }
            Assert.True(abc.solved);
            Assert.True(abc.buttons.All(b => b.GetComponent<BoxCollider>().enabled));

            // Z breaks the word and raises one reset; the A after it starts the word again, so
            // step is 1.
            foreach (string letter in new[] { "A", "L", "P", "Z", "A" })
                Gesture.Click(letter);
            Assert.Equal(1, resets());
            Assert.Equal(1, abc.step);
            // After that A these letters spell ALPHABETKILLER; completing it solves once and
            // disables every letter.
            foreach (char letter in "LPHABETKILLER")
                Gesture.Click(letter.ToString());
            Assert.Equal(1, solved());
            Assert.DoesNotContain(abc.buttons, b => b.GetComponent<BoxCollider>().enabled);
        }
    
        /// <summary>One clockwise (or counter-clockwise) flick on a paper lock circle, and its snap.</summary>
        void Flick(PaperLockCircle circle, float sign)
        {
            // A 12-degree sweep in two steps, then 0.3 s for the circle to snap to its 10-degree
            // step.
            DragAround(circle.name, OnScreen(circle.transform.position), 150, 0, 12 * sign, 2, startOutward: true);
            PlayerLoop.RunSeconds(0.3f);
        }

        [Fact]
        public void PaperLockCirclesOpenWhenEveryCircleIsTurnedBackToItsPlace()
        {
            PaperLockPuzzleController controller = Make<PaperLockPuzzleController>("PaperLock");
            controller.Circles = new PaperLockCircle[2];
            for (int i = 0; i < 2; i++)
                controller.Circles[i] = Make<PaperLockCircle>("Circle" + i, c =>
                {
                    c.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                    c.transform.position = new Vector3(i * 0.4f - 0.2f, 0, 0);
                    var rotation = Add<CardBoxCircularRotation>(c.gameObject);
                    rotation.Camera = MainCamera("CameraUI", 1);
                    rotation.RotationAxis = Axis.Z;
                    rotation.SnappingStep = 10;
                    rotation.DragThreshold = 0.15f;
                    rotation.RotationSpeed = 5;
                });
            System.Func<int> opened = Count(controller.CirclesSolved);
            PlayerLoop.RunFrames(1);

            foreach (PaperLockCircle circle in controller.Circles)
            {
                // It starts 50 to 300 degrees off: the player turns it on until it sits.
                int flicks = 0;
                // Capped at 36 flicks, one full turn at 10 degrees a flick, so a circle that never
                // sits still ends the loop.
                for (; !circle.CircleSolved && flicks < 36; flicks++)
                    Flick(circle, -1);
                // At 10 degrees a flick, 5 to 30 flicks match the 50 to 300 degrees the circle
                // started off.
                Assert.InRange(flicks, 5, 30);
                if (circle == controller.Circles[0])
                {
                    // A flick the other way takes the first circle out of place, and one more puts
                    // it back.
                    Flick(circle, 1);
                    Assert.False(circle.CircleSolved);
                    Flick(circle, -1);
                }
            }
            Assert.Equal(1, opened());
            // Once the lock opens, the circles' rotation components are switched off; the second
            // circle's is checked.
            Assert.False(controller.Circles[1].GetComponent<CardBoxCircularRotation>().enabled);
        }
    
        [Fact]
        public void FlaskLockOpensWhenEveryRingIsTurnedToItsMark()
        {
            MainCamera("CameraUI", 1);
            Transform body = new GameObject("FlaskBody").transform;
            var rings = new FlaskLockBehaviour[2];
            for (int i = 0; i < 2; i++)
                rings[i] = Make<FlaskLockBehaviour>("FlaskRing" + i, r =>
                {
                    r.ParallelCheck = body;
                    r.SnappingCurve = AnimationCurve.Linear(0, 0, 1, 1);
                    r.RotationSpeed = 5;
                });
            // The list's empty slot is passed over.
            FlaskBehaviour flask = Make<FlaskBehaviour>("Flask", f => f.Locks = rings.Prepend(null).ToList());
            System.Func<int> opened = Count(flask.OnSolved);
            PlayerLoop.RunFrames(1);

            // A swipe up turns a ring one step (36 degrees) on, a swipe down one step back.
            int[] back = rings.Select(r => (int)r.Position + (r == rings[0] ? 1 : 0)).ToArray();
            Swipe("FlaskRing0", new Vector2(0, 20), 1);
            PlayerLoop.RunSeconds(0.3f);
            // One step on from its start, ring 0 is not at its mark.
            Assert.False(rings[0].IsInCorrectPosition);
            for (int i = 0; i < 2; i++)
                for (int step = 0; step < back[i]; step++)
                {
                    Assert.Equal(0, opened());
                    Swipe(rings[i].name, new Vector2(0, -20), 1);
                    PlayerLoop.RunSeconds(0.3f);
                }
            // Each ring at its mark sits at z = 0 within 0.01 degree.
            Assert.True(rings.All(r => r.IsInCorrectPosition && Mathf.Abs(Mathf.DeltaAngle(0, r.transform.localEulerAngles.z)) < 0.01f));
            Assert.Equal(1, opened());
            Assert.True(flask.Solved);
        }
    
        [Fact]
        public void CacheDoorsSlideWithinTheirLimitsAndPushEachOtherAlong()
        {
            // The left door starts at 120 degrees and the right at 90, both limited to 30–150.
            CacheDoorBehaviour left = null, right = null;
            foreach (string name in new[] { "DoorLeft", "DoorRight" })
                Make<CacheDoorBehaviour>(name, d =>
                {
                    d.transform.localEulerAngles = new Vector3(0, name == "DoorLeft" ? 120 : 90, 0);
                    d.MinRotation = 30;
                    d.MaxRotation = 150;
                    d.Speed = 30;
                    if (name == "DoorLeft") left = d; else { right = d; d.Side = CacheDoorBehaviour.DoorSide.Right; }
                });
            left.NearestDoor = right;
            right.NearestDoor = left;

            // 20 px a frame at speed 30 turn a door 10 degrees: the left door takes the right one along.
            Swipe("DoorLeft", new Vector2(100, 0), 5);
            // 100 px over five frames is 50 degrees: the left door goes from 120 to 70 and pushes
            // the right from 90 to 70.
            Assert.Equal(70, left.transform.localEulerAngles.y, 2);
            Assert.Equal(70, right.transform.localEulerAngles.y, 2);
            // The right door turns 100 degrees down and stops at the 30 limit; moving away, it
            // leaves the left at 70.
            Swipe("DoorRight", new Vector2(200, 0), 10);
            Assert.Equal(30, right.transform.localEulerAngles.y, 2);
            Assert.Equal(70, left.transform.localEulerAngles.y, 2);
            // Back 100 degrees, the right door goes from 30 to 130 and pushes the left along from
            // 70.
            Swipe("DoorRight", new Vector2(-200, 0), 10);
            Assert.Equal(130, right.transform.localEulerAngles.y, 2);
            Assert.Equal(130, left.transform.localEulerAngles.y, 2);
            // The left door's 50 degrees stop at the 150 limit; the right, not in its way, stays
            // at 130.
            Swipe("DoorLeft", new Vector2(-100, 0), 5);
            Assert.Equal(150, left.transform.localEulerAngles.y, 2);
            Assert.Equal(130, right.transform.localEulerAngles.y, 2);
        }
    }
}
