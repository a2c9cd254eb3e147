/*
 * Puzzle tests for the apple eraser, the cube solver and the zodiac. Each test builds the scene's
 * objects with Make and Build, drives them through Gesture drags and player-loop frames or
 * seconds, and then checks puzzle state, event counts and material values. The zodiac tests share
 * the Zodiac builder and the Turn helper, which drags around the base's screen centre and waits
 * for the snap.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class CubeZodiacAndAppleTests : PuzzleTest
    {
        [Fact]
        public void AppleEraserClearsTheMaskUnderTheKnifeUntilItsPointsAreCovered()
        {
            // The camera stands one unit before the origin looking along +z, so the apple's face
            // and the cube lie in front of it.
            MainCamera("CameraUI", 1);
            var mask = new Texture2D(32, 32);
            var brush = new Texture2D(4, 4);
            Transform knife = new GameObject("Knife").transform;
            var points = new List<Transform>();
            // The three drawing points lie on the face at x of -0.1, 0 and 0.1. With
            // DistancePerPoint all 0, each point must be passed by the knife.
            foreach (float x in new[] { -0.1f, 0, 0.1f })
                points.Add(Build("Point" + x, go => go.transform.position = new Vector3(x, 0, 0)).transform);
            // A square face of 0.4 before the camera, its texture running from the lower left corner.
            ApplePaintEraser apple = Make<ApplePaintEraser>("Apple", a =>
            {
                // The quad spans -0.2 to 0.2 with uv 0 to 1, so x maps to mask column (x + 0.2) /
                // 0.4 * 32. For example, x = 0 gives column 16 and x = -0.15 gives column 4.
                a.gameObject.AddComponent<MeshCollider>().sharedMesh = new Mesh
                {
                    vertices = new[] { new Vector3(-0.2f, -0.2f, 0), new Vector3(-0.2f, 0.2f, 0), new Vector3(0.2f, 0.2f, 0), new Vector3(0.2f, -0.2f, 0) },
                    uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) },
                    triangles = new[] { 0, 1, 2, 0, 2, 3 },
                };
                // The eraser writes into the texture bound as "_Mask" on this renderer's material.
                a.gameObject.AddComponent<MeshRenderer>().material.SetTexture("_Mask", mask);
                a.BrushTexture = brush;
                a.Knife = knife;
                a.DrawingPoints = points;
                a.DistancePerPoint = new List<float> { 0, 0, 0 };
            });
            System.Func<int> done = Count(apple.OnComplete);
            PlayerLoop.RunFrames(1);
            Assert.Equal(Color.white, mask.GetPixel(16, 16));

            // Off, the knife erases nothing; on, it erases where it passes, a frame at a time.
            knife.position = Vector3.zero;
            // Before SetState(true), five frames with the knife at the centre leave pixel (16, 16)
            // white.
            PlayerLoop.RunFrames(5);
            Assert.Equal(Color.white, mask.GetPixel(16, 16));
            apple.SetState(true);
            // Over 31 frames the knife goes from x = -0.15 to 0.15 in steps of 0.01, which is
            // columns 4 to 28 along row 16, and passes all three points.
            for (int i = 0; i <= 30; i++)
            {
                knife.position = new Vector3(-0.15f + 0.01f * i, 0, 0);
                PlayerLoop.RunFrames(1);
            }
            Assert.Equal(1, done());
            Assert.True(apple.IsComplete);
            Assert.Equal(Color.black, mask.GetPixel(16, 16));
            Assert.Equal(Color.black, mask.GetPixel(6, 16));
            // Row 28 lies off the knife's row and column 0 lies left of where the sweep started,
            // so both stay white.
            Assert.Equal(Color.white, mask.GetPixel(16, 28));
            Assert.Equal(Color.white, mask.GetPixel(0, 16));
            // At the mask's left edge the stamp keeps to the hit's rows and columns.
            knife.position = new Vector3(-0.199f, 0, 0);
            PlayerLoop.RunFrames(1);
            Assert.Equal(Color.black, mask.GetPixel(0, 14));
        }
    
        [Fact]
        public void CubeTurnsTheDraggedLayerAndIsSolvedWhenEveryPieceIsBack()
        {
            MainCamera("CameraUI", 1);
            Build("Coroutines", go => go.AddComponent<CoroutineHandler>());
            CubeSolver solver = Make<CubeSolver>("Cube", cube =>
            {
                // At scale 0.1, pieces at ±0.5 local sit at ±0.05 in world space, which is the
                // position the assertion below checks.
                cube.transform.localScale = Vector3.one * 0.1f;
                cube.SubCubes = new List<CubeSubCube>();
                // The eight corners of a 2×2×2 cube. Each piece starts at its correct position,
                // facing forward.
                foreach (Vector3 at in from x in new[] { -0.5f, 0.5f } from y in new[] { -0.5f, 0.5f } from z in new[] { -0.5f, 0.5f } select new Vector3(x, y, z))
                    Build("Piece" + at, go =>
                    {
                        go.transform.localPosition = at;
                        CubeSubCube piece = Add<CubeSubCube>(go);
                        cube.SubCubes.Add(piece);
                        piece.Collider = go.AddComponent<BoxCollider>();
                        piece.Interactable = true;
                        piece.CorrectPosition = piece.CurrentPosition = at;
                        piece.CorrectOrientation = piece.CurrentOrientation = Vector3.forward;
                        piece.OrientationPointer = go.transform;
                        piece.Renderers = new List<MeshRenderer> { go.AddComponent<MeshRenderer>() };
                        // EventTrigger entries pass the begin-drag and drag pointer events to the
                        // piece.
                        On(go, EventTriggerType.BeginDrag, piece.OnBeginDrag);
                        On(go, EventTriggerType.Drag, piece.OnDrag);
                    }, cube.transform);
            });
            System.Func<int> solved = Count(solver.OnSolved);
            PlayerLoop.RunFrames(1);
            // The top-left corner on the side facing the camera.
            var corner = new Vector3(-0.5f, 0.5f, -0.5f);
            System.Action<float> swipe = by =>
            {
                // The helper looks up whichever piece is now at the corner and drags on its near
                // face, 0.05 toward the camera from its centre. Half a second is then allowed for
                // the turn.
                CubeSubCube front = solver.SubCubes.First(c => c.CurrentPosition == corner);
                Vector2 face = OnScreen(front.transform.position + new Vector3(0, 0, -0.05f));
                Gesture.Drag(front.name, face, face + new Vector2(by, 0), 5);
                PlayerLoop.RunSeconds(0.5f);
            };

            // A drag to the right on the front face turns the top layer a quarter about the vertical.
            swipe(100);
            CubeSubCube moved = solver.SubCubes.First(c => c.CorrectPosition == corner);
            // A quarter turn about the vertical carries the corner from x -0.5 to 0.5 and turns
            // its orientation from forward to left. The four bottom pieces stay correct.
            Assert.Equal(new Vector3(0.5f, 0.5f, -0.5f), moved.CurrentPosition);
            Assert.Equal(Vector3.left, moved.CurrentOrientation);
            Assert.Equal(new Vector3(0.05f, 0.05f, -0.05f), moved.transform.position);
            Assert.Equal(4, solver.SubCubes.Count(c => c.IsInCorrectPosition()));
            Assert.Equal(0, solved());
            // The opposite drag undoes the turn, and OnSolved fires exactly once.
            swipe(-100);
            Assert.Equal(1, solved());
            PlayerLoop.RunSeconds(1.1f);
            // 1.1 s after solving, every piece's "_Emissivemultiplier" has reached 5.
            Assert.All(solver.SubCubes, c => Assert.Equal(5f, c.Renderers[0].material.GetFloat("_Emissivemultiplier")));
        }
    
        /// <summary>The zodiac as its scene holds it: the base and its ring, and two runes, each lifted off and put back by a drag on its handle.</summary>
        ZodiacPuzzleController Zodiac()
        {
            Camera cam = MainCamera("CameraUI", 1);
            // The base starts at local Euler (0, -30, -90). The solved test expects (30, -30, -90)
            // after one net snap step.
            Make<ZodiacBaseRotation>("ZodiacBase", b => { b.transform.localEulerAngles = new Vector3(0, -30, -90); b.RotationSpeed = 5; });
            // The ring turns the base about Y once a drag passes its 0.3 threshold.
            Make<CircularRotationSnapping>("ZodiacRing", r => { r.Camera = cam; r.RotationAxis = Axis.Y; r.DragThreshold = 0.3f; r.RotationSpeed = 5; });
            var runes = new List<RuneController>();
            // Rune A sits in slot 0 and is right at 30 degrees; rune B, in slot 1, is right in slot 3 at 30 degrees.
            foreach (var (name, slot, right) in new[] { ("A", 0, 30f), ("B", 1, 300f) })
                runes.Add(Make<RuneController>("Rune" + name, rune =>
                {
                    // Each rune's yaw is its slot times 30 degrees, matching the 30-degree spacing
                    // of the angles list.
                    rune.transform.localEulerAngles = new Vector3(0, slot * 30, 0);
                    rune.positionOnBase = slot;
                    rune.RightSnapAngle = right;
                    rune.rune = rune.gameObject.AddComponent<MeshRenderer>();
                    AddAnimation(rune.gameObject, "Lift", 1);
                    var handler = Add<FreeDragAnimatorHandler>(rune.gameObject);
                    // Lifting runs AddRune and dropping runs RemoveRune, and each notes
                    // "Lift"/"Drop" plus the rune's name in Raised.
                    handler.TargetInteraction = Interaction("Lift" + name, rune.AddRune);
                    handler.BackDragInteraction = Interaction("Drop" + name, rune.RemoveRune);
                    // The handle's drag line runs from the origin to x = 1. A 400 px swipe right
                    // lifts the rune and one left puts it back.
                    Transform from = new GameObject().transform, to = new GameObject().transform;
                    to.position = Vector3.right;
                    Build("Handle" + name, go =>
                    {
                        go.AddComponent<BoxCollider>();
                        var drag = Add<LineDragWithRotationBlock>(go);
                        drag.AnimationHandler = handler;
                        drag.MainCamera = cam;
                        drag.DragFrom = from;
                        drag.DragTo = to;
                        drag.AnimationSpeed = 3;
                        drag.AutoCompleteBackwards = true;
                    }, rune.transform);
                }));
            // Twelve snap angles, 0 to 330 in steps of 30.
            var zodiac = Make<ZodiacPuzzleController>("Zodiac", z => { z.Runes = runes; z.angles = Enumerable.Range(0, 12).Select(i => i * 30f).ToList(); });
            PlayerLoop.RunFrames(3);
            return zodiac;
        }

        /// <summary>Drags around the base's centre by the given degrees on its ring or wheel (counter-clockwise positive), and lets the base snap.</summary>
        static void Turn(string control, float degrees)
        {
            // The press lands inside the 150 px circle and moves outward to start the drag without
            // turning. Then 25 degrees are covered in two steps, and 0.6 s lets the base snap.
            // Each such turn moves SnapAngle by 30, so two turns give 60.
            DragAround(control, OnScreen(Vector3.zero), 150, 0, degrees, 2, startOutward: true);
            PlayerLoop.RunSeconds(0.6f);
        }

        [Fact]
        public void ZodiacIsSolvedWhenTheRunesAreMovedOnTheBaseAndTurnedToTheirAngles()
        {
            ZodiacPuzzleController zodiac = Zodiac();
            ZodiacBaseRotation baseRotation = ZodiacBaseRotation.Instance;
            List<RuneController> runes = zodiac.Runes;
            System.Func<int> solved = Count(zodiac.OnSolved), powered = Count(zodiac.OnPowerOn);

            // B is lifted off, the base turns two slots on under it, B is put back (in slot 3) and the base turns one back.
            Swipe("HandleB", new Vector2(400, 0), 20);
            // The first turn raises OnPowerOn once.
            Turn("ZodiacRing", 25);
            Assert.Equal(1, powered());
            Turn("ZodiacRing", 25);
            Assert.Equal(60, baseRotation.SnapAngle);
            Assert.Equal(0, solved());
            // B was lifted in slot 1 and the base moved two slots meanwhile, so it goes back in
            // slot 3.
            Swipe("HandleB", new Vector2(-400, 0), 20);
            PlayerLoop.RunFrames(2);
            Assert.Equal(3, runes[1].positionOnBase);
            // A turn of -25 brings the base back one slot, and the puzzle is solved once.
            Turn("ZodiacRing", -25);
            Assert.Equal(1, solved());
            Assert.Equal(new[] { "LiftB", "DropB" }, Raised);
            Assert.True(Quaternion.Angle(Quaternion.Euler(30, -30, -90), baseRotation.transform.localRotation) < 0.1f);
            // Solving enables "_EMISSION" on every rune's material.
            Assert.All(runes, r => Assert.True(r.rune.material.IsKeywordEnabled("_EMISSION")));
        }

        [Fact]
        public void ZodiacRuneLiftedAfterTheWheelAndArrowsTurnedTheBaseIsPutBackInItsSlot()
        {
            ZodiacPuzzleController zodiac = Zodiac();
            Make<CircleDragForBase>("ZodiacWheel");
            Make<DirectionOfRotation>("ZodiacArrows", a => a.Right = true);

            // The wheel turn and the arrows' upward swipe together bring SnapAngle to 60.
            Turn("ZodiacWheel", 25);
            Swipe("ZodiacArrows", new Vector2(0, 30), 1);
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(60, ZodiacBaseRotation.Instance.SnapAngle);
            // B is lifted and dropped with no base turn in between, so it stays in slot 1 even
            // though the base turned earlier.
            Swipe("HandleB", new Vector2(400, 0), 20);
            Swipe("HandleB", new Vector2(-400, 0), 20);
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { "LiftB", "DropB" }, Raised);
            Assert.Equal(1, zodiac.Runes[1].positionOnBase);

            // A long slow sweep on the wheel steps the base once per 20 degrees, not at each move past them.
            DragAround("ZodiacWheel", OnScreen(Vector3.zero), 150, 0, 31.5f, 45, startOutward: true);
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(90, ZodiacBaseRotation.Instance.SnapAngle);
            // Runes destroyed (as on a scene unload) leave the base's turn event.
            zodiac.Runes.ForEach(r => Object.Destroy(r.gameObject));
            PlayerLoop.RunFrames(1);
            Assert.Null(CircularRotationSnapping.Turn);
        }
    }
}
