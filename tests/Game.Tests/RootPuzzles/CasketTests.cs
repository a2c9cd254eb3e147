/*
 * Checks the two casket puzzles by building them in code and driving them with clicks, marker
 * toggles and timed frames. The gem test builds a small neighbour graph of coloured gems, and its
 * controller must join the two start gems through a chain of alternating colours. The marker test
 * switches two marker objects on and off around calls to CheckState and Reset, then waits out the
 * solve delay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class CasketTests : PuzzleTest
    {
        [Fact]
        public void GemChainOfAlternatingNeighboursJoinsTheStartGemsAndAWrongTapClears()
        {
            // G0 (start) - G1 - G2 - G3 - G4 (start), colours alternating; D is a second red neighbour of G1.
            var colours = new[] { GemOnCasketNew.Color.Blue, GemOnCasketNew.Color.Red, GemOnCasketNew.Color.Blue, GemOnCasketNew.Color.Red, GemOnCasketNew.Color.Blue, GemOnCasketNew.Color.Red };
            var names = new[] { "G0", "G1", "G2", "G3", "G4", "D" };
            GemOnCasketNew[] gems = null;
            int solved = 0;
            Build("Casket", go =>
            {
                // The index from Select sets each gem's Index and colour, so gems[i] and names[i]
                // always match.
                gems = names.Select((n, i) => Build(n, g =>
                {
                    g.AddComponent<MeshRenderer>();
                    g.AddComponent<BoxCollider>();
                    var gem = g.AddComponent<GemOnCasketNew>();
                    gem.Index = i;
                    gem.color = colours[i];
                    On(g, EventTriggerType.PointerClick, _ => gem.OnTapOnGem());
                }, go.transform).GetComponent<GemOnCasketNew>()).ToArray();
                // Neighbours are set only after every gem exists, because the links refer to gems
                // in both directions.
                gems[0].Neighbours = new[] { gems[1] };
                gems[1].Neighbours = new[] { gems[0], gems[2], gems[5] };
                gems[2].Neighbours = new[] { gems[1], gems[3] };
                gems[3].Neighbours = new[] { gems[2], gems[4] };
                gems[4].Neighbours = new[] { gems[3] };
                gems[5].Neighbours = new[] { gems[1] };
                var c = go.AddComponent<GemsOnCasketControllerNew>();
                c.StartingGemFirst = gems[0];
                c.StartingGemSecond = gems[4];
                c.Gems = gems.ToList();
                c.PuzzleSolved = Event(() => solved++);
                // TurnOffColliders is added as a second listener on the solve event; the test
                // expects D's collider to be off after the solve.
                c.PuzzleSolved.AddListener(c.TurnOffColliders);
            });
            PlayerLoop.RunFrames(1);
            System.Func<int, bool> lit = i => gems[i].GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION");
            System.Action<string[]> tap = seq => { foreach (string n in seq) Gesture.Click(n); };
            Assert.True(lit(0) && lit(4) && !lit(1));

            // Tapping start gem G0 and then its neighbour G1 starts a chain: the other start gem
            // G4 goes dark and G1 lights.
            tap(new[] { "G0", "G1" });
            Assert.False(lit(4));
            Assert.True(lit(1));
            // G3 is not a neighbour of G1, so the chain clears and both start gems are lit again.
            tap(new[] { "G3" });
            Assert.False(lit(1) || gems[0].IsActive);
            Assert.True(lit(0) && lit(4));

            // Back to the start gem drops the later gems; then a wrong colour (after the red G1 comes blue, D is red) clears.
            tap(new[] { "G0", "G1", "G2", "G0" });
            Assert.False(lit(1) || lit(2) || gems[2].IsActive);
            Assert.True(gems[0].IsActive);
            tap(new[] { "G1", "D" });
            Assert.False(lit(1) || gems[1].IsActive);

            // Starting from the other end, G4 to G0 runs blue, red, blue, red, blue along
            // neighbours and solves; Finished is read on the type rather than on one controller.
            tap(new[] { "G4", "G3", "G2", "G1", "G0" });
            Assert.Equal(1, solved);
            Assert.True(GemsOnCasketControllerNew.Finished);
            Assert.True(gems.Take(5).All(g => g.IsActive));
            Assert.False(gems[5].GetComponent<BoxCollider>().enabled);
            // After the solve, a tap on D must leave G3 lit.
            tap(new[] { "D" });
            Assert.True(lit(3));
        }

        [Fact]
        public void BothMarkersOnSolveTheTwoMarkerCasketAfterItsDelay()
        {
            int solved = 0;
            GameObject red = Build("RedSt", _ => { }), blue = Build("BlueSt", _ => { });
            red.SetActive(false);
            blue.SetActive(false);
            var casket = Build("Casket", go =>
            {
                var c = go.AddComponent<CasketWithBattleController>();
                c.RedSt = red;
                c.BlueSt = blue;
                c.OnSolved = Event(() => solved++);
            }).GetComponent<CasketWithBattleController>();

            // With only the red marker on, CheckState followed by Reset is expected to switch red
            // back off.
            red.SetActive(true);
            casket.CheckState();
            casket.Reset();
            Assert.False(red.activeSelf);

            // With both markers on, Reset leaves them on, and the two waits bound the solve delay
            // to between 0.4 s and 0.6 s.
            red.SetActive(true);
            blue.SetActive(true);
            casket.CheckState();
            casket.Reset();
            PlayerLoop.RunSeconds(0.4f);
            Assert.Equal(0, solved);
            PlayerLoop.RunSeconds(0.2f);
            Assert.Equal(1, solved);
            Assert.True(red.activeSelf && blue.activeSelf);
        }
    }
}
