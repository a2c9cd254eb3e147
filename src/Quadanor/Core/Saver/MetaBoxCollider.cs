/*
 * Snapshot of a BoxCollider's enabled, trigger, center and size values. The constructor captures
 * them, and Apply writes them back onto a collider.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
    public class MetaBoxCollider : MetaBase
    {
        public bool IsTrigger;
        public Vector3 Center;
        public Vector3 Size;

        public MetaBoxCollider(BoxCollider boxCollider)
        {
            // isOn, inherited from MetaBase, records the collider's enabled flag.
            this.isOn = boxCollider.enabled;
            this.IsTrigger = boxCollider.isTrigger;
            this.Center = boxCollider.center;
            this.Size = boxCollider.size;
        }

        public void Apply(BoxCollider component)
        {
            component.enabled = isOn;
            component.isTrigger = IsTrigger;
            component.center = Center;
            component.size = Size;
        }
    }
}
