using Quadanor.Core.ConditionReaction;
using UnityEngine;

/// <summary>
/// Runs the ReactionCollection on the first enable only.
/// </summary>
public class ActivationScript : MonoBehaviour
{
    private bool m_isActive;



    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    void OnEnable()
    {
        // The flag is only set if a ReactionCollection was found, so later enables retry until one
        // is.
        if (m_isActive) return;

        var ra = GetComponent<ReactionCollection>();
        if (ra != null)
        {
            ra.React();
            m_isActive = true;
        }
    }
}
