/*
 * Saves this GameObject's transform, active flag and BoxCollider on F5 and loads them on F9, as
 * JSON in a folder named after the GameObject. It follows ComponentSaver's Save and Load, but on
 * load it skips missing files instead of destroying the collider. CameraOrbitCenter components are
 * only logged, not saved.
 */
using UnityEngine;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Camera;

namespace Quadanor.Core.Saver
{
    public class SGetAllComponent : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
            // GetKeyUp fires once, on the frame the key is released, so holding a key triggers
            // only one save or load. F5 wins if both keys are released in the same frame.
            if (Input.GetKeyUp(KeyCode.F5))
            {
                Save();
            }
            else if (Input.GetKeyUp(KeyCode.F9))
            {
                Load();
            }
        }

        private void Save()
        {
            Component[] components = GetComponents<Component>();
            // The object name is the folder, so two objects with the same name overwrite each
            // other's saved files.
            string path = gameObject.name;
            for (int j = 0; j < components.Length; ++j)
            {
                if (components[j] is Transform)
                {
                    Transform transform = components[j] as Transform;
                    MetaGameObject metaGameObject = new MetaGameObject(transform.gameObject);
                    MetaSerializer.SerializeToJson(metaGameObject, path, "GameObject");
                    continue;
                }
                // Several BoxColliders all write the same file, so on load every BoxCollider
                // receives the values of the last one saved.
                if (components[j] is BoxCollider)
                {
                    BoxCollider boxCollider = components[j] as BoxCollider;
                    MetaBoxCollider metaBoxCollider = new MetaBoxCollider(boxCollider);
                    MetaSerializer.SerializeToJson(metaBoxCollider, path, "BoxCollider");
                }
                if (components[j] is CameraOrbitCenter)
                {
                    Debug.Log("CameraOrbitCenter");
                }
            }
            Debug.Log("SaveComponent");
        }

        private void Load()
        {
            Component[] components = GetComponents<Component>();
            // This must match the name used when saving; if the object was renamed in between, no
            // files are found.
            string path = gameObject.name;
            for (int j = 0; j < components.Length; ++j)
            {
                if (components[j] is Transform)
                {
                    Transform transform = components[j] as Transform;
                    // Files come from an earlier F5 on an object with this name; a missing one is skipped.
                    MetaGameObject metaGameObject = (MetaGameObject)MetaSerializer.DeserializeFromJson<MetaGameObject>(path, "GameObject");
                    if (metaGameObject != null)
                        metaGameObject.Apply(transform.gameObject);
                    continue;
                }
                if (components[j] is BoxCollider)
                {
                    BoxCollider boxCollider = components[j] as BoxCollider;
                    MetaBoxCollider metaBoxCollider = (MetaBoxCollider)MetaSerializer.DeserializeFromJson<MetaBoxCollider>(path, "BoxCollider");
                    if (metaBoxCollider != null)
                        metaBoxCollider.Apply(boxCollider);
                }
                if (components[j] is CameraOrbitCenter)
                {
                    Debug.Log("CameraOrbitCenter");
                }
            }
            Debug.Log("LoadComponent");
        }
    }
}
