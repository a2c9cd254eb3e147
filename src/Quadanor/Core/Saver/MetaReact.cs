/*
 * Records one fired reaction as a scene name, a GameObject name and a condition index. Apply
 * replays it by finding the matching Interactable and running the chosen reaction collection.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    [System.Serializable]
    public class MetaReact
    {
        public string Scene;
        public string NameGO;
        public int NumConditions;

        /// <summary>
        /// numConditions is an index into conditionCollections, or -1 for the default reaction
        /// collection.
        /// </summary>
        public MetaReact(Interactable interactable, int numConditions)
        {
            this.Scene = interactable.gameObject.scene.name;
            this.NameGO = interactable.gameObject.name;
            this.NumConditions = numConditions;
        }

        public void Apply(Interactable[] interactables)
        {
            for (int count = 0; count < interactables.Length; count++)
            {
                // The first Interactable whose name and scene both match is used, so same-named
                // objects in one scene cannot be told apart.
                if (interactables[count].name == this.NameGO)
                {
                    if (interactables[count].gameObject.scene.name == Scene)
                    {
                        Debug.Log(NameGO + ": (" + NumConditions + ")");
                        if (NumConditions != -1)
                        {
                            interactables[count].conditionCollections[NumConditions].reactionCollection.React();
                        }
                        else
                        {
                            interactables[count].defaultReactionCollection.React();
                        }
                        return;
                    }
                }
            }
            // This is reached only when no match exists, and nothing is replayed.
            Debug.LogError("MetaReact: DontFind - Name:" + NameGO + " Scene:" + Scene + " Component Interactable");
        }
    }
}
