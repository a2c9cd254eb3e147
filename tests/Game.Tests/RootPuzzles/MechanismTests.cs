/*
 * Drives a two-piece turning puzzle through simulated pointer gestures in a preview scene. The
 * test shuffles the puzzle, turns each piece to a chosen angle, then drags the pieces together
 * until they link and the solved event fires. It also checks that linked pieces move together,
 * that a reset moves the spots onto the chosen pivot, and how a lone tilted item turns. TurnTo is
 * the shared turning helper: it presses the right button beside a piece and circles the pointer
 * around it, one frame per step, until the piece stands at the target angle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class MechanismTests : PuzzleTest
    {
        /// <summary>Turns the piece with the right button, the pointer going round it in 8-degree steps, until it stands at the angle.</summary>
        static void TurnTo(Transform piece, float angle)
        {
            // The pointer circles this screen point at a radius of 100 px, so each step sweeps 8
            // degrees around the piece whatever its world size.
            Vector2 centre = OnScreen(piece.position);
            Gesture.Press(piece.name, centre + new Vector2(100, 0), -1, PointerEventData.InputButton.Right);
            PlayerLoop.RunFrames(1);
            // At most 99 moves (792 degrees) are made. DeltaAngle measures the shortest way round,
            // so angles of 359.995 and 0 already count as reached.
            for (int i = 1; i < 100 && Mathf.Abs(Mathf.DeltaAngle(piece.localEulerAngles.z, angle)) > 0.01f; i++)
            {
                // The angle is negative, so the pointer goes clockwise on screen. For example, i =
                // 1 gives a ≈ -0.1396 rad, putting the pointer at centre + (99.03, -13.92).
                double a = -i * 8 * System.Math.PI / 180;
                Gesture.Move(centre + new Vector2((float)System.Math.Cos(a), (float)System.Math.Sin(a)) * 100);
                PlayerLoop.RunFrames(1);
            }
            // The extra frame after the release lets components react to it before the caller
            // reads the angle.
            Gesture.Release();
            PlayerLoop.RunFrames(1);
        }

        [Fact]
        public void ShuffledPiecesTurnInStepsLinkWhenCloseAndSolveAtTheCentre()
        {
            Scenes scenes = OpenPreview();
            MainCamera("CameraUI");
            int solved = 0;
            // Both arrays are filled inside the Build callback and read after it returns, and
            // again by later lambdas.
            var spots = new Transform[2];
            var pieces = new FreeDragOnPreview[2];
            var mechanism = Build("Mechanism", go =>
            {
                go.transform.position = new Vector3(0, 0, 1);
                var house = go.AddComponent<HouseKeyController>();
                house.Rect = go.AddComponent<RectTransform>();
                for (int i = 0; i < 2; i++)
                {
                    spots[i] = Build("Spot" + i, _ => { }, go.transform).transform;
                    pieces[i] = Build("Piece" + i, p =>
                    {
                        // The collider and the drag start off; after Shuffle the test expects both
                        // to be on for piece 0.
                        p.AddComponent<BoxCollider>().enabled = false;
                        p.AddComponent<PieceController>().centre = spots[i];
                        var drag = p.AddComponent<FreeDragOnPreview>();
                        drag._piece = p.GetComponent<PieceController>();
                        drag.m_transform = p.transform;
                        // 57.29578 is the number of degrees in one radian.
                        drag.RotationSpeed = 57.29578f;
                        // Only piece 0 is flagged, and the test later turns piece 0 to exactly 0
                        // degrees.
                        drag.MustBeZero = i == 0;
                        drag.enabled = false;
                    }, spots[i]).GetComponent<FreeDragOnPreview>();
                }
                // Piece 0 knows two other pivots: piece 1 and a far-off "Far" piece that is
                // centred on itself and has no pivots of its own.
                pieces[0]._piece.OtherPivots = new[] { pieces[1]._piece, Make<PieceController>("Far", f => (f.centre, f.OtherPivots) = (f.transform, new PieceController[0])) };
                pieces[1]._piece.OtherPivots = new[] { pieces[0]._piece };
                house.Spots = spots;
                house.Center = Build("Center", _ => { }, spots[0]).transform;
                // The two pivot spots sit 0.05 either side of the mechanism. After the shuffle,
                // spot 0 is expected on PivotA.
                house.pivotsForPiece = new[] { Build("PivotA", p => p.transform.localPosition = new Vector3(-0.05f, 0, 0), go.transform).transform, Build("PivotB", p => p.transform.localPosition = new Vector3(0.05f, 0, 0), go.transform).transform };
                house.OnSolved = Event(() => solved++);
            }).GetComponent<HouseKeyController>();
            PlayerLoop.RunFrames(1);

            mechanism.Shuffle();
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(new Vector3(-0.05f, 0, 0), spots[0].localPosition);
            Assert.True(pieces[0].enabled && pieces[0].GetComponent<BoxCollider>().enabled);

            TurnTo(pieces[0].transform, 0);
            // The target is piece 1's angle rounded down to a multiple of 45, minus 45, wrapped
            // into 0–360. For example, 100 gives 90 − 45 = 45, and 10 gives 0 − 45 = −45, which
            // wraps to 315.
            TurnTo(pieces[1].transform, Mathf.Repeat((float)System.Math.Floor(pieces[1].transform.localEulerAngles.z / 45) * 45 - 45, 360));
            Assert.True(pieces[0].CanAttach && pieces[1].CanAttach);

            // 200 px of drag move the piece 0.04: still too far from the other.
            Gesture.Drag("Piece0", new Vector2(900, 540), new Vector2(1100, 540), 4);
            PlayerLoop.RunFrames(5);
            Assert.Equal(0, solved);
            Assert.False(scenes.Preview.AllowDrag);
            // A further 100 px from the same start brings piece 0 close enough. Solving then puts
            // both spots at one world position.
            Gesture.Drag("Piece0", new Vector2(900, 540), new Vector2(1000, 540), 2);
            PlayerLoop.RunFrames(5);
            Assert.NotEqual(0, solved);
            Assert.True(spots[1].position == spots[0].position);
            Assert.True(pieces[0]._piece.CheckStateAttachPieces() && pieces[0]._piece.attached);

            // Linked pieces move together.
            Gesture.Drag("Piece1", new Vector2(900, 540), new Vector2(900, 640), 2);
            // Dragging piece 1 up the screen by 100 px changes spot 0's local z by 0.02, and spot
            // 1 stays on it.
            Assert.Equal(0.02f, spots[0].localPosition.z, 0.0001f);
            Assert.True(spots[1].position == spots[0].position);
            // A reset puts the spots on the pivot spot.
            mechanism.PivotSpot = mechanism.pivotsForPiece[1];
            mechanism.ResetPos();
            PlayerLoop.RunSeconds(0.2f);
            Assert.True(spots[0].localPosition == mechanism.PivotSpot.localPosition);

            // A tilted item with no piece turns and snaps keeping its tilt. A new turn starts from its own press;
            // on a phone a right-button drag moves the item instead.
            Transform lone = Build("Lone", p => { p.transform.localRotation = Quaternion.Euler(30, 0, 0); p.AddComponent<FreeDragOnPreview>().RotationSpeed = 57.29578f; }, spots[1]).transform;
            TurnTo(lone, 90);
            Assert.Equal(30f, lone.localEulerAngles.x, 0.01f);
            for (int i = 0; i < 2; i++)
            {
                DragAround("Lone", OnScreen(lone.position), 100, 0, -54, 6, button: PointerEventData.InputButton.Right);
                Assert.Equal(135f, lone.localEulerAngles.z, 0.01f);
                // The platform change takes effect only for the second pass of the loop.
                Application.platform = RuntimePlatform.Android;
            }
        }
    }
}
