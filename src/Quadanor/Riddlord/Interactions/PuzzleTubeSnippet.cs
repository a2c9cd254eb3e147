/*
 * Moves a snippet along a graph of PuzzleTubeWaypoint nodes by drag gestures. OnDrag sums pointer
 * deltas into a direction, picks the current point's connection lying that way and skips through
 * dynamically connectable points that continue in the same direction. It then re-parents the
 * snippet to the upper or lower path and starts MoveCoroutine. The coroutine slides for up and
 * down moves and rotates for left and right moves, then commits the target as CurrentPoint and
 * fires OnSolved on reaching DestinationPoint. IsInTransition blocks new drags while a move runs,
 * and the static Instance supplies waypoints with the position they measure angles around.
 */
using System.Collections;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class PuzzleTubeSnippet : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Set in Awake to the last snippet that woke; PuzzleTubeWaypoint.GetConnectionDirection
        /// reads its position, so a snippet must be awake before directions are asked for.
        /// </summary>
        public static PuzzleTubeSnippet Instance;
        
        public float DistanceThreshold = .26f;

        public UnityEvent OnSolved;

        public UnityEvent OnPlaySound;
        public UnityEvent OnStopSound;
        
        public bool IsInTransition;
        public PuzzleTubeRotation PzRotation;

        public PuzzleTubeWaypoint CurrentPoint;
        public PuzzleTubeWaypoint TargetPoint;
        public PuzzleTubeWaypoint DestinationPoint;

        public Direction MoveDirection;

        /// <summary>
        /// Pointer movement summed since the last chosen direction.
        /// </summary>
        public Vector2 Drag = Vector2.zero;
        public float DragThreshold = 1f;

        public Transform ParentPathUpper;
        public Transform ParentPathLower;
        public Transform Transform;

        /// <summary>
        /// x is the vertical move speed in world units per second, and y is the turn speed in
        /// degrees per second.
        /// </summary>
        public Vector2 SnippetMovementSpeed = Vector2.one;

        private Coroutine m_moveCoroutineInstance;

        private void Awake()
        {
            Transform = GetComponent<Transform>();
            Instance = this;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (IsInTransition || PzRotation.Snapping)
                return;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Drags made during a move, or while PzRotation reports Snapping, are dropped and
            // never added to Drag.
            if (IsInTransition || PzRotation.Snapping)
                return;

            Drag += eventData.delta;

            // A direction is chosen once the summed drag reaches DragThreshold; the larger axis
            // wins and ties go vertical, so (3, -1) gives Right, (-1, -2) gives Down and (2, 2)
            // gives Up.
            if (Drag.magnitude >= DragThreshold)
            {
                if (Mathf.Abs(Drag.x) > Mathf.Abs(Drag.y))
                {
                    if (Drag.x >= 0)
                        MoveDirection = Direction.Right;
                    else
                        MoveDirection = Direction.Left;
                }
                else
                {
                    if (Drag.y >= 0)
                        MoveDirection = Direction.Up;
                    else
                        MoveDirection = Direction.Down;
                }

                // Drag is cleared whether or not a move follows, so a drag toward no connection is
                // discarded.
                Drag = Vector2.zero;

                // Only the first connection in the chosen direction is considered; the break ends
                // the search even when no move starts.
                foreach (var connection in CurrentPoint.Connections)
                {
                    if (MoveDirection == CurrentPoint.GetConnectionDirection(connection))
                    {
                        if (TargetPoint != connection)
                        {
                            TargetPoint = connection;
                            
                            bool pointFound = false;

                            // Follows dynamically connectable points onward in the same direction:
                            // dragging right from A to a dynamic B whose right neighbour C is not
                            // dynamic moves straight to C. A dynamic point with no onward
                            // connection in that direction is where the move stops.
                            while (!pointFound)
                            {
                                if (TargetPoint.DynamicallyConnectable)
                                {
                                    var connectionInDirection = TargetPoint.GetConnectionAtDirection(MoveDirection);
                                    
                                    if (connectionInDirection != null)
                                        TargetPoint = connectionInDirection;
                                    else
                                        pointFound = true;
                                }
                                else pointFound = true;
                            }
                            
                            // Re-parenting keeps the world position and happens before the motion
                            // begins.
                            SwitchParent(TargetPoint.Type);
                            m_moveCoroutineInstance = StartCoroutine(MoveCoroutine(MoveDirection));
                        }
                        break;
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (IsInTransition || PzRotation.Snapping)
                return;
        }

        public enum Direction
        {
            None,
            Up,
            Right,
            Down,
            Left
        }

        IEnumerator MoveCoroutine(Direction direction)
        {
            // Set first so that OnDrag ignores input until the move commits.
            IsInTransition = true;
            OnPlaySound?.Invoke();

            var lerp = 0f;

            switch (direction)
            {
                case Direction.Up:
                case Direction.Down:
                    // Vertical moves translate by the world offset between the two waypoints; lerp
                    // grows by speed.x divided by the distance each second, so 0.5 units at speed
                    // 1 takes 0.5 seconds.
                    var delta = TargetPoint.Transform.position - CurrentPoint.Transform.position;
                    var startPosition = Transform.position;
                    var targetPosition = startPosition + delta;

                    Debug.Log($"move snippet from {startPosition} to {targetPosition} (delta: {delta}");
                    
                    // Clamp makes lerp reach exactly 1, which ends the loop.
                    while (lerp != 1)
                    {
                        lerp = Mathf.Clamp(lerp + Time.deltaTime * SnippetMovementSpeed.x / delta.magnitude, 0f, 1f);
                        Transform.position = Vector3.Lerp(startPosition, targetPosition, lerp);
                        yield return null;
                    }
                    break;

                case Direction.Right:
                case Direction.Left:
                    // Horizontal moves rotate around the snippet's own position: both waypoints
                    // are flattened to its height and their headings in the XZ plane are compared.
                    var center = Transform.position;
                    
                    var pointFrom = CurrentPoint.Transform.position;
                    var pointTo = TargetPoint.Transform.position;
                    
                    pointFrom.y = center.y;
                    pointTo.y = center.y;

                    var v1x = pointFrom.x - center.x;
                    var v1y = pointFrom.z - center.z;

                    var v2x = pointTo.x - center.x;
                    var v2y = pointTo.z - center.z;
                    
                    // deltaAngle is the target's heading minus the source's heading.
                    float deltaAngle = -(Mathf.Atan2(v1x, v1y) - Mathf.Atan2(v2x, v2y)) * Mathf.Rad2Deg;
                    
                    Debug.Log("angle 1: " + deltaAngle);

                    // Wrapped into ±180 so the turn takes the shorter way: headings of 170 and
                    // -170 give -340, which becomes 20.
                    if (deltaAngle > 180)
                        deltaAngle -= 360;
                    else if(deltaAngle < -180)
                        deltaAngle += 360;
                    
                    Debug.Log("angle 2: " + deltaAngle);

                    var deltaRotation = Quaternion.Euler(0, 0, deltaAngle);

                    var startRotation = Transform.rotation;
                    // Post-multiplying turns the snippet about its local Z axis.
                    var targetRotation = startRotation * deltaRotation;

                    while (lerp != 1)
                    {
                        // lerp grows by speed.y divided by |deltaAngle| each second, so a 90
                        // degree turn at speed 45 takes 2 seconds.
                        lerp = Mathf.Clamp(lerp + Time.deltaTime * SnippetMovementSpeed.y / Mathf.Abs(deltaAngle), 0, 1);
                        Transform.rotation = Quaternion.Lerp(startRotation, targetRotation, lerp);
                        yield return null;
                    }
                    break;
            }

            // The move commits only here, so CurrentPoint stays the old point throughout the
            // motion.
            CurrentPoint = TargetPoint;
            TargetPoint = null;

            OnStopSound?.Invoke();
            
            IsInTransition = false;
            m_moveCoroutineInstance = null;

            if (IsInDestination())
            {
                OnSolved?.Invoke();
                // Removing this component ends all further drag handling once the destination is
                // reached.
                Destroy(this);
            }
        }

        private void SwitchParent(PuzzleTubeWaypoint.PuzzleTubeWayPointType type)
        {
            // Picks ParentPathUpper or ParentPathLower by the target's type and keeps the world
            // position.
            switch (type)
            {
                case PuzzleTubeWaypoint.PuzzleTubeWayPointType.Upper:
                    Transform.SetParent(ParentPathUpper, true);
                    break;
                case PuzzleTubeWaypoint.PuzzleTubeWayPointType.Lower:
                    Transform.SetParent(ParentPathLower, true);
                    break;
            }
        }

        private bool IsInDestination() => CurrentPoint == DestinationPoint;

        private void OnDrawGizmos()
        {
            // Marks the current and target points, and the line between them, in the editor.
            Gizmos.color = Color.blue;
            if (CurrentPoint != null)
                Gizmos.DrawSphere(CurrentPoint.Transform.position, .01f);

            if (TargetPoint != null)
                Gizmos.DrawSphere(TargetPoint.Transform.position, .01f);

            if (CurrentPoint != null && TargetPoint != null)
                Gizmos.DrawLine(CurrentPoint.Transform.position, TargetPoint.Transform.position);
        }
    }
}
