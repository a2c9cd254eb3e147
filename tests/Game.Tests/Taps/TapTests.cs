/*
 * Checks tap handling on UI objects through simulated clicks. TapsEvents waits out a short window
 * before reporting a single tap and reports two quick clicks as one double tap, alongside other
 * double-click components. It ignores a click that lands during a drag. EventTriggerExtended calls
 * listeners added in code and global begin-drag listeners, and global listeners can be turned off
 * per object. Note builds events that write a label into m_heard, so each test asserts on the
 * labels heard.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.EventSystems;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Taps
{
    public class TapTests : GameTest
    {
        readonly List<string> m_heard = new List<string>();

        UnityEvent Note(string what)
        {
            var e = new UnityEvent();
            e.AddListener(() => m_heard.Add(what));
            return e;
        }

        [Fact]
        public void TapsTellASingleTapFromADoubleAndIgnoreTapsDuringADrag()
        {
            Build("Tile", go =>
            {
                go.AddComponent<RectTransform>();
                var taps = go.AddComponent<TapsEvents>();
                taps.OnSingleTap = Note("single");
                taps.OnDoubleTap = Note("double");
                // The same tile carries three more double-click handlers: DoubleTapEvent, and a
                // PointerDoubleClickEventTrigger fed by an EventTrigger's PointerClick entry.
                go.AddComponent<DoubleTapEvent>().OnDoubleTap = Note("double event");
                var clicks = go.AddComponent<PointerDoubleClickEventTrigger>();
                clicks.OnPointerDoubleClickEvent.AddListener(data => m_heard.Add("double click"));
                var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                entry.callback.AddListener(clicks.OnPointerDoubleClick);
                go.AddComponent<EventTrigger>().triggers.Add(entry);
            });
            Build("Focus", go => go.AddComponent<ScrollFocusManager>());
            // Board is a bare drag surface, used to hold a drag open while the tile is clicked.
            Build("Board", go => go.AddComponent<RectTransform>().gameObject.AddComponent<EventTriggerExtended>());

            Gesture.Click("Tile");
            PlayerLoop.RunSeconds(0.15f);
            Assert.Empty(m_heard);
            PlayerLoop.RunSeconds(0.1f);
            // Nothing is heard at 0.15 s and the single tap is heard at 0.25 s, so it is reported
            // between those two times after the click.
            Assert.Equal(new[] { "single" }, m_heard);

            m_heard.Clear();
            Gesture.Click("Tile");
            Gesture.Click("Tile");
            PlayerLoop.RunSeconds(0.5f);
            // Sorting makes the check independent of the order in which the three double-click
            // handlers fire.
            m_heard.Sort();
            Assert.Equal(new[] { "double", "double click", "double event" }, m_heard);

            m_heard.Clear();
            Gesture.Press("Board", Vector2.zero, 0);
            Gesture.Move(new Vector2(50, 0), 0);
            PlayerLoop.RunFrames(2);
            // Pressing Board and moving 50 px with pointer 0 starts a drag, which sets this static
            // flag.
            Assert.True(EventTriggerExtended.IsDragHappened);
            Gesture.Click("Tile");
            Gesture.Release(0);
            PlayerLoop.RunSeconds(0.5f);
            // The flag clears after the drag's release, and the tile click made during the drag
            // produced no label.
            Assert.False(EventTriggerExtended.IsDragHappened);
            Assert.Empty(m_heard);
        }

        [Fact]
        public void ExtendedTriggerRunsCodeListenersAndGlobalDragListenersAndDropsClicksEndingADrag()
        {
            // The built location supplies the main camera.
            new Scenes().BuildLocation();
            Build("Focus", go => go.AddComponent<ScrollFocusManager>());
            EventTriggerExtended board = null;
            Build("Board", go => board = go.AddComponent<EventTriggerExtended>());
            // Quiet opts out of global drag events and has no listeners of its own.
            Build("Quiet", go => go.AddComponent<EventTriggerExtended>().SetInvokeGlobalDragEvents(false));
            board.AddListener(EventTriggerType.PointerClick, data => m_heard.Add("click"));
            board.AddListener(EventTriggerType.BeginDrag, data => m_heard.Add("begin"));
            UnityAction<PointerEventData> global = data => m_heard.Add("global " + data.pointerDrag.name);
            EventTriggerExtended.AddGlobalListener(EventTriggerType.BeginDrag, global);
            PlayerLoop.RunFrames(1);

            Gesture.Click("Board");
            Gesture.Click("Board", Vector2.zero, PointerEventData.InputButton.Right);
            Gesture.Drag("Board", Vector2.zero, new Vector2(0, 100), 2);
            Gesture.Drag("Quiet", Vector2.zero, new Vector2(0, 100), 2);
            EventTriggerExtended.RemoveGlobalListener(EventTriggerType.BeginDrag, global);
            Gesture.Drag("Board", Vector2.zero, new Vector2(0, 100), 2);
            // The first click gives "click"; the right-button click adds nothing. The first Board
            // drag gives "begin" and "global Board", and the Quiet drag gives nothing. After the
            // global listener is removed, the last Board drag gives only "begin".
            Assert.Equal(new[] { "click", "begin", "global Board", "begin" }, m_heard);
        }
    }
}
