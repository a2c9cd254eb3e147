// Stand-in for Unity's asset bundles, their cache and TextAsset: a bundle is a plain JSON file listing its name, its assets (type, name and JSON of each) and its scene paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [JsonProperty]
        public string text { get; private set; }
    }

    /// <summary>
    /// Read from {"name": ..., "assets": [{"type": full type name, "name": ..., "json": the asset's fields}], "scenes": [paths]}.
    /// An asset is made on its first load and the same object is returned after that.
    /// </summary>
    public class AssetBundle : Object
    {
        sealed class Entry
        {
            public string type;
            public string name;
            public JToken json;
            [JsonIgnore] public Object loaded;
        }

        List<Entry> m_assets;
        string[] m_scenes;

        /// <summary>Null when the data is not a bundle.</summary>
        internal static AssetBundle Load(byte[] data)
        {
            try
            {
                JObject root = JObject.Parse(Encoding.UTF8.GetString(data));
                return new AssetBundle
                {
                    name = (string)root["name"],
                    m_assets = root["assets"]?.ToObject<List<Entry>>() ?? new List<Entry>(),
                    m_scenes = root["scenes"]?.ToObject<string[]>() ?? new string[0],
                };
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public string[] GetAllAssetNames() { return m_assets.Select(a => a.name).ToArray(); }

        public string[] GetAllScenePaths() { return (string[])m_scenes.Clone(); }

        public T LoadAsset<T>(string name) where T : Object
        {
            return m_assets.Where(a => a.name == name).Select(LoadEntry).OfType<T>().FirstOrDefault();
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

        public Object[] LoadAllAssets(Type type)
        {
            return m_assets.Select(LoadEntry).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>With true, the assets already loaded from the bundle are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Entry entry in m_assets) DestroyImmediate(entry.loaded);
            DestroyImmediate(this);
        }

        static Object LoadEntry(Entry entry)
        {
            if (entry.loaded) return entry.loaded;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(entry.type ?? string.Empty))
                .FirstOrDefault(t => t != null && typeof(Object).IsAssignableFrom(t));
            if (type == null)
            {
                Debug.LogError("AssetBundle asset " + entry.name + " has an unknown type " + entry.type);
                return null;
            }
            Object asset;
            if (type == typeof(GameObject))
            {
                // A prefab: it belongs to no loaded scene.
                var go = new GameObject(entry.name);
                go.m_scene.roots.Remove(go);
                go.m_scene = new SceneData { name = entry.name, roots = { go } };
                asset = go;
            }
            else
            {
                asset = (Object)CreateShell(type);
                string json = entry.json == null ? "{}" : entry.json.Type == JTokenType.String ? (string)entry.json : entry.json.ToString(Formatting.None);
                if (type.Assembly == typeof(Object).Assembly) JsonConvert.PopulateObject(json, asset);
                else JsonUtility.FromJsonOverwrite(json, asset);
                asset.name = entry.name;
                if (asset is ScriptableObject so) so.RunCreationMessages();
            }
            return entry.loaded = asset;
        }
    }

    /// <summary>Downloaded bundles kept by url and version in a folder under persistentDataPath, so they outlive a restart.</summary>
    public static class Caching
    {
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

        static string FileOf(string url, uint version) { return Path.Combine(Folder, Uri.EscapeDataString(url) + "." + version); }

        internal static byte[] Read(string url, uint version)
        {
            string file = FileOf(url, version);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        internal static void Store(string url, uint version, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(FileOf(url, version), data);
        }

        public static bool ClearCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
