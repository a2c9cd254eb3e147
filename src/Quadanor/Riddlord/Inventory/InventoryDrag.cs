/*
 * Drives dragging an inventory item from the UI onto scene objects. The item UI forwards begin,
 * drag and end events here, and a floating image follows the pointer. Each drag frame raycasts
 * from the main or UI camera, chosen by CameraType, which preview open and close switch, to find
 * an Interactable under the mouse. InteractionIndication stays lit while the hovered target's
 * conditions are satisfied, and on release InteractDrag is called on it if they still are.
 * Starting a drag selects the item and makes it InventoryBase's active item; ending it undoes a
 * selection the drag made.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.InventorySystem;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Camera;
using CameraType = Quadanor.Riddlord.Interactions.CameraType;

namespace Quadanor.Riddlord.Inventory
{
    public class InventoryDrag : MonoBehaviour
    {
        #region Public Fields

        /// <summary>
        /// Scene raycasts with CameraMain; UI raycasts with CameraUI while a preview is open.
        /// </summary>
        public CameraType CameraType;
        /// <summary>
        /// Non-null only between SetDragItem and ResetDragItem; OnItemDrag does nothing while it is
        /// null.
        /// </summary>
        public ItemUIBase CurrentDragItem;
        public InventoryDragItem DragItem;

        public RectTransform CanvasTransform;
        public UnityEngine.Camera CameraUI;

        UnityEngine.Camera m_cameraMain;
        private GameObject m_cameraMainObject;

        public Vector2 LocalPoint;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Target hovered on the previous drag frame; conditions are evaluated only when
        /// m_newInteractable differs from it.
        /// </summary>
        [SerializeField] private Interactable m_currentInteractable;
        [SerializeField] private Interactable m_newInteractable;
        /// <summary>
        /// True when the drag itself selected the item, so ResetDragItem toggles that selection
        /// back.
        /// </summary>
        private bool m_selectedOnDrag;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Looks up the object named CameraMain again whenever the cached object is gone or
        /// inactive.
        /// </summary>
        public UnityEngine.Camera CameraMain
        {
            get
            {
                if (m_cameraMainObject == null || m_cameraMainObject.activeInHierarchy == false)
                {
                    m_cameraMain = GameObject.Find("CameraMain").GetComponent<UnityEngine.Camera>();
                    m_cameraMainObject = m_cameraMain.gameObject;
                }
                return m_cameraMain;
            }
        }

        #endregion Public Properties

        #region Private Methods

        
        private void Start()
        {
            // Unlike CameraMain, the UI camera is looked up only once.
            CameraUI = GameObject.Find("CameraUI").GetComponent<UnityEngine.Camera>();
        }

        public void OnPreviewOpened()
        {
            CameraType = CameraType.UI;
        }

        public void OnPreviewClosed()
        {
            CameraType = CameraType.Scene;
        }
        

        public void OnItemPotenrialDrag(ItemUIBase itemUI, PointerEventData eventData)
        {
            if (itemUI.AssignedItem == null) return;

            
        }

        public void OnItemBeginDrag(ItemUIBase itemUI, PointerEventData eventData)
        {
            if (itemUI.AssignedItem == null) return;

            // Starts only for mostly horizontal motion, where |dx| > 0.5·|dy|, and not on the item
            // being previewed. A delta of (3,5) passes (3 > 2.5), but (2,5) does not, so no drag
            // item is set and later drag events return early.
            if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y) * 0.5f && InventoryUI.Instance.PreviewItem != itemUI)
            {
                SetDragItem(itemUI);
            }
        }

        public void OnItemDrag(ItemUIBase itemUI, PointerEventData eventData)
        {
            if (itemUI.AssignedItem == null || CurrentDragItem == null) return;

            // Converts the pointer's screen position into the canvas's local space through the UI
            // camera, then places the floating image there.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasTransform, eventData.pointerCurrentRaycast.screenPosition, CameraUI, out LocalPoint);
            DragItem.RTransform.anchoredPosition = LocalPoint;

            // - Check if there is any interactable object bellow mouse - 
            CheckIfApplicable();
        }

        public void OnItemEndDrag(ItemUIBase itemUI, PointerEventData eventData)
        {
            if (itemUI.AssignedItem == null) return;

            // Apply must come before reset, because reset clears CurrentDragItem and
            // m_currentInteractable, which ApplyDragItem reads.
            ApplyDragItem();
            ResetDragItem();
            InventoryUI.Instance.Snapping.Drag = false;
            InventoryUI.Instance.Snapping.Snap = true;
        }

        private void SetDragItem(ItemUIBase itemUI)
        {
            // True when nothing is selected or a different item is selected; an already-selected
            // item is left alone.
            m_selectedOnDrag = InventoryUI.Instance.SelectedItem == null || InventoryUI.Instance.SelectedItem.AssignedItem != itemUI.AssignedItem;
            if (m_selectedOnDrag)
            {
                InventoryUI.Instance.OnItemSingleClick(itemUI);
            }

            InventoryBase.Instance.activeItem = itemUI.AssignedItem;
            CurrentDragItem = itemUI;
            // Set for the drag's duration and cleared in ResetDragItem.
            CurrentDragItem.BlockScrollRectDrag = true;
            DragItem.Enable(itemUI.AssignedItem.inventorySprite);
        }

        private void ResetDragItem()
        {
            if (CurrentDragItem != null)
            {
                // Second click on the same item reverts the selection made when the drag began; an
                // item selected before the drag stays selected.
                if (m_selectedOnDrag)
                {
                    InventoryUI.Instance.OnItemSingleClick(CurrentDragItem);
                }
                CurrentDragItem.BlockScrollRectDrag = false;
                CurrentDragItem = null;
                // Clearing it makes the next drag re-evaluate conditions even over the same
                // target.
                m_currentInteractable = null;
                DragItem.Disable();
                InteractionIndication.Instance.Emit = false;
            }
            
        }

        // - Here we know cameraType, so we can use corresponding camera
        private void CheckIfApplicable()
        {
            if (CurrentDragItem != null)
            {
                switch (CameraType)
                {
                    case CameraType.Scene:
                        m_newInteractable = TryFindInteractable(CameraMain);
                        break;
                    case CameraType.UI:
                        m_newInteractable = TryFindInteractable(CameraUI);
                        break;
                }

                // A miss, or a hit without an Interactable, turns the indicator off.
                if (m_newInteractable == null)
                {
                    InteractionIndication.Instance.Emit = false;
                    m_currentInteractable = null;
                }
                else if (m_currentInteractable != m_newInteractable)
                {
                    // - Check if there are item preconditions
                    m_currentInteractable = m_newInteractable;

                    // Checked only when the target changes, so a change in conditions while
                    // hovering the same target shows only after the pointer leaves and returns.
                    if (m_currentInteractable.AreConditionsSatisfied())
                    {
                        InteractionIndication.Instance.Emit = true;
                    }
                    else
                    {
                        InteractionIndication.Instance.Emit = false;
                    }
                }
            }
        }

        // - Here we know scene/camera
        private void ApplyDragItem()
        {
            // Conditions are checked again at release; the Unity object test also fails for a
            // destroyed target.
            if (CurrentDragItem != null && m_currentInteractable && m_currentInteractable.AreConditionsSatisfied())
            {
                m_currentInteractable.InteractDrag();
            }
        }

        private Interactable TryFindInteractable(UnityEngine.Camera camera)
        {
            RaycastHit hit;
            // Uses Input.mousePosition rather than the event's position, and only the first
            // collider hit counts. The Interactable must sit on the hit object itself, because
            // GetComponent does not search its parents.
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Interactable interactable = hit.transform.GetComponent<Interactable>();
                if (interactable != null)
                {
                    return interactable;
                }
            }

            return null;
        }

        #endregion Private Methods
    }
}
