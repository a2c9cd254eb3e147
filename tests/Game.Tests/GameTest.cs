using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quadanor.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts on a fresh engine and a fresh start of the game, with its own
    /// persistentDataPath, and keeps the engine log.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Log = new List<string>();

        protected GameTest()
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = DataPath;
            Restart();
        }

        /// <summary>A new start of the game: the engine's objects are dropped and every static of the game is as on launch.</summary>
        protected void Restart()
        {
            PlayerLoop.Reset();
            Application.logMessageReceived += (message, stack, type) => Log.Add(type + ": " + message);
            foreach (Type type in typeof(Singleton<>).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
                // The runtime runs a type initializer once; its code is called again directly.
                if (type.TypeInitializer != null)
                    unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
            }
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        /// <summary>A GameObject that wakes once its components are set up, as a scene object does.</summary>
        protected static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            setup(go);
            go.SetActive(true);
            return go;
        }

        protected static T Asset<T>(string name, Action<T> setup = null) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            setup?.Invoke(asset);
            return asset;
        }
    }
}
