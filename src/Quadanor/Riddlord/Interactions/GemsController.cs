/*
 * One gem in a chain: next and backward link its neighbours, Istrue marks path gems, StateOnTap
 * records lighting. Taps go to GemsLabController, which decides state.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Riddlord.Camera;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class GemsController : MonoBehaviour
    {
        public bool Istrue;
        public bool StateOnTap;
        public GemsController next;
        public GemsController backward;

        private Material mat;
        private void Start()
        {
            // The renderer's own material instance, so emission changes affect only this gem.
            mat = GetComponent<MeshRenderer>().material;
        }

        public void SetEmmision(bool state)
        {
            if (state)
                mat.EnableKeyword("_EMISSION");
            else
                mat.DisableKeyword("_EMISSION");
        }
        
        public void TapOnGem()
        {
            GemsLabController.Instance.ChangeStateOfGems(this);
        }
    }
}
