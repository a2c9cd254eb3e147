/*
 * Coordinates a key-house puzzle. Shuffle gathers every child KeyHouse, shuffles each one and
 * blocks preview dragging, then rotates the parent RectTransform back to zero Euler angles before
 * raising OnEndShuffle. SolvedPuzzle moves every AnimObjectPivot onto pivotPoint and then raises
 * OnSolved. Enabling the object matches preview dragging to LeaverCollider's enabled state, and
 * disabling it turns dragging back on.
 */
using Quadanor.Riddlord.Inventory;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class KeyHouseController : MonoBehaviour
{

    public Transform[] AnimObjectPivot;
    public Collider LeaverCollider;
    public Transform pivotPoint;
    public UnityEvent OnSolved;
    public UnityEvent OnKeySnap;
    public UnityEvent OnEndShuffle;

    private KeyHouse[] keysHouse;

    void Start() {}


    void Update() {}

    private void OnEnable()
    {
        PreviewItemController.Instance.SetDragState(LeaverCollider.enabled);
    }

    private void OnDisable()
    {
        PreviewItemController.Instance.SetDragState(true);
    }

    public void SolvedPuzzle()
    {
        // Pivots are placed first, so OnSolved listeners run with them already in position.
        SetAnimPivotObject();
        OnSolved.Invoke();
    }

    public void KeySnap()
    {
        OnKeySnap.Invoke();
    }

    public void Shuffle()
    {
        keysHouse = GetComponentsInChildren<KeyHouse>();
        // The starting angles are read once here, and the coroutine lerps from them toward zero.
        Vector3 AulerAngle = GetComponentInParent<RectTransform>().eulerAngles;
        Debug.Log(AulerAngle);
        StartCoroutine(ShuffleHouse(AulerAngle));
        for (int i = 0; i < keysHouse.Length; i++)
        {
            keysHouse[i].Shuffle();
        }
        PreviewItemController.Instance.SetDragState(false);
    }

    private IEnumerator ShuffleHouse(Vector3 AulerAngle)
    {
        bool running = true;
        float time = 0;
        float speed = 3;
        while (running)
        {
            time += Time.deltaTime;
            Vector3 angleFinish = new Vector3();
            // LerpAngle clamps t, so with speed 3 each angle reaches zero at about 0.33 s and
            // takes the short way round, e.g. 350 moves up through 360. The loop keeps writing
            // zero until time passes 1 s, so OnEndShuffle fires about a second after Shuffle.
            angleFinish.x = Mathf.LerpAngle(AulerAngle.x, 0, time * speed);
            angleFinish.y = Mathf.LerpAngle(AulerAngle.y, 0, time * speed);
            angleFinish.z = Mathf.LerpAngle(AulerAngle.z, 0, time * speed);
            GetComponentInParent<RectTransform>().rotation = Quaternion.Euler(angleFinish);
            if (time > 1f)
            {
                running = false;
            }
            yield return null;
        }
        OnEndShuffle.Invoke();
    }

    //устанавливаем позицию анимациям
    private void SetAnimPivotObject()
    {
        for (int i = 0; i < AnimObjectPivot.Length; i++)
        {
            AnimObjectPivot[i].position = pivotPoint.position;
        }
    }

    private void SetViewportColliders() {}

}
