/*
 * Singleton holding the player's regular items, collected idols and the items currently placed in
 * the world; it raises OnItemAdded and OnItemRemoved as these lists change. Idols are also stored
 * per user profile through MetaSerializer as a list of asset names. InitilizeItems rebuilds all
 * lists at a location's start and reloads idols from Resources/Idols. PlayItem moves an item out
 * of the inventory into ItemsInPlay together with its scene object. CheckItemsInPlay, hooked to
 * every camera orbit center's area-exit event by InitializeItemsInPlayEvent, hides those objects
 * and returns the items to the inventory.
 */
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.InventorySystem;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.Camera;

namespace Quadanor.Riddlord.Inventory
{
    public class Inventory : Singleton<Inventory>
    {
        #region Fields

        public List<Item> Items;            // - Player's items which they can interact (play) with
        public List<Idol> Idols;            // - All collected idols
        /// <summary>
        /// An item here has already been taken out of Items or Idols; CheckItemsInPlay puts it
        /// back.
        /// </summary>
        public List<Item> ItemsInPlay;      // - All items that are In play
        public ItemEvent OnItemAdded = new ItemEvent();
        public ItemEvent OnItemRemoved = new ItemEvent();
        /// <summary>
        /// Static so RemoveAllIdols can delete the saved list without an instance.
        /// </summary>
        private static string m_idolsSaveComponentKey = "savedIdols";

        /// <summary>
        /// Serializable wrapper for the list of saved idol names.
        /// </summary>
        [System.Serializable]
        private class ItemsHolder
        {
            [SerializeField]
            public List<string> Items;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The lists start empty here; InitilizeItems replaces them again for each location.
        /// </summary>
        protected override void Awake()
        {
            Items = new List<Item>();
            Idols = new List<Idol>();
            ItemsInPlay = new List<Item>();
        }

        private void Start()
        {
            
        }

        /// <summary>
        /// Needs CameraOrbitController's OrbitCenters to be filled; each call adds another listener
        /// per center.
        /// </summary>
        public void InitializeItemsInPlayEvent()
        {
            foreach (CameraOrbitCenter center in CameraOrbitController.Instance.OrbitCenters)
            {
                center.OnAreaExit.AddListener(CheckItemsInPlay);
            }
        }

        /// <summary>
        /// Adding an item already present does nothing and raises no event; any Type other than
        /// Regular or Idol is ignored.
        /// </summary>
        public void AddItem(Item item, bool save = true)
        {
            switch (item.Type)
            {
                case Item.ItemType.Regular:
                    if (Items.Contains(item) == false)
                    {
                        Items.Add(item);

                        if (OnItemAdded != null) OnItemAdded.Invoke(item);
                    }
                    break;

                case Item.ItemType.Idol:
                    // The cast throws if an item typed as Idol is not actually an Idol instance.
                    var idol = (Idol)item;
                    if (Idols.Contains(idol) == false)
                    {
                        Idols.Add(idol);
                        // Reloading passes save false so names just read from storage are not
                        // written back.
                        if (save) SaveIdol(idol);
                        if (OnItemAdded != null) OnItemAdded.Invoke(item);
                    }
                    break;
            }
        }

        public void RemoveItem(Item item)
        {
            // Taken out of ItemsInPlay for any type, without raising an event.
            if (ItemsInPlay.Contains(item))
            {
                ItemsInPlay.Remove(item);
            }

            switch (item.Type)
            {
                case Item.ItemType.Regular:
                    if (Items.Contains(item))
                    {
                        Items.Remove(item);
                        // Clears the active selection so it never points at an item no longer in
                        // the inventory.
                        if (InventoryBase.Instance.activeItem == item) InventoryBase.Instance.activeItem = null;
                        if (OnItemRemoved != null) OnItemRemoved.Invoke(item);
                    }
                    break;
                case Item.ItemType.Idol:
                    var idol = (Idol)item;
                    if (Idols.Contains(idol))
                    {
                        Idols.Remove(idol);
                        if (InventoryBase.Instance.activeItem == item) InventoryBase.Instance.activeItem = null;
                        if (OnItemRemoved != null) OnItemRemoved.Invoke(item);
                    }
                    break;
            }
        }

