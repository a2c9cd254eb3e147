/*
 * Tests UI widgets and start-up helpers: a loading overlay that fades on unscaled time, a
 * scrollbar kept in step with a ScrollRect and shown only when content is taller than its
 * viewport, a cursor that follows the mouse across a canvas, and helpers that scale the drag
 * threshold, switch a camera light on a mobile platform and make the first save once. Each test
 * wires components together with Build and Scenes.Node, then drives them through PlayerLoop,
 * Input, Gesture, Screen and Application settings and checks transforms, values and flags.
 */
using Quadanor.Core.Saver;
using Quadanor.Core.Settings;
using Quadanor.Core.User;
using Quadanor.Riddlord;
using Quadanor.Riddlord.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Scrollbar = Quadanor.Riddlord.UI.Scrollbar;

namespace Game.Tests.Widgets
{
    public class WidgetTests : GameTest
    {
        [Fact]
        public void LoadingOverlayFadesOnRealTimeFromWhereItIs()
        {
            Build("Loading", go =>
            {
                var fx = go.AddComponent<LoadingFX>();
                fx.FXGO = Scenes.Node("FX", go.transform, typeof(CanvasGroup));
                fx.FXCG = fx.FXGO.GetComponent<CanvasGroup>();
                // The overlay starts hidden at alpha 0, so the fade begins from there.
                fx.FXCG.alpha = 0f;
                fx.FXGO.SetActive(false);
            });
            LoadingFX fx = LoadingFX.Instance;
            // With time scale 0, only a fade on unscaled time can move the alpha.
            Time.timeScale = 0f;
            fx.Show();
            PlayerLoop.RunSeconds(0.5f);
            Assert.True(fx.FXGO.activeSelf);
            // Half a second gives about half alpha, a rate of roughly 1 per second; the range
            // allows for frame steps.
            Assert.InRange(fx.FXCG.alpha, 0.45f, 0.55f);
            fx.Hide();
            PlayerLoop.RunSeconds(0.25f);
            // Hiding fades down from where the alpha is: 0.5 - 0.25 = 0.25.
            Assert.InRange(fx.FXCG.alpha, 0.2f, 0.3f);
            PlayerLoop.RunSeconds(0.3f);
            // Another 0.3 s takes alpha past 0, and the overlay object is then switched off.
            Assert.False(fx.FXGO.activeSelf);

            // Show(true) is immediate and needs no frame.
            fx.Show(true);
            Assert.Equal(1f, fx.FXCG.alpha);
            Assert.True(fx.FXGO.activeSelf);
        }

        [Fact]
        public void ScrollbarKeepsInStepWithItsScrollRectAndShowsOnlyForTallContent()
        {
            RectTransform viewport = null, content = null;
            Slider slider = null;
            Build("Scroll", go =>
            {
                // Viewport 400 tall and content 1000, so content scrolls over 600: slider 1 puts
                // it at 300 and slider 0 at -300.
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 400);
                viewport = (RectTransform)Scenes.Node("Viewport", go.transform, typeof(RectTransform)).transform;
                viewport.sizeDelta = new Vector2(100, 400);
                content = (RectTransform)Scenes.Node("Content", viewport, typeof(RectTransform)).transform;
                content.sizeDelta = new Vector2(100, 1000);
                slider = Scenes.Node("Slider", go.transform, typeof(Slider)).GetComponent<Slider>();
                var scroll = go.AddComponent<ScrollRect>();
                scroll.content = content;
                scroll.viewport = viewport;
                scroll.horizontal = false;
                // Scrollbar here is the game's widget, chosen by the alias in the usings, not
                // UnityEngine.UI.Scrollbar.
                var bar = go.AddComponent<Scrollbar>();
                (bar.Slider, bar.ScrollRect, bar.ContentTransform, bar.ViewportTransform) = (slider, scroll, content, viewport);
                var enabler = content.gameObject.AddComponent<ScrollbarEnabler>();
                (enabler.Viewport, enabler.Content, enabler.Scrollbar) = (viewport, content, slider.gameObject);
            });
            PlayerLoop.RunFrames(1);
            Assert.True(slider.gameObject.activeSelf);

            slider.value = 1f;
            // The slider moves the content at once, without waiting for a frame.
            Assert.Equal(300f, content.anchoredPosition.y);
            PlayerLoop.RunFrames(2);
            // The ScrollRect's own updates do not pull the slider back.
            Assert.Equal(1f, slider.value);
            // The drag takes hold past its 10 px threshold, at the first step of 30 px.
            Gesture.Drag("Viewport", new Vector2(0, 0), new Vector2(0, -150), 5);
            // Movement is counted from the first 30 px step, leaving 120 px; 120 / 600 = 0.2 down
            // from 1, so 0.8 and 300 - 120 = 180.
            Assert.Equal(0.8f, slider.value, 3);
            Assert.Equal(180f, content.anchoredPosition.y, 3);
            slider.value = 1f;
            Assert.Equal(300f, content.anchoredPosition.y);

