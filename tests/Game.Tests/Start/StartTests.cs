/*
 * Runs the start-up flow from the Persistent scene, through the transition scene, into the main
 * menu and on into locations. It records every scene load and unload to check their order. It also
 * checks the fade of the transition panel and loading overlay, the muting and restoring of audio
 * volumes, and how reactions request scene changes. RegisterStart must run before the first
 * LoadScene so that the recorder hears every event. Tests that enter a location register scene
 * builders from Scenes, so Location and UI scenes are made in code.
 */
using System.Collections.Generic;
using Player;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;
using Loads = Quadanor.Riddlord.Managers.TransitionManager.Scenes;

namespace Game.Tests.Start
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// Scene events in the order they happen, each load prefixed "+" and each unload "-".
        /// </summary>
        readonly List<string> m_scenes = new List<string>();

        /// <summary>Registers the player's start scenes and records each scene load (+) and unload (-).</summary>
        protected void RegisterStart()
        {
            StartScenes.Register();
            // The handlers are added on every call and are never removed.
            SceneManager.sceneLoaded += (scene, mode) => m_scenes.Add("+" + scene.name);
            SceneManager.sceneUnloaded += scene => m_scenes.Add("-" + scene.name);
        }

        static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

        [Fact]
        public void StartFadesFromPluginsIntoTheMainMenu()
        {
            RegisterStart();
            AudioSettings audio = AudioSettings.GetInstance();
            // Non-zero volumes show that the transition mutes both to 0 and later restores exactly
            // these values.
            audio.MusicVolume = 0.8f;
            audio.SoundVolume = 0.6f;
            SceneManager.LoadScene("Persistent");

            Assert.True(PlayerLoop.RunUntil(() => Loaded("Transition"), 10));
            TransitionManager manager = TransitionManager.Instance;
            // "-Untitled" comes first: the scene active before the test is unloaded when
            // Persistent loads.
            Assert.Equal(new[] { "-Untitled", "+Persistent", "+Plugins", "+Transition" }, m_scenes);
            Assert.Contains("Log: Transition: MainMenu", Log);
            // This request comes while the start's own transition to MainMenu is running. The
            // final scene list shows that Location_01 never loads.
            manager.Transition(TransitionManager.Scenes.Location_01);

            Assert.True(PlayerLoop.RunUntil(() => Loaded("MainMenu"), 120));
            // When MainMenu has loaded, the panel is still fully opaque and both volumes are at 0.
            Assert.Equal(1f, manager.PanelCanvasGroup.alpha);
            Assert.Equal(0f, audio.MusicVolume);
            Assert.Equal(0f, audio.SoundVolume);

            float loadedAt = Time.time;
            Assert.True(PlayerLoop.RunUntil(() => manager.PanelCanvasGroup.alpha < 1f, 120));
            // The panel begins to fade between 1 and 1.1 seconds after MainMenu loads.
            Assert.InRange(Time.time - loadedAt, 1f, 1.1f);
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Transition"), 120));

            Assert.Equal(new[] { "-Untitled", "+Persistent", "+Plugins", "+Transition", "+MainMenu", "-Transition" }, m_scenes);
            Assert.Equal(0.8f, audio.MusicVolume);
            Assert.Equal(0.6f, audio.SoundVolume);
            Assert.False(manager.IsInTransition);
            // LoadedScenes is a flag set holding exactly the three scenes still loaded.
            Assert.Equal(TransitionManager.Scenes.Persistent | TransitionManager.Scenes.Plugins | TransitionManager.Scenes.MainMenu, manager.LoadedScenes);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void TransitionShowsTheLoadingOverlayAndHidesIt()
        {
            RegisterStart();
            SceneManager.LoadScene("Persistent");
            // With only Persistent loaded the panel comes at once; the start's own request is then dropped.
            PlayerLoop.RunFrames(1);
            TransitionManager.Instance.Transition(Loads.MainMenu);

            // The overlay is up once its alpha reaches 1. It is switched off again after the
            // Transition scene unloads, with its alpha back at 0.
            Assert.True(PlayerLoop.RunUntil(() => LoadingFX.Instance != null && LoadingFX.Instance.FXCG.alpha == 1f, 120));
            Assert.True(LoadingFX.Instance.FXGO.activeSelf);
            Assert.True(Loaded("Transition"));
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Transition"), 300));
            Assert.True(PlayerLoop.RunUntil(() => !LoadingFX.Instance.FXGO.activeSelf, 120));
            Assert.Equal(0f, LoadingFX.Instance.FXCG.alpha);
            Assert.Equal(new[] { "-Untitled", "+Persistent", "+Plugins", "+Transition", "+MainMenu", "-Transition" }, m_scenes);
        }

        [Fact]
        public void EnteringALocationSetsUpTheInventoryWithTheProfilesIdols()
        {
            RegisterStart();
            var scenes = new Game.Tests.Scenes();
            int cheats = 0;
            SceneManager.RegisterSceneBuilder("Location_01", scenes.BuildLocation);
            SceneManager.RegisterSceneBuilder("Location_02", scenes.BuildLocation);
            SceneManager.RegisterSceneBuilder("UI", () =>
            {
                scenes.BuildUI();
                // Each build of the UI scene adds a Cheats object whose event bumps the counter,
                // so the count follows the number of UI loads: 1, then 2.
                var cheatsObject = Game.Tests.Scenes.Node("Cheats", null, typeof(Cheats)).GetComponent<Cheats>();
                cheatsObject.Event = new UnityEvent();
                cheatsObject.Event.AddListener(() => cheats++);
            });
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            var idol = (Idol)Game.Tests.Scenes.NewItem("RedIdol", Item.ItemType.Idol);
            // Stored under "Idols/RedIdol". After the test adds the idol in Location_01, the UI
            // built fresh for Location_02 holds it again.
            Resources.Add("Idols/RedIdol", idol);
            SceneManager.LoadScene("Persistent");
            PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Transition"));

            // The reaction names its targets as flags, here Location_01 together with UI.
            ReactionCollection enter = Game.Tests.Scenes.Reactions(Asset<TransitionReaction>("Enter", r => r.Scene = Loads.Location_01 | Loads.UI));
            // One frame lets the collection set its reactions up before React is called.
            PlayerLoop.RunFrames(1);
            enter.React();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("UI") && !Loaded("Transition"), 300));
            Assert.False(Loaded("MainMenu"));
            Assert.Equal("Location_01", SceneManager.GetActiveScene().name);
            // Init tests as false, Unity's check for a destroyed object, so the InventoryInit is
            // gone once the inventory is set up.
            Assert.False(scenes.Init);
            Assert.Equal(new[] { scenes.KeyPreview }, scenes.UI.PreviewItems);
            Assert.Equal(1, cheats);
            // The inventory has no idols on first entry, before the test adds one.
            Assert.Empty(scenes.Inventory.Idols);
            scenes.Inventory.AddItem(idol);

            TransitionManager.Instance.Transition(Loads.Location_02 | Loads.UI);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Location_02") && Loaded("UI") && !Loaded("Transition"), 300));
            Assert.Equal("Location_02", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { idol }, scenes.Inventory.Idols);
            Assert.NotNull(GameObject.Find("RedIdol").GetComponent<ItemIdolUI>());
            Assert.Equal(2, cheats);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void SceneReactionMovesToTheScenesItNames()
        {
            RegisterStart();
            var scenes = new Game.Tests.Scenes();
            SceneManager.RegisterSceneBuilder("Location_02", scenes.BuildLocation);
            SceneManager.RegisterSceneBuilder("UI", scenes.BuildUI);
            SceneManager.LoadScene("Persistent");
            PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Transition"));

            // SceneReaction takes the scenes as one comma-separated string. The first name,
            // Location_02, ends up as the active scene.
            ReactionCollection enter = Game.Tests.Scenes.Reactions(Asset<SceneReaction>("Enter", r => r.sceneName = "Location_02, UI"));
            PlayerLoop.RunFrames(1);
            enter.React();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("UI") && !Loaded("Transition"), 300));
            Assert.False(Loaded("MainMenu"));
            Assert.Equal("Location_02", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
