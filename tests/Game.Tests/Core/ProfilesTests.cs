/*
 * Tests for user profiles. They create, select and delete profiles, then use Restart to check what
 * stays stored between starts. They also run the UsersTest component's own sequence and inspect
 * the log and the profiles it leaves behind.
 */
using System.Linq;
using Quadanor.Core.User;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
    public class ProfilesTests : GameTest
    {
        [Fact]
        public void ProfilesAndCurrentUserSurviveANewStart()
        {
            // The first profile is created but never selected.
            ProfilesManager.CreateUser("Ann");
            Profile bob = ProfilesManager.CreateUser("Bob");
            ProfilesManager.SetCurrentUser(bob);
            Assert.True(ProfilesManager.IsUserNameTaken("Ann"));
            // Name lookup is case-sensitive.
            Assert.False(ProfilesManager.IsUserNameTaken("ann"));

            Restart();

            // After a restart, profiles come back in the order they were created, and the selected
            // user is kept.
            Assert.Equal(new[] { "Ann", "Bob" }, ProfilesManager.GetUsersList().Select(p => p.UserName));
            Assert.Equal(bob.UserID, ProfilesManager.GetCurrentUser().UserID);
        }

        [Fact]
        public void DeletedCurrentUserIsNotRestored()
        {
            Profile ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            int changes = 0;
            // The listener is added after the user was selected, so only the deletion is counted.
            ProfilesManager.OnCurrentProfileChanged.AddListener(() => changes++);

            ProfilesManager.DeleteUser(ann);

            // Deleting the selected profile clears the selection and raises the change event once.
            Assert.Null(ProfilesManager.GetCurrentUser());
            Assert.Equal(1, changes);
            Restart();
            Assert.Null(ProfilesManager.GetCurrentUser());
            Assert.Empty(ProfilesManager.GetUsersList());
        }

        [Fact]
        public void UsersTestRunsItsSequence()
        {
            new GameObject("Users").AddComponent<UsersTest>();

            // One frame lets the component's start-up sequence run.
            PlayerLoop.RunFrames(1);

            Assert.Contains("Log: Current user: Solaire of Astora", Log);
            Assert.Contains("Log: current user after deleting: ", Log);
            // The sequence is expected to end with exactly these two profiles, in this order.
            Assert.Equal(new[] { "Artorias the Abysswalker", "Patches the Unbreakable" }, ProfilesManager.GetUsersList().Select(p => p.UserName));
        }
    }
}
