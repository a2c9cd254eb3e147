/*
 * Checks the panel controller: panels stacking over each other with fades, Escape opening pause or
 * closing the top panel, help paging, dialogue callbacks, and the pause scene loading and leaving.
 * Content returns a panel's CanvasGroup, whose alpha shows how far its fade has got. Tests that
 * start the menu go through MenuTest's Tap and Escape, which wait out the 0.75 s fades before each
 * assertion.
 */
using System.Collections.Generic;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Menus
{
    public class PanelTests : MenuTest
    {
        /// <summary>
        /// GameObject.Find only finds active objects, so this works only while the panel is shown.
        /// </summary>
        static CanvasGroup Content(string name) { return GameObject.Find(name).GetComponent<CanvasGroup>(); }

        [Fact]
        public void PanelsStackAndFadeAndEscapeOpensPauseOrClosesThePanelOnTop()
        {
            RegisterScenes();
            Build("Location", go => go.AddComponent<PausePanelLoader>());
            SceneManager.LoadScene("Pause", LoadSceneMode.Additive);
            PlayerLoop.RunFrames(2);
            // With a location holding the pause loader and the Pause scene loaded beside it, no
            // panel is open yet.
            Assert.Equal(PanelType.None, Panels.CurrentPanel);

            Escape();
            Assert.Equal(PanelType.Pause, Panels.CurrentPanel);
            CanvasGroup pause = Content("PausePanelContent");
            Assert.Equal(1f, pause.alpha);

            // A particle system holding one particle is handed to the short options panel, so the
            // fade can also be checked on particles.
            var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            sparks.SetParticles(new ParticleSystem.Particle[1], 1);
            Panels.PanelsList.Find(p => p.Type == PanelType.OptionsShort).Particles = new List<ParticleSystem> { sparks };
            Gesture.Click("ButtonPauseOptions");
            CanvasGroup options = Content("OptionsPanelContent");
            // Straight after the click both fades are under way: options rising from zero, pause
            // falling from one.
            Assert.InRange(options.alpha, 0.01f, 0.5f);
            Assert.InRange(pause.alpha, 0.5f, 0.99f);
            Settle();
            Assert.Equal(1f, options.alpha);
            var spark = new ParticleSystem.Particle[1];
            sparks.GetParticles(spark);
            // After the fade the particle's colour alpha is checked to three decimals.
            Assert.Equal(0.502f, spark[0].color.a, 3);
            Assert.False(pause.gameObject.activeSelf);
            // Pause is hidden and kept on the stack beneath the options panel.
            Assert.Equal(new[] { PanelType.Pause }, Panels.PanelsStack);

            Escape();
            Assert.Equal(PanelType.Pause, Panels.CurrentPanel);
            // Escape pops the stack, bringing pause back at full alpha and hiding options.
            Assert.Empty(Panels.PanelsStack);
            Assert.Equal(1f, pause.alpha);
            Assert.False(options.gameObject.activeSelf);
        }

        [Fact]
        public void HelpTurnsItsPagesAndClosesAfterTheLast()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Tap("ButtonHelp");
            Assert.Equal("01", TextOf("HelpPageNumber"));
            Tap("ButtonPreviousPage");
            // Previous on the first page stays on page 01.
            Assert.Equal("01", TextOf("HelpPageNumber"));
            Tap("ButtonNextPage");
            Assert.Equal("02", TextOf("HelpPageNumber"));
            Assert.Null(GameObject.Find("HelpPage1"));
            // Only the current page object is active.
            Assert.NotNull(GameObject.Find("HelpPage2"));
            Tap("ButtonNextPage");
            Tap("ButtonNextPage");
            // Two more Next taps from page 02 close help and return to the main menu.
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Tap("ButtonHelp");
            // Reopening help starts again from the first page.
            Assert.Equal("01", TextOf("HelpPageNumber"));
            Assert.NotNull(GameObject.Find("HelpPage1"));
            Escape();
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);
        }

        [Fact]
        public void DialogueButtonsCloseItBeforeRunningTheirCallback()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            DialoguePanel dialogue = Object.FindObjectOfType<DialoguePanel>();
            var heard = new List<string>();
            dialogue.Show("First", () =>
            {
                // Records the panel current while the callback runs; "MainMenu" shows the dialogue
                // has closed before the callback starts.
                heard.Add("yes over " + Panels.CurrentPanel);
                // A second dialogue opened from inside the first one's callback, with no Yes
                // callback.
                dialogue.Show("Second", null, () => heard.Add("no"));
            }, () => heard.Add("first no"));
            Settle();

            Tap("ButtonYes");
            Assert.Equal(PanelType.Dialogue, Panels.CurrentPanel);
            Assert.Equal("Second", TextOf("DialogueTitle"));
            Tap("ButtonNo");
            Assert.Equal(new[] { "yes over MainMenu", "no" }, heard);
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);
        }

        [Fact]
        public void PauseSceneLoadsOffersOptionsAndLeavesForTheMenuOnlyAfterConfirmation()
        {
            RegisterScenes();
            PausePanelLoader loader = null;
            Build("Location", go =>
            {
                go.AddComponent<TransitionManager>();
                loader = go.AddComponent<PausePanelLoader>();
            });
            loader.Load();
            // Loading is given at most 10 frames to finish.
            Assert.True(PlayerLoop.RunUntil(() => loader.IsLoaded, 10));
            Settle();
            Assert.Equal(PanelType.Pause, Panels.CurrentPanel);

            Tap("ButtonPauseOptions");
            Assert.Equal(PanelType.OptionsShort, Panels.CurrentPanel);
            Tap("ButtonBack");
            Tap("ButtonExitToMenu");
            Assert.Equal("Exit to the main menu?", TextOf("DialogueTitle"));
            Tap("ButtonNo");
            Assert.Equal(PanelType.Pause, Panels.CurrentPanel);
            Tap("ButtonUnpause");
            // Unpause unloads the Pause scene and clears the loader's state.
            Assert.False(Loaded("Pause") || loader.IsLoaded);

            // The pause scene can be loaded again after unloading.
            loader.Load();
            Assert.True(PlayerLoop.RunUntil(() => loader.IsLoaded, 10));
            Settle();
            Tap("ButtonExitToMenu");
            Tap("ButtonYes");
            Assert.True(PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Transition"), 600));
            // Confirming the exit reaches the main menu with the Pause scene gone.
            Assert.False(Loaded("Pause"));
        }
    }
}
