/*
 * Drives the rainbow puzzle by clicks. Tapping a ray moves it to the reanimator point, opens its
 * socket's collider and closes its own. Tapping a socket then sends the taken ray into it. Taking
 * a second ray sends the first back to where it began and closes that ray's socket again. The
 * solved event comes only once both rays sit in their own sockets.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class RainbowLinkingTests : PuzzleTest
    {
        [Fact]
        public void EachRaySentToItsSocketSolvesAndAnotherRayTakenSendsTheFirstHome()
        {
            // Each socket's collider starts disabled, and it opens only while its matching ray is
            // taken.
            RainbowSocket Socket(string name, float x) => Make<RainbowSocket>(name, s => s.gameObject.AddComponent<BoxCollider>().enabled = false, new Vector3(x, 2, 0));
            RainbowRay Ray(string name, float x, RainbowSocket socket) => Make<RainbowRay>(name, position: new Vector3(x, 0, 0), setup: r =>
            {
                r.gameObject.AddComponent<SphereCollider>();
                r.CorrectLinkPosition = socket.transform;
                r.CorrectLinkCollider = socket.GetComponent<BoxCollider>();
            });
            RainbowSocket redSocket = Socket("RedSocket", 0), blueSocket = Socket("BlueSocket", 1);
            RainbowRay red = Ray("Red", 0, redSocket), blue = Ray("Blue", 1, blueSocket);
            var solver = Make<RainbowLinkingSolver>("Rainbow", s =>
            {
                s.Rays = new List<RainbowRay> { red, blue };
                // A taken ray moves to this point, placed at y -2 below both rays so the move is
                // plain to check.
                s.RayReanimatorPosition = Make<Transform>("Reanimator", position: new Vector3(0, -2, 0));
            });
            Hook(solver.OnSolved, "solved");
            PlayerLoop.RunFrames(1);

            Gesture.Click("Red");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(0, -2, 0), red.transform.position);
            Assert.True(redSocket.GetComponent<BoxCollider>().enabled);
            Assert.False(red.Collider.enabled);
            // Taking Blue undoes Red: Red goes back to (0,0,0), its socket closes and its own
            // collider opens again.
            Gesture.Click("Blue");
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(0, 0, 0), red.transform.position);
            Assert.False(redSocket.GetComponent<BoxCollider>().enabled);
            Assert.True(red.Collider.enabled);

            Gesture.Click("BlueSocket");
            PlayerLoop.RunSeconds(1.1f);
            // The socket tapped while Blue is taken pulls Blue to the socket's own position,
            // (1,2,0).
            Assert.Equal(new Vector3(1, 2, 0), blue.transform.position);
            Assert.Empty(Raised);
            // Red is taken and sent at once, with no time run between, and the solved event
            // already shows after the socket tap.
            Gesture.Click("Red");
            Gesture.Click("RedSocket");
            Assert.Equal(new[] { "solved" }, Raised);
        }
    }
}
