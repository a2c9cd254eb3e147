/*
 * Exercises reusable drag, animation and effect components away from any one puzzle. Sliders are
 * built by Slider as a LinearDrag driving an AnimationHandler over a 2-second clip, and the other
 * tests wire handlers, counters, blockers, shakers, the hint paper and cube loading by hand. Each
 * test runs the player loop by frames or seconds and reads the outcome from clip sampled times,
 * component fields, or Raised, which lists the hooked interactions that fired, by name.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class SharedPartsTests : PuzzleTest
    {
        /// <summary>A slider as the scenes have it: its Animation's clip played by an AnimationHandler (or a subclass) and a LinearDrag along x.</summary>
        LinearDrag Slider<THandler>(string name = "Slider", System.Action<THandler> setup = null) where THandler : AnimationHandler
        {
            // The slider gets its own camera named CameraUI, passed to the drag below.
            Camera cam = MainCamera("CameraUI", 1);
            // From and To lie 0.3 either side of the origin along x, so right swipes advance the
            // animation and left ones take it back.
            Transform from = Build(name + "From", go => go.transform.position = new Vector3(-0.3f, 0, 0)).transform;
            Transform to = Build(name + "To", go => go.transform.position = new Vector3(0.3f, 0, 0)).transform;
            LinearDrag drag = Make<LinearDrag>(name, d =>
            {
                // A 2-second clip that does not start by itself. The handler samples it, so
                // AnimationTime 0.5 shows as sampledTime 1.
                AddAnimation(d.gameObject, name + "Clip", 2).playAutomatically = false;
                // setup receives the freshly added handler, the one place callers can set its
                // interactions before the first frame.
                setup?.Invoke(Add<THandler>(d.gameObject));
                d.MainCamera = cam;
                d.DragFrom = from;
                d.DragTo = to;
                d.AnimationSpeed = 3;
            });
            // One frame lets the components start before the caller swipes.
            PlayerLoop.RunFrames(1);
            return drag;
        }

        [Fact]
        public void LinearDragMovesTheAnimationByItsModesAndCompletesOnRelease()
        {
            Interactable done = Interaction("Done");
            LinearDrag drag = Slider<AnimationHandler>(setup: h => h.TargetInteraction = done);
            AnimationClip clip = drag.GetComponent<Animation>().clip;

            // Each drag event adds delta-time times AnimationSpeed along the drag direction: 10 moves are 0.5.
            Swipe("Slider", new Vector2(200, 0));
            Assert.Equal(0.5f, drag.AnimationTime, 3);
            Assert.Equal(1f, clip.sampledTime, 3);
            // Five leftward frames at 0.05 each take 0.25 off: 0.5 - 0.25 = 0.25.
            Swipe("Slider", new Vector2(-100, 0), 5);
            Assert.Equal(0.25f, drag.AnimationTime, 3);

            // Under PreventBackwards the leftward frames are ignored and time stays at 0.25.
            drag.Addition = LinearDrag.AdditionType.PreventBackwards;
            Swipe("Slider", new Vector2(-100, 0), 5);
            Assert.Equal(0.25f, drag.AnimationTime, 3);
            // Under ModuloBackwards the ten backward frames still raise time by 0.05 each, taking
            // 0.25 up to 0.75.
            drag.Addition = LinearDrag.AdditionType.ModuloBackwards;
            Swipe("Slider", new Vector2(-100, 0), 10);
            // Released at the threshold (0.75) it runs on to the end, and the handler interacts once.
            Assert.InRange(drag.AnimationTime, 0.75f, 0.8f);
            // Three seconds let it run on from the threshold to 1, with the clip at its 2-second
            // end.
            PlayerLoop.RunSeconds(3);
            Assert.Equal(1f, drag.AnimationTime);
            Assert.Equal(2f, clip.sampledTime, 3);
            Assert.Equal(new[] { "Done" }, Raised);
            // Once completed, a backward drag neither lowers the sampled clip nor fires the
            // interaction again.
            Swipe("Slider", new Vector2(-200, 0));
            PlayerLoop.RunSeconds(3);
            Assert.Equal(new[] { "Done" }, Raised);
            Assert.Equal(2f, clip.sampledTime, 3);

            // Reset puts the clip back to its start, so the drags below begin from 0.
            drag.Reset();
            Assert.Equal(0f, clip.sampledTime);
            // With AutoCompleteBackwards, a release short of the threshold runs back to 0 rather
            // than staying put. Here ten frames give 0.5, which runs back within three seconds.
            drag.AutoCompleteBackwards = true;
            Swipe("Slider", new Vector2(200, 0));
            PlayerLoop.RunSeconds(3);
            Assert.Equal(0f, drag.AnimationTime);
            // From a short drag it runs back as briskly.
            Swipe("Slider", new Vector2(40, 0), 2);
            // Two frames give 0.1, and one second is enough to run it back to 0.
            PlayerLoop.RunSeconds(1);
            Assert.Equal(0f, drag.AnimationTime);

            // While completion is not allowed, reaching the threshold sends it back.
            drag.CompleteAllowed = false;
            // Sixteen frames at 0.05 reach 0.8, past the 0.75 threshold.
            Swipe("Slider", new Vector2(400, 0), 16);
            PlayerLoop.RunSeconds(3);
            Assert.Equal(0f, drag.AnimationTime);
            // Still only the first Done: no interaction fired while completion was barred.
            Assert.Equal(new[] { "Done" }, Raised);
            // Dragged on past it, one run back at a time: the drag holds it near the threshold.
            drag.AnimationSpeed = 4.5f;
            // At 4.5 each frame adds 0.075 (0.05 * 4.5 / 3). Sixteen frames would make 1.2, yet
            // the time ends between 0.7 and 0.8.
            Swipe("Slider", new Vector2(400, 0), 16);
            Assert.InRange(drag.AnimationTime, 0.7f, 0.8f);
        }
    
        [Fact]
        public void FreeDragAnimatorHandlerInteractsAtEachEndInTurn()
        {
            Interactable forward = Interaction("Forward"), back = Interaction("Back");
            LinearDrag drag = Slider<FreeDragAnimatorHandler>(setup: h => { h.TargetInteraction = forward; h.BackDragInteraction = back; });

            // Twenty frames at 0.05 reach the end and fire Forward. Stepping back two frames and
            // forward again to the end does not fire it a second time.
            Swipe("Slider", new Vector2(400, 0), 20);
            Swipe("Slider", new Vector2(-100, 0), 2);
            Swipe("Slider", new Vector2(400, 0), 4);
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { "Forward" }, Raised);
            // Only a drag all the way back to the start fires Back, and after it a full drag
            // forward may fire Forward again.
            Swipe("Slider", new Vector2(-400, 0), 20);
            Swipe("Slider", new Vector2(400, 0), 20);
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { "Forward", "Back", "Forward" }, Raised);
        }

        [Fact]
        public void CircularDragFollowsThePointerAroundTheObjectAndKeepsItsInertia()
        {
            CircularDrag wheel = Make<CircularDrag>("Wheel", w =>
            {
                AddHandler(w.gameObject, "Turn");
                w.MainCamera = MainCamera("CameraUI", 1);
            });
            // The wheel's screen point, which the pointer circles round.
            Vector2 pivot = OnScreen(Vector3.zero);

            // Degrees turned times delta time: 15 degrees counter-clockwise are a quarter.
            DragAround("Wheel", pivot, 150, 0, 15, 15, startOutward: true);
            Assert.Equal(0.25f, wheel.AnimationTime, 2);
            // Sixty degrees the other way would go below 0, and the time holds at 0.
            DragAround("Wheel", pivot, 150, 0, -60, 15, startOutward: true);
            Assert.Equal(0f, wheel.AnimationTime);
            // Direction -1 flips the sense, so 30 clockwise degrees now add 0.5, twice what 15
            // degrees gave.
            wheel.Direction = -1;
            DragAround("Wheel", pivot, 150, 0, -30, 15, startOutward: true);
            Assert.Equal(0.5f, wheel.AnimationTime, 2);

            // Released while turning, it runs on towards the end.
            wheel.EnableInertia = true;
            // The six-degree turn adds about 0.1 to the 0.5 already there. The rest of the way to
            // 1 comes from inertia after release, with VelocityScale 60 setting how far it
            // carries.
            wheel.VelocityScale = 60;
            DragAround("Wheel", pivot, 150, 0, -6, 6, startOutward: true);
            PlayerLoop.RunSeconds(3);
            Assert.InRange(wheel.AnimationTime, 0.99f, 1f);
        }

        [Fact]
        public void ChangerCounterAndKnifeActOnTheHandlersProgress()
        {
            Interactable first = Interaction("First"), second = Interaction("Second");
            LinearDrag drag = Slider<AnimationHandler>(setup: h => h.TargetInteraction = first);
            AnimationClip other = Clip("Other", 2);
            var changer = Make<ChangerForAnimationHandler>("Changer", c =>
            {
                c._animhandler = drag.AnimationHandler;
                c._newInteracable = second;
                c._newClip = other;
            });
            var rope = Build("Rope", go => go.AddComponent<Animator>()).GetComponent<Animator>();
            var knife = Make<KnifeCardboardCut>("Knife", k => { k.RopeAnimator = rope; k.CutSpeed = 60; });
            var counter = Make<InteractionsCounter>("Counter", c => c.TargetInteractionsCount = 2);
            System.Func<int> cut = Count(knife.OnComplete), counted = Count(counter.OnComplete);
            // The knife follows the handler's progress and the counter follows the knife's
            // completion, so one drag drives the whole chain.
            drag.AnimationHandler.OnAnimationProgress.AddListener(knife.OnAnimationProgress);
            knife.OnComplete.AddListener(counter.Interact);

            // Each progress call cuts a tenth; the counter completes on its second call.
            Swipe("Slider", new Vector2(100, 0), 5);
            Assert.Equal(0.5f, rope.GetFloat("Cut"), 3);
            // From here the handler plays the Other clip and fires Second instead of First.
            changer.ChangeAnimatorHandlerData();
            // Twenty frames finish the drag: the rope reaches full cut, the knife completes once,
            // and Other is sampled at its 2-second end.
            Swipe("Slider", new Vector2(400, 0), 20);
            PlayerLoop.RunFrames(2);
            Assert.Equal(1f, rope.GetFloat("Cut"));
            Assert.Equal(1, cut());
            Assert.Equal(2f, other.sampledTime, 3);
            Assert.Equal(new[] { "Second" }, Raised);
            // The changer is gone after one use; Unity's overloaded == reports a destroyed object
            // as null.
            Assert.True(changer == null);

            // The knife's completion was only the counter's first call, so it has not completed
            // yet. The next Interact is the second.
            Assert.Equal(0, counted());
            counter.Interact();
            PlayerLoop.RunFrames(1);
            Assert.Equal(1, counted());
            // Like the changer, the counter destroys itself once it completes.
            Assert.True(counter == null);
        }
    
        [Fact]
        public void BlockerStopsPreviewDragsWhileEnabled()
        {
            Scenes scenes = OpenPreview();
            GameObject blocker = Build("Blocker", go => go.AddComponent<CrossUnsolvedItemBlocker>());
            // While the blocker object is active the preview refuses drags, and deactivating it
            // allows them again.
            Assert.False(scenes.Preview.AllowDrag);
            blocker.SetActive(false);
            Assert.True(scenes.Preview.AllowDrag);
        }

        [Fact]
        public void PerlinNoiseShakesAroundTheStartAndFadesOut()
        {
            var position = Make<PerlinNoisePosition>("Shaking", p =>
            {
                p.transform.localPosition = new Vector3(1, 2, 3);
                p.ScaleByAxis = Vector3.one * 0.1f;
                p.SpeedByAxis = new Vector3(1, 2, 3);
            });
            var rotation = Make<PerlinNoiseRotation>("Swaying", r => { r.ScaleByAxis = Vector3.one * 5; r.SpeedByAxis = new Vector3(1, 2, 3); });

            // SetActive(true) ramps Amplitude up, and 1.1 seconds take it to full.
            position.SetActive(true);
            PlayerLoop.RunSeconds(1.1f);
            Assert.Equal(1f, position.Amplitude);
            var seen = new System.Collections.Generic.HashSet<Vector3>();
            for (int i = 0; i < 30; i++)
            {
                PlayerLoop.RunFrames(1);
                Vector3 offset = position.transform.localPosition - new Vector3(1, 2, 3);
                // With amplitude 1, no axis strays from the start further than its ScaleByAxis of
                // 0.1.
                Assert.True(Mathf.Abs(offset.x) <= 0.1f && Mathf.Abs(offset.y) <= 0.1f && Mathf.Abs(offset.z) <= 0.1f);
                seen.Add(offset);
                Vector3 sway = rotation.transform.localEulerAngles;
                Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, sway.x)) <= 5f && Mathf.Abs(Mathf.DeltaAngle(0, sway.y)) <= 5f);
            }
            // More than twenty different offsets in thirty frames show it keeps moving rather than
            // holding one offset.
            Assert.True(seen.Count > 20);
            Assert.True(rotation.Amplitude > 0.5f);

            // Turned off, both fade: the position's amplitude reaches 0 and it settles back at its
            // start.
            position.SetActive(false);
            rotation.SetActive(false);
            PlayerLoop.RunSeconds(3);
            Assert.Equal(0f, position.Amplitude);
            Assert.True((position.transform.localPosition - new Vector3(1, 2, 3)).magnitude < 0.01f);
            Assert.True(rotation.Amplitude < 0.1f);
        }

        [Fact]
        public void HintPaperShowsItsPartsAndLightsThePattern()
        {
            GameObject paper = null, pattern = null;
            var hint = Make<HintPaperBehaviour>("Hint", h =>
            {
                paper = h.PaperGameObject = new GameObject("Paper");
                pattern = h.PatternGameObject = new GameObject("Pattern");
                pattern.SetActive(false);
                paper.transform.SetParent(h.transform);
                pattern.transform.SetParent(h.transform);
                h.PaperRenderer = paper.AddComponent<MeshRenderer>();
                h.PaperRenderer.materials = new[] { NewMaterial("Paper"), NewMaterial("Glow") };
                h.IlluminationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            });
            // Renderer.materials hands back instanced materials, so the glow is read back from the
            // renderer rather than from the one passed in.
            Material glow = hint.PaperRenderer.materials[1];
            Assert.True(hint.IsPaperActive);
            Assert.False(hint.IsPatternActive);
            hint.SetPatternState(true);
            Assert.True(pattern.activeSelf);

            // Lit with the pattern shown, the glow rises to the higher target over two seconds.
            hint.SetIllumination(true);
            PlayerLoop.RunSeconds(1);
            // Linear curve: halfway through the two seconds the glow is near half of 1.2.
            Assert.InRange(glow.GetFloat("_Emissivemultiplier"), 0.5f, 0.7f);
            PlayerLoop.RunSeconds(1.5f);
            Assert.Equal(1.2f, glow.GetFloat("_Emissivemultiplier"), 3);
            // With the pattern shown, colour intensity drops to 0.5.
            Assert.Equal(0.5f, glow.GetFloat("_Colorintensity"), 3);

            // Asked while hidden, the light takes its state when shown again.
            hint.gameObject.SetActive(false);
            hint.SetIllumination(false);
            // Even an explicit UpdateEmission while hidden leaves the glow at 1.2.
            hint.UpdateEmission();
            Assert.Equal(1.2f, glow.GetFloat("_Emissivemultiplier"), 3);
            hint.gameObject.SetActive(true);
            // Shown again, it is unlit at once, with no fade down.
            Assert.Equal(0f, glow.GetFloat("_Emissivemultiplier"));
            Assert.Equal(1f, glow.GetFloat("_Colorintensity"));

            // Lit while hidden later, it rises when shown, once; lit without the pattern, its colour stays full.
            hint.gameObject.SetActive(false);
            hint.SetIllumination(true);
            hint.gameObject.SetActive(true);
            // Shown while lit, the glow starts near 0 and fades up rather than jumping.
            Assert.InRange(glow.GetFloat("_Emissivemultiplier"), 0f, 0.1f);
            PlayerLoop.RunSeconds(2.5f);
            hint.gameObject.SetActive(false);
            hint.gameObject.SetActive(true);
            Assert.Equal(1.2f, glow.GetFloat("_Emissivemultiplier"), 3);
            hint.SetPatternState(false);
            // Without the pattern, colour intensity goes back to 1.
            hint.UpdateEmission();
            Assert.Equal(1f, glow.GetFloat("_Colorintensity"));
        }

        [Fact]
        public void CubeLoadingRestoresTheSolvedCubeFromTheSave()
        {
            Quadanor.Core.User.ProfilesManager.SetCurrentUser(Quadanor.Core.User.ProfilesManager.CreateUser("Ann"));
            // An empty scene builder lets Location_01 load with nothing in it, and location adds
            // CubeLoading itself.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Location_01", () => { });
            // Loads the scene afresh, adds CubeLoading with the CubeSolvedInSave condition, and
            // reports whether that condition holds two frames later.
            System.Func<bool> location = () =>
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Location_01");
                PlayerLoop.RunFrames(2);
                Condition solved = Asset<Condition>("CubeSolvedInSave");
                Build("CubeLoading", go => go.AddComponent<CubeLoading>().CubeSolvedInSave = solved);
                PlayerLoop.RunFrames(2);
                return solved.satisfied;
            };
            Assert.False(location());

            Build("Saver", go => { go.AddComponent<Quadanor.Core.Saver.GameBot>(); go.AddComponent<Quadanor.Core.Saver.Saver>(); });
            // The save-marked interaction is recorded and saved, so after Restart the reloaded
            // scene must find the cube solved.
            Interaction("CubeSolvedInteraction", save: true).Interact();
            PlayerLoop.RunFrames(1);
            Quadanor.Core.Saver.Saver.GetInstance().Save();
            Restart();
            Assert.True(location());
            // Where no reaction log was made yet the game logs it as missing (an error); no other error may show.
            Log.RemoveAll(l => l == "Error: Save missing!");
        }
    }
}
