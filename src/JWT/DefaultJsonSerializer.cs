/*
 * Implements IJsonSerializer by handing objects and JSON strings directly to Unity's JsonUtility,
 * with no extra handling.
 */
using UnityEngine;

namespace JWT
{
    public class DefaultJsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj)
        {
            return JsonUtility.ToJson(obj);
        }

        public T Deserialize<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }
    }
}
