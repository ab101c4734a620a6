// Stand-in for the engine: objects, components and their lifecycle, as the scripts call them; not
// the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed;

        public string name;

        public int GetInstanceID() => id;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals is plain reference equality here. In Unity, a destroyed object's Equals(null) is
        /// true.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        /// <summary>Removed at the end of the frame, or once the delay has passed.</summary>
        public static void Destroy(Object obj, float delay = 0)
        {
            if (obj is null) return;
            if (delay <= 0)
            {
                if (obj is Component c) c.dying = true;
                if (obj is GameObject go) foreach (var each in go.GetComponentsInChildren<Component>()) each.dying = true;
            }
            Engine.destroys.Add((obj, Time.time + delay));
        }

        /// <summary>The active components of type T, for a host to find what scripts made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            var copy = Engine.CloneTree(go, null, map);
            copy.name += "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    Engine.CopyFields(source, pair.Value, typeof(Component), map);
            Engine.Sync(copy);
            return (T)map[original];
        }

        /// <summary>
        /// The position and rotation are set only after the clone's Awake and OnEnable have already
        /// run, so those see the original's place. Unity creates the clone at the given place
        /// before either call.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var tf = copy is GameObject go ? go.transform : (copy as Component).transform;
            tf.position = position;
            tf.rotation = rotation;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Engine.Attach(this, transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        /// <summary>
        /// Internal here, while Unity's activeInHierarchy is public.
        /// </summary>
        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Engine.Attach(this, c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Both lookups include components on inactive children. Unity's parameterless
        /// GetComponent(s)InChildren skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>Calls the named method on every script of an active object, as the engine does
        /// for collisions and triggers.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            // A message that no script receives is dropped silently here. Unity's default
            // RequireReceiver option logs an error instead.
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, started, dying;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>Runs Awake once the object is active, then OnEnable or OnDisable when its state
        /// changes.</summary>
        internal void Sync()
        {
            if (!(this is MonoBehaviour)) return;
            if (!awoken && !destroyed && gameObject.activeInHierarchy)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            bool want = awoken && !destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabled);
            if (want == live) return;
            live = want;
            Engine.Call(this, want ? "OnEnable" : "OnDisable", null);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; Sync(); }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, it = routine });

        /// <summary>Stops the coroutines of this script made by the named method.</summary>
        public void StopCoroutine(string methodName) =>
            Engine.routines.RemoveAll(r => r.owner == this && r.it.GetType().Name.StartsWith("<" + methodName + ">"));

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class Transform : Component
    {
        Vector3 pos;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Rotation is a plain field here: setting it neither turns nor moves the children, unlike
        /// Unity's Transform.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>World position; children move along with it.</summary>
        public Vector3 position
        {
            get => pos;
            set
            {
                var moved = value - pos;
                pos = value;
                foreach (var child in children) child.position += moved;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Engine.Sync(gameObject);
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    /// <summary>
    /// The stand-in's own loop, in place of the engine's: Frame runs one frame, Clear drops every
    /// object.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public float at; public int frame; }
        internal class Invoke { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Advances Time, then runs Start, Update, due invokes and coroutines, and due
        /// destroys.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            var scripts = objects.ToArray().SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
            foreach (var s in scripts)
                if (s.live && !s.started && !s.dying)
                {
                    s.started = true;
                    Call(s, "Start", null);
                }
            foreach (var s in scripts)
                if (s.live && s.started && !s.dying) Call(s, "Update", null);
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) invokes.Remove(i);
                else if (Time.time >= i.at)
                {
                    i.at += i.rate;
                    Call(i.owner, i.method, null);
                }
            }
            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (routines.Contains(r) && Time.frameCount > r.frame && Time.time >= r.at) Step(r);
            }
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
        }

        /// <summary>Drops every object, coroutine and invoke without calling the scripts, and
        /// resets Time.</summary>
        public static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.time = 0;
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.it.MoveNext()) return;
            r.frame = Time.frameCount;
            // Only WaitForSeconds delays by time. Any other yielded value, a nested IEnumerator
            // included, waits just one frame, where Unity would wait for the nested routine to
            // finish.
            r.at = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>();
                foreach (var c in all)
                {
                    c.destroyed = true;
                    // Destruction runs OnDisable through Sync but never calls OnDestroy, which
                    // Unity calls on scripts that were awoken.
                    c.Sync();
                }
                foreach (var t in all.OfType<Transform>()) t.gameObject.destroyed = true;
                objects.RemoveAll(o => o.destroyed);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.Sync();
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
        }

        internal static void Sync(GameObject go)
        {
            foreach (var c in go.components.ToArray()) c.Sync();
            foreach (var child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        /// <summary>Calls a script's method by name, private ones and base classes' included.</summary>
        internal static void Call(Component c, string name, object arg)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Copies an object, its children and their components; the copy is not started.</summary>
        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            go.transform.position = source.transform.position;
            go.transform.rotation = source.transform.rotation;
            go.transform.parent = parent;
            parent?.children.Add(go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Copies the fields the engine saves (public or [SerializeField], of a saved type),
        /// pointing references inside the copied tree at the copies.</summary>
        internal static void CopyFields(object source, object target, Type stop, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Saved(f.FieldType))
                        f.SetValue(target, Copy(f.GetValue(source), map));
        }

        static bool Saved(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
            || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            if (value.GetType().IsValueType || value is string) return value;
            var instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, null, map);
            return instance;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
