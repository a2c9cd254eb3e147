using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.Events;
using Quadanor.Core.InventorySystem.UnityComponents;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// The inventory's view: one slot per item of Inventory (an idol slot for idols) in the slot list,
    /// the selected slot, the slot shown in the preview panel, and input blocking.
    /// </summary>
    public class InventoryUI : Singleton<InventoryUI>
    {
        #region Public Fields

        public ScrollRectExtended SlotsScroll;
        public Snapping Snapping;
        public InventoryDrag InventoryDrag;
        /// <summary>
        /// Slot objects copied for each new item; they wait inactive in the scene.
        /// </summary>
        public ItemUI ItemSlotTemplate;
        public ItemIdolUI IdolSlotTemplate;
        public GameObject PreviewPanel;
        /// <summary>
        /// Group over the inventory's controls; BlockInput stops its pointer events.
        /// </summary>
        public CanvasGroup CanvasGroup;
        /// <summary>
        /// Slot scale and opacity against the slot's place in the list's fade band (ItemUI).
        /// </summary>
        public AnimationCurve ScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve AlphaCurve = AnimationCurve.Linear(0, 0, 1, 1);

        public GameObject ItemHolder;
        public List<PreviewItem> PreviewItems = new List<PreviewItem>();

        public EventString OnPreviewItemChanged = new EventString();
        public UnityEvent OnPreviewPanelClosedEvent = new UnityEvent();

        #endregion Public Fields

        #region Private Fields

        private List<ItemUIBase> m_slots = new List<ItemUIBase>();
        private Coroutine m_blockInputCoroutine;

        #endregion Private Fields

        #region Public Properties

        public ItemUIBase SelectedItem { get; private set; }
        public ItemUIBase PreviewItem { get; private set; }

        #endregion Public Properties

        #region Private Methods

        protected override void Awake()
        {
            base.Awake();
            // Subscribed on waking, as the location's items are added while the UI scene loads, before
            // any Start runs.
            Inventory.Instance.OnItemAdded.AddListener(OnItemAdded);
            Inventory.Instance.OnItemRemoved.AddListener(OnItemRemoved);
        }

        private void OnDestroy()
        {
            if (Inventory.Instance != null)
            {
                Inventory.Instance.OnItemAdded.RemoveListener(OnItemAdded);
                Inventory.Instance.OnItemRemoved.RemoveListener(OnItemRemoved);
            }
        }

        private void OnItemAdded(Item item)
        {
            ItemUIBase template = item.Type == Item.ItemType.Idol ? (ItemUIBase)IdolSlotTemplate : ItemSlotTemplate;
            ItemUIBase slot = Instantiate(template, SlotsScroll.content, false);
            slot.name = item.name;
            slot.gameObject.SetActive(true);
            slot.SetItem(item);
            m_slots.Add(slot);
        }

        private void OnItemRemoved(Item item)
        {
            ItemUIBase slot = m_slots.Find(s => s.AssignedItem == item);
            if (slot == null) return;

            if (slot == SelectedItem) SelectedItem = null;
            if (slot == PreviewItem) ClosePreviewPanel();
            m_slots.Remove(slot);
            Destroy(slot.gameObject);
        }

        private IEnumerator BlockInputCoroutine(float duration, bool block)
        {
            CanvasGroup.blocksRaycasts = !block;
            yield return new WaitForSeconds(duration);
            CanvasGroup.blocksRaycasts = block;
            m_blockInputCoroutine = null;
        }

        #endregion Private Methods

        #region Public Methods

        public void InitializeInventory(GameObject itemHolder, List<PreviewItem> previewItems)
        {
            ItemHolder = itemHolder;
            PreviewItems = previewItems;
        }

        /// <summary>
        /// Selects the slot; a click on the selected slot unselects it. The slot in the preview is left as
        /// it is.
        /// </summary>
        public void OnItemSingleClick(ItemUIBase item)
        {
            if (item == PreviewItem) return;

            if (item == SelectedItem)
            {
                SelectedItem = null;
                item.State = ItemState.IDLE;
                return;
            }

            if (SelectedItem != null) SelectedItem.State = ItemState.IDLE;
            SelectedItem = item;
            item.State = ItemState.SELECTED;
        }

        /// <summary>
        /// Opens the slot's item in the preview panel. PreviewItem is set before the panel wakes, as the
        /// preview controller reads it when enabled.
        /// </summary>
        public void OnItemDoubleClick(ItemUIBase item)
        {
            if (item.AssignedItem == null || item == PreviewItem) return;

            if (PreviewItem != null) PreviewItem.State = ItemState.IDLE;
            if (item == SelectedItem) SelectedItem = null;
            PreviewItem = item;
            item.State = ItemState.PREVIEW;
            PreviewPanel.SetActive(true);
            OnPreviewItemChanged.Invoke(item.AssignedItem.previewObjectName);
        }

        /// <summary>
        /// Previews the item through its slot; an item the inventory does not show is not previewed.
        /// </summary>
        public void SetPreviewItem(Item item)
        {
            ItemUIBase slot = m_slots.Find(s => s.AssignedItem == item);
            if (slot == null)
            {
                Debug.LogWarning("No inventory slot holds " + item.name + " to preview");
                return;
            }
            OnItemDoubleClick(slot);
        }

        public void ClosePreviewPanel()
        {
            if (PreviewItem != null)
            {
                PreviewItem.State = ItemState.IDLE;
                PreviewItem = null;
            }
            PreviewPanel.SetActive(false);
            OnPreviewPanelClosedEvent.Invoke();
        }

        /// <summary>
        /// Blocks (or unblocks) the inventory's pointer input for duration seconds, then turns it the other
        /// way; a new call replaces a running one.
        /// </summary>
        public void BlockInput(float duration, bool block)
        {
            if (m_blockInputCoroutine != null) StopCoroutine(m_blockInputCoroutine);
            m_blockInputCoroutine = StartCoroutine(BlockInputCoroutine(duration, block));
        }

        #endregion Public Methods
    }
}
