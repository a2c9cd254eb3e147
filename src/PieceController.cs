/*
 * Snaps puzzle pieces together when their centre transforms come closer than 0.05 units to a pivot
 * whose FreeDragOnPreview allows attaching. CheckPivotSpots flags both sides in stateOfAttachObj,
 * records each piece in the other's links dictionary keyed by centre name, spreads links through
 * the whole cluster with CreateLinkForMe, then starts Magnito to pull the partner's centre onto
 * this one. HouseKeyController's CheckAllSpots runs after every check and again when a pull ends.
 * DragAttachPiece moves every linked centre with this one. Start must run before any call, since
 * it sizes stateOfAttachObj to OtherPivots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PieceController : MonoBehaviour
{
    public bool attached;
    [Space]
    public PieceController[] OtherPivots;
    public bool[] stateOfAttachObj;
    public float distance;
    public Transform centre;
    public float disBetCentre;
    public Dictionary<string, PieceController> links = new Dictionary<string, PieceController>();

    void Start()
    {
        // Index i flags pivot i; every entry starts false.
        stateOfAttachObj = new bool[OtherPivots.Length];
    }

    public void CheckPivotSpots()
    {
        if (OtherPivots.Length > 0)
        {
            for (int i = 0; i < OtherPivots.Length; i++)
            {
                distance = Vector3.Distance(centre.position, OtherPivots[i].centre.position);
                // Nearness alone is not enough: the partner's FreeDragOnPreview must also report
                // CanAttach.
                if (distance < 0.05f && OtherPivots[i].gameObject.GetComponent<FreeDragOnPreview>().CanAttach)
                {
                    // This guard stops a pair that is already attached from linking again and
                    // starting a second Magnito on every check.
                    if(!stateOfAttachObj[i])
                    {
                        attached = true;
                        stateOfAttachObj[i] = true;
                        OtherPivots[i].attached = true;
                        // The partner's flag changes only if this piece is listed in the partner's
                        // own OtherPivots.
                        OtherPivots[i].SetAttachState(this, true);

                        // Links are keyed by centre name, so two centres that share a name count
                        // as one link.
                        if (!links.ContainsKey(OtherPivots[i].centre.name))
                        {
                            links.Add(OtherPivots[i].centre.name, OtherPivots[i]);
                            if (!OtherPivots[i].links.ContainsKey(centre.name))
                            {
                                OtherPivots[i].links.Add(centre.name, this);
                            }
                            // Recursion stops at names already in links, so cycles among attached
                            // pieces end.
                            CreateLinkForMe(OtherPivots[i]);
                        }
                        StartCoroutine(Magnito(centre, OtherPivots[i]));
                    }
                }
                else
                {
                    // A distant pivot clears the flag only when no other pivot is attached.
                    attached = CheckStateAttachPieces();
                    
                }
            }
        }
        Quadanor.Core.Singleton<HouseKeyController>.Instance.CheckAllSpots();
    }

    public void DragAttachPiece()
    {
        if(links.Count>0){
            foreach (var item in links.Values) {
                if(item!=this){
                    // The item != this check is needed because CreateLinkForMe can add this piece
                    // to its own links through a neighbour.
                    item.centre.localPosition = centre.localPosition;
                    item.CheckCentres();
                }
            }
        }
    }

    public IEnumerator Magnito(Transform _centr1, PieceController _centr2){
        Transform p1 = _centr1;
        Transform p2 = _centr2.centre;

        // Runs until the world positions compare equal, which Unity's Vector3 == treats with a
        // small tolerance. Each frame moves p2 by Time.deltaTime/10 of the remaining local offset;
        // at 0.016 s per frame that is 0.16% of the gap.
        while(p1.position != p2.position){
            Vector3 newPos = Vector3.Lerp(_centr1.localPosition, _centr2.centre.localPosition, Time.deltaTime/10f);
            p2.localPosition = newPos;
            yield return null;
        }

        Quadanor.Core.Singleton<HouseKeyController>.Instance.CheckAllSpots();
        DragAttachPiece();
    }

    /// <summary>
    /// Updates every slot that holds _piece; if there is no match, nothing changes.
    /// </summary>
    public void SetAttachState(PieceController _piece, bool state)
    {
        for (int i = 0; i < OtherPivots.Length; i++)
        {
            if (_piece == OtherPivots[i])
            {
                stateOfAttachObj[i] = state ;
            }
        }
    }

    /// <summary>
    /// Moves only the directly attached pivots onto this centre, one level deep, unlike
    /// DragAttachPiece, which covers the whole link set.
    /// </summary>
    public void CheckCentres()
    {
        for (int i = 0; i < OtherPivots.Length; i++)
        {
            if(stateOfAttachObj[i]){
                OtherPivots[i].centre.localPosition = centre.localPosition;
            }
        }
    }

    public void CreateLinkForMe(PieceController piece)
    {
        // Depth first over the partner's attached pivots. Each new pivot is linked both ways
        // before its own pivots are walked.
        for (int i = 0; i < piece.stateOfAttachObj.Length; i++)
        {
            if (piece.stateOfAttachObj[i] && !links.ContainsKey(piece.OtherPivots[i].centre.name))
            {
                links.Add(piece.OtherPivots[i].centre.name, piece.OtherPivots[i]);
                if (!piece.OtherPivots[i].links.ContainsKey(centre.name))
                {
                    piece.OtherPivots[i].links.Add(centre.name, this);
                }
                CreateLinkForMe(piece.OtherPivots[i]);
            }
        }
    }

    /// <summary>
    /// Returns true if any slot is flagged; an empty array gives false.
    /// </summary>
    public bool CheckStateAttachPieces()
    {
        for (int i = 0; i < stateOfAttachObj.Length; i++)
        {
            if (stateOfAttachObj[i])
            {
                return true;
            }
        }
        return false;
    }
    
}
