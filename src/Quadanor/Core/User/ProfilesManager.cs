/*
 * Keeps the list of user profiles and the current profile in static state, persisted through
 * MetaSerializer under the "User" path as a profiles entry and a last active user entry. The
 * static constructor loads the list once and falls back to an empty container. Each change to the
 * list is saved at once. Changing the current profile through the private property raises
 * OnCurrentProfileChanged. The current profile is loaded lazily by GetCurrentUser, which
 * DeleteUser also calls. Profiles are compared by reference, so callers pass instances taken from
 * GetUsersList.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Quadanor.Core.Saver;
using UnityEngine.Events;
using System.Linq;

namespace Quadanor.Core.User
{
    public static class ProfilesManager
    {
        private static UnityEvent m_onCurrentProfileChanged;
        public static UnityEvent OnCurrentProfileChanged
        {
            get
            {
                // Created on first access, so listeners can subscribe before any profile is set.
                if(m_onCurrentProfileChanged == null)
                {
                    m_onCurrentProfileChanged = new UnityEvent();
                }
                return m_onCurrentProfileChanged;
            }
        }

        private static ProfilesContainer m_usersContainer;
        private static Profile m_currentUser;
        private static string m_savingPath = "User";
        private static string m_savingUserProfilesName = "Profiles";
        private static string m_savingLastActiveUserName = "LastActiveUser";

        private static Profile currentUser
        {
            get { return m_currentUser; }
            set
            {
                // Compared by reference; setting the same instance again raises no event.
                if(m_currentUser != value)
                {
                    m_currentUser = value;
                    OnCurrentProfileChanged.Invoke();
                }
            }
        }

        static ProfilesManager()
        {
            if (m_usersContainer == null)
            {
                m_usersContainer = MetaSerializer.DeserializeFromJson<ProfilesContainer>(m_savingPath, m_savingUserProfilesName) as ProfilesContainer;

                if (m_usersContainer == null)
                {
                    m_usersContainer = new ProfilesContainer();
                }
            }
        }

        public static Profile CreateUser(string userName)
        {
            Profile profile = new Profile(userName);
            // No name check is done here; IsUserNameTaken has to be called first to avoid
            // duplicate names.
            m_usersContainer.Users.Add(profile);
            SaveUsers();
            return profile;
        }

        public static bool IsUserNameTaken(string userName)
        {
            // Uses a case-sensitive ordinal match; a profile with a null UserName in the list
            // would throw here.
            return m_usersContainer.Users.FirstOrDefault(x => x.UserName.Equals(userName)) != null;
        }

        public static void DeleteUser(Profile profile)
        {
            // Clears the stored last active user before the current one and the profile, so a deleted
            // profile is restored as current neither by a listener of the change nor on the next launch.
            if(GetCurrentUser() == profile)
            {
                MetaSerializer.SerializeToJson(null, m_savingPath, m_savingLastActiveUserName);
                currentUser = null;
            }

            if (m_usersContainer.Users.Contains(profile))
            {
                m_usersContainer.Users.Remove(profile);
                SaveUsers();
            }
        }

        public static void SetCurrentUser(Profile profile)
        {
            // A null profile is ignored, so the current profile can only be cleared through
            // DeleteUser.
            if(profile != null)
            {
                currentUser = profile;
                MetaSerializer.SerializeToJson(currentUser, m_savingPath, m_savingLastActiveUserName);
            }
        }

        /// <summary>
        /// Lazily restores the last active user from disk, as the element of GetUsersList() with the
        /// saved UserID (the saved copy itself when the list has none), so comparisons by reference hold.
        /// </summary>
        public static Profile GetCurrentUser()
        {
            if (currentUser == null)
            {
                Profile user = MetaSerializer.DeserializeFromJson<Profile>(m_savingPath, m_savingLastActiveUserName) as Profile;

                if (user != null)
                {
                    currentUser = m_usersContainer.Users.FirstOrDefault(x => x.UserID == user.UserID) ?? user;
                }
            }

            if (currentUser != null)
            {
                return currentUser;
            }

            return null;
        }

        public static List<Profile> GetUsersList()
        {
            // Returns the live list: edits by the caller change state at once but are saved only
            // by the next CreateUser or DeleteUser.
            return m_usersContainer.Users;
        }

        public static void DeleteAllUsers()
        {
            // Only the stored entries are removed; the in-memory list and current profile are
            // kept, and the next save writes the list back.
            MetaSerializer.Delete(m_savingPath, m_savingUserProfilesName);
            MetaSerializer.Delete(m_savingPath, m_savingLastActiveUserName);
        }

        #region Terminal
        private static void SaveUsers()
        {
            MetaSerializer.SerializeToJson(m_usersContainer, m_savingPath, m_savingUserProfilesName);
        }

        #endregion
    }
}
