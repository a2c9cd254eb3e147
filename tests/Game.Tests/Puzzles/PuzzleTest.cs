using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Tests.Core;
using Quadanor.Core.ConditionReaction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Game.Tests.Puzzles
{
    /// <summary>
    /// Helpers for puzzle tests: scene-like components (UnityEvents made as the scene's serialization
    /// makes them), a view camera, interactables that note when they run, and pointer moves on screen.
    /// </summary>
    public abstract class PuzzleTest : GameTest
    {
        /// <summary>Names of the watched interactables, each time one ran (a frame after Interact).</summary>
        protected readonly List<string> Fired = new List<string>();

        /// <summary>The puzzle camera "CameraUI" (the UI scene's when built), tagged MainCamera; at (0,0,-1) looking along +z when made here.</summary>
        protected static Camera Cam
        {
            get
            {
                GameObject found = GameObject.Find("CameraUI");
                if (found == null) found = Build("CameraUI", go => { go.AddComponent<Camera>(); go.transform.position = new Vector3(0, 0, -1); });
                found.tag = "MainCamera";
                return found.GetComponent<Camera>();
            }
        }

        /// <summary>The UI scene with the preview panel open, where puzzles are shown.</summary>
        protected static Scenes Preview()
        {
            var scenes = new Scenes();
            scenes.BuildUI();
            scenes.UI.PreviewPanel.SetActive(true);
            return scenes;
        }

        protected static Vector2 Px(Vector3 world) { return Cam.WorldToScreenPoint(world); }

        /// <summary>Adds a component with its UnityEvent fields made, as a scene object has them.</summary>
        protected static T Add<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
            return c;
        }

        /// <summary>An object with a component set up as the scene has it; returns the component.</summary>
        protected static T Part<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            T part = null;
            Build(name, go => { part = Add<T>(go); setup?.Invoke(part); }, parent);
            return part;
        }

        /// <summary>A material of its own (a renderer's instance).</summary>
        protected static Material Mat() { return new GameObject("Material").AddComponent<MeshRenderer>().material; }

        protected static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

        /// <summary>An interactable whose reaction notes its name in Fired (and makes the given call, as a scene's event reaction).</summary>
        protected Interactable Watch(string name, UnityAction then = null)
        {
            var fired = new UnityEvent();
            fired.AddListener(() => Fired.Add(name));
            if (then != null) fired.AddListener(then);
            ReactionCollection reactions = ConditionReactionTests.Reactions(name + "Reactions", ConditionReactionTests.React<EventReaction>(r => r.eventToTrigger = fired));
            return Build(name, go => go.AddComponent<Interactable>().defaultReactionCollection = reactions).GetComponent<Interactable>();
        }

        /// <summary>A counter of an event's calls.</summary>
        protected static Func<int> Count(UnityEvent e)
        {
            int n = 0;
            e.AddListener(() => n++);
            return () => n;
        }

        /// <summary>Drags on the target around a screen pivot by the given degrees (counter-clockwise positive), one step a frame.</summary>
        protected static void Circle(string target, Vector2 pivot, float degrees, int steps = 12, float radius = 150, float from = 0)
        {
            Func<float, float, Vector2> at = (a, r) => pivot + new Vector2((float)Math.Cos(a * Math.PI / 180), (float)Math.Sin(a * Math.PI / 180)) * r;
            Gesture.Press(target, at(from, radius - 12));
            PlayerLoop.RunFrames(1);
            // An outward move past the drag threshold starts the drag without turning.
            Gesture.Move(at(from, radius));
            PlayerLoop.RunFrames(1);
            for (int i = 1; i <= steps; i++)
            {
                Gesture.Move(at(from + degrees * i / steps, radius));
                PlayerLoop.RunFrames(1);
            }
            Gesture.Release();
            PlayerLoop.RunFrames(1);
        }

        /// <summary>Drags on the target by a screen offset from the middle of the screen.</summary>
        protected static void Swipe(string target, Vector2 by, int steps = 10)
        {
            var from = new Vector2(960, 540);
            Gesture.Drag(target, from, from + by, steps);
        }

        /// <summary>An EventTrigger entry on the object, as the scene's inspector adds one.</summary>
        protected static void On(GameObject go, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }
    }
}
