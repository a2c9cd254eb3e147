/*
 * Places four box colliders along the screen edges, projected through the camera named "CameraUI"
 * onto the plane at this object's Z. Nothing happens until CreateColliders is called, and
 * Colliders must hold at least four entries.
 */
using UnityEngine;

public class ViewportColliders : MonoBehaviour
{
    public BoxCollider[] Colliders;

    private Camera uiCamera;
    private Vector3 leftDownPoint;
    private Vector3 leftUpPoint;
    private Vector3 rightUpPoint;
    private Vector3 rightDownPoint;

    void Start() {}


    void Update() {}

    public void CreateColliders()
    {
        Vector3 position = transform.position;
        uiCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
        int sw = Screen.width;
        int sh = Screen.height;
        // Each corner is a screen corner taken at the depth of this object's plane, so all four
        // walls lie in that plane.
        leftDownPoint = uiCamera.ScreenToWorldPoint(new Vector3(0, 0, position.z - uiCamera.transform.position.z));
        leftUpPoint = uiCamera.ScreenToWorldPoint(new Vector3(0, sh, position.z - uiCamera.transform.position.z));
        rightUpPoint = uiCamera.ScreenToWorldPoint(new Vector3(sw, sh, position.z - uiCamera.transform.position.z));
        rightDownPoint = uiCamera.ScreenToWorldPoint(new Vector3(sw, 0, position.z - uiCamera.transform.position.z));

        Vector3 HeightDirection = (leftUpPoint - leftDownPoint).normalized;
        Vector3 WidthDirection = (rightDownPoint - leftDownPoint).normalized;

        float height = (leftUpPoint - leftDownPoint).magnitude;
        float width = (leftDownPoint - rightDownPoint).magnitude;

        Debug.Log(leftDownPoint + ":" + leftUpPoint + ":" + rightUpPoint + ":" + rightDownPoint);

        // Index 0 is the left wall, 2 the right, 1 the top and 3 the bottom; each is centred on
        // its edge, 1 unit thick and 3.8 times the edge length, so it overhangs the corners. A
        // height of 10 gives a left wall 38 tall, centred 5 above the lower-left corner.
        Colliders[0].size = new Vector3(1, height * 3.8f, 1);
        Colliders[0].transform.position = leftDownPoint + HeightDirection * (height / 2f);

        Colliders[1].size = new Vector3(width * 3.8f, 1, 1);
        Colliders[1].transform.position = leftUpPoint + WidthDirection * (width / 2f);

        Colliders[2].size = new Vector3(1, height * 3.8f, 1);
        Colliders[2].transform.position = rightDownPoint + HeightDirection * (height / 2f);

        Colliders[3].size = new Vector3(width * 3.8f, 1, 1);
        Colliders[3].transform.position = leftDownPoint + WidthDirection * (width / 2f);
    }
}
