/*
 * Checks the key house puzzle: seven square keys are shuffled, turned upright with a rotation
 * marker and dragged together until faces with matching weights snap into one chain. Every test
 * must call ShuffledKeys first, because it sets m_cam, which ScreenOf uses to turn world points
 * into screen points for the gestures. Key gives each key corner points, face weights and its own
 * shuffle point. TurnUpright and the drag targets all aim at points measured from a key's
 * position, which is its bottom-left corner.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class KeyHouseTests : PuzzleTest
    {
        /// <summary>
        /// Side length of each square key, in world units.
        /// </summary>
        const float Size = 0.1f;
        Camera m_cam;

        static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
        /// <summary>
        /// Maps world points to screen points through the UI camera set in ShuffledKeys; the depth
        /// is dropped when the result becomes a Vector2.
        /// </summary>
        Vector2 ScreenOf(Vector3 p) { return m_cam.WorldToScreenPoint(p); }

        /// <summary>A square key: faces bottom, right, top, left weigh 5, 1, 5, 2; a right face takes a left one (1 + 2).</summary>
        KeyHouse Key(int i, Transform parent, KeyRotateMarker marker)
        {
            return Build("Key" + i, go =>
            {
                // Keys are built in a row from x -0.35 (key 0) to 0.25 (key 6).
                go.transform.localPosition = new Vector3(i * Size - 0.35f, 0, 0);
                // Corners start at the key's own origin, so its position is the bottom-left corner
                // and its centre is the position plus (Size, Size) / 2.
                Vector3[] corners = { V(0, 0), V(Size, 0), V(Size, Size), V(0, Size) };
                go.AddComponent<MeshCollider>().sharedMesh = new Mesh { vertices = corners };
                // The collider starts disabled; after the shuffle the test expects it to be
                // enabled.
                go.GetComponent<MeshCollider>().enabled = false;
                var key = Add<KeyHouse>(go);
                key.OverallPoints = corners.Select((c, n) => Build("P" + n, p => p.transform.localPosition = c, go.transform).transform).ToArray();
                key.Faces = new[] { 5, 1, 5, 2 }.Select(w => new FaceKeyHouse { Weight = w }).ToArray();
                // Only touching faces whose weights total 3 snap: right 1 with left 2 does, while
                // top 5 on bottom 5, which totals 10, does not.
                key.CheckWeights = new[] { 3 };
                key.Marker = marker;
                // Key 0 goes to (-0.6, -0.25) and key 6 to (0.6, -0.25); the others sit at x =
                // 0.3i - 0.9 on the row y 0.15, so key 1 lands at -0.6 and key 3 at 0.
                key.ShufflePoint = Build("Shuffle" + i, p => p.transform.localPosition = i == 0 ? V(-0.6f, -0.25f) : i == 6 ? V(0.6f, -0.25f) : V(0.3f * i - 0.9f, 0.15f), parent).transform;
            }, parent).GetComponent<KeyHouse>();
        }

        /// <summary>Turns the key back to 0 a quarter-eighth at a time with its marker, the short way round.</summary>
        void TurnUpright(KeyHouse key)
        {
            // At most four passes are made, and the loop stops once the key is within 1 degree of
            // 0.
            for (int i = 0; i < 4 && Mathf.Abs(Mathf.DeltaAngle(key.transform.eulerAngles.z, 0)) > 1; i++)
            {
                // The key's centre is clicked before each turn. The marker is then dragged 60
                // degrees, in the sign of DeltaAngle, around the key's position from 135 degrees,
                // at the marker's screen distance.
                Gesture.Click(key.name, ScreenOf(key.transform.position + V(Size, Size) / 2));
                float sweep = Mathf.DeltaAngle(key.transform.eulerAngles.z, 0) > 0 ? 60 : -60;
                DragAround("Marker", ScreenOf(key.transform.position), (ScreenOf(key.Marker.transform.position) - ScreenOf(key.transform.position)).magnitude, 135, sweep);
            }
        }

        /// <summary>The key house with its seven keys and their marker, seen by the UI camera, shuffled onto the shuffle points.</summary>
        KeyHouse[] ShuffledKeys(UnityAction snapped = null, UnityAction solved = null, UnityAction shuffled = null)
        {
            // m_cam is set here, before any ScreenOf call.
            m_cam = OpenPreview().CameraUI;
            GameObject house = Build("KeyHouse", go =>
            {
                go.AddComponent<RectTransform>();
                go.transform.position = new Vector3(0, 0, 1);
                var marker = Build("Marker", m => m.AddComponent<KeyRotateMarker>(), go.transform).GetComponent<KeyRotateMarker>();
                for (int i = 0; i < 7; i++) Key(i, go.transform, marker);
                // The marker is hidden only after every key has been given it.
                marker.gameObject.SetActive(false);
                var c = go.AddComponent<KeyHouseController>();
                c.LeaverCollider = go.AddComponent<BoxCollider>();
                c.AnimObjectPivot = new Transform[0];
                c.OnKeySnap = Event(snapped);
                c.OnSolved = Event(solved);
                c.OnEndShuffle = Event(shuffled);
            });
            PlayerLoop.RunFrames(1);
            house.GetComponent<KeyHouseController>().Shuffle();
            // 1.1 s of frames lets the shuffle finish before the keys are read.
            PlayerLoop.RunSeconds(1.1f);
            // Keys come back in hierarchy order, and the tests treat keys[i] as Key i.
            return house.GetComponentsInChildren<KeyHouse>();
        }

        [Fact]
        public void ShuffledKeysTurnSnapByMatchingFacesAndSevenSolve()
        {
            int snaps = 0, solved = 0, shuffled = 0;
            KeyHouse[] keys = ShuffledKeys(() => snaps++, () => solved++, () => shuffled++);
            Assert.Equal(1, shuffled);
            Assert.True(keys.All(k => k.GetComponent<MeshCollider>().enabled && k.transform.position == k.ShufflePoint.position && k.transform.eulerAngles.z >= 44));

            for (int i = 0; i < 7; i++)
            {
                TurnUpright(keys[i]);
                Assert.Equal(0f, Mathf.DeltaAngle(keys[i].transform.eulerAngles.z, 0), 0.01f);
                if (i == 0) continue;
                // Each key is dropped a little off the right of the one before; the first try lands on its top face.
                Vector3 grip = keys[i].transform.position + V(Size, Size) / 2;
                Vector3 right = keys[i - 1].transform.position + V(Size + 0.02f, 0.03f);
                // Key 1 is first dropped on top of key 0, pairing two faces of weight 5, and must
                // not snap.
                if (i == 1)
                {
                    Gesture.Drag(keys[i].name, ScreenOf(grip), ScreenOf(grip + keys[0].transform.position + V(0, Size) - keys[i].transform.position), 5);
                    Assert.Equal(0, snaps);
                }
                // The grip moves by the offset from the key's position to the target, so the key's
                // corner lands on the target. The snap then places it exactly Size to the right of
                // the previous key, and snaps reaches i.
                Gesture.Drag(keys[i].name, ScreenOf(grip), ScreenOf(grip + right - keys[i].transform.position), 5);
                Assert.Equal(i, snaps);
                // Vector3 == is Unity's approximate comparison, so small float drift from the snap
                // still passes.
                Assert.True(keys[i].transform.position == keys[i - 1].transform.position + V(Size, 0));
            }
            Assert.Equal(1, solved);
            // All seven keys end up in key 0's chunk.
            Assert.Equal(7, keys[0].Chunk.List.Count);

            // Walls along the screen's edges: the whole chain dragged into the left one stops there and is pushed back out.
            BoxCollider[] walls = new[] { V(1, 0), V(0, -1), V(-1, 0), V(0, 1) }.Select((d, n) => Build("Wall" + n, w =>
            {
                w.AddComponent<BoxCollider>().isTrigger = true;
                w.AddComponent<ColliderDirection>().Direction = d;
            }).GetComponent<BoxCollider>()).ToArray();
            Build("Viewport", v => { v.transform.position = new Vector3(0, 0, 1.4f); v.AddComponent<ViewportColliders>().Colliders = walls; }).GetComponent<ViewportColliders>().CreateColliders();
            Vector3 grab = keys[0].transform.position + V(Size, Size) / 2;
            // Key 0 starts at its shuffle x of -0.6, so a 0.6 drag left would reach -1.2 if
            // nothing stopped it; the chain must also keep its 0.1 spacing, with key 6 exactly 0.6
            // to the right.
            Gesture.Drag("Key0", ScreenOf(grab), ScreenOf(grab + V(-0.6f, 0)), 12);
            Assert.InRange(keys[0].transform.position.x, walls[0].bounds.max.x, -0.8f);
            Assert.True(keys[6].transform.position - keys[0].transform.position == V(6 * Size, 0));
        }

        [Fact]
        public void RightButtonTurnPastTheKeysRightSideStepsTheWayTurnedFromThePress()
        {
            // Key 3 starts at a shuffle x of 0.
            KeyHouse key = ShuffledKeys()[3];
            TurnUpright(key);
            // Moved by a grip near its right side, then turned clockwise by 60 degrees from its middle past that side.
            Vector3 grip = key.transform.position + V(0.09f, 0.01f);
            // The grip at (0.09, 0.01) from the corner is inside the key, near its right side, and
            // the drag moves the key 0.05 down.
            Gesture.Drag(key.name, ScreenOf(grip), ScreenOf(grip + V(0, -0.05f)), 5);
            Vector2 pivot = ScreenOf(key.transform.position);
            // The right-button drag starts at 45 degrees, at the screen distance from the corner
            // to the centre, and sweeps -60; the key ends at -45, one 45-degree step in the
            // sweep's direction.
            DragAround(key.name, pivot, (ScreenOf(key.transform.position + V(Size, Size) / 2) - pivot).magnitude, 45, -60, button: PointerEventData.InputButton.Right);
            Assert.Equal(-45f, Mathf.DeltaAngle(0, key.transform.eulerAngles.z), 0.01f);
        }
    }
}
