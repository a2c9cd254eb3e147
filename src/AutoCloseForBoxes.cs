/*
 * Closes a box drawer on request through the LineDragForBoxes component on the same GameObject,
 * firing OnPlayIfClose first when the drawer's AnimationTime is above 0.95.
 */
using Quadanor.Core.Audio;
using UnityEngine;
using UnityEngine.Events;

public class AutoCloseForBoxes : MonoBehaviour {

	#region Public Fields
	[HideInInspector]
	public LineDragForBoxes Drawer;
	public UnityEvent OnPlayIfClose;
    #endregion

    #region Private Methods
    private void Start()
    {
        Drawer = base.gameObject.GetComponent<LineDragForBoxes>();
    }
    public void AutoCloseDrawer()
    {
        // Nothing happens while Drawer is null, for example when the GameObject has no
        // LineDragForBoxes.
        if (Drawer != null)
        {
            Drawer.AnimationHandler.m_isComplete = false;
            if (Drawer.AnimationTime > 0.95)
            {
                OnPlayIfClose.Invoke();
            }
            Drawer.AutoCloseBox();
        }
    }
    #endregion
}
