/*
 * Checks the cross puzzle, whose four parts are turned by circular drags seen through the UI
 * camera, and the tabouret, whose screws are turned out with a screwdriver played from the
 * inventory. Every part's drag end calls CheckPuzzleOnSolved, so each released drag rechecks the
 * cross. Every screw's end interaction returns the screwdriver and calls CheckPuzzle, so the
 * tabouret is rechecked each time a screw finishes.
 */
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;
using Inv = Quadanor.Riddlord.Inventory.Inventory;

namespace Game.Tests.RootPuzzles
{
    public class CrossTests : PuzzleTest
    {
        [Fact]
        public void CrossPartsTurnedIntoTheirWindowsSnapAndGatherAtTheCentre()
        {
            MainCamera("CameraUI");
            int solved = 0;
            var pivots = new Transform[4];
            var parts = new Transform[4];
            var cross = Build("Cross", go =>
            {
                var c = go.AddComponent<CrossPuzzleController>();
                c.Centre = Build("Centre", _ => { }, go.transform).transform;
                c.onSolved = Event(() => solved++);
                for (int i = 0; i < 4; i++)
                {
                    // i below 2 gives x -1.5 and even i gives y -1.5, so pivots 0 to 3 sit at
                    // (-1.5,-1.5), (-1.5,1.5), (1.5,-1.5) and (1.5,1.5).
                    pivots[i] = Build("PartPivot" + i, p => p.transform.localPosition = new Vector3(i < 2 ? -1.5f : 1.5f, i % 2 == 0 ? -1.5f : 1.5f, 0), go.transform).transform;
                    parts[i] = Build("Part" + i, p =>
                    {
                        var drag = p.AddComponent<FreeCircularDagOnPreview>();
                        drag.UseCamera = CameraType.UI;
                        drag.AnimationSpeed = 57.29578f;
                        drag.objOfRotation = p.transform;
                        // Each part rotates its own transform, and releasing its drag calls back
                        // into the controller to check the puzzle.
                        drag.EndOfDrag = Event(c.CheckPuzzleOnSolved);
                    }, pivots[i]).transform;
                }
                c.CrossPart_1 = parts[0]; c.CrossPart_2 = parts[1]; c.CrossPart_3 = parts[2]; c.CrossPart_4 = parts[3];
                c.PartPivot1 = pivots[0]; c.PartPivot2 = pivots[1]; c.PartPivot3 = pivots[2]; c.PartPivot4 = pivots[3];
            });
            PlayerLoop.RunFrames(1);

            // Each part is dragged 15 degrees past its listed turn, from angle 0 at a radius of 60
            // pixels around its screen position; afterwards part 3 reads 105 and the puzzle is
            // still unsolved.
            float[] turns = { 180, 150, 165, 105 };
            for (int i = 0; i < 4; i++)
                DragAround("Part" + i, OnScreen(parts[i].position), 60, 0, turns[i] + 15);
            Assert.Equal(105f, parts[3].eulerAngles.z, 0.01f);
            Assert.Equal(0, solved);
            // A second drag on part 3, from 90 through 75, solves the cross. Part 1, turned to
            // 150, then reads 155, and pivot 0 has begun moving in to x -1.25; after 2 s all four
            // pivots are at the origin.
            DragAround("Part3", OnScreen(parts[3].position), 60, 90, 75);
            Assert.Equal(1, solved);
            Assert.Equal(180f, parts[0].eulerAngles.z, 0.01f);
            Assert.Equal(155f, parts[1].eulerAngles.z, 0.01f);
            Assert.Equal(-1.25f, pivots[0].position.x, 0.01f);
            PlayerLoop.RunSeconds(2);
            foreach (Transform pivot in pivots) Assert.True(pivot.position == Vector3.zero);
        }

        [Fact]
        public void ScrewdriverDragsTurnTheScrewsAndTheLastScrewSolvesTheTabouret()
        {
            MainCamera();
            var inventory = Build("Inventory", go => { go.AddComponent<Inv>(); go.AddComponent<Quadanor.Core.InventorySystem.InventoryBase>(); }).GetComponent<Inv>();
            Item screwdriverItem = Scenes.NewItem("Screwdriver");
            inventory.AddItem(screwdriverItem);
            int solved = 0;
            var tabouret = Build("Tabouret", go => go.AddComponent<TabouretController>()).GetComponent<TabouretController>();
            tabouret.Onsolved = Interaction("TabouretSolved", () => solved++);
            tabouret.CrossParts = new CrossPartController[2];
            for (int i = 0; i < 2; i++)
            {
                // Each screw has its own ScrewOut clip and each screwdriver its own upward
                // LinearDrag, so the two screws are driven separately.
                AnimationHandler part = AddHandler(Build("Screw" + i, _ => { }), "ScrewOut" + i);
                GameObject driver = Build("Screwdriver" + i, go => AddUpDrag<LinearDrag>(go, "Turn" + i));
                var c = Build("CrossPart" + i, go => go.AddComponent<CrossPartController>()).GetComponent<CrossPartController>();
                c.PartAnimHandler = part;
                c.ScrewDriverAnimHandler = driver.GetComponent<AnimationHandler>();
                c.ScrewDriverLinedrag = driver.GetComponent<LinearDrag>();
                // With two screws, solved is 0 after the first screw comes out and 1 after the
                // second, so only the last screw solves the tabouret.
                c.EndInteractions = Interaction("Unscrewed" + i, () => { c.ReturnScrewDriverInInventory(); tabouret.CheckPuzzle(); });
                tabouret.CrossParts[i] = c;
            }
            PlayerLoop.RunFrames(1);

            for (int i = 0; i < 2; i++)
            {
                // The screwdriver is used on the screw: it is put in play and the drag is handed to the screw.
                inventory.PlayItem(screwdriverItem, GameObject.Find("Screwdriver" + i));
                tabouret.CrossParts[i].SetData();
                // A short 80-pixel swipe moves the screw's clip in step with the drag's
                // AnimationTime without finishing the screw.
                Swipe("Screwdriver" + i, new Vector2(0, 80), 4);
                Assert.Equal(tabouret.CrossParts[i].ScrewDriverLinedrag.AnimationTime, tabouret.CrossParts[i].PartAnimHandler.Clip.sampledTime, 0.001f);
                Assert.False(tabouret.CrossParts[i].solved);
                // The full 200-pixel swipe plus a second of frames finishes the screw: its clip is
                // at 1, the screwdriver clip is back at 0 and the item is back in the inventory.
                Swipe("Screwdriver" + i, new Vector2(0, 200), 10);
                PlayerLoop.RunSeconds(1);
                Assert.True(tabouret.CrossParts[i].solved);
                Assert.Equal(1f, tabouret.CrossParts[i].PartAnimHandler.Clip.sampledTime);
                Assert.Equal(0f, tabouret.CrossParts[i].ScrewDriverAnimHandler.Clip.sampledTime);
                Assert.Contains(screwdriverItem, inventory.Items);
                Assert.Equal(i, solved);
            }
        }
    }
}
