/*
 * Tests hint activators. HintActivatorResolveObject components switch on and off as the
 * ActiveObjectResolver reports which object is active. Reactions switch an activator off,
 * HintListener wakes activators, collider hints follow their collider, and PinHintMarker shows
 * progress. Record turns each UnityEvent into a string in m_events, so the assertions compare the
 * order of enable and disable callbacks across components.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Hints
{
    public class HintTests : GameTest
    {
        /// <summary>
        /// Holds the callbacks in the order they fired, each a sign ("+" on, "-" off) followed by
        /// the hint's name.
        /// </summary>
        readonly List<string> m_events = new List<string>();

        UnityEvent Record(string what)
        {
            var e = new UnityEvent();
            e.AddListener(() => m_events.Add(what));
            return e;
        }

        /// <summary>
        /// The hint is built through Build, so its events are set before it wakes. With active
        /// false, the hint is built, woken and then deactivated.
        /// </summary>
        HintActivatorResolveObject ResolveHint(string name, GameObject activateObject, bool active = true)
        {
            GameObject hint = Build(name, go =>
            {
                var resolve = go.AddComponent<HintActivatorResolveObject>();
                resolve.ActivateObject = activateObject;
                resolve.OnEnableObject = Record("+" + name);
                resolve.OnDisableObject = Record("-" + name);
            });
            hint.SetActive(active);
            return hint.GetComponent<HintActivatorResolveObject>();
        }

        void React(Reaction reaction)
        {
            // One frame before React lets newly built components start. One frame after lets the
            // reaction's effects show.
            ReactionCollection reactions = Scenes.Reactions(reaction);
            PlayerLoop.RunFrames(1);
            reactions.React();
            PlayerLoop.RunFrames(1);
        }

        [Fact]
        public void HintsFollowTheActiveObjectOfPreviewAndOrbit()
        {
            var scenes = new Scenes();
            scenes.BuildLocation();
            scenes.BuildUI();
            scenes.Init.Initialize();
            var active = new List<string>();
            // Collects the name of each object the resolver reports as active.
            Build("Resolver", go => go.AddComponent<ActiveObjectResolver>()).GetComponent<ActiveObjectResolver>().OnActiveObjectChanged.AddListener(active.Add);
            HintActivatorResolveObject keyHint = ResolveHint("KeyHint", scenes.KeyPreview.gameObject);
            ResolveHint("ShelfHint", scenes.Shelf.gameObject);
            HintActivatorResolveObject deskHint = ResolveHint("DeskHint", scenes.Desk.gameObject, false);
            Item key = Scenes.NewItem("Key");
            scenes.Inventory.AddItem(key);
            PlayerLoop.RunFrames(1);

            scenes.UI.SetPreviewItem(key);
            scenes.Shelf.ActivateThisOrbitCenter(0f);
            PlayerLoop.RunFrames(2);
            scenes.UI.OnPreviewItemChanged.Invoke(string.Empty);
            // Previewing the key reports KeyPreview, and orbiting to the shelf reports Shelf.
            // Clearing the preview with an empty string reports Shelf again.
            Assert.Equal(new[] { "KeyPreview", "Shelf", "Shelf" }, active);
            // The third report repeats "-KeyHint", "+ShelfHint". The hints fire their events on
            // every report, not only when the active object really changes.
            Assert.Equal(new[] { "+KeyHint", "-ShelfHint", "-KeyHint", "+ShelfHint", "-KeyHint", "+ShelfHint" }, m_events);

            m_events.Clear();
            // Once KeyHint's reaction switches it off, KeyHint sends no more events, as the
            // assertions after the move to the desk show.
            React(Asset<HintActivatorResolveObjectReaction>("KeyHintOff", r => r.HintActivator = keyHint));
            // DeskHint was built inactive. ListeneredAll makes it active again, so it takes part
            // in the next change.
            Build("Listener", go => go.AddComponent<HintListener>().HintActivators = new[] { deskHint }).GetComponent<HintListener>().ListeneredAll();
            Assert.True(deskHint.gameObject.activeSelf);
            scenes.Desk.ActivateThisOrbitCenter(0f);
            PlayerLoop.RunFrames(2);
            // Moving to the desk first switches off ShelfHint, then turns on DeskHint.
            Assert.Equal("-ShelfHint", m_events[0]);
            Assert.Contains("+DeskHint", m_events);
            Assert.DoesNotContain("-KeyHint", m_events);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void ColliderHintsReportChangesUntilSwitchedOffAndPinMarkersShowProgress()
        {
            var box = Build("Drawer", go => go.AddComponent<BoxCollider>()).GetComponent<BoxCollider>();
            var activator = Build("DrawerHint", go =>
            {
                var hint = go.AddComponent<HintActivatorCollider>();
                hint.collider = box;
                hint.OnColliderEnabled = Record("+Drawer");
                hint.OnColliderDisabled = Record("-Drawer");
            }).GetComponent<HintActivatorCollider>();
            PlayerLoop.RunFrames(1);
            // Each change to the box's enabled state reaches the hint on the next frame: "-Drawer"
            // on disable, "+Drawer" on enable.
            box.enabled = false;
            PlayerLoop.RunFrames(1);
            box.enabled = true;
            PlayerLoop.RunFrames(1);
            React(Asset<HintActivatorReaction>("DrawerHintOff", r => r.HintActivator = activator));
            box.enabled = false;
            PlayerLoop.RunFrames(1);
            // The disable after the reaction adds no event, because the reaction has turned the
            // activator's component off.
            Assert.Equal(new[] { "-Drawer", "+Drawer" }, m_events);
            Assert.False(activator.enabled);
            // A reaction with no activator logs this error instead of throwing, and the final
            // exception check depends on that.
            React(Asset<HintActivatorReaction>("NoHint", r => r.EnabledState = true));
            Assert.Contains("Error: HintActivator is null", Log);

            var marker = Build("Pin", go =>
            {
                var pin = go.AddComponent<PinHintMarker>();
                pin.ProgressImage = Build("Progress", p => p.AddComponent<Image>(), go.transform).GetComponent<Image>();
                pin.HintOn = Build("HintOn", on => on.SetActive(false), go.transform);
                pin.OnClick = Record("click");
                go.SetActive(false);
            }).GetComponent<PinHintMarker>();
            // The marker was built inactive. SetProgress activates it and copies the value into
            // the progress image's fill.
            marker.SetProgress(0.5f);
            Assert.True(marker.gameObject.activeSelf);
            Assert.Equal(0.5f, marker.ProgressImage.fillAmount);
            Assert.False(marker.HintOn.activeSelf);
            // 0.5 leaves HintOn off, but 0.99999 already counts as complete and turns it on.
            marker.SetProgress(0.99999f);
            Assert.True(marker.HintOn.activeSelf);
            // InvokeHint fires the marker's OnClick event.
            marker.InvokeHint();
            Assert.Equal("click", m_events[m_events.Count - 1]);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
