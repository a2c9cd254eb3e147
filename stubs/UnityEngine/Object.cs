// Stand-in for Unity's object model (UnityEngine.Object, ScriptableObject, inspector attributes): identity, destroyed-object null checks, Destroy, Instantiate and the object lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal static readonly Dictionary<int, Object> s_live = new Dictionary<int, Object>();

        readonly int m_id;
        internal bool m_destroyed;
        string m_name = string.Empty;

        public Object()
        {
            m_id = ++s_nextId;
            s_live[m_id] = this;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value ?? string.Empty; }

        public int GetInstanceID() { return m_id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && !IsAlive(this);
        }

        public override int GetHashCode() { return m_id; }

        static bool IsAlive(Object o) { return (object)o != null && !o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return xAlive == yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        internal void MarkDestroyed()
        {
            m_destroyed = true;
            s_live.Remove(m_id);
        }

        // ---- destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.MarkDestroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.MoveToScene(SceneManager.DontDestroyScene);
        }

        // ---- lookups ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return SceneManager.AllGameObjects().Where(g => g.activeInHierarchy);
            if (typeof(Component).IsAssignableFrom(type))
                return SceneManager.AllGameObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.m_components).Where(c => !c.m_destroyed && type.IsInstanceOfType(c));
            return s_live.Values.Where(o => !(o is GameObject) && !(o is Component) && type.IsInstanceOfType(o)).ToList();
        }

        // ---- instantiation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays);
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var map = new Dictionary<Object, Object>();
                Object copy = (Object)CreateShell(original.GetType());
                map[original] = copy;
                Serialization.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.RunCreationMessages();
                return copy;
            }

            using (Lifecycle.Suspend())
            {
                var map = new Dictionary<Object, Object>();
                GameObject cloneGo = sourceGo.CloneTree(map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component src && !(src is Transform))
                        Serialization.CopyFields(src, pair.Value, map);
                }
                cloneGo.name = sourceGo.name + "(Clone)";
                Transform t = cloneGo.transform;
                if (parent != null)
                {
                    t.SetParent(parent, worldPositionStays);
                }
                Lifecycle.QueueAwake(cloneGo);
                return original is Component comp ? map[comp] : cloneGo;
            }
        }

        internal static object CreateShell(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)CreateShell(type);
            so.RunCreationMessages();
            return so;
        }

        internal void RunCreationMessages()
        {
            Lifecycle.Send(this, "Awake");
            Lifecycle.Send(this, "OnEnable");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here, while Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, while Unity's TooltipAttribute keeps it in a tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        /// <summary>
        /// Unity's SpaceAttribute also stores a height, 8 by default, and has a constructor that
        /// takes one; this stub keeps neither.
        /// </summary>
        public SpaceAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
