// Stand-in for Unity's physics (Rigidbody, Collider, Collision, Physics, Ray, RaycastHit) and
// Camera: plain bodies with no gravity (a body's Y can be frozen) and no collision response, axis-aligned boxes, contact
// messages, ray and sphere queries. Written from src/'s calls and shared/standin.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezePositionY
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        // HOST: set by the scene, as a prefab holds it.
        public RigidbodyConstraints constraints;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force / mass * (mode == ForceMode.Impulse ? 1f : Engine.DeltaTime);
        }

        // The push starts from the body's centre, its box's centre where it has one.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Collider box = GetComponent<Collider>();
            Vector3 away = (box != null ? box.worldCenter : position) - explosionPosition;
            float falloff = Mathf.Clamp01(1f - away.magnitude / explosionRadius);
            AddForce(away.normalized * explosionForce * falloff, ForceMode.Impulse);
        }

        public void MovePosition(Vector3 position)
        {
            this.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            this.rotation = rotation;
        }
    }

    public class Collider : Component
    {
        // HOST: the box's offset from its transform's position, and its size.
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal Vector3 worldCenter => transform.position + center;

        internal Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        internal bool Touches(Collider other)
        {
            Vector3 d = worldCenter - other.worldCenter;
            Vector3 s = (size + other.size) / 2f;
            return Math.Abs(d.x) <= s.x + 1e-4f && Math.Abs(d.y) <= s.y + 1e-4f && Math.Abs(d.z) <= s.z + 1e-4f;
        }

        // Slab test: the distance along the unit direction at which the ray enters this box, or
        // null when it misses it or starts inside or on it.
        internal float? Enter(Vector3 origin, Vector3 dir)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            Vector3 c = worldCenter;
            float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 };
            float[] hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter > 1e-4f && enter <= exit ? enter : (float?)null;
        }

        internal float DistanceTo(Vector3 p)
        {
            Vector3 c = worldCenter;
            float dx = Math.Max(Math.Abs(p.x - c.x) - size.x / 2, 0f);
            float dy = Math.Max(Math.Abs(p.y - c.y) - size.y / 2, 0f);
            float dz = Math.Max(Math.Abs(p.z - c.z) - size.z / 2, 0f);
            return MathF.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
        public Rigidbody rigidbody;
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Colliders()
        {
            return GameObject.Active().SelectMany(g => g.m_Components.OfType<Collider>()).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            Collider nearest = null;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                float? t = c.Enter(origin, dir);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    nearest = c;
                }
            }
            if (nearest == null)
            {
                return false;
            }
            hitInfo.point = origin + dir * best;
            hitInfo.transform = nearest.transform;
            hitInfo.rigidbody = nearest.attachedRigidbody;
            return true;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.DistanceTo(position) <= radius).ToArray();
        }

        // One physics step: bodies move, then contacts that began send OnTriggerEnter or
        // OnCollisionEnter, and contacts that ended send OnCollisionExit.
        internal static void Step(HashSet<(Collider, Collider)> contacts)
        {
            foreach (Rigidbody body in GameObject.Active().SelectMany(g => g.m_Components.OfType<Rigidbody>()).ToList())
            {
                if (!body.isKinematic)
                {
                    Vector3 moved = body.position + body.velocity * Engine.DeltaTime;
                    if (body.constraints == RigidbodyConstraints.FreezePositionY)
                    {
                        moved.y = body.position.y;
                    }
                    body.position = moved;
                }
            }
            List<Collider> all = Colliders().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra != null || rb != null) && ra != rb && a.Touches(b))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            foreach ((Collider a, Collider b) in contacts.Where(p => !touching.Contains(p) && p.Item1.IsAlive() && p.Item2.IsAlive() && !p.Item1.isTrigger && !p.Item2.isTrigger).ToList())
            {
                Engine.SendAll(a.gameObject, "OnCollisionExit", new Collision { gameObject = b.gameObject });
                Engine.SendAll(b.gameObject, "OnCollisionExit", new Collision { gameObject = a.gameObject });
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }
    }

    public static class Screen
    {
        // HOST may set the screen's size in pixels.
        public static int width = 800;
        public static int height = 600;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * MathF.PI / 360f);
            float x = (pos.x / Screen.width * 2f - 1f) * tan * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
