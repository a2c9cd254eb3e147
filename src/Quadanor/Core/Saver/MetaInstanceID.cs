/*
 * Holds a fixed-length string array of instance IDs, all null at first.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaInstanceID
    {
        public string[] InstanceID;

        public MetaInstanceID(int Count)
        {
            this.InstanceID = new string[Count];
        }
    }
}
