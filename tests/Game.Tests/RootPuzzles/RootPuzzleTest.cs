using System;
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Game.Tests.RootPuzzles
{
    /// <summary>Small builders shared by the tests of the puzzles in src/'s root folder.</summary>
    public abstract class RootPuzzleTest : GameTest, IDisposable
    {
        /// <summary>An exception or error in the engine log fails the test (handlers' exceptions are only logged).</summary>
        public new void Dispose()
        {
            string[] errors = Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToArray();
            base.Dispose();
            Xunit.Assert.Empty(errors);
        }

        /// <summary>The location's CameraMain, 5 units before the origin and looking at it.</summary>
        protected static Camera MainCamera()
        {
            GameObject go = Build("CameraMain", c => c.AddComponent<Camera>());
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -5);
            return go.GetComponent<Camera>();
        }

        /// <summary>The UI scene with the preview panel open, as when a puzzle is looked at in the preview.</summary>
        protected static Scenes OpenPreview()
        {
            var scenes = new Scenes();
            scenes.BuildUI();
            scenes.UI.PreviewPanel.SetActive(true);
            return scenes;
        }

        /// <summary>A material asset, as the scene references it.</summary>
        protected static Material NewMaterial(string name)
        {
            var m = (Material)Activator.CreateInstance(typeof(Material), true);
            m.name = name;
            return m;
        }

        protected static Animation AddAnimation(GameObject go, string clip, float length)
        {
            var animation = go.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = clip, length = length };
            return animation;
        }

        /// <summary>An AnimationHandler over its own object's clip.</summary>
        protected static AnimationHandler AddHandler(GameObject go, string clip, Interactable target = null)
        {
            AddAnimation(go, clip, 1f);
            var handler = go.AddComponent<AnimationHandler>();
            handler.TargetInteraction = target;
            handler.OnAnimationProgress = new UnityEvent();
            return handler;
        }

        /// <summary>An Interactable whose default reactions run the action (an event reaction, as the scenes wire them); no profile is loaded, so it saves nothing.</summary>
        protected Interactable Interaction(string name, UnityAction action)
        {
            var reaction = Asset<EventReaction>(name + "Event", r => r.eventToTrigger = new UnityEvent());
            reaction.eventToTrigger.AddListener(action);
            return Build(name, go =>
            {
                go.AddComponent<ReactionCollection>().reactions = new Reaction[] { reaction };
                var interactable = go.AddComponent<Interactable>();
                interactable.defaultReactionCollection = go.GetComponent<ReactionCollection>();
                interactable.Save = false;
            }).GetComponent<Interactable>();
        }

        protected static UnityEvent Event(UnityAction action = null)
        {
            var e = new UnityEvent();
            if (action != null) e.AddListener(action);
            return e;
        }

        /// <summary>An object dragged upwards on the screen (From below To) by a LinearDrag over its own animation.</summary>
        protected static T AddUpDrag<T>(GameObject go, string clip, Interactable target = null) where T : LinearDrag
        {
            Build("From", _ => { }, go.transform);
            Build("To", t => t.transform.localPosition = Vector3.up, go.transform);
            AddHandler(go, clip, target);
            var drag = go.AddComponent<T>();
            drag.DragFrom = go.transform.Find("From");
            drag.DragTo = go.transform.Find("To");
            drag.AnimationSpeed = 5;
            drag.OnPlaySound = Event();
            drag.OnStopSound = Event();
            return drag;
        }

        /// <summary>Drags the target up by the given number of drag events (20 px each) and releases.</summary>
        protected static void DragUp(string target, int moves)
        {
            Gesture.Drag(target, new Vector2(960, 300), new Vector2(960, 300 + 20 * moves), moves);
        }

        /// <summary>A tap on the object runs the action (an EventTrigger entry for the click).</summary>
        protected static void OnTap(GameObject go, UnityAction action)
        {
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            entry.callback.AddListener(_ => action());
            go.AddComponent<EventTrigger>().triggers.Add(entry);
        }

        /// <summary>Drags on the target around the centre by sweep degrees (counter-clockwise positive), one 15-degree step a frame.</summary>
        protected static void DragAround(string target, Vector2 centre, float radius, float fromDegrees, float sweep,
            PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Func<float, Vector2> at = d => centre + new Vector2((float)Math.Cos(d * Math.PI / 180), (float)Math.Sin(d * Math.PI / 180)) * radius;
            Gesture.Press(target, at(fromDegrees), -1, button);
            PlayerLoop.RunFrames(1);
            int steps = Mathf.CeilToInt(Mathf.Abs(sweep) / 15f);
            for (int i = 1; i <= steps; i++)
            {
                Gesture.Move(at(fromDegrees + sweep * i / steps));
                PlayerLoop.RunFrames(1);
            }
            Gesture.Release();
            PlayerLoop.RunFrames(1);
        }
    }
}
