/*
 * Reads and writes JSON snapshots with JsonUtility at DataFolder/Path/ComponentName.json, so each
 * Path acts as a folder and each ComponentName as a file inside it. Writing creates the folder
 * when needed. Reading turns any file error into null or an empty string rather than throwing.
 */
using Quadanor.Core.ConditionReaction;
using System.IO;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaSerializer
    {
        private static string dataFolder = "/MetaData";
        private static string saveFolder = "/My Games/Quadanor/RiddLord";

        public static string DataFolder
        {
            get { return Application.persistentDataPath + dataFolder; }
        }

        public static string DocumentsFolder
        {
            // Root under the user's Documents folder, followed by a fixed subfolder and the data
            // folder name.
            get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + saveFolder + dataFolder; }
        }

        public static string DataFolderLocal
        {
            // A relative path, resolved against the process working directory.
            get { return "Assets" + dataFolder; }
        }

        public static void Delete(string Path, string ComponentName)
        {
            string serializePath = string.Empty;
            serializePath = DataFolder + "/" + Path + "/" + ComponentName + ".json";
            // Deleting a missing file does nothing.
            if (File.Exists(serializePath))
            {
                File.Delete(serializePath);
            }
        }

        public static void SerializeToJson(object obj, string Path, string ComponentName)
        {
            string serializePath = string.Empty;
            string serializeMeta = string.Empty;

            serializePath = DataFolder + "/" + Path + "/" + ComponentName + ".json";
            serializeMeta = DataFolder + "/" + Path;

            string jsonData = JsonUtility.ToJson(obj);
            // CreateDirectory also builds missing parent folders and does nothing if the folder
            // already exists, so Path may contain slashes for nested folders.
            System.IO.Directory.CreateDirectory(serializeMeta);
            File.WriteAllText(serializePath, jsonData);
            Debug.Log("!!!!!!!!!!!" + serializeMeta);
        }

        /// <summary>
        /// The return type is object, so callers must cast. A missing or unreadable file gives
        /// null, while malformed JSON still throws from FromJson.
        /// </summary>
        public static object DeserializeFromJson<T>(string Path, string ComponentName)
        {
            string jsonData;
            string deserializeMeta = string.Empty;
            deserializeMeta = DataFolder + "/" + Path + "/" + ComponentName + ".json";
            try
            {
                jsonData = File.ReadAllText(deserializeMeta);
            }
            catch (System.Exception)
            {
                return null;
            }
            return JsonUtility.FromJson<T>(jsonData);
        }

        public static string GetJson(string Path, string ComponentName)
        {
            string jsonData;
            string deserializeMeta = string.Empty;
            deserializeMeta = DataFolder + "/" + Path + "/" + ComponentName + ".json";
            try
            {
                jsonData = File.ReadAllText(deserializeMeta);
            }
            catch (System.Exception)
            {
                // Unlike DeserializeFromJson, a failure here gives an empty string rather than
                // null.
                jsonData = string.Empty;
            }

             return jsonData;
        }
    }
}
