/*
 * Toggles the active state of one referenced GameObject; Start hides it when hideOnStart is set,
 * and with no reference both calls do nothing.
 */
using UnityEngine;

public class HideObjectController : MonoBehaviour
{
    public GameObject ObjToHide; //Reference GameObject that will be hide
    public bool hideOnStart = true;

    private void Start()
    {
        if (hideOnStart)
        {
            HideObject();
        }
    }
    //Hide object
    public void HideObject()
    {
        if (ObjToHide != null)
        {
            ObjToHide.SetActive(false);
        }
    }
    //Show object
    public void MakeVisibleObject()
    {
        if (ObjToHide != null)
        {
            ObjToHide.SetActive(true);
        }
    }
}
