/*
 * Checks InventoryLayout and InventoryExpander together on a 1920 x 1080 canvas. The layout docks
 * the panel to a side by setting its pivot, anchors, scale and position. The expander, when its
 * button is clicked, slides the panel between the expanded and shrinked x values for the current
 * side, swaps the button sprite and fades the slots' CanvasGroup. The listener counts the layout's
 * side changes.
 */
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Inventory
{
    public class InventoryLayoutTests : GameTest
    {
        [Fact]
        public void PanelSlidesInAndOutOnItsButtonAndDocksToEitherSide()
        {
            var canvas = (RectTransform)Build("Canvas", go => go.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080)).transform;
            Sprite expanded = new Sprite(), shrinked = new Sprite();
            InventoryExpander expander = null;
            InventoryLayout layout = null;
            Build("Inventory", go =>
            {
                go.AddComponent<RectTransform>();
                layout = go.AddComponent<InventoryLayout>();
                layout.Anchor = InventorySide.RIGHT;
                expander = go.AddComponent<InventoryExpander>();
                expander.Layout = layout;
                expander.CanvasGroup = Build("Slots", slots => slots.AddComponent<CanvasGroup>(), go.transform).GetComponent<CanvasGroup>();
                expander.SpriteExpanded = expanded;
                expander.SpriteShrinked = shrinked;
                expander.ExpandedLeftX = 20;
                expander.ShrinkedLeftX = -150;
                expander.ExpandedRightX = -20;
                expander.ShrinkedRightX = 150;
                Build("Expander", button =>
                {
                    expander.ExpanderImage = button.AddComponent<Image>();
                    button.AddComponent<Button>().onClick.AddListener(expander.OnButtonExpanderClick);
                }, go.transform);
            }, canvas);
            var panel = (RectTransform)expander.transform;
            int changes = 0;
            layout.OnAnchorChanged.AddListener(side => changes++);

            PlayerLoop.RunFrames(1);
            // The RIGHT set during setup does not survive the first frame: the panel settles on
            // the left.
            Assert.Equal(InventorySide.LEFT, layout.Anchor);
            Assert.Equal(new Vector2(0, 0.5f), panel.pivot);
            Assert.Equal(new Vector2(0, 1), panel.anchorMax);
            // The worked number is -940 = -960, the canvas's left edge, plus ExpandedLeftX of 20.
            Assert.Equal(-940f, panel.localPosition.x);
            Assert.Same(expanded, expander.ExpanderImage.sprite);

            // The click switches the state and sprite and stops raycasts at once. The slide to
            // ShrinkedLeftX (-150) and the fade to 0 finish within 1 s.
            Gesture.Click("Expander");
            Assert.Equal(InventoryState.SHRINKED, expander.State);
            Assert.Same(shrinked, expander.ExpanderImage.sprite);
            Assert.False(expander.CanvasGroup.blocksRaycasts);
            PlayerLoop.RunSeconds(1f);
            Assert.Equal(-150f, panel.anchoredPosition.x);
            Assert.Equal(0f, expander.CanvasGroup.alpha);

            // Setting the same side again, and setting NONE, leaves the side unchanged. The
            // listener has seen two changes in all since it was added.
            layout.Anchor = InventorySide.RIGHT;
            layout.Anchor = InventorySide.RIGHT;
            layout.Anchor = InventorySide.NONE;
            Assert.Equal(InventorySide.RIGHT, layout.Anchor);
            Assert.Equal(2, changes);
            Assert.Equal(new Vector2(1, 0.5f), panel.pivot);
            // On the right the panel is mirrored with an x scale of -1. Its position 1110 = 960,
            // the right edge, plus ShrinkedRightX of 150, since the panel is still shrinked.
            Assert.Equal(-1f, panel.localScale.x);
            Assert.Equal(1110f, panel.localPosition.x);

            // Expanding on the right slides to ExpandedRightX (-20), restores the alpha and makes
            // the slots interactable again.
            Gesture.Click("Expander");
            PlayerLoop.RunSeconds(1f);
            Assert.Equal(InventoryState.EXPANDED, expander.State);
            Assert.Equal(-20f, panel.anchoredPosition.x);
            Assert.Equal(1f, expander.CanvasGroup.alpha);
            Assert.True(expander.CanvasGroup.interactable);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
