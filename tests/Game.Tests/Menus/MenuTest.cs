using Player;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Menus
{
    /// <summary>The game started as the player starts it, up to its main menu; taps on the menus' buttons by name.</summary>
    public abstract class MenuTest : GameTest
    {
        protected static PanelsController Panels { get { return PanelsController.Instance; } }

        protected static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

        /// <summary>The menus' text table is the one the game ships, placed as the player places it.</summary>
        protected static void RegisterScenes()
        {
            Resources.Add(MenuScenes.LocalizationPath, MenuScenes.Localization());
            StartScenes.Register();
        }

        protected void StartMenu()
        {
            RegisterScenes();
            SceneManager.LoadScene("Persistent");
            Assert.True(PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Transition"), 600));
            Settle();
        }

        /// <summary>Lets the panels' fades (0.75 s) end.</summary>
        protected static void Settle() { PlayerLoop.RunSeconds(0.8f); }

        protected static void Tap(string name)
        {
            Gesture.Click(name);
            Settle();
        }

        protected static void Escape()
        {
            Input.PressKey(KeyCode.Escape);
            Settle();
        }

        protected static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    }
}
