/*
 * Merges two sources of the current object name into one string event: the inventory UI's preview
 * item changes and the camera orbit controller's orbit center changes. Start subscribes to
 * whichever of these singletons exists, and both handlers forward the name through
 * OnActiveObjectChanged.
 */
using UnityEngine;
using Quadanor.Core;
using Quadanor.Core.Events;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.Inventory;
using UnityEngine.Events;

public class ActiveObjectResolver : Singleton<ActiveObjectResolver>
{
    public EventString OnActiveObjectChanged = new EventString();
	/// <summary>
	/// Subscribes in Start, not Awake, so the other singletons have had their own Awake first. A
	/// missing singleton just means that source never reports.
	/// </summary>
	private void Start () 
    {
        if (InventoryUI.Instance != null)
        {
            InventoryUI.Instance.OnPreviewItemChanged.AddListener(OnPreviewItemChanged);
        }

        if (CameraOrbitController.Instance != null)
        {
            CameraOrbitController.Instance.OnCurrentOrbitCenterChanged.AddListener(OnOrbitCenterChanged);
        }
	}

    void OnOrbitCenterChanged(string activeObjectName)
    {
        if (OnActiveObjectChanged != null)
        {
            OnActiveObjectChanged.Invoke(activeObjectName);
        }
    }

    void OnPreviewItemChanged(string activeObjectName)
    {
        if (OnActiveObjectChanged != null)
        {
            // For Editor Testing
            // Work around if player can press inspect button without assigning 
            // item to preview panel
            if (string.IsNullOrEmpty(activeObjectName))
            {
                // An empty preview name falls back to the name of the camera's current orbit
                // center, so listeners still get an object name.
                OnActiveObjectChanged.Invoke(CameraOrbitController.Instance.CurrentOrbitCenter.name);
            }
            else
            {
                OnActiveObjectChanged.Invoke(activeObjectName);
            }
        }
    }
}
