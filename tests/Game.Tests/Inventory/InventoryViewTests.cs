using System.Collections.Generic;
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
            PlayerLoop.RunFrames(1);
            var keySlot = GameObject.Find("Key").GetComponent<ItemUI>();
            Assert.Same(key, keySlot.AssignedItem);
            Assert.Equal(2, ui.SlotsScroll.content.childCount);

            Tap("Key");
            Assert.Same(keySlot, ui.SelectedItem);
            Assert.Equal(ItemState.SELECTED, keySlot.State);
            Tap("Key");
            Assert.Null(ui.SelectedItem);
            Assert.Equal(ItemState.IDLE, keySlot.State);

            Tap("Key", twice: true);
            Assert.Same(keySlot, ui.PreviewItem);
            Assert.Equal(ItemState.PREVIEW, keySlot.State);
            Assert.Equal(new[] { "KeyPreview" }, previewed);
            Assert.True(m_scenes.KeyPreview.gameObject.activeInHierarchy);

            ui.ClosePreviewPanel();
            Assert.Null(ui.PreviewItem);
            Assert.Equal(ItemState.IDLE, keySlot.State);
            Assert.False(ui.PreviewPanel.activeSelf);
            Assert.Equal(1, closed);

            m_scenes.Inventory.RemoveItem(key);
            PlayerLoop.RunFrames(1);
            Assert.Null(GameObject.Find("Key"));
            Assert.Equal(1, ui.SlotsScroll.content.childCount);

            ui.BlockInput(1f, true);
            Tap("Coin");
            Assert.Null(ui.SelectedItem);
            PlayerLoop.RunSeconds(1f);
            Tap("Coin");
            Assert.Equal("Coin", ui.SelectedItem.name);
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
            Assert.Equal(300f, ui.SlotsScroll.content.anchoredPosition.y, 3);
            Assert.Equal(0.4925f, slot.transform.localScale.x, 0.001f);
            Assert.Equal(0.485f, slot.CanvasGroup.alpha, 0.001f);
            Assert.Null(m_scenes.Drag.CurrentDragItem);

            Gesture.Release();
            PlayerLoop.RunFrames(60);
            Assert.Equal(0f, ui.SlotsScroll.content.anchoredPosition.y, 3);
            Assert.Equal(1f, slot.transform.localScale.x);
            Assert.Equal(1f, slot.CanvasGroup.alpha);
            Assert.False(ui.Snapping.Snap);
        }
    }
}
