/*
 * Checks whether four cross parts are turned near their target z angles. When all of them are, it
 * snaps each one exactly onto its angle, slides the four part pivots toward the centre and raises
 * onSolved. Each target has a 30 degree window open at both ends: 180, 155, 160 and 170 for parts
 * 1 to 4.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Riddlord.Interactions;
using System.Collections;

public class CrossPuzzleController : MonoBehaviour
{
    public UnityEvent onSolved;
    public Transform CrossPart_1;
    public Transform CrossPart_2;
    public Transform CrossPart_3;
    public Transform CrossPart_4;
    public Transform Centre;
    public Transform PartPivot1;
    public Transform PartPivot2;
    public Transform PartPivot3;
    public Transform PartPivot4;
    public float Zangle1;
    public float Zangle2;
    public float Zangle3;
    public float Zangle4;


    public void CheckPuzzleOnSolved()
    {
        Zangle1 = AngleCorrection(CrossPart_1.rotation.eulerAngles.z);
        Zangle2 = AngleCorrection(CrossPart_2.rotation.eulerAngles.z);
        Zangle3 = AngleCorrection(CrossPart_3.rotation.eulerAngles.z);
        Zangle4 = AngleCorrection(CrossPart_4.rotation.eulerAngles.z);

        if (165 < Zangle1 && Zangle1 < 195 && 140 < Zangle2 && Zangle2 < 170 && 145 < Zangle3 && Zangle3 < 175 && 155 < Zangle4 && Zangle4 < 185)
        {
            CrossPart_1.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            CrossPart_2.rotation = Quaternion.Euler(new Vector3(0f, 0f, 155f));
            CrossPart_3.rotation = Quaternion.Euler(new Vector3(0f, 0f, 160f));
            CrossPart_4.rotation = Quaternion.Euler(new Vector3(0f, 0f, 170f));
            MergeAllCrossParts();
            if (onSolved != null) onSolved.Invoke();
        }
    }
    /// <summary>
    /// Folds a single wrap into 0 to 360: 370 becomes 10 and -20 becomes 340, while a larger offset
    /// moves by only one turn.
    /// </summary>
    float AngleCorrection(float _angle)
    {
        if (_angle > 360) _angle -= 360;
        if (_angle < 0) _angle = 360 + _angle;
        return _angle;
    }

    private IEnumerator Magnito(Transform Centre, Transform Part)
    {
        Transform p1 = Centre;
        Transform p2 = Part;
        while (p1.position != p2.position)
        {
            // Each frame moves the part by Time.deltaTime * 10 of the gap that remains, so at 60
            // frames per second about a sixth of the gap closes per frame; the loop runs until
            // Unity's approximate Vector3 equality treats the two positions as equal.
            Vector3 newPos =  Vector3.Lerp(Part.position, Centre.position,  Time.deltaTime * 10);
            p2.position = newPos;
            yield return null;
        }
    }

    private void MergeAllCrossParts()
    {
        StartCoroutine(Magnito(Centre, PartPivot1));
        StartCoroutine(Magnito(Centre, PartPivot2));
        StartCoroutine(Magnito(Centre, PartPivot3));
        StartCoroutine(Magnito(Centre, PartPivot4));
    }
}
