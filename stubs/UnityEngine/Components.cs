// Stand-in for the engine: the built-in components the scripts call, holding their values; no
// physics, rendering, animation or navigation runs here.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
    }

    /// <summary>A box collider.</summary>
    public class Collider : Component
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        /// <summary>The nearest hit of the ray on the boxes of active colliders; a box the ray
        /// starts in or on is not hit, as in the engine.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            var dir = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 lo = c.bounds.min, hi = c.bounds.max;
                float near = 0, far = float.MaxValue;
                bool inside = true;
                foreach (var (o, d, l, h) in new[] { (origin.x, dir.x, lo.x, hi.x), (origin.y, dir.y, lo.y, hi.y), (origin.z, dir.z, lo.z, hi.z) })
                {
                    inside &= o >= l && o <= h;
                    if (d == 0)
                    {
                        if (o < l || o > h) far = -1;
                        continue;
                    }
                    float t1 = (l - o) / d, t2 = (h - o) / d;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (inside || near > far || near >= best) continue;
                best = near;
                hitInfo.point = origin + dir * near;
            }
            return best < float.MaxValue;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>Keeps its parameters; a trigger is a bool parameter set to true. Every state lasts
    /// one second.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) { bools[name] = true; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1 };
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class Material : Object
    {
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();

        public Color color;

        public Material() { }
        public Material(Material source) { color = source.color; ints = new Dictionary<int, int>(source.ints); }

        public void SetInt(int nameID, int value) { ints[nameID] = value; }
        public int GetInt(int nameID) => ints.TryGetValue(nameID, out var v) ? v : 0;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        Material own;

        /// <summary>This renderer's own copy of its shared material, made on first use.</summary>
        public Material material => own ?? (own = new Material(sharedMaterial));
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Sprite : Object { }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine
{
    /// <summary>Added as a component of its own beside the object's transform.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.AI
{
    /// <summary>Keeps its destination and speed; it moves nothing.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>Scene files can't be read here: loading drops every object and logs the load.</summary>
    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            active = new Scene { buildIndex = sceneBuildIndex };
            Debug.Log("Scene " + sceneBuildIndex + " loaded");
        }
    }
}
