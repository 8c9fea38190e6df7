// Stand-in for UnityEngine (Unity engine): layers, colliders, rigidbodies and Physics (no simulation: a ray cast hits the
// active colliders on the ray, each taken as its bounding box).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's layers that the code names (slots as in JalreRia.CameraLayer).
        private static readonly string[] s_Names = BuildNames();

        private int m_Mask;

        private static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[9] = "Character";
            names[18] = "ScenarioScene";
            names[19] = "UICharacter";
            return names;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>The ray meets this collider's bounds within maxDistance (slab test on the box).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Tests the bounds box, not the collider's shape. A ray that starts inside the box
            // hits at distance 0, since tMin stays 0. Unity tests the real shape and does not
            // report colliders that the ray starts inside.
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            float tMin = 0f;
            float tMax = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis];
                float d = ray.direction[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            // The hit's normal is left zero, unlike Unity, which gives the surface normal at the
            // hit point.
            hitInfo = new RaycastHit(this, ray.GetPoint(tMin), tMin);
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(Vector3.one * radius * 2f, transform.lossyScale)); }
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                size[direction] = Math.Max(height, radius * 2f);
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    /// <summary>
    /// sharedMesh is ignored, because the inherited bounds are a zero-size box at the object's
    /// position; Unity casts against the mesh itself.
    /// </summary>
    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    /// <summary>
    /// Only stores its values: no force, gravity or velocity ever moves the object in this stub,
    /// unlike Unity's physics step.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 velocity { get; set; }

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
    }

    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = Vector3.zero;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Collision
    {
        public Collider collider { get; set; }

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Every enabled collider on an active object of the mask's layers that the ray meets, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.LiveSnapshot())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (collider.enabled && collider.Raycast(ray, out hit, maxDistance))
                    {
                        hits.Add(hit);
                    }
                }
            }
            // Sorted nearest first here; Unity gives RaycastAll results in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray)
        {
            RaycastHit hitInfo;
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The nearest hit of RaycastAll.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return Raycast(new Ray(origin, direction));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }
}
