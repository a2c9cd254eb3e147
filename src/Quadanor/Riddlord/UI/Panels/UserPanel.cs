/*
 * Manages user profiles on the select-user screen. At Start, with no current user, it opens the
 * create-user prompt if no profiles exist and otherwise shows the list; with a current user it
 * only shows that user's name. UsersObjects maps each Profile to its list row, and UpdateUsersList
 * keeps that map in step with ProfilesManager. Selecting a row only highlights it until OK makes
 * it current, while a newly created user becomes current at once.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core.Settings;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Quadanor.Riddlord.UI.Panels
{
    public class UserPanel : PanelBase
    {
        public Text CurrentUserName;

        public GameObject ProfilePrefab;
        public CreateUserPanel CreateUserPanel;

        //UsersList
        public RectTransform UsersListParent;
        /// <summary>
        /// Rows are added in DisplayUser and destroyed in UpdateUsersList. Lookups rely on
        /// Profile's equality because the keys are Profile objects.
        /// </summary>
        public Dictionary<Profile, GameObject> UsersObjects;
        public Profile SelectedUser;

        //Methods
        private void Awake()
        {
            // Created in Awake, so it exists before Start's Initialize can fill it.
            UsersObjects = new Dictionary<Profile, GameObject>();
        }

        public void Start()
        {
            Initialize();
        }
        public override void Show()
        {
            PanelsController.Instance.ShowPanel(PanelType.SelectUser);

            // The rows are refreshed after the panel is shown. The current user, possibly null, is
            // then highlighted.
            UpdateUsersList();
            SetSelectedDisplayedUser(ProfilesManager.GetCurrentUser());
        }
        public override void Close()
        {
            PanelsController.Instance.HidePanel(PanelType.SelectUser);
            // UpdateCurrentUserLabel reads the current user's name, so a current user must exist
            // when this closes.
            UpdateCurrentUserLabel();
        }

        void Initialize()
        {
            //Get settings
            Profile currentUser = ProfilesManager.GetCurrentUser();
            if (currentUser == null)
            {
                //No user in settings
                List<Profile> usersList = ProfilesManager.GetUsersList();
                // With no profiles, cancelling the prompt or entering an empty name calls
                // Initialize again, which reopens the prompt, so it keeps returning until a user
                // exists.
                if (usersList.Count == 0)
                    OnCreateButtonClick();
                else {
                    Show();
                }
            }
            else
            {
                UpdateCurrentUserLabel();
            }
        }

        //Panel methods
        void UpdateUsersList()
        {
            List<Profile> profileList = ProfilesManager.GetUsersList();

            //Values to delete
            if (UsersObjects.Count > 0)
            {
                // The keys are copied first because removing entries from the dictionary while
                // enumerating its keys would throw.
                List<Profile> profilesToDelete = UsersObjects.Keys.ToList();
                foreach (Profile user in profilesToDelete)
                {
                    if (!profileList.Contains(user))
                    {
                        Destroy(UsersObjects[user]);
                        UsersObjects.Remove(user);
                    }
                }
            }

            foreach (Profile user in profileList)
            {
                // Only profiles without a row get one, so existing rows keep their place and
                // listeners.
                if (!UsersObjects.ContainsKey(user))
                    DisplayUser(user);
            }
        }

        void SetSelectedDisplayedUser(Profile user)
        {
            SelectedUser = user;

            foreach (KeyValuePair<Profile, GameObject> kvp in UsersObjects)
            {
                // The matching row turns red and all others white. A null user leaves every row
                // white.
                Text t = kvp.Value.transform.Find("ButtonSelectUser").GetComponent<Text>();
                t.color = kvp.Key == user ? Color.red : Color.white;
            }
        }
        void DisplayUser(Profile user)
        {
            GameObject UserGO = Instantiate(ProfilePrefab);
            RectTransform rt = UserGO.GetComponent<RectTransform>();

            Button selectButton = rt.Find("ButtonSelectUser").GetComponent<Button>();
            // Each lambda captures its own Profile, so each row's buttons act on that user
            // whatever other rows are added or removed.
            selectButton.onClick.AddListener(() => OnSelectUserButtonClick(user));

            Button deleteButton = rt.Find("ButtonDeleteUser").GetComponent<Button>();
            deleteButton.onClick.AddListener(() => OnDeleteUserButtonClick(user));

            // The name is written to a Text on the same child that holds the select button, so the
            // prefab needs both components on "ButtonSelectUser".
            Text name = rt.Find("ButtonSelectUser").GetComponent<Text>();
            name.text = user.UserName;

            rt.SetParent(UsersListParent);
            rt.localPosition = Vector3.zero;
            rt.localScale = Vector3.one;

            UsersObjects.Add(user, UserGO);
        }

        //Buttons
        public void OnSelectUserButtonClick(Profile user)
        {
            //Change color of the button
            SetSelectedDisplayedUser(user);
        }
        public void OnDeleteUserButtonClick(Profile user)
        {
            // Clearing the selection keeps OK from making a deleted profile current.
            if (SelectedUser == user)
                SelectedUser = null;

            ProfilesManager.DeleteUser(user);

            List<Profile> profileList = ProfilesManager.GetUsersList();
            if (profileList.Count > 0)
            {
                UpdateUsersList();
            }
            else
            {
                // When the last profile is gone, the create prompt opens.
                OnCreateButtonClick();
            }
        }
        public void OnCreateButtonClick()
        {
            CreateUserPanel.Show(OnUserNameEntered, OnUserNameEnterCanceled);
        }
        public void OnOkButtonClick()
        {
            // OK does nothing until a row has been selected.
            if (SelectedUser == null)
                return;

            ProfilesManager.SetCurrentUser(SelectedUser);
            Close();
        }
        public void OnUserNameEntered(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                // An empty name restarts through Initialize. With a current user that only
                // refreshes the label; with none it reopens the prompt or shows the list.
                Initialize();
            }
            else
            {
                if (ProfilesManager.IsUserNameTaken(userName))
                {
                    Debug.Log("Username is already taken");
                    // A taken name is logged and the prompt opens again.
                    OnCreateButtonClick();
                }
                else
                {
                    Profile newUser = ProfilesManager.CreateUser(userName);
                    // If CreateUser returns null, nothing else changes.
                    if (newUser != null)
                    {
                        // The new user becomes current immediately, without waiting for OK.
                        ProfilesManager.SetCurrentUser(newUser);
                        SelectedUser = newUser;
                        UpdateUsersList();
                        SetSelectedDisplayedUser(newUser);
                        UpdateCurrentUserLabel();
                    }
                }
            }
        }
        public void OnUserNameEnterCanceled()
        {
            Initialize();
        }
        public void UpdateCurrentUserLabel()
        {
            // Throws if there is no current user, since it reads UserName directly.
            CurrentUserName.text = ProfilesManager.GetCurrentUser().UserName;
        }
    }
}
