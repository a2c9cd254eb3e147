/*
 * Subscribes to the active-object resolver's change event at Start. While this component is
 * enabled, it raises OnEnableObject when the new active name equals ActivateObject's name, and
 * OnDisableObject for any other name.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core;
public class HintActivatorResolveObject : MonoBehaviour {

    public GameObject ActivateObject;
    public UnityEvent OnEnableObject;
    public UnityEvent OnDisableObject;

	// Use this for initialization
	void Start () {
        InitListener();
	}

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Public so HintListener can subscribe it again; each call adds a listener.
    /// </summary>
    public void InitListener() {
        Singleton<ActiveObjectResolver>.Instance.OnActiveObjectChanged.AddListener(OnActiveObject);
    }

    void OnActiveObject(string Name) {
        if(this.enabled){
            if ( ActivateObject.name == Name )
                OnEnableObject.Invoke();
            else
                OnDisableObject.Invoke();
        }
    }
}
