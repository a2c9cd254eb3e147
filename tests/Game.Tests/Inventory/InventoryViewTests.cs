/*
 * Tests the inventory's on-screen side. InventoryUI creates a slot for each item; taps select and
 * double taps preview; slots shrink and fade as the list scrolls and snap back on release; an item
 * can be dragged onto scene objects with the drag controller and indication particles. Open builds
 * a location and the UI and initialises them as the UI scene's load does. Tap waits out the
 * double-tap window. Target builds a collider-backed Interactable whose condition needs a given
 * item.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.InventorySystem;
using Quadanor.Core.InventorySystem.UnityComponents;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Inventory
{
    public class InventoryViewTests : GameTest
    {
        readonly Scenes m_scenes = new Scenes();

        /// <summary>A location and the UI, initialised as the UI scene's load does.</summary>
        InventoryUI Open()
        {
            m_scenes.BuildLocation();
            m_scenes.BuildUI();
            m_scenes.Init.Initialize();
            return m_scenes.UI;
        }

        /// <summary>A tap (taps wait 0.2 s for a second one) or a double tap on the named slot.</summary>
        static void Tap(string slot, bool twice = false)
        {
            Gesture.Click(slot);
            if (twice) Gesture.Click(slot);
            // 0.25 s is longer than the 0.2 s a tap waits for a second one, so a single tap has
            // taken effect when this returns.
            PlayerLoop.RunSeconds(0.25f);
        }

        [Fact]
        public void SlotsFollowTheItemsAndTapsSelectAndPreview()
        {
            InventoryUI ui = Open();
            var previewed = new List<string>();
            ui.OnPreviewItemChanged.AddListener(previewed.Add);
            int closed = 0;
            Build("ClosedSubscriber", go => go.AddComponent<PreviewPanelClosedSubscriber>().Event = new UnityEvent()).GetComponent<PreviewPanelClosedSubscriber>().Event.AddListener(() => closed++);
            Item key = Scenes.NewItem("Key"), coin = Scenes.NewItem("Coin");
            m_scenes.Inventory.AddItem(key);
            m_scenes.Inventory.AddItem(coin);
            var idol = (Idol)Scenes.NewItem("RedIdol", Item.ItemType.Idol);
            idol.OverlayColor = Color.red;
            m_scenes.Inventory.AddItem(idol);
            PlayerLoop.RunFrames(1);
            var keySlot = GameObject.Find("Key").GetComponent<ItemUI>();
            var idolSlot = GameObject.Find("RedIdol").GetComponent<ItemIdolUI>();
            Assert.Same(key, keySlot.AssignedItem);
            // Each of the three items, the idol included, has a slot under the scroll content.
            Assert.Equal(3, ui.SlotsScroll.content.childCount);

            Tap("Key");
            Assert.Same(keySlot, ui.SelectedItem);
            Assert.Equal(ItemState.SELECTED, keySlot.State);
            // Clearing and refilling the slot, then setting SELECTED, restarts its selection
            // effect. 0.6 s later, ImageSelected's alpha is 0.75.
            keySlot.ClearItem();
            keySlot.SetItem(key);
            keySlot.State = ItemState.SELECTED;
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(0.75f, keySlot.ImageSelected.color.a);
            // Selecting the idol returns the key to IDLE. 0.5 s later, the idol's FX image has
            // taken its red overlay colour.
            Tap("RedIdol");
            Assert.Equal(ItemState.IDLE, keySlot.State);
            PlayerLoop.RunSeconds(0.5f);
            Assert.Equal(1f, idolSlot.ImageFX.color.r, 0.001f);
            Assert.Equal(0f, idolSlot.ImageFX.color.g, 0.001f);
            // Tapping the selected idol again clears the selection.
            Tap("RedIdol");
            Assert.Null(ui.SelectedItem);
            Assert.Equal(ItemState.IDLE, idolSlot.State);

            // The coin has no preview object: turns and zooms on the panel find no item.
            Tap("Coin", twice: true);
            Gesture.Scroll("PreviewSurface", new Vector2(0, 1));
            Gesture.Drag("PreviewSurface", Scenes.ScreenMiddle, Scenes.ScreenMiddle + new Vector2(100, 0), 5);
            ui.ClosePreviewPanel();
            Tap("Key", twice: true);
            Assert.Same(keySlot, ui.PreviewItem);
            Assert.Equal(ItemState.PREVIEW, keySlot.State);
            // Each preview reports its item's preview object: CoinPreview for the coin, KeyPreview
            // for the key.
            Assert.Equal(new[] { "CoinPreview", "KeyPreview" }, previewed);
            Assert.True(m_scenes.KeyPreview.gameObject.activeInHierarchy);

            ui.ClosePreviewPanel();
            Assert.Null(ui.PreviewItem);
            Assert.Equal(ItemState.IDLE, keySlot.State);
            Assert.False(ui.PreviewPanel.activeSelf);
            // Two closes are counted: one after the coin's preview and one after the key's.
            Assert.Equal(2, closed);

            ReactionCollection block = Scenes.Reactions(Asset<BlockInputReaction>("Block", r => r.Duration = 1f));
            m_scenes.Inventory.RemoveItem(key);
            PlayerLoop.RunFrames(1);
            // Removing the item destroys its slot, leaving two.
            Assert.Null(GameObject.Find("Key"));
            Assert.Equal(2, ui.SlotsScroll.content.childCount);

            block.React();
            PlayerLoop.RunFrames(1);
            // While the 1 s input block runs, a tap selects nothing. Once it has passed, the same
            // tap selects the coin.
            Tap("Coin");
            Assert.Null(ui.SelectedItem);
            PlayerLoop.RunSeconds(1f);
            Tap("Coin");
            Assert.Equal("Coin", ui.SelectedItem.name);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void SlotsShrinkAndFadeAsTheListScrollsAndTheListSnapsBack()
        {
            InventoryUI ui = Open();
            m_scenes.Inventory.AddItem(Scenes.NewItem("Key"));
            PlayerLoop.RunFrames(1);
            var slot = GameObject.Find("Key").GetComponent<ItemUI>();

            // The drag begins 20 px up; 300 px more put the slot 0.32 units above the middle, halfway
            // through the fade band.
            Gesture.Press("Key", Scenes.ScreenMiddle - new Vector2(0, 20), camera: m_scenes.CameraUI);
            PlayerLoop.RunFrames(1);
            Gesture.Move(Scenes.ScreenMiddle);
            PlayerLoop.RunFrames(1);
            Gesture.Move(Scenes.ScreenMiddle + new Vector2(0, 300));
            PlayerLoop.RunFrames(1);
            // The content follows the 300 px move exactly, and the slot's scale of 0.4925 and
            // alpha of 0.485 are its mid-fade values. The vertical drag scrolls the list and
            // starts no item drag.
            Assert.Equal(300f, ui.SlotsScroll.content.anchoredPosition.y, 3);
            Assert.Equal(0.4925f, slot.transform.localScale.x, 0.001f);
            Assert.Equal(0.485f, slot.CanvasGroup.alpha, 0.001f);
            Assert.Null(m_scenes.Drag.CurrentDragItem);

            Gesture.Release();
            // Within 60 frames of release the list has snapped back to 0 and the slot is full size
            // and opaque again. Snap has returned to false.
            PlayerLoop.RunFrames(60);
            Assert.Equal(0f, ui.SlotsScroll.content.anchoredPosition.y, 3);
            Assert.Equal(1f, slot.transform.localScale.x);
            Assert.Equal(1f, slot.CanvasGroup.alpha);
            Assert.False(ui.Snapping.Snap);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        /// <summary>A box in the location that takes the item dragged onto it when it has reactions (without other requirements).</summary>
        Interactable Target(string name, Vector3 position, Item item, params Reaction[] reactions)
        {
            // The object is built inactive, so its Interactable and condition are in place before
            // it wakes. Without reactions it gets no condition at all, as with the door.
            return Build(name, go =>
            {
                go.transform.position = position;
                go.AddComponent<BoxCollider>();
                var interactable = go.AddComponent<Interactable>();
                interactable.Save = false;
                if (reactions.Length == 0) return;
                var collection = go.AddComponent<ReactionCollection>();
                collection.reactions = reactions;
                // The single condition runs the reactions only when the required item is the one
                // applied.
                interactable.conditionCollections = new[] { new ConditionCollection { reactionCollection = collection, requiredItem = item } };
            }).GetComponent<Interactable>();
        }

        [Fact]
        public void ItemDraggedOntoASceneObjectIsAppliedWhereItsConditionsHold()
        {
            InventoryUI ui = Open();
            Item key = Scenes.NewItem("Key");
            m_scenes.Inventory.AddItem(key);
            Target("Lock", Vector3.zero, key, Asset<LostItemReaction>("Lose", r => r.item = key));
            Target("Door", new Vector3(2, 0, 0), null);
            PlayerLoop.RunFrames(1);
            var slot = GameObject.Find("Key").GetComponent<ItemUI>();
            ParticleSystem sparks = m_scenes.Indication.ParticleSystems[0];
            Vector2 door = m_scenes.CameraMain.WorldToScreenPoint(new Vector3(2, 0, 0));
            Vector2 lockPoint = m_scenes.CameraMain.WorldToScreenPoint(Vector3.zero);
            // Dropping the key on the door, which has no conditions, keeps the key in the
            // inventory and leaves no drag under way.
            Gesture.Drag("Key", new Vector2(100, 540), door, 4);
            PlayerLoop.RunFrames(1);
            Assert.Equal(new[] { key }, m_scenes.Inventory.Items);
            Assert.Null(m_scenes.Drag.CurrentDragItem);

            Gesture.Press("Key", new Vector2(100, 540));
            PlayerLoop.RunFrames(1);
            // A 40 px sideways move, with a frame between press and move, starts an item drag. The
            // slot becomes the current drag item, the key the active item and the slot the
            // selection, and the drag image shows.
            Gesture.Move(new Vector2(140, 545));
            PlayerLoop.RunFrames(1);
            Assert.Same(slot, m_scenes.Drag.CurrentDragItem);
            Assert.Same(key, InventoryBase.Instance.activeItem);
            Assert.Same(slot, ui.SelectedItem);
            Assert.True(m_scenes.Drag.DragItem.ImageItem.enabled);
            // Over the door nothing lights up. Over the lock, whose condition needs the key, the
            // indication emits and the sparks play.
            Gesture.Move(door);
            PlayerLoop.RunFrames(1);
            Assert.False(m_scenes.Indication.Emit);
            Gesture.Move(lockPoint);
            PlayerLoop.RunFrames(1);
            Assert.True(m_scenes.Indication.Emit);
            Assert.True(sparks.isPlaying);
            // The drag image is placed relative to the screen's middle.
            Assert.Equal(lockPoint - Scenes.ScreenMiddle, m_scenes.Drag.DragItem.RTransform.anchoredPosition);

            // Release over the lock runs its LostItemReaction, so the key leaves the inventory.
            // The drag, the sparks, the slot's scroll block and the selection are all cleared.
            Gesture.Release();
            PlayerLoop.RunFrames(2);
            Assert.Empty(m_scenes.Inventory.Items);
            Assert.Null(m_scenes.Drag.CurrentDragItem);
            Assert.False(m_scenes.Drag.DragItem.ImageItem.enabled);
            Assert.False(m_scenes.Indication.Emit);
            Assert.False(sparks.isPlaying);
            Assert.False(slot.BlockScrollRectDrag);
            Assert.Null(ui.SelectedItem);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void AnotherItemDroppedOnAnObjectStaysAndATapDoesNotRunAnOutcomeThatNeedsAnItem()
        {
            Open();
            Item key = Scenes.NewItem("Key"), coin = Scenes.NewItem("Coin");
            m_scenes.Inventory.AddItem(key);
            m_scenes.Inventory.AddItem(coin);
            Interactable lockObject = Target("Lock", Vector3.zero, key, Asset<LostItemReaction>("Lose", r => r.item = key));
            var tap = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            // This click trigger lets a click on the lock call Interact, as a tap in the game
            // would.
            tap.callback.AddListener(data => lockObject.Interact());
            lockObject.gameObject.AddComponent<EventTrigger>().triggers.Add(tap);
            PlayerLoop.RunFrames(1);

            // The coin is selected by a tap, then dragged over the lock. It becomes the active
            // item, but nothing lights up, since the lock's condition needs the key.
            Tap("Coin");
            Gesture.Press("Coin", new Vector2(100, 540));
            PlayerLoop.RunFrames(1);
            Gesture.Move(new Vector2(140, 545));
            PlayerLoop.RunFrames(1);
            Gesture.Move(m_scenes.CameraMain.WorldToScreenPoint(Vector3.zero));
            PlayerLoop.RunFrames(1);
            Assert.Same(coin, InventoryBase.Instance.activeItem);
            Assert.False(m_scenes.Indication.Emit);
            Gesture.Release();
            // Dropping the coin and then clicking the lock keeps both items: neither runs the
            // key's outcome. The coin stays selected.
            Gesture.Click("Lock");
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { key, coin }, m_scenes.Inventory.Items);
            Assert.Equal("Coin", m_scenes.UI.SelectedItem.name);
            // A drag from beside the lock that is over it at its first step lights up for the key.
            Vector2 lockPoint = m_scenes.CameraMain.WorldToScreenPoint(Vector3.zero);
            Gesture.Press("Key", lockPoint - new Vector2(40, 0));
            PlayerLoop.RunFrames(1);
            Gesture.Move(lockPoint);
            PlayerLoop.RunFrames(1);
            Assert.True(m_scenes.Indication.Emit);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
