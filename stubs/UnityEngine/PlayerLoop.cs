// Stand-in for Unity's player loop and game time: a stand-in-only entry point runs frames of a fixed 1/60 s, with coroutines, yield instructions, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// This is the simulated unscaled clock that advances 1/60 s per frame, not wall-clock time
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public enum ThreadPriority { BelowNormal = 1, Normal = 2 }

    public class AsyncOperation
    {
        bool m_isDone;
        public bool isDone
        {
            get { return m_isDone; }
            internal set
            {
                if (m_isDone || !value) return;
                m_isDone = true;
                progress = 1f;
                completed?.Invoke(this);
            }
        }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>
    /// Stand-in only: the host (the player or a test) drives the engine's frames through this class.
    /// Every frame lasts exactly <see cref="FrameTime"/> seconds, so runs are repeatable.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> s_invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> s_destroys = new List<(Object, float)>();

        /// <summary>Raised each frame before the behaviours' Update (input modules hook in here).</summary>
        internal static event Action BeforeUpdate;
        /// <summary>Raised when the engine is reset (stand-in parts clear their own state).</summary>
        internal static event Action Resetting;

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 36000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (Application.quitRequested) return false;
                Frame();
            }
            return condition();
        }

        /// <summary>Drops every object, scene, coroutine and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            Lifecycle.Reset();
            foreach (Object o in Object.s_live.Values.ToList()) o.MarkDestroyed();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.Reset();
            Resetting?.Invoke();
            SceneManager.Reset();
        }

        static void Frame()
        {
            Time.frameCount++;
            // Frame length is fixed at FrameTime, so deltaTime is always FrameTime times
            // timeScale; Unity measures the real time each frame took.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;

            SceneManager.ProcessPending();
            Input.BeginFrame();
            List<Behaviour> behaviours = ActiveBehaviours();
            // FixedUpdate runs exactly once per frame, with the same deltaTime as Update; Unity
            // runs it zero or more times per frame on its own fixed timestep.
            Send(behaviours, "FixedUpdate");
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.m_started || !b.isActiveAndEnabled) continue;
                b.m_started = true;
                Lifecycle.Send(b, "Start");
            }
            BeforeUpdate?.Invoke();
            behaviours = ActiveBehaviours();
            Send(behaviours, "Update");
            RunInvokes();
            ResumeCoroutines();
            Send(ActiveBehaviours(), "LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once per frame here, while Unity calls it several times per frame,
            // once for each GUI event.
            Send(ActiveBehaviours(), "OnGUI");
            RunDestroys();
            Input.EndFrame();
        }

        static List<Behaviour> ActiveBehaviours()
        {
            return SceneManager.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_components).OfType<Behaviour>().ToList();
        }

        static void Send(List<Behaviour> behaviours, string message)
        {
            foreach (Behaviour b in behaviours)
                if (!b.m_destroyed && b.m_started && b.isActiveAndEnabled) Lifecycle.Send(b, message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
            {
                co.done = true;
                s_coroutines.Remove(co);
            }
        }

        internal static void StopOwnedBy(MonoBehaviour owner, bool invokes = true)
        {
            StopCoroutine(owner, c => true);
            if (invokes) s_invokes.RemoveAll(i => i.owner == (object)owner);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = current;
                co.waitFrame = Time.frameCount;
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            s_coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.frameCount > co.waitFrame && Time.time >= co.resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co)) Step(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var invoke in s_invokes.ToList())
            {
                if (!s_invokes.Contains(invoke) || Time.time < invoke.at) continue;
                s_invokes.Remove(invoke);
                if (!invoke.owner) continue;
                MethodInfo m = Lifecycle.FindMethod(invoke.owner.GetType(), invoke.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.method + " couldn't be called.");
                else Lifecycle.Send(invoke.owner, invoke.method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float at)
        {
            s_destroys.Add((obj, at));
        }

        static void RunDestroys()
        {
            foreach (var d in s_destroys.Where(d => d.at <= Time.time).ToList())
            {
                s_destroys.Remove(d);
                Object.DestroyImmediate(d.obj);
            }
        }
    }
}