            // A viewport stretched over its parent, as scroll views lay it out.
            (viewport.anchorMin, viewport.anchorMax, viewport.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            content.sizeDelta = new Vector2(100, 300);
            // The stretched viewport is now 400 tall, so content of 300 hides the slider, and
            // content of exactly 400 shows it again.
            Assert.False(slider.gameObject.activeSelf);
            content.sizeDelta = new Vector2(100, 400);
            Assert.True(slider.gameObject.activeSelf);
            content.sizeDelta = new Vector2(100, 1000);
            slider.value = 0f;
            // Slider 0 is the bottom end of the same 600 range: -300.
            Assert.Equal(-300f, content.anchoredPosition.y);
        }

        [Fact]
        public void CursorFollowsTheMouseOverTheCanvasAndShowsItsPressedState()
        {
            CursorController cursor = null;
            Build("Cursor", go =>
            {
                cursor = go.AddComponent<CursorController>();
                cursor.Camera = Scenes.Node("Camera", null, typeof(Camera)).GetComponent<Camera>();
                // The camera stands one unit in front of the canvas at the origin.
                cursor.Camera.transform.position = new Vector3(0, 0, -1);
                cursor.ParentTransform = (RectTransform)Scenes.Node("Canvas", null, typeof(RectTransform)).transform;
                cursor.ParentTransform.localScale = Vector3.one * Scenes.Pixel;
                cursor.CursorContainerTransform = (RectTransform)Scenes.Node("Arrow", cursor.ParentTransform, typeof(RectTransform)).transform;
                cursor.CursorAnimator = go.AddComponent<Animator>();
            });
            // The controller hides the system cursor as soon as it is built.
            Assert.False(Cursor.visible);

            Input.SetMousePosition(new Vector2(1060, 440));
            Input.SetKey(KeyCode.Mouse1, true);
            PlayerLoop.RunFrames(1);
            // (1060, 440) lies 100 px right of and 100 px below screen point (960, 540), which
            // lands at the canvas origin.
            Assert.Equal(100f, cursor.CursorContainerTransform.anchoredPosition.x, 2);
            Assert.Equal(-100f, cursor.CursorContainerTransform.anchoredPosition.y, 2);
            Assert.Equal(new Vector2(1060, 440), cursor.ScreenPoint);
            // Blend follows the right mouse button: 1 while held, 0 once released.
            Assert.Equal(1f, cursor.CursorAnimator.GetFloat("Blend"));
            Input.SetKey(KeyCode.Mouse1, false);
            PlayerLoop.RunFrames(1);
            Assert.Equal(0f, cursor.CursorAnimator.GetFloat("Blend"));

            cursor.enabled = false;
            // Disabling the controller brings the system cursor back.
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void StartHelpersScaleTheDragThresholdFollowTheMobileLightingOptionAndSaveOnce()
        {
            Resolution screen = Screen.currentResolution;
            // DragThresholdUtility scales the threshold from the display set here; 561 shows the
            // result.
            Screen.SetDisplay(Screen.resolutions, screen, true, 320f);
            Build("EventSystem", go => go.AddComponent<EventSystem>());
            Build("Threshold", go => go.AddComponent<DragThresholdUtility>());

            GameObject light = Build("CameraLight", go => { });
            // On Android the mobile lighting helper acts; the platform is set back at 566 for the
            // rest of the test.
            Application.platform = RuntimePlatform.Android;
            Build("Lighting", go => go.AddComponent<AdvancedLightingMobile>().CameraLight = light);
            PlayerLoop.RunFrames(1);
            Assert.Equal(20, EventSystem.current.pixelDragThreshold);
            // Advanced lighting is off, so the camera light starts switched off.
            Assert.False(light.activeSelf);
            GraphicsSettings.GetInstance().WriteAdvancedLighting(true);
            GraphicsSettings.GetInstance().Apply();
            // Apply switches the light on at once, without a frame.
            Assert.True(light.activeSelf);
            Application.platform = RuntimePlatform.LinuxPlayer;

            Profile ann = ProfilesManager.CreateUser("Ann");
            ProfilesManager.SetCurrentUser(ann);
            int saves = 0;
            // The listener counts how often the save event fires.
            var first = Build("FirstSave", go => (go.AddComponent<FirstSaveScene>().EventSave = new UnityEvent()).AddListener(() => saves++)).GetComponent<FirstSaveScene>();
            first.CreateFirstSave();
            // Writes a player-reactions file under the user's path, so a save now exists.
            MetaSerializer.SerializeToJson(new MetaPlayerReact(new MetaReact[0]), ann.UserID + "PlayerReact/Untitled", "PlayerReactions");
            first.CreateFirstSave();
            // The event fired only once across both calls: after the file is written, the second
            // CreateFirstSave does not save again.
            Assert.Equal(1, saves);
        }
    }
}
