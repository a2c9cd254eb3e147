/*
 * Holds a direction vector that KeyHouse reads from trigger colliders it enters.
 */
using UnityEngine;

public class ColliderDirection : MonoBehaviour
{
    public Vector3 Direction;
}
