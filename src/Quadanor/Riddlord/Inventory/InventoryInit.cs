/*
 * One-shot helper that hands this scene's item holder and preview items to InventoryUI and then
 * destroys its own object. With ManualInit set, it first loads the "UI" scene additively and
 * initializes once the load finishes; otherwise Initialize has to be called from elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quadanor.Core;

namespace Quadanor.Riddlord.Inventory
{
    public class InventoryInit : MonoBehaviour
    {
        #region Public Fields

        public GameObject ItemHolder;
        public List<PreviewItem> PreviewItems;
        public bool ManualInit;

        #endregion Public Fields

        #region Private Fields

        private bool IsInventoryInitializing;

        #endregion Private Fields

        #region Private Methods

        private void Start()
        {
            if (ManualInit) StartCoroutine(LoadInventory());
        }

        private IEnumerator LoadInventory()
        {
            IsInventoryInitializing = true;
            AsyncOperation async = SceneManager.LoadSceneAsync("UI", LoadSceneMode.Additive);

            yield return async;

            IsInventoryInitializing = false;
            Initialize();
        }

        public void Initialize()
        {
            // Returns while the UI scene is still loading; an early external call does nothing,
            // and the load coroutine initializes afterwards.
            if (IsInventoryInitializing) return;

            if (InventoryUI.Instance != null)
            {
                InventoryUI.Instance.InitializeInventory(ItemHolder, PreviewItems);
            }

            // The object is destroyed whether or not an InventoryUI instance was found.
            Destroy(gameObject);
        }
        #endregion Private Methods
    }
}
