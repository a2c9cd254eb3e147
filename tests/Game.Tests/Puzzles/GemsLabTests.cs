/*
 * Checks a chain of linked gems: tapping A, B and C in link order lights each and raises OnSolved
 * once, while a gem off the chain, a middle gem first or a skipped link clears the lit gems. Links
 * run both ways through next and backward, and the lab holds the chain with its start and end
 * renderers.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class GemsLabTests : PuzzleTest
    {
        [Fact]
        public void GemsLitInLinkedOrderSolveAndAWrongGemResets()
        {
            // Istrue false marks a gem as off the chain; each gem gets a MeshRenderer whose
            // material emission is checked.
            GemsController Gem(string name, bool inChain = true) => Make<GemsController>(name, g => { g.gameObject.AddComponent<MeshRenderer>(); g.Istrue = inChain; });
            GemsController a = Gem("A"), b = Gem("B"), c = Gem("C"), decoy = Gem("Decoy", false);
            // The next and backward links make A–B–C a two-way chain.
            a.next = b; b.backward = a; b.next = c; c.backward = b;
            var lab = Make<GemsLabController>("Lab", l =>
            {
                l.gems = new List<GemsController> { a, b, c };
                l.startGems = a.GetComponent<MeshRenderer>();
                l.endGems = c.GetComponent<MeshRenderer>();
            });
            Hook(lab.OnSolved, "solved");
            PlayerLoop.RunFrames(1);

            // The chain may start at either end; a gem off the chain, a middle gem first or a
            // skipped link start it over.
            c.TapOnGem();
            b.TapOnGem();
            Assert.True(c.StateOnTap && b.StateOnTap);
            // While a chain lit from C is in progress the start gem A is not emissive; after the
            // decoy resets the chain, A's emission is on again.
            Assert.False(a.GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION"));
            decoy.TapOnGem();
            Assert.False(c.StateOnTap || b.StateOnTap);
            Assert.True(a.GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION"));
            // B tapped first lights nothing, as a middle gem cannot start a chain.
            b.TapOnGem();
            Assert.False(b.StateOnTap);
            // A then C skips B, so neither stays lit.
            a.TapOnGem();
            c.TapOnGem();
            Assert.False(a.StateOnTap || c.StateOnTap);

            a.TapOnGem();
            b.TapOnGem();
            c.TapOnGem();
            Assert.Equal(new[] { "solved" }, Raised);
        }
    }
}
