/*
 * Drives the inventory preview with simulated fingers, wheel scrolls and reactions, and checks how
 * the previewed item turns, scales, resets and shares input with the scene. OpenKeyPreview builds
 * the location and UI, puts an item in the inventory and fires a preview reaction for it,
 * returning a second preview object that has to stay hidden; both tests start from it. Spread
 * moves two fingers apart or together one frame at a time to produce a pinch. Each test ends by
 * requiring that no logged line starts with "Exception".
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Inventory
{
    public class PreviewTests : GameTest
    {
        readonly Scenes m_scenes = new Scenes();

        static void Spread(float from, float to, int frames)
        {
            for (int i = 1; i <= frames; i++)
            {
                // Half the finger distance for step i, interpolated so the last step lands exactly
                // on the target: Spread(50, 250, 10) gives 70, 90, …, 250, that is 40 px more
                // separation per frame.
                float half = from + (to - from) * i / frames;
                // The fingers sit symmetrically about the screen middle, so only their distance
                // changes and the pinch stays centred.
                Gesture.Move(Scenes.ScreenMiddle - new Vector2(half, 0), 0);
                Gesture.Move(Scenes.ScreenMiddle + new Vector2(half, 0), 1);
                // One frame per step lets the zoom see each intermediate distance rather than a
                // single jump.
                PlayerLoop.RunFrames(1);
            }
        }

        /// <summary>The key in the preview panel, and a coin whose preview is not shown.</summary>
        PreviewItem OpenKeyPreview()
        {
            m_scenes.BuildLocation();
            m_scenes.BuildUI();
            // Built before Init.Initialize so the handler already exists when initialization runs.
            Build("Handler", go => go.AddComponent<CoroutineHandler>());
            m_scenes.Init.Initialize();
            PreviewItem coin = Build("CoinPreview", go => go.AddComponent<PreviewItem>().itemName = "CoinPreview").GetComponent<PreviewItem>();
            // Registered as one of the UI's preview items so the test can check that previewing
            // the key leaves this one hidden.
            m_scenes.UI.PreviewItems.Add(coin);
            Item key = Scenes.NewItem("Key");
            m_scenes.Inventory.AddItem(key);
            ReactionCollection preview = Scenes.Reactions(Asset<PreviewReaction>("Preview", r => r.item = key));
            // Lets the freshly built objects run a frame before the reaction fires.
            PlayerLoop.RunFrames(1);
            preview.React();
            PlayerLoop.RunFrames(2);
            return coin;
        }

        [Fact]
        public void PreviewedItemTurnsWithDragsZoomsWithinLimitsAndResets()
        {
            PreviewItem coin = OpenKeyPreview();
            Transform key = m_scenes.KeyPreview.transform;
            Assert.True(key.gameObject.activeSelf);
            Assert.False(coin.gameObject.activeSelf);
            // 1.5 is the scale the preview opens at, and the scale the pinch and the reset are
            // later checked against.
            Assert.Equal(1.5f, key.localScale.x);

            // 100 px to the right turn the item 20 degrees per pixel-second about the vertical: 33.3 degrees.
            Gesture.Drag("PreviewSurface", Scenes.ScreenMiddle, Scenes.ScreenMiddle + new Vector2(100, 0), 5);
            Assert.Equal(33.33f, Quaternion.Angle(Quaternion.identity, key.localRotation), 0.01f);
            // -0.549 is -sin(33.33°), which fixes the direction: a rightward drag swings the
            // item's forward axis towards negative x.
            Assert.Equal(-0.549f, (key.localRotation * Vector3.forward).x, 0.001f);

            // Two fingers pressed 100 px apart on the surface; the following frame registers them
            // as the starting spread.
            Gesture.Press("PreviewSurface", Scenes.ScreenMiddle - new Vector2(50, 0), 0);
            Gesture.Press("PreviewSurface", Scenes.ScreenMiddle + new Vector2(50, 0), 1);
            PlayerLoop.RunFrames(1);
            Spread(50, 250, 10);
            // The spread grows from 100 to 500 px, yet the scale stops at 2.
            Assert.Equal(2f, key.localScale.x);
            // Bringing the fingers back to their starting spread returns the scale to the opening
            // size.
            Spread(250, 50, 12);
            Assert.Equal(1.5f, key.localScale.x);
            Gesture.Release(0);
            Gesture.Release(1);
            PlayerLoop.RunFrames(1);

            // With dragging switched off, a drag must leave the rotation untouched; the state is
            // switched back on before the reset.
            m_scenes.Preview.SetDragState(false);
            Quaternion turned = key.localRotation;
            Gesture.Drag("PreviewSurface", Scenes.ScreenMiddle, Scenes.ScreenMiddle + new Vector2(0, 100), 5);
            Assert.Equal(turned, key.localRotation);
            m_scenes.Preview.SetDragState(true);

            ReactionCollection reset = Scenes.Reactions(Asset<ResetPreviewReaction>("Reset", r => r.Duration = 0.5f));
            PlayerLoop.RunFrames(1);
            reset.React();
            // 0.6 s outlasts the reset's 0.5 s duration, so rotation and scale must be fully back.
            PlayerLoop.RunSeconds(0.6f);
            Assert.Equal(Quaternion.identity, key.localRotation);
            Assert.Equal(1.5f, key.localScale.x);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void WheelZoomsThePreviewGoesToTheSceneAndIsSwallowedOverUI()
        {
            OpenKeyPreview();
            Transform key = m_scenes.KeyPreview.transform;
            // A scene canvas whose input is routed to the orbit controller, standing in for the 3D
            // scene behind the preview.
            Build("SceneCanvas", go => go.AddComponent<CanvasInputController>().CameraOrbitController = m_scenes.Orbit);
            // A UI-layer object that receives scrolls, so wheel input over it counts as being over
            // the interface.
            Build("Menu", go =>
            {
                go.layer = LayerMask.NameToLayer("UI");
                go.AddComponent<ScrollFocusEventReceiver>();
            });
            var sceneScrolls = new List<Vector2>();
            m_scenes.Focus.OnSceneScrollDeltaChanged.AddListener(sceneScrolls.Add);
            int rightClicks = 0;
            m_scenes.Focus.OnScenePointerRightClick.AddListener(() => rightClicks++);

            Gesture.Scroll("PreviewSurface", new Vector2(0, 1));
            Gesture.Scroll("Menu", new Vector2(0, 1));
            PlayerLoop.RunFrames(1);
            // One notch over the preview raises the scale from 1.5 to 1.53; the notch over the
            // menu adds nothing.
            Assert.Equal(1.53f, key.localScale.x, 0.0001f);
            Gesture.Scroll("SceneCanvas", new Vector2(0, -2));
            PlayerLoop.RunFrames(1);
            Assert.Equal(1.53f, key.localScale.x, 0.0001f);
            // A scroll over the scene canvas leaves the preview alone and is forwarded to the
            // scene listeners exactly once, with its delta.
            Assert.Equal(new[] { new Vector2(0, -2) }, sceneScrolls);

            Gesture.Click("SceneCanvas", button: PointerEventData.InputButton.Right);
            Gesture.Click("SceneCanvas");
            Gesture.Click("Menu", button: PointerEventData.InputButton.Right);
            // Only the right click over the scene canvas counts; a left click there and a right
            // click over the menu do not.
            Assert.Equal(1, rightClicks);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
