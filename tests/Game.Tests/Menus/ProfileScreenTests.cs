/*
 * Taps through the name-entry and profiles screens and checks that profiles are created, selected
 * and deleted, and which one is current afterwards, including across a restart. EnterName writes
 * straight into the Text named InputName and taps OK. User finds a profile by name with Single, so
 * it throws unless exactly one matches. Row renames that profile's row object after it so taps can
 * use paths such as "Bob/ButtonSelectUser", and Marked treats a red select label as the marked
 * row.
 */
using System.Linq;
using Quadanor.Core.User;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Menus
{
    public class ProfileScreenTests : MenuTest
    {
        static void EnterName(string name)
        {
            GameObject.Find("InputName").GetComponent<Text>().text = name;
            Tap("ButtonCreateOk");
        }

        static Profile User(string name) { return ProfilesManager.GetUsersList().Single(p => p.UserName == name); }

        /// <summary>The profile's row, named after it so that its buttons can be tapped by path.</summary>
        static Transform Row(string name)
        {
            GameObject row = Object.FindObjectOfType<UserPanel>().UsersObjects[User(name)];
            row.name = name;
            return row.transform;
        }

        /// <summary>
        /// Calls Row, so checking a row also renames it.
        /// </summary>
        static bool Marked(string name) { return Row(name).Find("ButtonSelectUser").GetComponent<Text>().color.Equals(Color.red); }

        [Fact]
        public void NameEntryAndProfilesScreenCreateSelectAndDeleteProfiles()
        {
            StartMenu();
            Assert.Equal(PanelType.CreateUser, Panels.CurrentPanel);
            Escape();
            // With no profiles the game opens on name entry; Escape does not leave it, and an
            // empty name creates nothing.
            EnterName("");
            Assert.Equal(PanelType.CreateUser, Panels.CurrentPanel);
            Assert.Empty(ProfilesManager.GetUsersList());

            EnterName("Ann");
            Assert.Equal("Ann", ProfilesManager.GetCurrentUser().UserName);
            Assert.Equal("Ann", TextOf("CurrentUserName"));
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Tap("ButtonProfiles");
            Assert.True(Marked("Ann"));
            Tap("ButtonCreateUser");
            EnterName("Ann");
            Assert.Contains("Log: Username is already taken", Log);
            Assert.Equal(PanelType.CreateUser, Panels.CurrentPanel);
            // A taken name is logged and the field is cleared, leaving the panel open.
            Assert.Equal("", TextOf("InputName"));
            EnterName("Bob");
            Assert.Equal("Bob", ProfilesManager.GetCurrentUser().UserName);
            // A newly created profile becomes current and takes the mark.
            Assert.True(Marked("Bob") && !Marked("Ann"));

            Tap("Ann/ButtonSelectUser");
            // Selecting a row only moves the mark; OK is what makes that profile current.
            Assert.True(Marked("Ann") && !Marked("Bob"));
            Tap("ButtonUsersOk");
            Assert.Equal("Ann", ProfilesManager.GetCurrentUser().UserName);
            Assert.Equal("Ann", TextOf("CurrentUserName"));
            Assert.Equal(PanelType.MainMenu, Panels.CurrentPanel);

            Tap("ButtonProfiles");
            // Called only for the renaming, so the path in the next tap resolves.
            Row("Bob");
            Tap("Bob/ButtonDeleteUser");
            Tap("Ann/ButtonDeleteUser");
            Assert.Empty(ProfilesManager.GetUsersList());
            Assert.Null(ProfilesManager.GetCurrentUser());
            // With every profile deleted, none is current and the name entry opens again.
            Assert.Equal(PanelType.CreateUser, Panels.CurrentPanel);
        }

        [Fact]
        public void DeletingTheCurrentProfileAfterANewStartLeavesNoneCurrent()
        {
            ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Bob"));
            Restart();
            StartMenu();
            Tap("ButtonProfiles");
            // The current profile survives a restart.
            Assert.True(Marked("Bob"));

            Tap("Bob/ButtonDeleteUser");
            Tap("ButtonUsersOk");
            Assert.Null(ProfilesManager.GetCurrentUser());
            Restart();
            Assert.Null(ProfilesManager.GetCurrentUser());
            // Deleting the current profile leaves none current, also after restarting, while the
            // other profile stays.
            Assert.Equal(new[] { "Ann" }, ProfilesManager.GetUsersList().Select(p => p.UserName));
        }
    }
}
