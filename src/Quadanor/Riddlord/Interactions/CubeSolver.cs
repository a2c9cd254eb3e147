using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// The cube puzzle: a drag on a sub-cube turns one layer of the cube a quarter turn. Grid
    /// positions and orientations are vectors in this object's space in steps of a half, with the
    /// cube's centre at this object's origin (a 3x3x3 cube spans -1..1, a 2x2x2 one -0.5..0.5).
    /// </summary>
    public class CubeSolver : Singleton<CubeSolver>
    {
        public bool Solved;
        public bool IsInTransition;
        public UnityEvent OnSolved;

        public List<CubeSubCube> SubCubes;
        /// <summary>
        /// The camera the drags are seen through; Camera.main when unset.
        /// </summary>
        public Camera Camera;
        public float RotationDuration = 0.25f;

        /// <summary>
        /// The dragged face's normal and the drag's direction on screen give the axis (the face
        /// moves along the drag); the layer is the one of gridPosition along that axis.
        /// </summary>
        public void Rotate(Vector3 gridPosition, Vector3 worldNormal, Vector2 drag)
        {
            if (Solved || IsInTransition)
            {
                return;
            }

            Transform cameraTransform = (Camera != null ? Camera : Camera.main).transform;
            Vector3 face = Snap(transform.InverseTransformDirection(worldNormal));
            Vector3 dragLocal = transform.InverseTransformDirection(cameraTransform.right * drag.x + cameraTransform.up * drag.y);
            dragLocal -= face * Vector3.Dot(dragLocal, face);
            Vector3 axis = Snap(Vector3.Cross(face, Snap(dragLocal)));
            if (axis == Vector3.zero)
            {
                return;
            }

            Vector3 axisAbs = new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
            float layer = Vector3.Dot(gridPosition, axisAbs);
            List<CubeSubCube> turning = SubCubes.FindAll(c => Mathf.Abs(Vector3.Dot(c.CurrentPosition, axisAbs) - layer) < 0.25f);
            StartCoroutine(TurnLayer(turning, axis));
        }

        IEnumerator TurnLayer(List<CubeSubCube> turning, Vector3 axis)
        {
            IsInTransition = true;
            Vector3 center = transform.position;
            Vector3 worldAxis = transform.TransformDirection(axis);
            var positions = new List<Vector3>();
            var rotations = new List<Quaternion>();
            foreach (CubeSubCube cube in turning)
            {
                positions.Add(cube.Transform.position);
                rotations.Add(cube.Transform.rotation);
            }

            float lerp = 0;
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime / RotationDuration, 0, 1);
                Quaternion step = Quaternion.AngleAxis(90f * lerp, worldAxis);
                for (int i = 0; i < turning.Count; i++)
                {
                    turning[i].Transform.position = center + step * (positions[i] - center);
                    turning[i].Transform.rotation = step * rotations[i];
                }
                yield return null;
            }

            Quaternion turn = Quaternion.AngleAxis(90f, axis);
            foreach (CubeSubCube cube in turning)
            {
                cube.CurrentPosition = Round(turn * cube.CurrentPosition);
                cube.CurrentOrientation = Round(turn * cube.CurrentOrientation);
            }
            IsInTransition = false;

            if (SubCubes.TrueForAll(c => c.IsInCorrectPosition()))
            {
                Solved = true;
                OnSolved?.Invoke();
            }
            foreach (CubeSubCube cube in SubCubes)
            {
                cube.SetEmission();
            }
        }

        /// <summary>
        /// The unit axis nearest to v, with its sign; zero for a zero vector.
        /// </summary>
        static Vector3 Snap(Vector3 v)
        {
            float x = Mathf.Abs(v.x), y = Mathf.Abs(v.y), z = Mathf.Abs(v.z);
            if (x < 1e-5f && y < 1e-5f && z < 1e-5f) return Vector3.zero;
            if (x >= y && x >= z) return new Vector3(Mathf.Sign(v.x), 0, 0);
            if (y >= z) return new Vector3(0, Mathf.Sign(v.y), 0);
            return new Vector3(0, 0, Mathf.Sign(v.z));
        }

        static Vector3 Round(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x * 2) / 2, Mathf.Round(v.y * 2) / 2, Mathf.Round(v.z * 2) / 2);
        }
    }
}
