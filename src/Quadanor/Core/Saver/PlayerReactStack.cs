/*
 * Keeps a list of fired reactions (MetaReact) and saves it through MetaSerializer under the
 * current user's ID plus PlayerReact/ plus the active scene name. It can replay any stored entry
 * by index. Between StartLoad and EndLoad, Push and Save do nothing. One shared instance is
 * reached through GetInstance.
 */
using System.Collections.Generic;
using UnityEngine;
using Quadanor.Core.ConditionReaction;
using UnityEngine.SceneManagement;
using Quadanor.Core.User;

namespace Quadanor.Core.Saver
{
    public class PlayerReactStack
    {
        List<MetaReact> ReactStack;
        /// <summary>
        /// Only StartLoad sets this and only EndLoad clears it; Clear and Load leave it unchanged.
        /// </summary>
        bool dontPush = false;

        static private PlayerReactStack instance;

        public PlayerReactStack()
        {
            ReactStack = new List<MetaReact>();
        }

        public int Count
        {
            get { return ReactStack.Count; }
        }

        public void StartLoad()
        {
            dontPush = true;
        }

        public void EndLoad()
        {
            dontPush = false;
        }

        public void Push(MetaReact MetaReact)
        {
            if (dontPush == false)
            {
                Debug.Log("ReactStack.Push: " + MetaReact.NameGO + " (" + MetaReact.NumConditions + ")");
                ReactStack.Add(MetaReact);
            }
        }

        public void Clear()
        {
            ReactStack.Clear();
        }

        /// <summary>
        /// Replays one stored entry against the given interactables. An index out of range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void ApplyReact(Interactable[] interactable, int index)
        {
            // index is the entry to replay, from 0 to Count - 1.
            ReactStack[index].Apply(interactable);
        }

        public static PlayerReactStack GetInstance()
        {
            // Nothing else assigns instance, so the first call always logs this error and then
            // creates an empty stack; the result is never null.
            if (instance == null)
            {
                Debug.LogError("Save missing!");
                instance = new PlayerReactStack();
            }

            return instance;
        }

        public void Save()
        {
            if (dontPush == false)
            {
                object save = new MetaPlayerReact(ReactStack.ToArray());
                // For example, user ID 7 in scene Level1 writes
                // DataFolder/7PlayerReact/Level1/PlayerReactions.json, with no separator between
                // the ID and PlayerReact.
                MetaSerializer.SerializeToJson(save, ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");
                Debug.Log("SavePlayerReaction");
            }
        }

        public void Load()
        {
            // Replaces the whole stack with the saved entries, logging each one first.
            MetaPlayerReact save = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");
            for (int count = 0; count < save.PlayerReactions.Length; count++)
            {
                Debug.LogWarning(save.PlayerReactions[count].NameGO + "/" + save.PlayerReactions[count].NumConditions + "/" + save.PlayerReactions[count].Scene);
            }

            ReactStack = new List<MetaReact>(save.PlayerReactions);
        }

        public void Delete(string SceneName)
        {
            MetaSerializer.Delete(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneName, "PlayerReactions");
        }

        public bool ifSaved(string SceneName)
        {
            bool isSaved = false;
            Profile currentUser = ProfilesManager.GetCurrentUser();
            if (currentUser != null)
            {
                // A readable save file counts as saved even if its list is empty. With no current
                // user, the result is false.
                MetaPlayerReact save = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(currentUser.UserID + "PlayerReact/" + SceneName, "PlayerReactions");
                if (save != null)
                {
                    isSaved = true;
                }
            }

            return isSaved;
        }

        public string GetSaveString(string SceneName)
        {
            Profile CurrentUser = ProfilesManager.GetCurrentUser();
            if (CurrentUser != null)
            {
                // Returns the raw JSON text, or an empty string when there is no user or the file
                // cannot be read.
                return MetaSerializer.GetJson(CurrentUser.UserID + "PlayerReact/" + SceneName, "PlayerReactions");
            }

             return string.Empty;
        }
    }
}
