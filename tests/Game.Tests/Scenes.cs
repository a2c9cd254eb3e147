/*
 * Builds in code the object trees of the UI scene and of a location, with their components wired
 * to one another, so tests can run them without scene assets. It also offers small helpers for
 * bare nodes, reaction collections and item assets. BuildUI, BuildLocation and Reactions each
 * switch their root off, add and wire what lies below it, and switch it on last. That way,
 * components added in the meantime wake only once their references are set. The public fields keep
 * the built parts so tests can reach them. Pixel and ScreenMiddle fix the geometry of a 1920×1080
 * screen.
 */
using System;
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.InventorySystem;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.EventSystems;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Inv = Quadanor.Riddlord.Inventory.Inventory;

namespace Game.Tests
{
    /// <summary>
    /// The UI scene's inventory objects and a location's camera objects, wired as the scenes wire them.
    /// The UI canvas lies on z = 0 before CameraUI, scaled so that one canvas unit is one screen pixel and
    /// the canvas origin is the middle of the screen.
    /// </summary>
    public class Scenes
    {
        /// <summary>
        /// Unity's default camera has a 60-degree vertical field of view. At one unit from
        /// CameraUI, half the screen height therefore spans tan(30°) ≈ 0.5774 units. Over 540
        /// pixels, that makes one pixel ≈ 0.001069 units.
        /// </summary>
        public static readonly float Pixel = (float)Math.Tan(Math.PI / 6) / 540f;
        /// <summary>
        /// The middle of a 1920×1080 screen, the same size given to the canvas.
        /// </summary>
        public static readonly Vector2 ScreenMiddle = new Vector2(960, 540);

        public Inv Inventory;
        public InventoryUI UI;
        public InventoryDrag Drag;
        public PreviewItemController Preview;
        public InteractionIndication Indication;
        public ScrollFocusManager Focus;
        public Camera CameraMain, CameraUI;
        public CameraOrbitController Orbit;
        public CameraOrbitCenter Desk, Shelf;
        public PreviewItem KeyPreview;
        public InventoryInit Init;

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new node's local position, rotation
        /// and scale at their defaults under the parent. A null parent makes a scene root.
        /// Components are added in the order given.
        /// </summary>
        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// Makes a named child carrying one component and returns that component.
        /// </summary>
        static T Child<T>(string name, Transform parent) where T : Component { return Node(name, parent, typeof(T)).GetComponent<T>(); }

