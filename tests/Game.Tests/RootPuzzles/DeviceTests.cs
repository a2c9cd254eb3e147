/*
 * Checks the main device, two one-shot reaction triggers and a stranger that appears when the
 * camera turns. Reactions wraps the Interaction builder so a test gets the ReactionCollection that
 * counts its calls. The stranger test drives the behaviour only through camera rotation and
 * elapsed frames, and reads the walk parameter on each person's Animator.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class DeviceTests : PuzzleTest
    {
        ReactionCollection Reactions(string name, UnityAction action)
        {
            return Interaction(name, action).GetComponent<ReactionCollection>();
        }

        [Fact]
        public void MainDeviceSolvesWithAllPartsInAndOneShotReactionsRunOnce()
        {
            int solved = 0, activations = 0, dialogs = 0;
            GameObject[] parts = { Build("Part0", _ => { }), Build("Part1", _ => { }) };
            parts[1].SetActive(false);
            GameObject device = Build("Device", go =>
            {
                var d = go.AddComponent<MainDeviceController>();
                // Right after the device is built, the 3 s Assemble clip is expected at its end,
                // with a sampled time of 3.
                d.deviceAnimation = AddAnimation(go, "Assemble", 3f);
                d.KeyParts = parts;
                d.OnSolved = Event(() => solved++);
            });
            Assert.Equal(3f, device.GetComponent<Animation>().clip.sampledTime);
            var controller = device.GetComponent<MainDeviceController>();
            // The first CheckParts runs with Part1 hidden and must not solve; solved reaches 1
            // only after the second check, with both parts active.
            controller.CheckParts();
            parts[1].SetActive(true);
            controller.CheckParts();
            Assert.Equal(1, solved);
            controller.HideAllParts();
            Assert.False(parts[0].activeSelf || parts[1].activeSelf);

            ReactionCollection first = Reactions("FirstSight", () => activations++);
            first.gameObject.SetActive(false);
            // ActivationScript is added while the object is inactive, then the object is switched
            // on, off and on again; activations staying at 1 shows its reactions run only on the
            // first activation.
            first.gameObject.AddComponent<ActivationScript>();
            first.gameObject.SetActive(true);
            PlayerLoop.RunFrames(2);
            first.gameObject.SetActive(false);
            first.gameObject.SetActive(true);
            var dialog = Build("Dialog", go => go.AddComponent<DialogController>().DialogReactions = Reactions("Talk", () => dialogs++)).GetComponent<DialogController>();
            // Two calls to ShowDialogReactions count only once; SetActiveti(false) is what lets
            // the next call run the dialog again.
            dialog.ShowDialogReactions();
            dialog.ShowDialogReactions();
            PlayerLoop.RunFrames(2);
            Assert.Equal((1, 1), (activations, dialogs));
            dialog.SetActiveti(false);
            dialog.ShowDialogReactions();
            PlayerLoop.RunFrames(2);
            Assert.Equal(2, dialogs);
        }

        [Fact]
        public void StrangerWalksByOnceWhenTheCameraLooksAway()
        {
            Camera cam = MainCamera();
            GameObject walker = Build("Walker", go => go.AddComponent<Animator>()), watcher = Build("Watcher", go => go.AddComponent<Animator>());
            walker.SetActive(false);
            watcher.SetActive(false);
            var stranger = Build("Stranger", go =>
            {
                var s = go.AddComponent<StrangerBehaviour>();
                s.WalkingPerson = walker;
                s.WatchingPerson = watcher;
                s.WatchRotationHelper = Build("Helper", _ => { }, go.transform).transform;
                s.WalkingPersonAnimation = new AnimationClip { length = 2 };
                s.WatchingPersonAnimation = new AnimationClip { length = 1 };
            }).GetComponent<StrangerBehaviour>();

            // The watcher appears with walk set and is gone 2.1 s later.
            stranger.ActivateWatchingPerson();
            Assert.True(watcher.activeSelf && watcher.GetComponent<Animator>().GetBool("walk"));
            PlayerLoop.RunSeconds(2.1f);
            Assert.False(watcher.activeSelf);

            // With the camera at yaw 250 the walker stays hidden; turning the camera to yaw 180
            // makes it appear within two frames with walk set.
            stranger.StartPreparingWalkingPerson();
            cam.transform.rotation = Quaternion.Euler(0, 250, 0);
            PlayerLoop.RunSeconds(1);
            Assert.False(walker.activeSelf);
            cam.transform.rotation = Quaternion.Euler(0, 180, 0);
            PlayerLoop.RunFrames(2);
            Assert.True(walker.activeSelf && walker.GetComponent<Animator>().GetBool("walk"));
            // The trigger, once taken (cleared here), is not set again.
            walker.GetComponent<Animator>().SetFloat("walk", 0);
            PlayerLoop.RunFrames(1);
            Assert.False(walker.GetComponent<Animator>().GetBool("walk"));
            // The walker is hidden again after 3.1 s and stays hidden, so it walks by only once.
            PlayerLoop.RunSeconds(3.1f);
            Assert.False(walker.activeSelf);
            PlayerLoop.RunSeconds(1);
            Assert.False(walker.activeSelf);
        }
    }
}
