using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Game.Tests
{
    /// <summary>
    /// Helpers for puzzle tests: scene-like objects and components (UnityEvents made as the scene's serialization
    /// makes them), cameras, interactables and events that note when they run, and pointer moves on screen.
    /// An exception or error in the engine log fails the test (handlers' exceptions are only logged).
    /// </summary>
    public abstract class PuzzleTest : GameTest, IDisposable
    {
        /// <summary>Names of the hooked events and of the interactions, in the order they ran.</summary>
        protected readonly List<string> Raised = new List<string>();

        public new void Dispose()
        {
            string[] errors = Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToArray();
            base.Dispose();
            Xunit.Assert.Empty(errors);
        }

        /// <summary>
        /// The main camera: the named one (the location's "CameraMain", or "CameraUI", the UI scene's when built),
        /// tagged MainCamera; made here, it stands distance units before the origin, looking along +z.
        /// </summary>
        protected static Camera MainCamera(string name = "CameraMain", float distance = 5)
        {
            GameObject found = GameObject.Find(name);
            if (found == null) found = Build(name, go => { go.AddComponent<Camera>(); go.transform.position = new Vector3(0, 0, -distance); });
            found.tag = "MainCamera";
            return found.GetComponent<Camera>();
        }

        protected static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

        /// <summary>The UI scene with the preview panel open, where puzzles are shown.</summary>
        protected static Scenes OpenPreview()
        {
            var scenes = new Scenes();
            scenes.BuildUI();
            scenes.UI.PreviewPanel.SetActive(true);
            return scenes;
        }

        /// <summary>Adds a component (or takes the one there) with its UnityEvent fields made, as a scene object has them.</summary>
        protected static T Add<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            for (Type t = typeof(T); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
            return c;
        }

        /// <summary>A new object at a world position with a component set up as the scene has it, before it wakes; returns the component.</summary>
        protected static T Make<T>(string name, Action<T> setup = null, Vector3 position = default(Vector3), Transform parent = null) where T : Component
        {
            T part = null;
            Build(name, go =>
            {
                go.transform.position = position;
                part = Add<T>(go);
                setup?.Invoke(part);
            }, parent);
            return part;
        }

        /// <summary>A material asset, as the scene references it.</summary>
        protected static Material NewMaterial(string name)
        {
            var m = (Material)Activator.CreateInstance(typeof(Material), true);
            m.name = name;
            return m;
        }

        protected static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

        protected static Animation AddAnimation(GameObject go, string clip, float length)
        {
            var animation = go.AddComponent<Animation>();
            animation.clip = Clip(clip, length);
            return animation;
        }

        /// <summary>An AnimationHandler over its own object's clip (which does not play by itself).</summary>
        protected static AnimationHandler AddHandler(GameObject go, string clip, Interactable target = null)
        {
            AddAnimation(go, clip, 1f).playAutomatically = false;
            var handler = Add<AnimationHandler>(go);
            handler.TargetInteraction = target;
            return handler;
        }

        /// <summary>An object dragged upwards on the screen (From below To) by a LinearDrag over its own animation.</summary>
        protected static T AddUpDrag<T>(GameObject go, string clip, Interactable target = null) where T : LinearDrag
        {
            Build("From", _ => { }, go.transform);
            Build("To", t => t.transform.localPosition = Vector3.up, go.transform);
            AddHandler(go, clip, target);
            var drag = Add<T>(go);
            drag.DragFrom = go.transform.Find("From");
            drag.DragTo = go.transform.Find("To");
            drag.AnimationSpeed = 5;
            return drag;
        }

        protected static UnityEvent Event(UnityAction action = null)
        {
            var e = new UnityEvent();
            if (action != null) e.AddListener(action);
            return e;
        }

        protected void Hook(UnityEvent e, string name) { e.AddListener(() => Raised.Add(name)); }

        /// <summary>A counter of an event's calls.</summary>
        protected static Func<int> Count(UnityEvent e)
        {
            int n = 0;
            e.AddListener(() => n++);
            return () => n;
        }

        /// <summary>
        /// An Interactable whose default reactions (an event reaction, as the scenes wire them) note its name in Raised
        /// and then make the call; it saves what it ran only when asked (that needs a loaded profile).
        /// </summary>
        protected Interactable Interaction(string name, UnityAction then = null, bool save = false)
        {
            UnityEvent fired = Event();
            Hook(fired, name);
            if (then != null) fired.AddListener(then);
            var reaction = Asset<EventReaction>(name + "Event", r => r.eventToTrigger = fired);
            return Build(name, go =>
            {
                go.AddComponent<ReactionCollection>().reactions = new Reaction[] { reaction };
                var interactable = go.AddComponent<Interactable>();
                interactable.defaultReactionCollection = go.GetComponent<ReactionCollection>();
                interactable.Save = save;
            }).GetComponent<Interactable>();
        }

        /// <summary>An EventTrigger entry on the object, as the scene's inspector adds one.</summary>
        protected static void On(GameObject go, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }

        /// <summary>Drags on the target by a screen offset from the middle of the screen.</summary>
        protected static void Swipe(string target, Vector2 by, int steps = 10)
        {
            Gesture.Drag(target, Scenes.ScreenMiddle, Scenes.ScreenMiddle + by, steps);
        }

        /// <summary>
        /// Drags on the target around the centre by sweep degrees (counter-clockwise positive) from fromDegrees, one
        /// step a frame: the given number of steps, else steps of at most 15 degrees. The first step starts the drag;
        /// with startOutward the press lands 12 px inside the radius and an outward move past the drag threshold
        /// starts it without turning. The mouse button pressed is the left one unless given.
        /// </summary>
        protected static void DragAround(string target, Vector2 centre, float radius, float fromDegrees, float sweep, int steps = 0, bool startOutward = false,
            PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Func<float, float, Vector2> at = (d, r) => centre + new Vector2((float)Math.Cos(d * Math.PI / 180), (float)Math.Sin(d * Math.PI / 180)) * r;
            Gesture.Press(target, at(fromDegrees, startOutward ? radius - 12 : radius), -1, button);
            PlayerLoop.RunFrames(1);
            if (startOutward)
            {
                Gesture.Move(at(fromDegrees, radius));
                PlayerLoop.RunFrames(1);
            }
            if (steps == 0) steps = Mathf.CeilToInt(Mathf.Abs(sweep) / 15f);
            for (int i = 1; i <= steps; i++)
            {
                Gesture.Move(at(fromDegrees + sweep * i / steps, radius));
                PlayerLoop.RunFrames(1);
            }
            Gesture.Release();
            PlayerLoop.RunFrames(1);
        }
    }
}
