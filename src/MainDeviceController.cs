/*
 * Watches a set of key parts: CheckParts raises OnSolved only when every part is active in the
 * hierarchy, HideAllParts deactivates them all, and Awake poses the object at the last frame of
 * the device clip.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainDeviceController : MonoBehaviour
{

    public Animation deviceAnimation;
    public UnityEvent OnSolved;

    public GameObject[] KeyParts;

    private void Awake()
    {
        if (deviceAnimation != null)
        {
            deviceAnimation.clip.SampleAnimation(gameObject, deviceAnimation.clip.length);
        }
    }

    public void CheckParts()
    {
        // With an empty KeyParts array, OnSolved is never raised.
        if (KeyParts.Length > 0)
        {
            foreach(GameObject gobj in KeyParts)
            {
                if (!gobj.activeInHierarchy) return;
            }
            if (OnSolved != null) OnSolved.Invoke();
        }
    }

    public void HideAllParts()
    {
        if (KeyParts.Length > 0)
        {
            foreach (GameObject gobj in KeyParts)
            {
                gobj.SetActive(false);
            }
        }
    }
}
