/*
 * Drives a hint progress marker. SetProgress makes the marker visible, sets the image fill and
 * shows HintOn only when the value counts as full. InvokeHint forwards to OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
public class PinHintMarker : MonoBehaviour {

    public Image ProgressImage;
    public GameObject HintOn;
    // Use this for initialization
    void Start () {
		
	}

    public void Show(bool Value) {
        this.gameObject.SetActive(Value);
    }

    public void SetProgress(float Value) {
        ShowMarker();
        ProgressImage.fillAmount = Value;
        // Tolerance check: 0.99995 counts as complete, 0.999 does not.
        if ( 1f - Value < 0.0001 )
            HintEndProgress(true);
        else
            HintEndProgress(false);
    }

    public void InvokeHint() {
        OnClick.Invoke();
    }

    void ShowMarker() {
        if ( !this.gameObject.activeSelf )
            Show(true);
    }

    void HintEndProgress(bool Value) {
        if(HintOn.activeSelf != Value){
            HintOn.SetActive(Value);
        }
    }

    public UnityEngine.Events.UnityEvent OnClick;
}
