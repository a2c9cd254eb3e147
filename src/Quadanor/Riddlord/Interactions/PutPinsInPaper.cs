/*
 * Watches a list of pin placers. When every pin is put, it fires OnSolved and removes itself, and
 * closing the inventory preview panel resets all pins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class PutPinsInPaper : Core.Singleton<PutPinsInPaper>
    {
        public UnityEvent OnSolved;
        public List<PinPlacer> Pins;

        public void Reset()
        {
            foreach(PinPlacer pin in Pins)
            {
                pin.Reset();
            }
        }

        private void Start()
        {
            // The reset listener is registered in Start, so the inventory singleton must already
            // exist by then.
            Inventory.InventoryUI.Instance.OnPreviewPanelClosedEvent.AddListener(Reset);
        }

        public void CheckPins()
        {
            // One missing pin ends the check. An empty list passes straight through, so solving
            // fires immediately.
            foreach (PinPlacer pin in Pins)
            {
                if (!pin.IsPut)
                    return;
            }

            if (OnSolved != null)
            {
                OnSolved.Invoke();
                // Destroying this component after invoking OnSolved means this instance fires the
                // solved event once.
                Destroy(this);
            }
        }
    }
}