        /// <summary>The UI scene: inventory, its view, slot templates, item drag, preview panel, scroll routing.</summary>
        public void BuildUI()
        {
            GameObject root = Node("UI", null, typeof(Inv), typeof(InventoryBase), typeof(ScrollFocusManager), typeof(InteractionIndication));
            // The root's own components were added while it was active. Everything created below
            // it from here on waits, inactive, until the root is switched on at the end.
            root.SetActive(false);
            Inventory = root.GetComponent<Inv>();
            Focus = root.GetComponent<ScrollFocusManager>();
            Indication = root.GetComponent<InteractionIndication>();
            Indication.ParticleSystems = new List<ParticleSystem> { Node("Sparks", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
            CameraUI = Node("CameraUI", root.transform, typeof(Camera)).GetComponent<Camera>();
            // One unit in front of the canvas at z = 0; Pixel relies on this distance.
            CameraUI.transform.position = new Vector3(0, 0, -1);

            var canvas = (RectTransform)Node("Canvas", root.transform, typeof(RectTransform)).transform;
            // With this scale, the 1920×1080 canvas fills exactly the view of CameraUI.
            canvas.localScale = Vector3.one * Pixel;
            canvas.sizeDelta = new Vector2(1920, 1080);
            GameObject panel = Node("Panel", canvas, typeof(RectTransform), typeof(CanvasGroup));
            GameObject slots = Node("Slots", panel.transform, typeof(ScrollRectExtended), typeof(Snapping));
            var scroll = slots.GetComponent<ScrollRectExtended>();
            // The slot list scrolls only vertically, and Snapping works on this same scroll rect.
            scroll.horizontal = false;
            scroll.content = (RectTransform)Node("Content", slots.transform, typeof(RectTransform)).transform;
            slots.GetComponent<Snapping>().ScrollRect = scroll;

            UI = canvas.gameObject.AddComponent<InventoryUI>();
            UI.SlotsScroll = scroll;
            UI.Snapping = slots.GetComponent<Snapping>();
            UI.CanvasGroup = panel.GetComponent<CanvasGroup>();
            // Slot makes each template inactive, so it serves only as a pattern under the panel.
            UI.ItemSlotTemplate = Slot<ItemUI>("ItemSlot", panel.transform);
            UI.ItemSlotTemplate.ImageSelected = Child<Image>("Selected", UI.ItemSlotTemplate.transform);
            UI.ItemSlotTemplate.ImageSelectedOverlay = Child<Image>("SelectedOverlay", UI.ItemSlotTemplate.transform);
            UI.ItemSlotTemplate.ImagePreview = Child<Image>("PreviewMark", UI.ItemSlotTemplate.transform);
            UI.ItemSlotTemplate.ImagePreviewOverlay = Child<Image>("PreviewOverlay", UI.ItemSlotTemplate.transform);
            UI.ItemSlotTemplate.CanvasGroup = UI.ItemSlotTemplate.gameObject.AddComponent<CanvasGroup>();
            UI.IdolSlotTemplate = Slot<ItemIdolUI>("IdolSlot", panel.transform);
            UI.IdolSlotTemplate.ImageFX = Child<Image>("FX", UI.IdolSlotTemplate.transform);

            GameObject dragItem = Node("DragItem", canvas, typeof(InventoryDragItem), typeof(Image));
            dragItem.GetComponent<InventoryDragItem>().RTransform = (RectTransform)dragItem.transform;
            dragItem.GetComponent<InventoryDragItem>().ImageItem = dragItem.GetComponent<Image>();
            // One chained assignment stores the drag component both here and in the inventory
            // view.
            Drag = UI.InventoryDrag = Node("InventoryDrag", root.transform, typeof(InventoryDrag)).GetComponent<InventoryDrag>();
            Drag.CanvasTransform = canvas;
            Drag.DragItem = dragItem.GetComponent<InventoryDragItem>();

            UI.PreviewPanel = Node("PreviewPanel", canvas, typeof(RectTransform), typeof(PreviewItemController));
            // The preview panel starts hidden.
            UI.PreviewPanel.SetActive(false);
            Preview = UI.PreviewPanel.GetComponent<PreviewItemController>();
            GameObject surface = Node("PreviewSurface", UI.PreviewPanel.transform, typeof(RectTransform));
            // The surface is put on the layer named "Preview" and gets the extended trigger and
            // drag subscriber that the preview uses.
            surface.layer = LayerMask.NameToLayer("Preview");
            surface.AddComponent<EventTriggerExtended>();
            surface.AddComponent<PreviewPanelDragSubscriber>();
            root.SetActive(true);
        }

        /// <summary>A slot template: an inactive slot whose taps reach its click methods, with its icon.</summary>
        static T Slot<T>(string name, Transform parent) where T : ItemUIBase
        {
            // Each slot template carries a RectTransform, the slot component and a TapsEvents
            // whose taps are routed to the slot's click methods.
            GameObject go = Node(name, parent, typeof(RectTransform), typeof(T), typeof(TapsEvents));
            go.SetActive(false);
            var slot = go.GetComponent<T>();
            slot.ImageIcon = Child<Image>("Icon", go.transform);
            var taps = go.GetComponent<TapsEvents>();
            // Fresh events are assigned before any listener is added to them.
            taps.OnSingleTap = new UnityEvent();
            taps.OnDoubleTap = new UnityEvent();
            if (slot is ItemUI item)
            {
                taps.OnSingleTap.AddListener(item.OnSingleClick);
                taps.OnDoubleTap.AddListener(item.OnDoubleClick);
            }
            else
            {
                // Any T other than ItemUI is treated as ItemIdolUI, so another ItemUIBase type
                // would throw an InvalidCastException here. The cast goes through ItemUIBase
                // because a type parameter cannot be cast straight to a class derived from its
                // constraint.
                taps.OnSingleTap.AddListener(((ItemIdolUI)(ItemUIBase)slot).OnSingleClick);
                taps.OnDoubleTap.AddListener(((ItemIdolUI)(ItemUIBase)slot).OnDoubleClick);
            }
            return slot;
        }

        /// <summary>
        /// A location: CameraMain 5 units before the orbit center Desk (Shelf lies 10 units to the right),
        /// the orbit controller, and the InventoryInit that hands the KeyPreview item to the inventory.
        /// </summary>
        public void BuildLocation()
        {
            GameObject root = Node("Location", null);
            // Deactivated so everything under the location wakes together once it is wired.
            root.SetActive(false);
            GameObject cameraMain = Node("CameraMain", root.transform, typeof(Camera));
            // The tag makes this the camera that Camera.main returns.
            cameraMain.tag = "MainCamera";
            // Five units in front of Desk, which stays at the origin.
            cameraMain.transform.position = new Vector3(0, 0, -5);
            CameraMain = cameraMain.GetComponent<Camera>();
            Desk = Node("Desk", root.transform, typeof(CameraOrbitCenter)).GetComponent<CameraOrbitCenter>();
            Shelf = Node("Shelf", root.transform, typeof(CameraOrbitCenter)).GetComponent<CameraOrbitCenter>();
            Shelf.transform.position = new Vector3(10, 0, 0);
            Orbit = Node("Orbit", root.transform, typeof(CameraOrbitController)).GetComponent<CameraOrbitController>();
            // The list order is Desk first, then Shelf.
            Orbit.OrbitCenters = new List<CameraOrbitCenter> { Desk, Shelf };

            GameObject holder = Node("ItemHolder", root.transform);
            KeyPreview = Node("KeyPreview", holder.transform, typeof(RectTransform), typeof(PreviewItem)).GetComponent<PreviewItem>();
            KeyPreview.itemName = "KeyPreview";
            Init = Node("InventoryInit", root.transform, typeof(InventoryInit)).GetComponent<InventoryInit>();
            // InventoryInit finds preview items under this holder; KeyPreview is its only one.
            Init.ItemHolder = holder;
            Init.PreviewItems = new List<PreviewItem> { KeyPreview };
            root.SetActive(true);
        }

        /// <summary>A reaction collection, as an Interactable has; it sets its reactions up on its first frame.</summary>
        public static ReactionCollection Reactions(params Reaction[] reactions)
        {
            GameObject go = Node("Reactions", null);
            // Adding the component to an inactive object delays its wake-up until the reactions
            // array is assigned.
            go.SetActive(false);
            go.AddComponent<ReactionCollection>().reactions = reactions;
            go.SetActive(true);
            return go.GetComponent<ReactionCollection>();
        }

        public static Item NewItem(string name, Item.ItemType type = Item.ItemType.Regular)
        {
            // Idol items are made as the Idol subclass; every other type is a plain Item.
            Item item = type == Item.ItemType.Idol ? ScriptableObject.CreateInstance<Idol>() : ScriptableObject.CreateInstance<Item>();
            item.name = name;
            item.Type = type;
            // For example, "Key" gets "KeyPreview", the item name that BuildLocation gives its
            // preview.
            item.previewObjectName = name + "Preview";
            // Every item gets a non-null inventory sprite.
            item.inventorySprite = new Sprite();
            return item;
        }
    }
}
