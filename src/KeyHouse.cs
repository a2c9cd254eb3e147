using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FaceKeyHouse
{
    [HideInInspector]
    public Transform StartPoint;
    [HideInInspector]
    public Transform EndPoint;
    public int Weight;
}

/// <summary>
/// Group of linked key pieces; the Owner piece is the one driving the move, and the others follow
/// it.
/// </summary>
[System.Serializable]
public class KeyChunk
{
    public bool Owner = false;
    public List<KeyHouse> List;

    public KeyChunk()
    {
        Owner = false;
        List = new List<KeyHouse>();
    }
    /// <summary>
    /// Only the given key becomes Owner; every other member is cleared.
    /// </summary>
    public void SetOwner(KeyHouse key)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i] == key)
            {
                List[i].Chunk.Owner = true;
            }
            else
            {
                List[i].Chunk.Owner = false;
            }
        }
    }
    /// <summary>
    /// Owner is skipped because it already moves itself; the rest get the same offset.
    /// </summary>
    public void Move(Vector3 Path)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].Move(Path);
            }
        }
    }
    public void Rotate(Vector3 Point, float Angle)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].Rotate(Point, Angle);
            }
        }
    }
    /// <summary>
    /// Points every member at the same list, so all of them share one group.
    /// </summary>
    public void SetChunksList(List<KeyHouse> NewList)
    {
        for (int i = 0; i < List.Count; i++)
        {
            List[i].Chunk.List = NewList;
        }
    }
    public void Collision(bool Value, Vector3 Direction)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].collision = Value;
                List[i].collisionDirection = Direction;
            }
        }
    }
}
