// Stand-in for Unity's physics (Unity engine): rigidbodies move by their velocity under gravity, and
// colliders are tested by their bounds: rays, lines and spheres, and the trigger and collision messages
// sent when two of them start, go on and stop touching. A body that moves into a solid collider stops at its face.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Treats every collider as its axis-aligned bounds box for rays, sphere checks and contacts,
    /// where Unity tests the collider's real sphere, capsule or mesh shape. Simulate calls Move on
    /// the rigidbodies of active objects, which stop at solid faces. It then compares bounds pair
    /// by pair to send trigger and collision messages through SendMessage. IgnoreCollision and
    /// IgnoreLayerCollision filter both the blocking and the messages.
    /// </summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        const int DefaultRaycastLayers = ~4;

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool value)
        {
            if (value)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                ignoredLayers.Add((layer1, layer2));
                ignoredLayers.Add((layer2, layer1));
            }
            else
            {
                ignoredLayers.Remove((layer1, layer2));
                ignoredLayers.Remove((layer2, layer1));
            }
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Scene.Objects.ToArray().Where(g => g.activeInHierarchy && ((1 << g.layer) & layerMask) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            foreach (Collider c in Colliders(layerMask))
            {
                // A ray whose origin lies inside a box enters it at once and hits at distance 0,
                // whereas Unity's raycast does not detect colliders that contain its origin.
                if (Enter(c.bounds, ray.origin, ray.direction, out float t) && t <= best)
                {
                    best = t;
                    // The normal points from the box center to the hit point, not straight out of
                    // the face as in Unity: a hit at (1, 0.5, 0) on a 2-wide box centered at 0
                    // gives about (0.89, 0.45, 0), not (1, 0, 0).
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t), normal = (ray.GetPoint(t) - c.bounds.center).normalized };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Linecast(start, end, out RaycastHit hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            if (d.sqrMagnitude == 0f)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 min = c.bounds.center - c.bounds.extents, max = c.bounds.center + c.bounds.extents;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((nearest - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        // The slab test: where a ray enters a box, if it does.
        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 min = b.center - b.extents, max = b.center + b.extents;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Mathf.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, Mathf.Max(t1, t2));
            }
            t = near;
            return near <= far;
        }

        const float contact = 0.001f;   // how far apart two faces still touch (a body stopped at a face, by float rounding)

        // The part of a body's step that it makes before it meets a solid collider's face, axis by axis; the
        // velocity along an axis where it meets one is lost.
        internal static Vector3 Blocked(Collider self, Collider[] all, Vector3 step, ref Vector3 velocity)
        {
            Collider[] solids = all.Where(c => !c.isTrigger && !c.transform.IsChildOf(self.transform) && !ignored.Contains((self, c))
                && !ignoredLayers.Contains((self.gameObject.layer, c.gameObject.layer))).ToArray();
            Vector3 center = self.bounds.center, e = self.bounds.extents;
            float[] moved = { step.x, step.y, step.z }, v = { velocity.x, velocity.y, velocity.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (moved[axis] == 0f) continue;
                foreach (Collider other in solids)
                {
                    Vector3 d = other.bounds.center - center, r = other.bounds.extents + e;
                    bool across = true;
                    for (int k = 0; k < 3; k++)
                        if (k != axis && Mathf.Abs(d[k]) >= r[k]) across = false;
                    float gap = Mathf.Abs(d[axis]) - r[axis];
                    if (!across || gap < -contact || d[axis] * moved[axis] <= 0f || gap >= Mathf.Abs(moved[axis])) continue;
                    moved[axis] = moved[axis] > 0f ? Mathf.Max(gap, 0f) : -Mathf.Max(gap, 0f);
                    v[axis] = 0f;
                }
                center += new Vector3(axis == 0 ? moved[0] : 0f, axis == 1 ? moved[1] : 0f, axis == 2 ? moved[2] : 0f);
            }
            velocity = new Vector3(v[0], v[1], v[2]);
            return new Vector3(moved[0], moved[1], moved[2]);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Mathf.Abs(d.x) <= e.x + contact && Mathf.Abs(d.y) <= e.y + contact && Mathf.Abs(d.z) <= e.z + contact;
        }

        // Each frame: move the rigidbodies, then send Enter/Stay/Exit for the pairs that touch.
        internal static void Simulate()
        {
            Collider[] all = Colliders(~0).ToArray();
            // Bodies move once per frame by Time.deltaTime, where Unity steps them at its fixed
            // timestep.
            foreach (Rigidbody body in Scene.Objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                body.Move(Time.deltaTime, all);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (a.rigidbody == null && b.rigidbody == null)) continue;
                    if (ignored.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Send(pair, "Exit");
            touching = now;
        }

        static void Send((Collider, Collider) pair, string phase)
        {
            Collider a = pair.Item1, b = pair.Item2;
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase, Between(a, b), SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollision" + phase, Between(b, a), SendMessageOptions.DontRequireReceiver);
            }
        }

        static Collision Between(Collider self, Collider other)
        {
            Vector3 n = self.bounds.center - other.bounds.center;
            // The contact point is the other collider's bounds center, not a point on the touching
            // surfaces as Unity reports.
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = other.bounds.center, normal = n.normalized, thisCollider = self, otherCollider = other } }
            };
        }
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider.rigidbody; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform
        {
            // This gives the collider's own transform, where Unity gives the transform of the
            // attached rigidbody when there is one.
            get { return collider != null ? collider.transform : null; }
        }
    }

    public enum JointDriveMode
    {
        None,
        Position,
        Velocity,
        PositionAndVelocity
    }

    public struct JointDrive
    {
        public JointDriveMode mode;
    }

    public class ConfigurableJoint : Component
    {
        public JointDrive angularXDrive;
    }
}
