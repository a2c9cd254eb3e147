/*
 * Plays the main menu through taps and checks navigation between its panels, quitting, continuing
 * from a save and starting a new game over one. SaveAt writes an empty reactions record under a
 * profile's id and a location; the tests show that this makes Saver.ifSaved report that location
 * and makes the Continue button appear for that profile. Tap and Escape from MenuTest wait out the
 * panel fades, so every assertion sees a settled panel.
 */
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Menus
{
    public class MainMenuTests : MenuTest
    {
        static void SaveAt(Profile user, string location)
        {
            // The path is the profile id, then "PlayerReact/", then the location; the record's
            // contents are empty, so only its existence matters.
            MetaSerializer.SerializeToJson(new MetaPlayerReact(new MetaReact[0]), user.UserID + "PlayerReact/" + location, "PlayerReactions");
        }

        [Fact]
        public void MenuOpensOptionsAndHelpOverItselfAndExitQuits()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            StartMenu();
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);
            // A fresh profile has no saves, so the Continue button does not exist.
            Assert.Null(GameObject.Find("ButtonContinue"));
            Escape();
            // Escape on the main menu itself does not leave it.
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Tap("ButtonOptions");
            Assert.Equal(PanelType.OptionsDetailed, Panels.CurrentPanel);
            // Back from options has to return to the main menu, or the Help button that follows
            // would not be found.
            Tap("ButtonBack");
            Tap("ButtonHelp");
            Assert.Equal(PanelType.Help, Panels.CurrentPanel);
            Tap("ButtonHelpClose");
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Gesture.Click("ButtonExit");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void ContinueFollowsTheProfileToItsFurthestSavedLocationWithUI()
        {
            Profile ann = ProfilesManager.CreateUser("Ann");
            SaveAt(ann, "Location_01");
            SaveAt(ann, "Location_03");
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Bob"));
            StartMenu();
            // The saves belong to a profile other than the current one, so Continue stays hidden.
            Assert.Null(GameObject.Find("ButtonContinue"));

            ProfilesManager.SetCurrentUser(ann);
            Tap("ButtonContinue");
            // Of the two saved locations, the later one is loaded; the Transition scene being gone
            // marks the end of loading, within 600 frames.
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Location_03") && Loaded("UI") && !Loaded("Transition"), 600));
            Assert.False(Loaded("MainMenu") || Loaded("Location_01"));
        }

        [Fact]
        public void NewGameOverASaveAsksFirstThenDeletesTheSavesAndIdolsAndPlaysTheIntro()
        {
            Profile ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            SaveAt(ann, "Location_02");
            // An idols record is stored so that the new game's deletion of it can be observed.
            MetaSerializer.SerializeToJson(new ProfilesContainer(), ann.UserID, "savedIdols");
            StartMenu();
            Assert.NotNull(GameObject.Find("ButtonContinue"));

            Tap("ButtonNewGame");
            Assert.Equal(PanelType.Dialogue, Panels.CurrentPanel);
            Assert.Equal("Start a new game? Your saved progress will be lost.", TextOf("DialogueTitle"));
            Tap("ButtonNo");
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);
            // Declining keeps the save.
            Assert.True(Saver.ifSaved("Location_02"));

            Tap("ButtonNewGame");
            Tap("ButtonYes");
            // Confirming deletes the save and empties the idols record before the intro scene
            // replaces the menu.
            Assert.False(Saver.ifSaved("Location_02"));
            Assert.Empty(MetaSerializer.GetJson(ann.UserID, "savedIdols"));
            Assert.True(PlayerLoop.RunUntil(() => Loaded("IntroScene") && !Loaded("MainMenu"), 600));
        }

        [Fact]
        public void NewGameOverASaveAsksInTheLanguageChosenInTheMenu()
        {
            Profile ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            SaveAt(ann, "Location_01");
            StartMenu();
            Tap("ButtonLanguage");
            Tap("German");
            Tap("ButtonLanguageOk");
            Tap("ButtonNewGame");
            // The confirmation text follows the language just picked in the menu.
            Assert.Equal("Ein neues Spiel beginnen? Der gespeicherte Fortschritt geht verloren.", TextOf("DialogueTitle"));
        }
    }
}
