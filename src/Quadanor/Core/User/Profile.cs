/*
 * Serializable profile data. Each Profile gets a new GUID string as its UserID, so equal names
 * still get distinct IDs, and ProfilesContainer starts with an empty list.
 */
using System;
using System.Collections.Generic;

namespace Quadanor.Core.User
{
    [Serializable]
    public class Profile
    {
        public string UserName;
        public string UserID;

        public Profile(string userName)
        {
            UserName = userName;
            UserID = Guid.NewGuid().ToString();
        }
    }

    [Serializable]
    public class ProfilesContainer
    {
        public List<Profile> Users;

        public ProfilesContainer()
        {
            Users = new List<Profile>();
        }
    }
}
