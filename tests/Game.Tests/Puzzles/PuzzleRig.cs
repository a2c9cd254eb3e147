using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Tests.Puzzles
{
    /// <summary>Puzzle objects as a scene file gives them, a camera, and the events they raise.</summary>
    public abstract class PuzzleRigTest : GameTest
    {
        /// <summary>Names of the hooked events, in the order they were raised.</summary>
        protected readonly List<string> Raised = new List<string>();

        /// <summary>
        /// A component on a new object at a world position, set up before it wakes; its UnityEvent
        /// fields are filled first, as a scene file fills them.
        /// </summary>
        protected static T Make<T>(string name, Vector3 position = default(Vector3), Action<T> setup = null, Transform parent = null) where T : Component
        {
            return Build(name, go =>
            {
                go.transform.position = position;
                T c = go.AddComponent<T>();
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                setup?.Invoke(c);
            }, parent).GetComponent<T>();
        }

        protected void Hook(UnityEvent e, string name) { e.AddListener(() => Raised.Add(name)); }

        /// <summary>The main camera 5 units before the origin, looking along +z.</summary>
        protected static Camera MainCamera()
        {
            Camera camera = Make<Camera>("MainCamera", new Vector3(0, 0, -5));
            camera.tag = "MainCamera";
            return camera;
        }

        protected static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    }
}
