// Stand-in for Unity's JsonUtility and its serialization rules (public and [SerializeField] fields of [Serializable] types), with the JSON work handed to Newtonsoft.Json; the same rules drive Instantiate's field copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            // In Unity, null is not supported for fields of custom serializable classes: such a
            // field is written as an object of default values. Here Newtonsoft writes such a field
            // as null.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, s_settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType) || typeof(UnityEventBase).IsAssignableFrom(objectType))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialization.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                property.Ignored = false;
                Type type = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(type)) property.Converter = ObjectReference.Converter;
                else if (typeof(Object).IsAssignableFrom(Serialization.ElementType(type) ?? typeof(int))) property.ItemConverter = ObjectReference.Converter;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => Object.CreateShell(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        /// <summary>A reference to an engine object is written as its instance id, as the engine does.</summary>
        sealed class ObjectReference : JsonConverter
        {
            public static readonly ObjectReference Converter = new ObjectReference();

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = value as Object;
                new JObject { ["instanceID"] = o ? o.GetInstanceID() : 0 }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                int id = token.Type == JTokenType.Object ? (int?)token["instanceID"] ?? 0 : 0;
                return Object.s_live.TryGetValue(id, out Object found) && objectType.IsInstanceOfType(found) ? found : null;
            }
        }
    }

    /// <summary>The engine's rules for which fields are serialized, and the copy that Instantiate makes of them.</summary>
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) chain.Insert(0, t);
            if (type.Assembly == typeof(Object).Assembly && type.IsValueType) chain.Add(type);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(IsSerialized);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type)) return true;
            Type element = ElementType(type);
            if (element != null) return allowCollection && IsSerializableType(element, false);
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type)) return false;
            if (type.Assembly == typeof(Object).Assembly) return type.IsValueType || type == typeof(AnimationCurve);
            return type.IsSerializable && !type.IsAbstract;
        }

        /// <summary>Copies one object's fields into its clone; references into the cloned tree point at the copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || IsSerialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _: return value;
                case Delegate d: return Remap(d, map);
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case UnityEventBase e:
                    var ev = (UnityEventBase)Object.CreateShell(e.GetType());
                    ev.m_listeners = e.m_listeners.Select(l => Remap(l, map)).ToList();
                    return ev;
                case IDictionary dict:
                    var dictCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dict) dictCopy[entry.Key] = CopyValue(entry.Value, map);
                    return dictCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType || type.Assembly == typeof(Object).Assembly || !type.IsSerializable) return value;
            object clone = Object.CreateShell(type);
            CopyFields(value, clone, map);
            return clone;
        }

        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            if (d.Target is Object o && map.TryGetValue(o, out Object copy))
                return Delegate.CreateDelegate(d.GetType(), copy, d.Method);
            return d;
        }
    }
}
