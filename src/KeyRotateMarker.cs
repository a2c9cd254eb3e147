/*
 * Draggable UI marker for turning a KeyHouse. SetOwner must run first because it caches the
 * transform and sets owner; SetPosition then places the marker near a point and aims it away from
 * the key. A press forwards a world point to owner.OnDownRotate. A drag moves the marker to the
 * pointer, re-aims it and calls owner.RotateKey. Release calls owner.OnPointerUp, clears the owner
 * and hides the marker.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KeyRotateMarker : MonoBehaviour,
                               IPointerDownHandler,
                               IPointerUpHandler,
                               IDragHandler

{
    private Camera uiCamera;
    public KeyHouse owner; //принадлежит какому-либо ключу(устанавливается сам)
    private Transform thisTransform;
    private Vector3 startPositionMarker = new Vector3(-0.5f, 0.5f, 0);

    void Start()
    {
        uiCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
    }

    void Update() {}

    public void OnPointerDown(PointerEventData eventData)
    {
        // OnDownRotate compares the point with the key's world position, so the press is turned
        // into a world point first.
        owner.OnDownRotate(uiCamera.ScreenToWorldPoint(
            new Vector3(eventData.position.x,
                        eventData.position.y,
                        transform.position.z - uiCamera.transform.position.z)));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        owner.OnPointerUp(null);
        // Owner is cleared on release, so the next use needs SetOwner again.
        owner = null;
        gameObject.SetActive(false);
    }

    //поворачиваем ключ в направлении мыши
    public void OnDrag(PointerEventData eventData)
    {
        // The depth is the marker's Z distance from the camera, so the pointer lands on the
        // marker's own plane.
        thisTransform.position = uiCamera.ScreenToWorldPoint(
            new Vector3(eventData.position.x,
                        eventData.position.y,
                        transform.position.z - uiCamera.transform.position.z));
        LookAtOwner();
        owner.RotateKey();
    }

    public void SetOwner(KeyHouse Owner)
    {
        thisTransform = transform;
        owner = Owner;
    }

    //устанавливаем позицию маркера с определенным 
    //смеением на заранее заготовленной позиции
    public void SetPosition(Vector3 Pos)
    {
        // startPositionMarker times 0.25 gives an offset of (-0.125, 0.125, 0), and Vector3.back *
        // 0.05 adds -0.05 in Z, so Pos (0,0,0) puts the marker at (-0.125, 0.125, -0.05).
        thisTransform.position = Pos + startPositionMarker * 0.25f + Vector3.back * 0.05f;
        LookAtOwner();
    }

    //функция отображения направления
    private void LookAtOwner()
    {
        Vector3 angleDir = (thisTransform.position - owner.transform.position).normalized;
        // Atan2 gives the world angle of the key-to-marker direction, and subtracting 90 lines the
        // marker's up axis along it; a marker straight right of the key (0°) gets a Z rotation of
        // -90.
        float currAngle = Mathf.Atan2(angleDir.y, angleDir.x) * Mathf.Rad2Deg;
        thisTransform.rotation = Quaternion.Euler(0, 0, currAngle - 90);
    }
}
