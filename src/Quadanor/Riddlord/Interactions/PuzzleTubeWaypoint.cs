/*
 * A node in the tube puzzle's path graph. AddConnection and RemoveConnection keep links two-way.
 * GetConnectionDirection classifies a neighbour as Up, Down, Left or Right from the world offset
 * and, for horizontal neighbours, from the turn angle about the PuzzleTubeSnippet instance.
 * PuzzleTubeSnippet uses these to match drags to connections and to chain through
 * DynamicallyConnectable points. The component also runs in edit mode and draws its links as
 * gizmos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    [ExecuteInEditMode]
    public class PuzzleTubeWaypoint : MonoBehaviour
    {
        /// <summary>
        /// Filled by the Transform property on first use.
        /// </summary>
        [SerializeField] Transform m_transform;
        [SerializeField] public List<PuzzleTubeWaypoint> Connections;
        [SerializeField] public PuzzleTubeWayPointType Type;
        [SerializeField] public bool DynamicallyConnectable;
        [SerializeField] private float m_rayDistance = .02f;
        [SerializeField] public float Radius = 0.2f;

        public Transform Transform
        {
            get
            {
                if (m_transform == null)
                    m_transform = GetComponent<Transform>();
                return m_transform;
            }
        }

        /// <summary>
        /// Links both ways by adding wayPoint here and this node there, skipping self-links and
        /// duplicates and creating either list on demand.
        /// </summary>
        public void AddConnection(PuzzleTubeWaypoint wayPoint)
        {
            if (Connections == null)
                Connections = new List<PuzzleTubeWaypoint>();

            if (wayPoint == this)
                return;
            if (!Connections.Contains(wayPoint))
                Connections.Add(wayPoint);

            if (wayPoint.Connections == null)
                wayPoint.Connections = new List<PuzzleTubeWaypoint>();

            if (!wayPoint.Connections.Contains(this))
                wayPoint.Connections.Add(this);
        }

        /// <summary>
        /// Unlinks both ways; removing an absent link changes nothing, and either missing list is
        /// created empty.
        /// </summary>
        public void RemoveConnection(PuzzleTubeWaypoint wayPoint)
        {
            if (Connections == null)
                Connections = new List<PuzzleTubeWaypoint>();

            if (wayPoint == this)
                return;

            if (Connections.Contains(wayPoint))
                Connections.Remove(wayPoint);

            if (wayPoint.Connections == null)
                wayPoint.Connections = new List<PuzzleTubeWaypoint>();

            if (wayPoint.Connections.Contains(this))
                wayPoint.Connections.Remove(this);
        }

        /// <summary>
        /// Returns the first connection in list order whose direction matches, or null when none
        /// does.
        /// </summary>
        public PuzzleTubeWaypoint GetConnectionAtDirection(PuzzleTubeSnippet.Direction direction)
        {
            foreach (var connection in Connections)
            {
                if (GetConnectionDirection(connection) == direction)
                    return connection;
            }

            return null;
        }

        public PuzzleTubeSnippet.Direction GetConnectionDirection(PuzzleTubeWaypoint connection)
        {
            var delta = connection.Transform.position - Transform.position;
            // x is the horizontal distance in the XZ plane and y the height difference; the larger
            // decides between left/right and up/down, with ties going to up/down, so an offset of
            // (0.1, 0.3, 0) is Up and (0.3, -0.1, 0) is horizontal.
            var normDelta = new Vector2(Mathf.Sqrt(Mathf.Pow(delta.x, 2) + Mathf.Pow(delta.z, 2)), delta.y);

            var direction = PuzzleTubeSnippet.Direction.None;

            if (Mathf.Abs(normDelta.x) > Mathf.Abs(normDelta.y))
            {
                // Horizontal neighbours are judged by the same heading difference MoveCoroutine
                // turns by, measured around the snippet Instance, which must exist at this point.
                var ringCenter = PuzzleTubeSnippet.Instance.Transform.position;
                
                var point1 = Transform.position;
                var point2 = connection.Transform.position;
                
                point1.y = ringCenter.y;
                point2.y = ringCenter.y;

                var v1x = point1.x - ringCenter.x;
                var v1y = point1.z - ringCenter.z;

                var v2x = point2.x - ringCenter.x;
                var v2y = point2.z - ringCenter.z;

                float angle = -(Mathf.Atan2(v1x, v1y) - Mathf.Atan2(v2x, v2y)) * Mathf.Rad2Deg;

                if (angle > 180)
                    angle -= 360;
                else if(angle < -180)
                    angle += 360;
                
                // Mathf.Sign returns 1 for 0, so an angle of 0 counts as Left; positive angles
                // give Left and negative ones give Right.
                normDelta.x = Mathf.Abs(normDelta.x) * Mathf.Sign(angle);
                
                if (normDelta.x >= 0)
                    direction = PuzzleTubeSnippet.Direction.Left;
                else
                    direction = PuzzleTubeSnippet.Direction.Right;
            }
            else
            {
                if (normDelta.y >= 0)
                    direction = PuzzleTubeSnippet.Direction.Up;
                else
                    direction = PuzzleTubeSnippet.Direction.Down;
            }

            return direction;
        }

        public enum PuzzleTubeWayPointType
        {
            Upper,
            Lower
        }

        private void OnDrawGizmosSelected()
        {
        }

        private void OnDrawGizmos()
        {
            // Upper nodes draw in magenta and Lower nodes in cyan, each with a forward ray of
            // length m_rayDistance.
            switch (Type)
            {
                case PuzzleTubeWayPointType.Upper:
                    Gizmos.color = Color.magenta;
                    break;
                case PuzzleTubeWayPointType.Lower:
                    Gizmos.color = Color.cyan;
                    break;
            }

            var rayDirection = Transform.TransformDirection(Vector3.forward) * m_rayDistance;
            Gizmos.DrawRay(transform.position, rayDirection);

            if (Connections != null)
            {
                foreach (var connection in Connections)
                {
                    // Each link draws red, or green when the neighbour links back.
                    Gizmos.color = Color.red;

                    if (connection.Connections != null && connection.Connections.Contains(this))
                        Gizmos.color = Color.green;

                    Gizmos.DrawLine(Transform.position, connection.Transform.position);
                }
            }
        }
    }
}
