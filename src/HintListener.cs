/*
 * ListeneredAll activates each listed hint activator's GameObject and subscribes it to
 * active-object changes.
 */
using UnityEngine;
using UnityEngine.Events;
public class HintListener : MonoBehaviour {

    public HintActivatorResolveObject[] HintActivators;
    
	// Use this for initialization
	void Start () {
		
	}

    public void ListeneredAll() {
        for ( int i = 0; i < HintActivators.Length; i++ ) {
            HintActivators[i].gameObject.SetActive( true );
            HintActivators[i].InitListener();
        }
    }
}
