/*
 * A scene component that exercises ProfilesManager when it starts. It logs the stored profiles,
 * creates three more, selects the first profile in the list as current, deletes it, and logs the
 * current profile at each step. The profiles are saved, so every run adds three to those from
 * earlier runs. The profile selected may therefore be one left from a previous run.
 */
using UnityEngine;
using System.Collections.Generic;
using Quadanor.Core.Saver;

namespace Quadanor.Core.User
{
    public class UsersTest : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            LogUsersListDetailed();

            // First user
            Profile user1 = ProfilesManager.CreateUser("Solaire of Astora");
            LogUser(user1);
            LogUsersList();
            
            // Second user
            Profile user2 = ProfilesManager.CreateUser("Artorias the Abysswalker");
            LogUser(user2);
            LogUsersList();
            
            // Third user
            Profile user3 = ProfilesManager.CreateUser("Patches the Unbreakable");
            LogUser(user3);
            LogUsersListDetailed();

            // Setting and deleting current user
            Profile currentUser = ProfilesManager.GetCurrentUser();

            if (currentUser != null)
            {
                Debug.Log("Current user: " + currentUser.UserName);
            }

            Profile selectUser = ProfilesManager.GetUsersList()[0];
            ProfilesManager.SetCurrentUser(selectUser);
            currentUser = ProfilesManager.GetCurrentUser();

            if (currentUser != null)
            {
                Debug.Log("Current user: " + currentUser.UserName);
            }

            // Deleting the current profile also clears it as current and clears the stored last
            // active user.
            ProfilesManager.DeleteUser(currentUser);
            currentUser = ProfilesManager.GetCurrentUser();

            if (currentUser != null)
            {
                Debug.Log("Current user: " + currentUser.UserName);
            }

            // String concatenation logs the Profile type name when a profile is returned and
            // nothing after the colon when the result is null.
            Debug.Log("current user after deleting: " + ProfilesManager.GetCurrentUser());
        }

        private void LogUsersList()
        {
            List<Profile> profiles = ProfilesManager.GetUsersList();
            if(profiles != null)
            {
                Debug.Log("Users: " + profiles.Count);
            }
            else
            {
                Debug.Log("No users");
            }
        }

        private void LogUser(Profile user)
        {
            Debug.Log(string.Format("Name: {0}. ID: {1}", 
                user.UserName, user.UserID));
        }

        private void LogUsersListDetailed()
        {
            List<Profile> profiles = ProfilesManager.GetUsersList();
            if (profiles != null)
            {
                foreach(Profile item in profiles)
                {
                    LogUser(item);
                }
            }
            else
            {
                Debug.Log("No users");
            }
        }
    }
}
