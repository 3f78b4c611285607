// Stand-in for the Unity engine (headless): sphere colliders, rigidbodies, trigger messages and
// raycasts. The physics step also moves the navigation agents (UnityEngine.AI).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        static Dictionary<(int, int), (SphereCollider, SphereCollider)> touching = new Dictionary<(int, int), (SphereCollider, SphereCollider)>();

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        /// <summary>The nearest sphere on a layer in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            bool found = false;
            // Only sphere colliders are tested here, while Unity's Raycast tests every collider
            // type in the scene.
            foreach (SphereCollider s in Engine.Scene<SphereCollider>())
            {
                if (!s.Live || (layerMask & (1 << s.gameObject.layer)) == 0) continue;
                Vector3 toCenter = s.WorldCenter - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float offSquared = Vector3.Dot(toCenter, toCenter) - along * along;
                float r2 = s.radius * s.radius;
                if (offSquared > r2) continue;
                float enter = along - System.MathF.Sqrt(r2 - offSquared);
                if (enter < 0 || enter > maxDistance || (found && enter >= hit.distance)) continue;
                found = true;
                hit = new RaycastHit { collider = s, distance = enter, point = ray.origin + ray.direction * enter };
            }
            return found;
        }

        internal static void Reset()
        {
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.Scene<Rigidbody>().ToList())
            {
                // Bodies move by velocity alone, with no gravity and no collision response, unlike
                // Unity's Rigidbody, which has gravity on by default.
                if (rb.gameObject.activeInHierarchy) rb.transform.position += rb.velocity * dt;
            }
            foreach (NavMeshAgent agent in Engine.Scene<NavMeshAgent>().ToList()) agent.Step(dt);

            List<SphereCollider> cols = Engine.Scene<SphereCollider>().Where(c => c.Live).ToList();
            var now = new Dictionary<(int, int), (SphereCollider, SphereCollider)>();
            var enters = new List<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    SphereCollider a = cols[i], b = cols[j];
                    // A trigger pair here needs no Rigidbody on either object, which Unity
                    // requires for trigger messages, and no OnTriggerStay is ever sent.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (Vector3.Distance(a.WorldCenter, b.WorldCenter) > a.radius + b.radius) continue;
                    var key = (a.id, b.id);
                    now[key] = (a, b);
                    if (!touching.ContainsKey(key)) enters.Add((a, b));
                }
            }
            var exits = touching.Where(p => !now.ContainsKey(p.Key) && p.Value.Item1.Live && p.Value.Item2.Live).Select(p => p.Value).ToList();
            touching = now;
            foreach (var pair in enters.Concat(enters.Select(p => (p.Item2, p.Item1)))) Tell(pair.Item1, pair.Item2, "OnTriggerEnter");
            foreach (var pair in exits.Concat(exits.Select(p => (p.Item2, p.Item1)))) Tell(pair.Item1, pair.Item2, "OnTriggerExit");
        }

        /// <summary>Sends the message about the other collider to the behaviours on one collider's object.</summary>
        static void Tell(Collider self, Collider other, string message)
        {
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && !mb.destroyed) Engine.Send(mb, message, other);
            }
        }
    }
}
