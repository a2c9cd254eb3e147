using UnityEngine;
/// <summary>
/// Holds the sprites for a hint picture.
/// </summary>
public class HintPictureContainer : MonoBehaviour {
    public Sprite[] PictureContainer;
	// Use this for initialization
	void Start () {
		
	}
}
