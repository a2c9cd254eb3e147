/*
 * Drives the button puzzles with simulated clicks, swipes and timed frames, then checks their
 * components, material properties and event counters. Each test builds its objects in code, wires
 * click triggers and events to local counters and runs the player loop before asserting.
 * ButtonDrawer fills the caller's button array in place, so a test can reach each button after
 * construction. It hands its setup to Drawer, which adds the upward line drag after that setup has
 * run.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class ButtonPuzzleTests : PuzzleTest
    {
        [Fact]
        public void AbcButtonsSpellTheWordAndTheReseterClearsTheLock()
        {
            // The preview scene is opened so the test can check that the lock has switched off
            // preview dragging after its first frame.
            Scenes scenes = OpenPreview();
            Material buttonMat = NewMaterial("Buttons");
            var lit = new List<float>();
            int solved = 0;
            // Buttons A and B are built as children of the lock before its controller is added, so
            // both exist by the controller's first frame.
            GameObject lockGo = Build("ABCLock", go =>
            {
                go.AddComponent<MeshRenderer>();
                foreach (string letter in new[] { "A", "B" })
                    Build(letter, b =>
                    {
                        b.AddComponent<BoxCollider>();
                        ABCButtons button = b.AddComponent<ABCButtons>();
                        // Each click trigger calls GetNameOfButton on its own button;
                        // Gesture.Click finds the buttons by their GameObject names A and B.
                        On(b, EventTriggerType.PointerClick, _ => button.GetNameOfButton());
                    }, go.transform);
                var abc = go.AddComponent<ABCPuzzleController>();
                abc.MainWord = "ab";
                abc.ButtonMat = buttonMat;
                abc.onSolved = Event(() => solved++);
                abc.OnLighting = new Quadanor.Core.Events.EventFloat();
                // lit records every float raised on OnLighting, in order, so the whole sequence
                // can be compared once at the end.
                abc.OnLighting.AddListener(lit.Add);
            });
            var controller = lockGo.GetComponent<ABCPuzzleController>();
            PlayerLoop.RunFrames(1);
            Assert.False(scenes.Preview.AllowDrag);

            // A followed by A is a wrong second click: after 1.5 s the step is expected back at 0,
            // while the lock material's _STEP still reads 1.
            Gesture.Click("A");
            Gesture.Click("A");
            PlayerLoop.RunSeconds(1.5f);
            Assert.Equal(0, controller.step);
            Assert.Equal(1f, lockGo.GetComponent<MeshRenderer>().material.GetFloat("_STEP"));
            // A fresh A then B solves once; across all four clicks lit must hold exactly 0.2, 0.2,
            // 0.3, and B's collider must be off after the solve.
            Gesture.Click("A");
            Gesture.Click("B");
            Assert.Equal(1, solved);
            Assert.Equal(new[] { 0.2f, 0.2f, 0.3f }, lit);
            Assert.False(GameObject.Find("B").GetComponent<BoxCollider>().enabled);

            // The lock in the room clears its own step and the shared buttons' glow when the scene starts.
            buttonMat.SetFloat("_Emissive2amount", 2.7f);
            // _STEP is preset to 3 and the shared material's emission to 2.7, so a reset to 0 on
            // both is visible after a single frame.
            GameObject room = Build("ABCLockInRoom", go => go.AddComponent<MeshRenderer>().material.SetInt("_STEP", 3));
            room.AddComponent<ABCReseter>().buttons = buttonMat;
            PlayerLoop.RunFrames(1);
            Assert.Equal(0, room.GetComponent<MeshRenderer>().material.GetInt("_STEP"));
            Assert.Equal(0f, buttonMat.GetFloat("_Emissive2amount"));
        }

        /// <summary>A drawer opened by dragging up, with the targets the drag hands on.</summary>
        GameObject Drawer(string name, System.Action<GameObject> setup, UnityAction opened = null)
        {
            return Build(name, go =>
            {
                setup(go);
                // An end target is built only when opened is given; with null the drag gets none.
                // The drag is added after setup, so components that setup adds are already on the
                // drawer.
                AddUpDrag<LineDragForBoxes>(go, name + "Open", opened == null ? null : Interaction(name + "Opened", opened));
            });
        }

        /// <summary>A drawer that opens when its three buttons are pressed in the order 2, 0, 1.</summary>
        GameObject ButtonDrawer(ButtonController[] buttons, GameObject stalker, UnityAction solved)
        {
            return Drawer("Drawer", go =>
            {
                // Buttons are written into the caller's array as they are built, which is how the
                // tests reach them afterwards.
                for (int i = 0; i < 3; i++)
                    buttons[i] = Build("Button" + i, b =>
                    {
                        b.AddComponent<MeshRenderer>();
                        // Each button gets a 0.2 s Press clip; the tests wait 0.3 s after a press
                        // so that clip has ended before the glow is checked.
                        AddAnimation(b, "Press", 0.2f);
                        b.AddComponent<BoxCollider>();
                        ButtonController button = b.AddComponent<ButtonController>();
                        On(b, EventTriggerType.PointerClick, _ => button.TapOnButton());
                    }, go.transform).GetComponent<ButtonController>();
                var c = go.AddComponent<DrawerWithButtonsController>();
                c.buttons = buttons;
                // RightButtons holds the solving order: Button2, then Button0, then Button1.
                c.RightButtons = new[] { buttons[2], buttons[0], buttons[1] };
                c.stalkerButton = stalker;
                c.onSolved = Event(solved);
            });
        }

        [Fact]
        public void ButtonsPressedInOrderOpenTheDrawerAndAWrongPressResets()
        {
            MainCamera();
            int solved = 0;
            var buttons = new ButtonController[3];
            GameObject stalker = Build("Stalker", _ => { });
            GameObject drawer = ButtonDrawer(buttons, stalker, () => solved++);
            var controller = drawer.GetComponent<DrawerWithButtonsController>();
            PlayerLoop.RunFrames(1);
            // After one frame the stalker is expected hidden and the buttons unclickable;
            // InitButtons is the call that enables their colliders.
            Assert.False(stalker.activeSelf);
            Assert.False(buttons[0]._collider.enabled);
            controller.InitButtons();
            Assert.True(buttons[0]._collider.enabled);
            // A button counts as glowing when its material has the _EMISSION keyword enabled.
            System.Func<int, bool> glows = i => buttons[i].GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION");

            // Button2 is the right first press: its Press clip plays at once, and the button glows
            // once the 0.3 s wait has run past the clip's end.
            Gesture.Click("Button2");
            Assert.True(buttons[2].GetComponent<Animation>().isPlaying);
            PlayerLoop.RunSeconds(0.3f);
            Assert.True(glows(2));
            // Button1 is wrong after Button2, because Button0 is next, so Button2 loses its glow
            // and its rightButton flag.
            Gesture.Click("Button1");
            Assert.False(glows(2));
            Assert.False(buttons[2].rightButton);

            foreach (int i in new[] { 2, 0, 1 })
            {
                Gesture.Click("Button" + i);
                PlayerLoop.RunSeconds(0.3f);
            }
            Assert.Equal(1, solved);
            // A click after the solve must leave all three buttons lit, and the drawer's drag must
            // be fully open at AnimationTime 1.
            Gesture.Click("Button0");
            Assert.True(glows(0) && glows(1) && glows(2));
            Assert.Equal(1f, drawer.GetComponent<LineDragForBoxes>().AnimationTime);
        }

        [Fact]
        public void AWrongPressRightAfterARightOneLeavesTheButtonUnlit()
        {
            MainCamera();
            var buttons = new ButtonController[3];
            GameObject drawer = ButtonDrawer(buttons, Build("Stalker", _ => { }), () => { });
            PlayerLoop.RunFrames(1);
            drawer.GetComponent<DrawerWithButtonsController>().InitButtons();

            // Button1 is pressed before Button2's 0.2 s clip ends; after the clip would have
            // finished, Button2 is still expected unlit.
            Gesture.Click("Button2");
            Gesture.Click("Button1");
            PlayerLoop.RunSeconds(0.3f);
            Assert.False(buttons[2].GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION"));
        }

        [Fact]
        public void OpenDrawerClosesByItselfWithItsSound()
        {
            MainCamera();
            int opened = 0, closeSounds = 0;
            // The box counts openings through the drag's end target and closing sounds through
            // OnPlayIfClose.
            GameObject drawer = Drawer("Box", go => go.AddComponent<AutoCloseForBoxes>().OnPlayIfClose = Event(() => closeSounds++), () => opened++);
            var drag = drawer.GetComponent<LineDragForBoxes>();
            PlayerLoop.RunFrames(1);

            // A 200-pixel upward swipe in ten steps opens the box fully; the later 100-pixel swipe
            // in five steps leaves it between 0.2 and 0.7.
            Swipe("Box", new Vector2(0, 200), 10);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(1f, drag.AnimationTime);
            Assert.Equal(1, opened);

            // AutoCloseDrawer closes over time: after 2 s the drag's AnimationTime and the clip's
            // sampled time are both 0, and one closing sound has played.
            drawer.GetComponent<AutoCloseForBoxes>().AutoCloseDrawer();
            PlayerLoop.RunSeconds(2);
            Assert.Equal(0f, drag.AnimationTime);
            Assert.Equal(0f, drawer.GetComponent<Animation>().clip.sampledTime);
            Assert.Equal(1, closeSounds);

            // A drawer left half open closes without the sound.
            Swipe("Box", new Vector2(0, 100), 5);
            Assert.InRange(drag.AnimationTime, 0.2f, 0.7f);
            drawer.GetComponent<AutoCloseForBoxes>().AutoCloseDrawer();
            PlayerLoop.RunSeconds(5);
            Assert.Equal(0f, drag.AnimationTime);
            Assert.Equal(1, closeSounds);
        }
    }
}
