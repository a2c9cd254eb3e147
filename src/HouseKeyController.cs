/*
 * Runs a puzzle whose pieces sit on the Spots transforms. Shuffle turns on each spot's drag script
 * and collider and animates spot i toward pivotsForPiece[i] with a random Z rotation.
 * CheckAllSpots raises OnSolved once every spot lies within 0.001 units of Center. ResetPos slides
 * all spots back to PivotSpot, and ClearAllData locks the pieces, tilts Rect to a fixed angle and
 * re-enables preview dragging.
 */
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class HouseKeyController : Singleton<HouseKeyController>
{
    public UnityEvent OnSolved;
    public Transform PivotSpot;
    public RectTransform Rect;
    public Transform Center;
    public Transform[] Spots;
    public Transform[] pivotsForPiece;

    /// <summary>
    /// Written only by CheckAllSpots and holds the last distance it measured.
    /// </summary>
    private float dis;

    //метод проверяет, на месте ли точки, если на месте, то головоломка решается
    public void CheckAllSpots()
    {
        foreach (Transform spot in Spots)
        {
            dis = Vector3.Distance(Center.position, spot.position);
            // Returns at the first spot farther than 0.001 from Center, so OnSolved needs every
            // spot on Center; with an empty Spots array it fires at once.
            if (dis > 0.001f) return;
        }
        if (OnSolved != null) OnSolved.Invoke();
    }


    //метод очищения
    public void ClearAllData()
    {
        Rect.rotation = Quaternion.Euler(new Vector3(16.175f, 3.848f, 0.736f));
        SetStateForColliders(false);
        // Preview dragging is turned back on after the pieces' own drag scripts and colliders are
        // switched off.
        PreviewItemController.Instance.SetDragState(true);
    }


    //метод сброса ротации
    public void ResetRectTrans()
    {
        Rect.rotation = Quaternion.Euler(Vector3.zero);
        Rect.anchoredPosition = Vector2.zero;
    }


    //метод сброса позиции
    public void ResetPos()
    {
        Rect.anchoredPosition = Vector2.zero;
        foreach (Transform spot in Spots)
        {
            StartCoroutine(
                ResetPositions(PivotSpot, spot));
        }
    }


    //метод для включения и выключения коллайлдеров
    private void SetStateForColliders(bool state)
    {
        foreach (Transform spot in Spots)
        {
            spot.GetComponentInChildren<FreeDragOnPreview>().enabled = state;
            // Only one collider per spot is toggled: a MeshCollider if one is found, otherwise a
            // BoxCollider; a spot with neither only has its drag script toggled.
            MeshCollider meshColl = spot.GetComponentInChildren<MeshCollider>();
            if (meshColl != null)
            {
                meshColl.enabled = state;
            }
            else
            {
                BoxCollider boxColl = spot.GetComponentInChildren<BoxCollider>();
                if (boxColl != null)
                {
                    boxColl.enabled = state;
                }
            }

        }
    }

    public IEnumerator ResetPositions(Transform centr1, Transform centr2)
    {
        // p2 and centr2 are the same Transform, so each frame starts the lerp from where the
        // previous frame left the spot.
        Transform p2 = centr2;

        float duration = 0.1f;
        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            // A factor of 10 over 0.1 seconds reaches the pivot spot on the last frame.
            Vector3 newPos = Vector3.Lerp(centr2.localPosition, centr1.localPosition, time * 10);
            p2.localPosition = newPos;
            yield return null;
        }
    }



    //метод включения управления, ротации и перемещения
    public void Shuffle()
    {
        SetStateForColliders(true);
        // Spots and pivotsForPiece pair by index; if their lengths differ, the colliders are still
        // enabled but no piece moves.
        if (Spots.Length == pivotsForPiece.Length)
        {
            for (int i = 0; i < Spots.Length; i++)
            {
                StartCoroutine(SetPositions(Spots[i], pivotsForPiece[i]));
            }
        }
    }


    //метод установки угла и положения для элементов механизма
    public IEnumerator SetPositions(Transform obj, Transform target)
    {
        float duration = 0.5f;
        float time = 0;
        float lerp = 0;
        // Integer Random.Range excludes its upper bound, so the angle is a whole degree from 0 to
        // 359.
        int RotationAngle = Random.Range(0, 360);
        Quaternion rotationTarget = Quaternion.Euler(new Vector3(0, 0, RotationAngle));
        // Rotation goes to the transform held by the spot's FreeDragOnPreview, while position
        // moves the spot itself.
        Transform RotObj = obj.GetComponentInChildren<FreeDragOnPreview>().m_transform;
        while (time < duration)
        {
            time += Time.deltaTime;
            // The position lerp starts from the current position each frame, so at 0.25 s (lerp
            // 0.5) half the remaining gap closes in one step; once time reaches 0.5 s, lerp is 1
            // and the spot lands exactly on target.
            lerp = Mathf.Clamp(time / duration, 0f, 1f);
            Vector3 newPos = Vector3.Lerp(obj.localPosition, target.localPosition, lerp);
            Quaternion newRot = Quaternion.Lerp(obj.localRotation, rotationTarget, lerp);
            obj.localPosition = newPos;
            RotObj.localRotation = newRot;
            yield return null;
        }
    }
}
