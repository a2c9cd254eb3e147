/*
 * Snapshot of a GameObject's own active flag plus its transform, captured by the constructor and
 * written back by Apply.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaGameObject : MetaBase
    {
        #region Transform
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
        #endregion

        public MetaGameObject(GameObject gameObject)
        {
            this.isOn = gameObject.activeSelf;
            Transform transform = gameObject.GetComponent<Transform>();
            // Position and rotation are stored in world space but scale is local, so restoring
            // under a differently scaled parent changes the object's world size.
            this.Position = transform.position;
            this.Rotation = transform.rotation;
            this.Scale = transform.localScale;
        }

        public void Apply(GameObject gameObject)
        {
            gameObject.SetActive(isOn);
            Transform transform = gameObject.GetComponent<Transform>();
            transform.position = this.Position;
            transform.rotation = this.Rotation;
            transform.localScale = this.Scale;
        }
    }
}
