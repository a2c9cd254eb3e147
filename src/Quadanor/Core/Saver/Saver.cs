/*
 * MonoBehaviour front for the save system. Save and Delete go to the PlayerReactStack singleton,
 * while Load and LoadStep go to the GameBot on the same GameObject. isLoading reports the isLoad
 * flag of a GameBot in the scene. When this object is destroyed, it clears the reaction stack and
 * resets the interactable registry.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.Saver
{
    public class Saver : MonoBehaviour
    {
        public GameBot gameBot;

        public static bool isLoading
        {
            get
            {
                bool loading = false;
                // Searches the scene on every read and returns false when no GameBot exists.
                GameBot bot = FindObjectOfType<GameBot>();
                if (bot != null)
                {
                    loading = bot.isLoad;
                }

                
                return loading;
            }
        }

        public void Start()
        {
            // Replaces any gameBot set in the Inspector with the component on this GameObject, so
            // Load and LoadStep need Start to have run.
            gameBot = GetComponent<GameBot>();
        }

        public void Save()
        {
            PlayerReactStack.GetInstance().Save();
        }

        public void Load()
        {
            gameBot.LoadScene();
        }

        public static void Delete(string SceneName)
        {
            PlayerReactStack.GetInstance().Delete(SceneName);
        }

        public void LoadStep()
        {
            gameBot.LoadNext();
        }

        public static Saver GetInstance()
        {
            return FindObjectOfType<Saver>();
        }

        public static bool ifSaved(string SceneName)
        {
            return PlayerReactStack.GetInstance().ifSaved(SceneName);
        }

        private void OnDestroy()
        {
            PlayerReactStack.GetInstance().Clear();
            ProjectInteractableListCreator.GetInstance().DeleteObject();
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.F2))
            {
            }
        }
    }
}
