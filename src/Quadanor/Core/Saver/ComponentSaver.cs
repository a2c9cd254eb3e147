using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    /// <summary>
    /// Persists a GameObject's active state, transform and BoxCollider settings, and AllConditions,
    /// as JSON files under one path per object.
    /// </summary>
    public static class ComponentSaver
    {
        public static void Save(string Path, GameObject GO)
        {
            Component[] components = GO.GetComponents<Component>();
            string tPath = Path;
            for (int j = 0; j < components.Length; ++j)
            {
                // Every GameObject has a Transform. It stands for the whole object state, so the
                // remaining checks are skipped for it.
                if (components[j] is Transform) 
                {
                    Transform transform = components[j] as Transform;
                    MetaGameObject tGO = new MetaGameObject(transform.gameObject);
                    MetaSerializer.SerializeToJson(tGO, tPath, "GameObject");
                    continue;
                }
                // Only BoxCollider is captured; other component types are skipped.
                if (components[j] is BoxCollider)
                {
                    BoxCollider BoxCollider = components[j] as BoxCollider;
                    MetaBoxCollider tGO = new MetaBoxCollider(BoxCollider);
                    MetaSerializer.SerializeToJson(tGO, tPath, "BoxCollider");
                }
            }
        }

        public static void Load(string Path, GameObject GO)
        {
            Component[] components = GO.GetComponents<Component>();
            string tPath = Path;
            for (int j = 0; j < components.Length; ++j)
            {
                if (components[j] is Transform)
                {
                    Transform transform = components[j] as Transform;
                    // Expects GameObject.json to exist at this path.
                    MetaGameObject tGO = (MetaGameObject)MetaSerializer.DeserializeFromJson<MetaGameObject>(tPath, "GameObject");
                    tGO.Apply(transform.gameObject);
                    continue;
                }
                if (components[j] is BoxCollider)
                {
                    BoxCollider BoxCollider = components[j] as BoxCollider;
                    MetaBoxCollider tGO = (MetaBoxCollider)MetaSerializer.DeserializeFromJson<MetaBoxCollider>(tPath, "BoxCollider");
                    // A missing BoxCollider file is treated as the collider not existing in the
                    // save, so it is removed.
                    if (tGO != null)
                    {
                        tGO.Apply(BoxCollider);
                    }
                    else 
                    {
                        Object.Destroy(BoxCollider); 
                    }
                }
            }
        }

        /// <summary>
        /// Only AllConditions is handled; any other ScriptableObject is ignored.
        /// </summary>
        public static void Save(string Path, ScriptableObject SO)
        {
            string tPath = Path;
            if (SO is AllConditions)
            {
                AllConditions tSO = SO as AllConditions;
                MetaAllConditions tAC = new MetaAllConditions(tSO);
                MetaSerializer.SerializeToJson(tAC, tPath, "AllConditions");
            }
        }

        public static void Load(string Path, ScriptableObject SO)
        {
            string tPath = Path;
            if (SO is AllConditions)
            {
                AllConditions tSO = SO as AllConditions;
                // Expects AllConditions.json to exist at this path.
                MetaAllConditions tAC = (MetaAllConditions)MetaSerializer.DeserializeFromJson<MetaAllConditions>(tPath, "AllConditions");
                tAC.Apply(tSO);
            }
        }
    }
}
