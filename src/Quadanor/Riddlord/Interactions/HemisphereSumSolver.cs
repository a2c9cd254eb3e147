using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// The hemisphere sum: tokens walk between linked points; the puzzle is solved when the
    /// tokens' values on each line add up to Sum.
    /// </summary>
    public class HemisphereSumSolver : Singleton<HemisphereSumSolver>
    {
        public Camera Camera;
        public List<HemispherePoint> Points;
        public List<HemisphereSumLine> Lines;
        public int Sum;
        public bool IsSolved;
        public UnityEvent OnSolved = new UnityEvent();

        public HemispherePoint GetClosestPoint(Vector3 position)
        {
            HemispherePoint closest = null;
            float distanceMin = float.MaxValue;
            foreach (HemispherePoint point in Points)
            {
                float distance = Vector3.Distance(position, point.Transform.position);
                if (distance < distanceMin)
                {
                    distanceMin = distance;
                    closest = point;
                }
            }
            return closest;
        }

        /// <summary>
        /// Breadth-first search through free points from one point to another; the path runs from
        /// the target back to the first step after from (a token takes it from its end). Empty
        /// when the target cannot be reached.
        /// </summary>
        public List<Transform> GetPath(HemispherePoint from, HemispherePoint to)
        {
            var path = new List<Transform>();
            foreach (HemispherePoint point in Points)
            {
                point.ParentInTree = null;
            }

            var visited = new HashSet<HemispherePoint> { from };
            var queue = new Queue<HemispherePoint>();
            queue.Enqueue(from);
            while (queue.Count > 0)
            {
                HemispherePoint point = queue.Dequeue();
                if (point == to)
                {
                    for (HemispherePoint p = to; p != from; p = p.ParentInTree)
                    {
                        path.Add(p.Transform);
                    }
                    return path;
                }
                foreach (Transform link in point.Links)
                {
                    HemispherePoint next = Points.Find(p => p.Transform == link);
                    if (next != null && next.Snippet == null && visited.Add(next))
                    {
                        next.ParentInTree = point;
                        queue.Enqueue(next);
                    }
                }
            }
            return path;
        }

        public void CheckPuzzle()
        {
            if (IsSolved)
            {
                return;
            }
            foreach (HemisphereSumLine line in Lines)
            {
                int sum = 0;
                foreach (HemispherePoint point in line.Points)
                {
                    // A line keeps its own copies of the points (they are serialized by value):
                    // the tokens are on the solver's points of the same transforms.
                    HemisphereSumSnippet snippet = Points.Find(p => p.Transform == point.Transform).Snippet;
                    if (snippet != null)
                    {
                        sum += snippet.Value;
                    }
                }
                if (sum != Sum)
                {
                    return;
                }
            }
            IsSolved = true;
            OnSolved.Invoke();
        }
    }
}
