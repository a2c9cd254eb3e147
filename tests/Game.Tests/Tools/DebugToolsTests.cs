/*
 * Exercises the debug tools. The debug-panel options jump to a location, solve the current area,
 * save, copy saves, load a step, change the inventory hand, describe the device and quit. The
 * hotkeys solve, save and load. Levers builds two Interactables whose reactions log each pull. The
 * pulled list therefore shows which area solution ran and which saved pulls a load replays. The
 * solver, saver and layout are created before the first frame so that their setup runs before any
 * option or key is used.
 */
using System.Collections.Generic;
using Player;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Helpers;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Tools
{
    public class DebugToolsTests : GameTest
    {
        static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

        [Fact]
        public void LocationOptionsTransitionWithUiAndHideThePanel()
        {
            SRDebug.Instance.ShowDebugPanel();
            SROptions.Current.LocationOne();
            // Without a TransitionManager, the option only logs this warning and leaves the panel
            // open.
            Assert.Contains("Warning: Something went wrong with going to Location One. Cannot find TransitionManager!", Log);
            Assert.True(SRDebug.Instance.IsDebugPanelVisible);

            StartScenes.Register();
            var scenes = new Scenes();
            SceneManager.RegisterSceneBuilder("Location_03", scenes.BuildLocation);
            SceneManager.RegisterSceneBuilder("UI", scenes.BuildUI);
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            SceneManager.LoadScene("Persistent");
            PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Transition"));

            // With the start scenes loaded, the option hides the panel at once and then moves to
            // Location_03 with the UI scene.
            SROptions.Current.LocationThree();

            Assert.False(SRDebug.Instance.IsDebugPanelVisible);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("UI") && !Loaded("Transition"), 300));
            Assert.Equal("Location_03", SceneManager.GetActiveScene().name);
            Assert.False(Loaded("MainMenu"));
        }

        /// <summary>Two levers, one at the Desk and one at the Shelf, that the solver knows; each notes its pulls.</summary>
        Interactable[] Levers(List<string> pulled)
        {
            var levers = new Interactable[2];
            // Each foreach pass has its own i, so each lever's listener logs its own number.
            foreach (int i in new[] { 0, 1 })
            {
                var pull = new UnityEvent();
                pull.AddListener(() => pulled.Add("Lever" + i));
                ReactionCollection reactions = Scenes.Reactions(Asset<EventReaction>("Pull", r => r.eventToTrigger = pull));
                levers[i] = Build("Lever" + i, go => go.AddComponent<Interactable>().defaultReactionCollection = reactions).GetComponent<Interactable>();
            }
            return levers;
        }

        [Fact]
        public void HotkeysSolveTheCurrentAreaAndSaveLoadAndStep()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            var scenes = new Scenes();
            scenes.BuildLocation();
            var pulled = new List<string>();
            Interactable[] levers = Levers(pulled);
            Build("Saver", go =>
            {
                go.AddComponent<GameBot>();
                go.AddComponent<Saver>();
                // The save side knows both levers' transforms.
                go.AddComponent<InteractableListParcer>().transforms = new[] { levers[0].transform, levers[1].transform };
            });
            Build("Debug", go =>
            {
                go.AddComponent<ActiveObjectResolver>();
                go.AddComponent<HotKeyDebug>();
                // Solutions are chosen by area name: Desk pulls lever 0, Shelf pulls lever 1.
                go.AddComponent<PuzzleSolver>().Solutions = new List<PuzzleSolver.AreaSolution>
                {
                    new PuzzleSolver.AreaSolution { AreaName = "Desk", Interactables = new List<Interactable> { levers[0] } },
                    new PuzzleSolver.AreaSolution { AreaName = "Shelf", Interactables = new List<Interactable> { levers[1] } },
                };
            });
            PlayerLoop.RunFrames(1);
            scenes.Shelf.ActivateThisOrbitCenter(0f);
            // Once the orbit has moved to Shelf, F1 solves only Shelf's area, which pulls Lever1
            // alone.
            PlayerLoop.RunUntil(() => !scenes.Orbit.IsInTransition, 120);

            Input.PressKey(KeyCode.F1);
            PlayerLoop.RunFrames(3);
            Assert.Equal(new[] { "Lever1" }, pulled);

            Input.PressKey(KeyCode.F5);
            PlayerLoop.RunFrames(3);
            // The save is stored under "Untitled", the name of the active scene.
            Assert.True(Saver.ifSaved("Untitled"));

            pulled.Clear();
            Input.PressKey(KeyCode.F10);
            PlayerLoop.RunFrames(5);
            Input.PressKey(KeyCode.F9);
            PlayerLoop.RunFrames(5);
            // The list was cleared before F10 and F9, so these two Lever1 pulls come from those
            // keys and replay only Lever1's saved pull.
            Assert.Equal(new[] { "Lever1", "Lever1" }, pulled);
        }

        [Fact]
        public void DebugOptionsSolveSaveCopyQuitDockAndDescribeTheDevice()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            var pulled = new List<string>();
            Interactable[] levers = Levers(pulled);
            Build("Saver", go =>
            {
                go.AddComponent<GameBot>();
                go.AddComponent<Saver>();
                // Only Lever0's transform is listed here, although the solution below pulls both
                // levers.
                go.AddComponent<InteractableListParcer>().transforms = new[] { levers[0].transform };
            });
            Build("Solver", go => go.AddComponent<PuzzleSolver>().Solutions = new List<PuzzleSolver.AreaSolution>
            {
                new PuzzleSolver.AreaSolution { AreaName = "Desk", Interactables = new List<Interactable> { levers[0], levers[1] } },
            });
            // The layout is created to observe what ChangeHand does to its anchor.
            InventoryLayout layout = new GameObject("Layout").AddComponent<InventoryLayout>();
            PlayerLoop.RunFrames(1);

            PuzzleSolver.Instance.Area = "Desk";
            SROptions.Current.SolvePuzzle();
            PlayerLoop.RunFrames(1);
            Assert.Equal(new[] { "Lever0", "Lever1" }, pulled);

            SROptions.Current.Save();
            SROptions.Current.CopySaves();
            // CopySaves logs the saved JSON. Both pulls appear in pull order, each with scene
            // "Untitled" and NumConditions −1.
            Assert.Contains("Log: {\"PlayerReactions\":[{\"Scene\":\"Untitled\",\"NameGO\":\"Lever0\",\"NumConditions\":-1},{\"Scene\":\"Untitled\",\"NameGO\":\"Lever1\",\"NumConditions\":-1}]}", Log);
            SROptions.Current.LoadStep();
            PlayerLoop.RunFrames(3);
            // LoadStep adds a single Lever0 pull, one step of the saved reactions.
            Assert.Equal(new[] { "Lever0", "Lever1", "Lever0" }, pulled);

            SROptions.Current.ChangeHand = SROptions.Hand.Right;
            Assert.Equal(InventorySide.RIGHT, layout.Anchor);
            SROptions.Current.ChangeHand = SROptions.Hand.Left;
            Assert.Equal(InventorySide.LEFT, layout.Anchor);

            SystemInfo.processorCount = 2;
            // With the processor count set to 2, the device is reported as "Low".
            Assert.Equal("Low", SROptions.Current.IsHiEndDevice);
            Assert.Equal("English", SROptions.Current.SystemLenguage);

            SROptions.Current.QuitGame();
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void ShaderModelNamesTheDevicesShaderLevel()
        {
            SystemInfo.graphicsShaderLevel = 30;
            // A shader level of 30 reads as "Shader Model 3.0" once surrounding spaces are
            // trimmed.
            Assert.Equal("Shader Model 3.0", SROptions.Current.GraphicsDeviceShaderLavel.Trim());
        }
    }
}
