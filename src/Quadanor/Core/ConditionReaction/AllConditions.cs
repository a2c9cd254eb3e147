/*
 * Holds Condition assets and resolves two shared sets: Instance, tied to the active scene, and
 * InstanceOriginal, loaded from a fixed Resources path. Instance tries a loaded object first, then
 * a Resources asset named after the active scene, and creates an empty set as the last resort.
 * During play, Instance also replaces itself when its name no longer matches the active scene.
 * CheckCondition looks a condition up by hash in both sets and compares satisfied flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    ///     Contain all condition references. <br />
    ///     Each level should have a duplicate of this class so that the player chould continue the exact same level from
    ///     checkpoints.
    /// </summary>
    public class AllConditions : ResettableScriptableObject
    {
        public Condition[] conditions;

        public static bool isOriginalAllConditionsInstance;

        private static AllConditions instance;

        private static AllConditions instanceOriginal;

        private const string loadPath = "AllConditions";

        public static AllConditions Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<AllConditions>();
                }
                if (!instance)
                {
                    instance = Resources.Load<AllConditions>(SceneManager.GetActiveScene().name);
                }
                if (!instance)
                {
                    Debug.LogWarning(
                        "AllConditions has not been created yet. It will be create automatically. Make sure it is created inside Resources folder.");
                    instance = CreateInstance<AllConditions>();
                    // Naming the new set after the scene keeps the runtime check below from
                    // replacing it at once.
                    instance.name = SceneManager.GetActiveScene().name;
                }

                // Outside play mode a set named after another scene is kept as is.
                if (Application.isPlaying)
                {
                    // For example, a set named Level1 read while Level2 is active is swapped for
                    // the Level2 Resources asset, or for a blank set named Level2.
                    if (instance.name != SceneManager.GetActiveScene().name)
                    {
                        Debug.Log("Instance was changed IN RUNTIME from " + instance.name + " to " +
                                  SceneManager.GetActiveScene().name);
                        instance = Resources.Load<AllConditions>(SceneManager.GetActiveScene().name) ?? CreateInstance<AllConditions>();
                        instance.name = SceneManager.GetActiveScene().name;
                    }
                }

                return instance;
            }

            set { instance = value; }
        }

        public static AllConditions InstanceOriginal
        {
            get
            {
                if (!instanceOriginal)
                {
                    instanceOriginal = Resources.Load<AllConditions>(loadPath);
                }
                if (!instanceOriginal)
                {
                    Debug.LogWarning(
                        "AllConditions has not been created yet. It will be create automatically. Make sure it is created inside Resources folder.");
                    instanceOriginal = CreateInstance<AllConditions>();
                }

                return instanceOriginal;
            }

            set { instanceOriginal = value; }
        }

        public override void Reset()
        {
            // A set with no conditions array is left untouched.
            if (conditions == null)
                return;
            for (int i = 0; i < conditions.Length; i++)
            {
                conditions[i].satisfied = false;
            }
        }

        /// <summary>
        ///     Returns whether the global condition satisfied value is the same as searched condition.
        /// </summary>
        public static bool CheckCondition(Condition requiredCondition)
        {
            Condition[] conditions = Instance.conditions;
            Condition[] conditionsOriginal = InstanceOriginal.conditions;
            Condition matchCondition = null;
            // The scene set is searched first and the original set second, so a match in the
            // original set overrides the scene's. For example, hash 42 satisfied in the scene but
            // unsatisfied in the original counts as unsatisfied.
            if (conditions != null && conditions.Length > 0 && conditions[0] != null)
            {
                for (int i = 0; i < conditions.Length; i++)
                {
                    if (conditions[i].hash == requiredCondition.hash)
                    {
                        matchCondition = conditions[i];
                    }
                }
            }
            if (conditionsOriginal != null && conditionsOriginal.Length > 0 && conditionsOriginal[0] != null)
            {
                for (int i = 0; i < conditionsOriginal.Length; i++)
                {
                    if (conditionsOriginal[i].hash == requiredCondition.hash)
                    {
                        matchCondition = conditionsOriginal[i];
                    }
                }
            }

            // A hash found in neither set returns false, whatever satisfied value is required.
            if (!matchCondition)
            {
                return false;
            }

            return (matchCondition.satisfied == requiredCondition.satisfied);
        }
    }
}
