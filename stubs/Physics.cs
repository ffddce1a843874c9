// Stand-in for the Unity engine's physics (UnityEngine): every collider is an axis-aligned box of
// `size` about its object's position, set by whoever builds the scene. Rays, sphere overlaps and the
// character controller's moves are checked against those boxes; rigid bodies are not simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position - size / 2;
        internal Vector3 max => transform.position + size / 2;

        internal bool Overlaps(Vector3 center, Vector3 half)
        {
            for (int i = 0; i < 3; i++)
                if (center[i] + half[i] <= min[i] || center[i] - half[i] >= max[i])
                    return false;
            return true;
        }
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
    }

    public class CharacterController : Collider
    {
        const float Skin = 0.001f;

        // Moves one axis at a time, stopping short of each collider that the move would run into; a
        // collider that it already overlaps does not hold it.
        public void Move(Vector3 motion)
        {
            var touched = new List<GameObject>();
            Vector3 half = size / 2;
            for (int i = 0; i < 3; i++)
            {
                Vector3 from = transform.position, to = from;
                to[i] += motion[i];
                float Stop(Collider c) => motion[i] > 0 ? c.min[i] - half[i] - Skin : c.max[i] + half[i] + Skin;
                List<Collider> blocking = Physics.Colliders(-1).Where(c => c != this && !c.Overlaps(from, half) && c.Overlaps(to, half)).ToList();
                foreach (Collider c in blocking)
                    to[i] = motion[i] > 0 ? Math.Min(to[i], Stop(c)) : Math.Max(to[i], Stop(c));
                touched.AddRange(blocking.Where(c => Math.Abs(Stop(c) - to[i]) < Skin).Select(c => c.gameObject));
                transform.position = to;
            }
            foreach (GameObject g in touched.Distinct())
                foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Call(b, "OnControllerColliderHit", new ControllerColliderHit { gameObject = g });
        }
    }

    public class Rigidbody : Component
    {
        public void AddForce(Vector3 force) { }
        public void AddTorque(Vector3 torque) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest box along the ray within maxDistance; a box that the ray starts inside is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 lo = c.min, hi = c.max;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    inside &= origin[i] > lo[i] && origin[i] < hi[i];
                    if (direction[i] == 0)
                    {
                        if (origin[i] < lo[i] || origin[i] > hi[i])
                            near = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo[i] - origin[i]) / direction[i], t2 = (hi[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { point = origin + direction * near, collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c =>
            {
                Vector3 lo = c.min, hi = c.max, closest = new Vector3();
                for (int i = 0; i < 3; i++)
                    closest[i] = Mathf.Clamp(position[i], lo[i], hi[i]);
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;
    }
}
