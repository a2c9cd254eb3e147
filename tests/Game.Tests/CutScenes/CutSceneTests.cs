/*
 * Drives cut-scene scenes end to end through the TransitionManager. Register sets up the start
 * scenes and registers a builder for each cut-scene scene. Play starts a transition and waits
 * until the target scene is loaded and the Transition scene is gone. The tests then run the player
 * loop by seconds or frames and watch which scenes are loaded. One test follows the outro clip
 * into scrolling credits and on to the main menu. The other covers video cut-scenes that end on
 * their own, on Escape, or through a skip button that a tap reveals.
 */
using System;
using Player;
using Quadanor.Riddlord.CutScene;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Loads = Quadanor.Riddlord.Managers.TransitionManager.Scenes;

namespace Game.Tests.CutScenes
{
    public class CutSceneTests : GameTest
    {
        static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

        /// <summary>The start's scenes and a TransitionManager; each named scene is built with its cut-scene, which has a skip button.</summary>
        static void Register(params (Loads type, Action<GameObject> setup)[] cutScenes)
        {
            StartScenes.Register();
            foreach (var (type, setup) in cutScenes)
                SceneManager.RegisterSceneBuilder(type.ToString(), () =>
                {
                    // The node stays inactive while its components are added, so the cut-scene
                    // wakes only once its CutSceneType and skip button are set.
                    GameObject go = Scenes.Node("CutScene", null, typeof(RectTransform));
                    go.SetActive(false);
                    setup(go);
                    CutSceneBase cutScene = go.GetComponent<CutSceneBase>();
                    cutScene.CutSceneType = type;
                    GameObject skip = Scenes.Node("ButtonSkip", go.transform, typeof(CanvasGroup), typeof(Button));
                    cutScene.SkipButtonCG = skip.GetComponent<CanvasGroup>();
                    skip.GetComponent<Button>().onClick.AddListener(cutScene.Skip);
                    go.SetActive(true);
                });
            // Play reaches this manager through TransitionManager.Instance.
            new GameObject("Transitions", typeof(TransitionManager));
        }

        static void Play(Loads scene)
        {
            TransitionManager.Instance.Transition(scene);
            // The assertion fails if the target scene has not loaded and Transition has not
            // unloaded within the bound of 600.
            Assert.True(PlayerLoop.RunUntil(() => Loaded(scene.ToString()) && !Loaded("Transition"), 600));
        }

        static Animation Clip(GameObject go, float length)
        {
            var animation = go.AddComponent<Animation>();
            // The clip length sets how long the cut-scene runs. The outro's 6 s clip is why the
            // credits appear between 5 and 8 s after it is shown.
            animation.clip = new AnimationClip { name = "Clip", length = length };
            return animation;
        }

        /// <summary>A video cut-scene playing a clip of 20 s.</summary>
        static void Video(GameObject go)
        {
            var player = go.AddComponent<MediaPlayerCtrl>();
            player.ClipLength = 20f;
            go.AddComponent<CutSceneVideo>().Player = player;
        }

        [Fact]
        public void OutroPlaysItsClipThenTheCreditsScrollUpAndLeadToTheMenu()
        {
            RectTransform credits = null;
            Register((Loads.OutroScene, go => go.AddComponent<CutSceneAnimation>().Animation = Clip(go, 6f)),
                (Loads.Credits, go =>
                {
                    var controller = go.AddComponent<CreditsController>();
                    controller.Viewport = (RectTransform)go.transform;
                    // Viewport 100 tall, credits 200 tall and speed 100. The credits start near y
                    // = -150 and end at 150, so they travel 300 units at 100 per second, about 3 s
                    // of scrolling.
                    controller.Viewport.sizeDelta = new Vector2(100, 100);
                    credits = controller.Credits = (RectTransform)Scenes.Node("Credits", go.transform, typeof(RectTransform)).transform;
                    credits.sizeDelta = new Vector2(100, 200);
                    controller.CreditsText = credits.gameObject.AddComponent<Text>();
                    controller.CreditsText.text = "Thanks";
                    controller.Speed = 100f;
                }));
            Play(Loads.OutroScene);
            float shown = Time.time;
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Credits"), 600));
            // The window allows the 6 s clip some slack either way for frame timing.
            Assert.InRange(Time.time - shown, 5f, 8f);
            Assert.False(Loaded("OutroScene"));

            PlayerLoop.RunFrames(2);
            // The controller shows the credits text in upper case.
            Assert.Equal("THANKS", credits.GetComponent<Text>().text);
            float y = credits.anchoredPosition.y;
            // Two frames after load, the credits sit just above their start of -150, because
            // scrolling has begun.
            Assert.InRange(y, -150f, -145f);
            PlayerLoop.RunSeconds(1f);
            Assert.Equal(y + 100f, credits.anchoredPosition.y, 1);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("MainMenu") && !Loaded("Credits"), 600));
            // The credits stop at 150, the far end of their travel, when the main menu replaces
            // them.
            Assert.Equal(150f, credits.anchoredPosition.y, 1);
        }

        [Fact]
        public void VideoCutScenesGoOnAtTheVideosEndOrEarlierOnEscapeAndATapShowsTheSkipButton()
        {
            Register((Loads.CutScene_1_2, Video), (Loads.CutScene_2_3, Video));
            Play(Loads.CutScene_1_2);
            float shown = Time.time;
            CanvasGroup skip = GameObject.Find("ButtonSkip").GetComponent<CanvasGroup>();
            // The skip button starts hidden. A tap on the cut-scene shows it fully and makes it
            // clickable.
            Assert.Equal(0f, skip.alpha);
            Gesture.Click("CutScene");
            Assert.True(skip.alpha == 1f && skip.interactable && skip.blocksRaycasts);
            // The button stays usable for about 3 s after the tap: it is still interactable at 2.9
            // s and no longer at 3.1 s.
            PlayerLoop.RunSeconds(2.9f);
            Assert.True(skip.interactable);
            PlayerLoop.RunSeconds(0.2f);
            Assert.False(skip.interactable || skip.blocksRaycasts);

            // After the button fades, a second tap shows it again so it can be clicked. Skipping
            // moves on to Location_02 with the UI, well before the 20 s clip would end.
            Gesture.Click("CutScene");
            Gesture.Click("ButtonSkip");
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Location_02") && Loaded("UI") && !Loaded("Transition"), 600));
            Assert.False(Loaded("CutScene_1_2"));
            Assert.True(Time.time - shown < 10f);

            Play(Loads.CutScene_1_2);
            // Escape leads to the same next scenes as the skip button.
            Input.PressKey(KeyCode.Escape);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Location_02") && Loaded("UI") && !Loaded("Transition"), 600));
            Assert.False(Loaded("CutScene_1_2"));

            Play(Loads.CutScene_2_3);
            shown = Time.time;
            // The larger bound gives the 20 s clip time to play out. Arrival between 19 and 22 s
            // shows the scene moves on at the video's end.
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Location_03") && Loaded("UI"), 3000));
            Assert.InRange(Time.time - shown, 19f, 22f);
        }
    }
}