        /// <summary>
        /// RemoveItem must run before the add below, because RemoveItem takes the item out of
        /// ItemsInPlay and would undo the add.
        /// </summary>
        public void PlayItem(Item item, GameObject itemObject)
        {
            item.ObjectInPlay = itemObject;
            RemoveItem(item);
            ItemsInPlay.Add(item);
        }

        /// <summary>
        /// Each returned item goes through AddItem with saving on; SaveIdol skips names already
        /// stored. Every item's ObjectInPlay must be set, as PlayItem does.
        /// </summary>
        public void CheckItemsInPlay()
        {
            if (ItemsInPlay.Count > 0)
            {
                for (int i = 0; i < ItemsInPlay.Count; i++)
                {
                    ItemsInPlay[i].ObjectInPlay.SetActive(false);
                    AddItem(ItemsInPlay[i]);
                }

                ItemsInPlay.Clear();
            }
        }

        // - Initialize starting items for each Location
        public void InitilizeItems(TransitionManager.Scenes scene)
        {
            // All lists are rebuilt from scratch, so idols come only from the saved profile data,
            // not from the previous scene, whose placed items are gone with it.
            Items = new List<Item>();
            Idols = new List<Idol>();
            ItemsInPlay = new List<Item>();

            // - Load all idols
            var loadedIdols = LoadIdols();
            foreach (var idol in loadedIdols)
            {
                // Empty or null names in the saved list are skipped.
                if (string.IsNullOrEmpty(idol) == false)
                {
                    // A name with no matching asset under Resources/Idols loads as null and is
                    // skipped.
                    var loadedIdol = (Idol)Resources.Load($"Idols/{idol}");

                    if (loadedIdol != null)
                    {
                        AddItem(loadedIdol, false);
                    }
                   
                }
            }

            // No location adds starting items yet; each case only logs, and other scene values do
            // nothing.
            switch (scene)
            {
                case TransitionManager.Scenes.Location_01:
                    Debug.Log("No starting items for Location 01");
                    break;
                case TransitionManager.Scenes.Location_02:
                    Debug.Log("No starting items for Location 02");
                    break;
                case TransitionManager.Scenes.Location_03:
                    Debug.Log("No starting items for Location 03");
                    break;
                case TransitionManager.Scenes.Location_04:
                    Debug.Log("No starting items for Location 04");
                    break;
                case TransitionManager.Scenes.Location_05:
                    Debug.Log("No starting items for Location 05");
                    break;
            }
        }

        #endregion
        #region Save/Load

        /// <summary>
        /// Read-modify-write: it loads the stored list, appends the name if absent and writes the
        /// whole list back. With no current profile nothing is stored, though the idol stays in
        /// Idols for this session.
        /// </summary>
        private void SaveIdol(Item item)
        {
            Profile currentProfile = ProfilesManager.GetCurrentUser();
            if (currentProfile != null)
            {
                var currentIdols = LoadIdols();
                if (currentIdols.Contains(item.name) == false)
                {
                    currentIdols.Add(item.name);
                    var itemsHolder = new ItemsHolder { Items = currentIdols };
                    MetaSerializer.SerializeToJson(itemsHolder, currentProfile.UserID, m_idolsSaveComponentKey);
                }
            }
        }

        /// <summary>
        /// Returns a new empty list when there is no profile or no stored data.
        /// </summary>
        private List<string> LoadIdols()
        {
            Profile currentProfile = ProfilesManager.GetCurrentUser();
            if (currentProfile != null)
            {
                ItemsHolder itemsHolder = (ItemsHolder)MetaSerializer.DeserializeFromJson<ItemsHolder>(currentProfile.UserID, m_idolsSaveComponentKey);
                if (itemsHolder != null)
                {
                    return itemsHolder.Items;
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Deletes only the stored list; idols already in memory stay until the next
        /// InitilizeItems.
        /// </summary>
        public static void RemoveAllIdols()
        {
            Profile currentProfile = ProfilesManager.GetCurrentUser();
            if (currentProfile != null)
            {
                MetaSerializer.Delete(currentProfile.UserID, m_idolsSaveComponentKey);
            }
        }

        #endregion
    }
}
