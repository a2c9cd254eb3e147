/*
 * Saves and restores, as JSON files written and read through MetaSerializer, three kinds of data:
 * a GameObject's transform and active state, its BoxCollider, and an AllConditions asset. Each
 * kind goes to one fixed file name under the given path. Save and Load walk the components in the
 * same way, so a Load with the same path reads what Save wrote. Any other component or asset type
 * is skipped.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public static class ComponentSaver
    {
        public static void Save(string Path, GameObject GO)
        {
            Component[] components = GO.GetComponents<Component>();
            for (int j = 0; j < components.Length; ++j)
            {
                // Every GameObject has one Transform, so the GameObject file is written once per
                // call.
                if (components[j] is Transform) 
                {
                    Transform transform = components[j] as Transform;
                    MetaGameObject metaGameObject = new MetaGameObject(transform.gameObject);
                    MetaSerializer.SerializeToJson(metaGameObject, Path, "GameObject");
                    continue;
                }
                // If there are several BoxColliders, each one writes the same BoxCollider file, so
                // the last one written is what remains.
                if (components[j] is BoxCollider)
                {
                    BoxCollider boxCollider = components[j] as BoxCollider;
                    MetaBoxCollider metaBoxCollider = new MetaBoxCollider(boxCollider);
                    MetaSerializer.SerializeToJson(metaBoxCollider, Path, "BoxCollider");
                }
            }
        }

        public static void Load(string Path, GameObject GO)
        {
            Component[] components = GO.GetComponents<Component>();
            for (int j = 0; j < components.Length; ++j)
            {
                if (components[j] is Transform)
                {
                    Transform transform = components[j] as Transform;
                    // Restores the position, rotation, scale and active flag that Save wrote for
                    // the same Path.
                    MetaGameObject metaGameObject = (MetaGameObject)MetaSerializer.DeserializeFromJson<MetaGameObject>(Path, "GameObject");
                    metaGameObject.Apply(transform.gameObject);
                    continue;
                }
                if (components[j] is BoxCollider)
                {
                    BoxCollider boxCollider = components[j] as BoxCollider;
                    MetaBoxCollider metaBoxCollider = (MetaBoxCollider)MetaSerializer.DeserializeFromJson<MetaBoxCollider>(Path, "BoxCollider");
                    // If no saved collider file exists, the collider is removed, so a collider
                    // that was absent at save time stays absent after the load.
                    if (metaBoxCollider != null)
                    {
                        metaBoxCollider.Apply(boxCollider);
                    }
                    else 
                    {
                        Object.Destroy(boxCollider); 
                    }
                }
            }
        }

        public static void Save(string Path, ScriptableObject SO)
        {
            if (SO is AllConditions)
            {
                AllConditions allConditions = SO as AllConditions;
                MetaAllConditions metaAllConditions = new MetaAllConditions(allConditions);
                MetaSerializer.SerializeToJson(metaAllConditions, Path, "AllConditions");
            }
        }

        public static void Load(string Path, ScriptableObject SO)
        {
            if (SO is AllConditions)
            {
                AllConditions allConditions = SO as AllConditions;
                // Conditions are matched by hash, not by position; see MetaAllConditions.Apply.
                MetaAllConditions metaAllConditions = (MetaAllConditions)MetaSerializer.DeserializeFromJson<MetaAllConditions>(Path, "AllConditions");
                metaAllConditions.Apply(allConditions);
            }
        }
    }
}
