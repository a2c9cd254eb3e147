/*
 * Drives three puzzle components through simulated clicks, drags and player-loop time, then checks
 * their placement state and how often each raised OnSolved, read through a counter from Count. The
 * flower body test pairs the base with each part, first out of turn and then spheres before
 * planes. The flower top test selects a piece, deselects it, then places each piece in its slot.
 * The eye test drags coloured rays into sockets, sends one home by clicking its socket, and solves
 * once each ray sits in the socket of its own colour.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class FlowerAndEyeTests : PuzzleTest
    {
        [Fact]
        public void FlowerBodyTakesTheSpheresThenThePlanesInOrder()
        {
            var elements = new List<ColorFlowerBodyElement>();
            // Builds fifteen names: "Base", then Sphere1, Plane1, Sphere2, Plane2 and so on up to
            // Plane7.
            foreach (string name in new[] { "Base" }.Concat(Enumerable.Range(1, 7).SelectMany(i => new[] { "Sphere" + i, "Plane" + i })))
                elements.Add(Make<ColorFlowerBodyElement>(name, e =>
                {
                    e.gameObject.AddComponent<BoxCollider>();
                    e.Base = name == "Base";
                    e.Type = name.StartsWith("Plane") ? ColorFlowerElementType.Plane : ColorFlowerElementType.Sphere;
                    // The order is the name's last digit read as a number: "Plane4" gives '4' -
                    // '0' = 4.
                    e.Order = name.Last() - '0';
                    e.PlacementAnimation = Clip(name + "Placing", 0.5f);
                }));
            var solver = Make<ColorFlowerBodySolver>("FlowerBody", s => { s.Elements = elements; s.SelectedElements = new List<ColorFlowerBodyElement>(); s.Animation = s.gameObject.AddComponent<Animation>(); });
            System.Func<int> solved = Count(solver.OnSolved);
            // Each pairing clicks the base first, then the part, and waits 1.2 s so the 0.5 s
            // placement clip has finished before the next click.
            System.Action<string> pair = part => { Gesture.Click("Base"); Gesture.Click(part); PlayerLoop.RunSeconds(1.2f); };

            // Plane1 is tried before any sphere is in, so it is out of turn.
            pair("Plane1");
            for (int i = 1; i <= 7; i++)
                pair("Sphere" + i);
            // Plane2 comes before Plane1 among the planes, so it is out of turn too; seven placed
            // elements after nine pairings means only the spheres went in.
            pair("Plane2");
            Assert.Equal(7, elements.Count(e => e.IsPlaced));
            for (int i = 1; i <= 7; i++)
                pair("Plane" + i);
            // Every element but the base must be placed and reparented under the base,
            // elements[0].
            Assert.True(elements.All(e => e.Base || (e.IsPlaced && e.transform.parent == elements[0].transform)));
            Assert.Equal(1, solved());
            // Clicking the base again after solving leaves nothing selected.
            Gesture.Click("Base");
            Assert.Empty(solver.SelectedElements);
        }

        [Fact]
        public void FlowerTopTakesEachSelectedPieceIntoItsSlot()
        {
            // Declared before the slots so their click handlers can capture it; it is assigned
            // after the slots exist and read only when a slot is clicked.
            ColorFlowerTopSolver solver = null;
            var elements = new List<ColorFlowerTopElement>();
            for (int i = 0; i < 2; i++)
            {
                GameObject slot = Build("TopSlot" + i, go =>
                {
                    // Each slot starts with its collider and renderer off; selecting its piece is
                    // what turns the collider on.
                    go.AddComponent<BoxCollider>().enabled = false;
                    go.AddComponent<MeshRenderer>().enabled = false;
                    go.transform.position = new Vector3(i, 1, 0);
                    On(go, EventTriggerType.PointerClick, e => solver.OnPlacedElementClick(go));
                });
                elements.Add(Make<ColorFlowerTopElement>("TopPiece" + i, e => { e.PlacedCollider = slot.GetComponent<Collider>(); e.PlacedMeshRenderer = slot.GetComponent<MeshRenderer>(); }));
            }
            solver = Make<ColorFlowerTopSolver>("FlowerTop", s => s.Elements = elements);
            System.Func<int> solved = Count(solver.OnSolved);

            // Clicking the slot before any piece is selected places nothing.
            Gesture.Click("TopSlot0");
            Gesture.Click("TopPiece0");
            // Selecting a piece enables its slot collider, and a second click deselects the piece
            // and disables the collider again.
            Assert.True(elements[0].PlacedCollider.enabled);
            Gesture.Click("TopPiece0");
            Assert.False(elements[0].PlacedCollider.enabled);
            // After the wait, the deselected piece has still not been placed.
            PlayerLoop.RunSeconds(1.1f);
            Assert.False(elements[0].IsPlaced);
            for (int i = 0; i < 2; i++)
            {
                // Solved stays at zero until the last piece is in.
                Assert.Equal(0, solved());
                Gesture.Click("TopPiece" + i);
                Gesture.Click("TopSlot" + i);
                PlayerLoop.RunSeconds(1.1f);
            }
            Assert.Equal(1, solved());
            Assert.True(elements.All(e => e == null && e.PlacedMeshRenderer.enabled));
        }
    
        [Fact]
        public void EyeColoursAreSolvedWhenEachRayIsInTheSocketOfItsColour()
        {
            // The mask 1 << 8 = 256 selects layer 8, the layer each socket is put on.
            var solver = Make<EyeColorPuzzleSolver>("EyeColors", s => { s.RaycastCamera = MainCamera("CameraUI", 1); s.SocketLayerMask = 1 << 8; s.Rays = new List<EyeColorRay>(); });
            System.Func<int> solved = Count(solver.OnSolved);
            foreach (PuzzleColor color in new[] { PuzzleColor.Red, PuzzleColor.Blue })
            {
                // The red pair sits at x = -0.2 and the blue at 0.2, each ray at y = -0.2 below
                // its socket at y = 0.2.
                float x = color == PuzzleColor.Red ? -0.2f : 0.2f;
                solver.Rays.Add(Make<EyeColorRay>("Ray" + color, r =>
                {
                    r.transform.position = new Vector3(x, -0.2f, 0);
                    r.Color = color;
                    r.MeshRenderer = r.gameObject.AddComponent<SkinnedMeshRenderer>();
                    r.MeshRenderer.material.color = color == PuzzleColor.Red ? Color.red : Color.blue;
                }));
                Make<EyeColorSocket>("Socket" + color, s =>
                {
                    s.transform.position = new Vector3(x, 0.2f, 0);
                    s.gameObject.layer = 8;
                    s.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
                    s.GlowingSphere = s.gameObject.AddComponent<MeshRenderer>();
                    s.Color = color;
                });
            }
            // One frame lets the new components run their start-up before the first drag.
            PlayerLoop.RunFrames(1);
            System.Action<string, string> drop = (ray, socket) =>
            {
                // Drags from the ray's screen point to the socket's in five steps, then waits 1.1
                // s for the move to finish.
                Gesture.Drag(ray, OnScreen(GameObject.Find(ray).transform.position), OnScreen(GameObject.Find(socket).transform.position), 5);
                PlayerLoop.RunSeconds(1.1f);
            };

            // The red ray dropped on the blue socket moves onto it, at (0.2, 0.2).
            drop("RayRed", "SocketBlue");
            Assert.Equal(new Vector3(0.2f, 0.2f, 0), solver.Rays[0].transform.position);
            // Clicking an occupied socket sends its ray back to where it started, (-0.2, -0.2),
            // without solving.
            Gesture.Click("SocketBlue");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(-0.2f, -0.2f, 0), solver.Rays[0].transform.position);
            Assert.Equal(0, solved());
            // Dragged out of its socket onto another, a ray goes home and frees its socket.
            drop("RayRed", "SocketBlue");
            drop("RayRed", "SocketRed");
            // The second drop onto the red socket seats the red ray there.
            drop("RayRed", "SocketRed");
            drop("RayBlue", "SocketBlue");
            Assert.Equal(1, solved());
            // Solving tints the red socket's sphere with the red ray's colour through the
            // "_TintColor" property.
            Assert.Equal(Color.red, GameObject.Find("SocketRed").GetComponent<MeshRenderer>().material.GetColor("_TintColor"));
        }
    }
}
