/*
 * Base for inventory slot views. It holds the assigned item and a state, and shows the item's
 * icon. Setting State calls the virtual SetState only when the value changes; subclasses override
 * SetState and SetStateImmediately for their visuals. Drag events on a slot go to the list's
 * scroll rect and snapping unless BlockScrollRectDrag is set, then always to InventoryDrag. This
 * lets a drag that starts on an item also scroll the list.
 */
using Quadanor.Core.InventorySystem.UnityComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    public class ItemUIBase : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler,
                                                   IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// When true, drags that start on this slot move only the item, not the list.
        /// </summary>
        public bool BlockScrollRectDrag;

        [SerializeField]
        protected ItemState m_state;
        public Item AssignedItem;

        public Image ImageIcon;
        private RectTransform m_ImageIconTransform;

        public ItemState State
        {
            get
            {
                return m_state;
            }

            set
            {
                // Avoids restarting a transition when the same state is assigned again.
                if (m_state != value)
                {
                    m_state = value;
                    SetState(m_state);
                }
            }
        }

        protected virtual void Awake()
        {
            // ImageIcon must be assigned, and overriding subclasses must call base.Awake before
            // using m_ImageIconTransform.
            m_ImageIconTransform = ImageIcon.GetComponent<RectTransform>();
        }

        private void OnEnable()
        {

        }

        private void OnDisable()
        {
            
        }

        public virtual void SetState(ItemState state)
        {

        }

        public virtual void SetItem(Item item)
        {
            if (item != null)
            {
                AssignedItem = item;
                ImageIcon.sprite = item.inventorySprite;
                ImageIcon.color = Color.white;
                // Every assigned icon is shown at a fixed 128 by 128 size, whatever its sprite's
                // size.
                m_ImageIconTransform.sizeDelta = new Vector2(128, 128);                
            }
            else
            {
                // Clearing makes the icon transparent and zero-sized and snaps the state to IDLE,
                // so an empty slot shows no leftover highlight.
                Color c = Color.white;
                c.a = 0;
                ImageIcon.color = c;
                AssignedItem = null;
                ImageIcon.sprite = null;
                m_ImageIconTransform.sizeDelta = Vector2.zero;
                m_state = ItemState.IDLE;
                SetStateImmediately(ItemState.IDLE);
            }
        }

        public virtual void SetStateImmediately(ItemState state)
        {

        }

        // IInitializePotentialDragHandler
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // The list and snapping get the event before InventoryDrag in each of the four
            // handlers.
            if (!BlockScrollRectDrag)
            {
                InventoryUI.Instance.SlotsScroll.OnInitializePotentialDrag(eventData);
                InventoryUI.Instance.Snapping.OnInitializePotentialDrag(eventData);
            }

            InventoryUI.Instance.InventoryDrag.OnItemPotenrialDrag(this, eventData);
        }

        // IBeginDragHandler
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!BlockScrollRectDrag)
            {
                InventoryUI.Instance.SlotsScroll.OnBeginDrag(eventData);
                InventoryUI.Instance.Snapping.OnBeginDrag(eventData);
            }

            InventoryUI.Instance.InventoryDrag.OnItemBeginDrag(this, eventData);
        }

        // IDragHandler
        public void OnDrag(PointerEventData eventData)
        {
            if (!BlockScrollRectDrag)
            {
                InventoryUI.Instance.SlotsScroll.OnDrag(eventData);
                InventoryUI.Instance.Snapping.OnDrag(eventData);
            }

            InventoryUI.Instance.InventoryDrag.OnItemDrag(this, eventData);
        }

        // IEndDragHandler
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!BlockScrollRectDrag)
            {
                InventoryUI.Instance.SlotsScroll.OnEndDrag(eventData);
                InventoryUI.Instance.Snapping.OnEndDrag(eventData);
            }

            InventoryUI.Instance.InventoryDrag.OnItemEndDrag(this, eventData);
        }
    }
}
