// Stand-in for Unity's trigger messages: enabled colliders whose world bounds overlap, one of them a trigger, send OnTriggerEnter and OnTriggerExit to both objects once a frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class Collider
    {
        static Collider() { TriggerContacts.Hook(); }
    }

    internal static class TriggerContacts
    {
        static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();
        static bool s_hooked;

        internal static void Hook()
        {
            if (s_hooked) return;
            s_hooked = true;
            PlayerLoop.BeforeUpdate += Step;
            PlayerLoop.Resetting += s_touching.Clear;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        static void Step()
        {
            List<Collider> colliders = SceneManager.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs are tested only by overlap of their world bounding boxes and need no
                    // Rigidbody, and no OnTriggerStay is sent; Unity tests the real collider
                    // shapes and sends trigger messages only when one side of the pair has a
                    // Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            // A contact whose collider went away (disabled, inactive, destroyed) ends without a message.
            List<(Collider, Collider)> ended = s_touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList();
            List<(Collider, Collider)> begun = now.Where(p => !s_touching.Contains(p)).ToList();
            s_touching.Clear();
            s_touching.UnionWith(now);
            foreach (var (a, b) in begun) { Send(a, b, "OnTriggerEnter"); Send(b, a, "OnTriggerEnter"); }
            foreach (var (a, b) in ended) { Send(a, b, "OnTriggerExit"); Send(b, a, "OnTriggerExit"); }
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (!to || !other) return;
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>()) Lifecycle.Send(mb, message, other);
        }
    }
}
