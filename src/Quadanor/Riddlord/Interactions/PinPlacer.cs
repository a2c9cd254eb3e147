/*
 * Shows a pin's mesh once it is placed and asks the PutPinsInPaper singleton to check all pins.
 * Reset hides the pin again and re-enables its collider.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class PinPlacer : MonoBehaviour
    {
        public bool IsPut;
        public MeshRenderer Renderer;
        public Collider PlaceCollider;

        private void Start()
        {
            SetRendererState(false);
        }

        public void PlacePin()
        {
            // Repeated placements are ignored, so each pin triggers a check only once until Reset.
            if (IsPut)
                return;
            SetRendererState(true);
            IsPut = true;
            PutPinsInPaper.Instance.CheckPins();
        }

        public void Reset()
        {
            SetRendererState(false);
            IsPut = false;
            if(PlaceCollider != null)
                PlaceCollider.enabled = true;
        }

        public void SetRendererState(bool state) => Renderer.enabled = state;
    }
}
