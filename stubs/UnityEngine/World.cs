// Stand-in for the Unity engine's physics queries, camera, screen, application and layer names
// (not Unity's code; written from the game's calls). Collider shapes are axis-aligned; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Distance along the ray (direction normalized) to where it enters the shape, or -1.
        internal abstract float Enter(Vector3 o, Vector3 d);
        internal abstract bool Touches(Vector3 c, float r);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        float R { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override bool Touches(Vector3 c, float r) { return Vector3.Distance(transform.position, c) <= R + r; }
        internal override float Enter(Vector3 o, Vector3 d)
        {
            Vector3 m = o - transform.position;
            float b = Vector3.Dot(m, d), q = m.sqrMagnitude - R * R, disc = b * b - q;
            if (q <= 0 || disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            Vector3 h = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) / 2f;
            min = c - h; max = c + h;
        }
        internal override bool Touches(Vector3 c, float r)
        {
            Vector3 min, max;
            Bounds(out min, out max);
            Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            return Vector3.Distance(p, c) <= r;
        }
        internal override float Enter(Vector3 o, Vector3 d)
        {
            Vector3 min, max;
            Bounds(out min, out max);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, A = { min.x, min.y, min.z }, B = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(D[i]) < 1e-8f) { if (O[i] < A[i] || O[i] > B[i]) return -1; continue; }
                float t1 = (A[i] - O[i]) / D[i], t2 = (B[i] - O[i]) / D[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Active(int mask)
        {
            return Engine.objects.ToArray().Where(g => !g.dead && ((1 << g.layer) & mask) != 0 && g.activeInHierarchy)
                .SelectMany(g => g.comps.OfType<Collider>()).Where(c => !c.dead);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Active(layerMask).Where(c => c.Touches(position, radius)).ToArray();
        }

        /// <summary>
        /// With the default mask of -1 every layer is searched, while Unity's default for Raycast
        /// leaves out its Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            Vector3 d = direction.normalized;
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Active(layerMask))
            {
                float t = c.Enter(origin, d);
                if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { distance = t, point = origin + d * t, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
    }

    internal static class Screen
    {
        /// <summary>
        /// Fixed at 960 by 640 here, where Unity reports the real display size; the camera's world
        /// units per pixel are derived from these values.
        /// </summary>
        public static int width = 960;
        public static int height = 640;
    }

    // Orthographic: the screen's height covers 2 * orthographicSize world units around the camera's position.
    public class Camera : Behaviour
    {
        internal static Camera current;
        const float orthographicSize = 3.2f;

        // The game makes no camera of its own: a default one at (0, 0, -10) is made when needed.
        public static Camera main
        {
            get
            {
                if (!current)
                {
                    GameObject g = new GameObject("Main Camera");
                    g.transform.localPosition = new Vector3(0, 0, -10);
                    current = g.AddComponent<Camera>();
                }
                return current;
            }
        }

        float Unit { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum KeyCode { LeftControl }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        // The installed package (on a phone, the .apk that StreamingAssets are read from); settable like platform.
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');

        // Scenes are not rebuilt: loading one destroys every scene root that is not DontDestroyOnLoad.
        public static void LoadLevel(string name)
        {
            // The name goes unused and no new objects are created, unlike Unity, which loads the
            // named scene's objects.
            foreach (GameObject g in Engine.RootObjects) if (!g.ddol) Engine.DestroyNow(g);
        }
    }

    public static class LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int> { { "UI", 5 }, { "Military", 10 } };
        /// <summary>
        /// Only the two names in the table resolve; a built-in name such as "Default" gives -1
        /// here, where Unity gives 0.
        /// </summary>
        public static int NameToLayer(string layerName) { int l; return layers.TryGetValue(layerName, out l) ? l : -1; }
    }
}
