// Stand-in for Unity's SceneManagement: scenes are built by builders the host registers under their names (stand-in only), loaded and unloaded on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data?.name; } }
        public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }
        public int handle { get { return m_data?.handle ?? 0; } }

        public bool Equals(Scene other) { return m_data == other.m_data; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> s_pending = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static SceneData s_active;
        static SceneData s_building;
        static int s_handles;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static SceneData DontDestroyScene { get; private set; }

        /// <summary>Where a new root GameObject goes: the scene being built, else the active scene.</summary>
        internal static SceneData TargetScene { get { return s_building ?? s_active; } }

        internal static List<GameObject> AllGameObjects()
        {
            var all = new List<GameObject>();
            foreach (SceneData scene in s_loaded.Concat(new[] { DontDestroyScene }))
                foreach (GameObject root in scene.roots.ToList())
                    Collect(root, all);
            return all;
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children) Collect(child.gameObject, into);
        }

        /// <summary>Stand-in only: the builder that creates a scene's objects when it is loaded (Unity reads them from the scene file).</summary>
        public static void RegisterSceneBuilder(string name, Action builder) { s_builders[name] = builder; }

        public static int sceneCount { get { return s_loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(s_loaded.FirstOrDefault(s => s.name == name)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var previous = new Scene(s_active);
            s_active = scene.m_data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        /// <summary>
        /// A name with no registered builder still loads here, as an empty scene under that name;
        /// Unity instead logs an error and loads nothing for a scene it cannot find in the build.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_pending.Add((sceneName, mode, op, false));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            s_pending.Add((scene.name, LoadSceneMode.Additive, op, true));
            return op;
        }

        internal static void ProcessPending()
        {
            foreach (var p in s_pending.ToList())
            {
                if (p.unload)
                {
                    s_pending.Remove(p);
                    SceneData data = s_loaded.FirstOrDefault(s => s.name == p.name);
                    if (data != null && s_loaded.Count > 1) Unload(data);
                    else if (data != null) Debug.LogWarning("Unloading the last loaded scene " + p.name + " is not supported.");
                    p.op.isDone = true;
                    continue;
                }
                // A load held back by allowSceneActivation is skipped, and the entries queued
                // after it still run on this pass; in Unity a held load stalls the operations
                // queued behind it.
                if (!p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f;
                    continue;
                }
                s_pending.Remove(p);
                Load(p.name, p.mode);
                p.op.isDone = true;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in s_loaded.ToList()) Unload(old);
            var data = new SceneData { name = name, handle = ++s_handles };
            s_loaded.Add(data);
            if (mode == LoadSceneMode.Single || s_active == null) s_active = data;
            using (Lifecycle.Suspend())
            {
                s_building = data;
                try
                {
                    if (s_builders.TryGetValue(name, out Action builder)) builder();
                }
                finally
                {
                    s_building = null;
                    foreach (GameObject root in data.roots.ToList()) Lifecycle.QueueAwake(root);
                }
            }
            data.isLoaded = true;
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        static void Unload(SceneData data)
        {
            foreach (GameObject root in data.roots.ToList()) root.DestroyNow();
            data.isLoaded = false;
            s_loaded.Remove(data);
            if (s_active == data) s_active = s_loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(data));
        }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_builders.Clear();
            s_pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", handle = ++s_handles, isLoaded = true };
            s_active = new SceneData { name = "Untitled", handle = ++s_handles, isLoaded = true };
            s_loaded.Add(s_active);
        }
    }
}
