// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, activation, messages (found by name through reflection), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal SceneData m_scene;
        bool m_activeSelf = true;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components) AddComponent(type);
        }

        GameObject(string name, bool withTransform)
        {
            this.name = name;
            m_scene = SceneManager.TargetScene;
            m_scene.roots.Add(this);
            if (withTransform) Attach(new Transform());
        }

        internal static GameObject CreateBare(string name) { return new GameObject(name, false); }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_destroyed && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Any string is kept as the tag here, while Unity throws a UnityException when the tag is
        /// not defined in its tag list.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        public Scene scene { get { return new Scene(transform.root.gameObject.m_scene); } }

        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) Lifecycle.ActiveChanged(this, !was);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is added here, while Unity also
                // adds its second and third. Unity also refuses a second copy of a component
                // marked DisallowMultipleComponent, which this stub does not check.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_transform)) return m_transform;
                var replacement = (Transform)CreateShell(type);
                replacement.TakeOver(m_transform);
                m_components[m_components.IndexOf(m_transform)] = replacement;
                m_transform.MarkDestroyed();
                replacement.m_gameObject = this;
                m_transform = replacement;
                return replacement;
            }
            var component = (Component)CreateShell(type);
            Attach(component);
            if (activeInHierarchy) Lifecycle.Activate(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            if (component is Transform t) m_transform = t;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_transform.m_children.ToList())
                foreach (GameObject g in child.gameObject.Descendants(includeInactive))
                    yield return g;
        }

        // ---- lookups ----

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in SceneManager.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// Unity throws for a tag that is not defined, while this only compares strings, so such a
        /// tag gives an empty array.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManager.AllGameObjects().Where(g => g.activeInHierarchy && g.m_tag == tag).ToArray();
        }

        // ---- engine internals ----

        internal void MoveToScene(SceneData target)
        {
            GameObject root = transform.root.gameObject;
            root.m_scene.roots.Remove(root);
            root.m_scene = target;
            target.roots.Add(root);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject copy = CreateBare(name);
            map[this] = copy;
            copy.m_activeSelf = m_activeSelf;
            copy.m_tag = m_tag;
            copy.layer = layer;
            foreach (Component c in m_components.Where(c => !c.m_destroyed))
            {
                var cc = (Component)CreateShell(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
                if (c is Transform t) ((Transform)cc).CopyLocal(t);
                if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
            }
            foreach (Transform child in m_transform.m_children)
            {
                GameObject childCopy = child.gameObject.CloneTree(map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void DestroyNow()
        {
            if (m_destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in m_transform.m_children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in m_components.ToList()) c.Teardown(wasActive);
            if (m_transform.parent != null) m_transform.parent.m_children.Remove(m_transform);
            else m_scene.roots.Remove(this);
            MarkDestroyed();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; else base.SetName(value); }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        internal void DestroyNow()
        {
            // Destroying a Transform destroys its whole GameObject here, while Unity refuses with
            // an error and leaves both the Transform and the object in place.
            if (this is Transform)
            {
                gameObject.DestroyNow();
                return;
            }
            Teardown(gameObject.activeInHierarchy);
            gameObject.m_components.Remove(this);
        }

        internal void Teardown(bool wasActive)
        {
            if (m_destroyed) return;
            if (this is Behaviour b && b.m_awoken)
            {
                if (wasActive && b.m_enabled) Lifecycle.Send(b, "OnDisable");
                Lifecycle.Send(b, "OnDestroy");
            }
            if (this is MonoBehaviour mb) PlayerLoop.StopOwnedBy(mb);
            MarkDestroyed();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_awoken && gameObject.activeInHierarchy) Lifecycle.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_awoken && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // An unknown method name leaves m null, so the Invoke call below throws a
            // NullReferenceException, while Unity logs that the coroutine couldn't be started and
            // returns null.
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, c => c == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutine(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutine(this, c => true); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
    }

    /// <summary>Sends the engine's messages and keeps Awake/OnEnable in step with activation.</summary>
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_suspended;
        static readonly List<GameObject> s_queued = new List<GameObject>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            s_methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named message if the object's type has one; an exception is logged and the loop goes on.</summary>
        internal static void Send(object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    PlayerLoop.StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal sealed class SuspendScope : IDisposable
        {
            public void Dispose()
            {
                if (--s_suspended > 0) return;
                List<GameObject> queued = s_queued.ToList();
                s_queued.Clear();
                foreach (GameObject go in queued) AwakeTree(go);
            }
        }

        /// <summary>While suspended (scene building, Instantiate), Awake waits until the whole tree is set up.</summary>
        internal static IDisposable Suspend()
        {
            s_suspended++;
            return new SuspendScope();
        }

        internal static void QueueAwake(GameObject go)
        {
            if (s_suspended > 0) s_queued.Add(go);
            else AwakeTree(go);
        }

        /// <summary>Awake (then OnEnable) for the behaviours of an active tree that have not woken yet.</summary>
        static void AwakeTree(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToList())
                if (c is Behaviour b && !b.m_awoken && !b.m_destroyed && go.activeInHierarchy) Activate(b);
            foreach (Transform child in go.transform.m_children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            if (s_suspended > 0)
            {
                if (!s_queued.Contains(c.gameObject)) s_queued.Add(c.gameObject);
                return;
            }
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake");
            }
            if (b.m_enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>The object's activeInHierarchy changed: its subtree's behaviours get Awake/OnEnable or OnDisable.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (s_suspended > 0 && active)
            {
                if (!s_queued.Contains(go)) s_queued.Add(go);
                return;
            }
            foreach (Component c in go.m_components.ToList())
            {
                if (c.m_destroyed) continue;
                if (active)
                {
                    if (!go.activeInHierarchy) return;
                    if (c is Behaviour b && (!b.m_awoken || b.m_enabled)) Activate(c);
                }
                else if (c is Behaviour b && b.m_awoken)
                {
                    if (b.m_enabled) Send(b, "OnDisable");
                    if (b is MonoBehaviour mb) PlayerLoop.StopOwnedBy(mb, false);
                }
            }
            foreach (Transform child in go.transform.m_children.ToList())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void Reset()
        {
            s_suspended = 0;
            s_queued.Clear();
        }
    }
}
