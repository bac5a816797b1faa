// Stand-in for the Unity engine's player loop: frames, lifecycle messages, coroutines, destruction, Instantiate,
// Time, Input and Debug (not Unity's code; written from the game's calls). The host drives it through Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // The scene's root objects (prefab placeholders from Resources are not part of the scene).
        public static IEnumerable<GameObject> RootObjects
        {
            get { return objects.Where(g => !g.dead && !g.asset && g.transform.parent == null).ToArray(); }
        }

        // One frame: Start for new behaviours, Update (tweens run there), coroutines, LateUpdate, then due destroys.
        // A coroutine started during this frame resumes in the next one.
        public static void Frame(float dt)
        {
            Time.Step(dt);
            Input.Step();
            Coroutine[] running = routines.ToArray();
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in list) if (Live(mb) && mb.started) Call(mb, "Update");
            foreach (Coroutine c in running) c.Step();
            routines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in list) if (Live(mb) && mb.started) Call(mb, "LateUpdate");
            foreach (var d in doomed.ToArray())
                if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
            behaviours.RemoveAll(b => b.dead);
        }

        // Destroys every object (scene and placeholders) and clears the engine's statics.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear();
            Resources.Clear();
            Camera.current = null;
            Time.Clear();
            Debug.Logs.Clear(); Debug.Exceptions.Clear();
            Input.Clear();
        }

        static bool Live(MonoBehaviour mb) { return !mb.dead && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        // Awakes the not yet awoken behaviours under g, for the objects active in the hierarchy.
        internal static void Activate(GameObject g)
        {
            if (!g.activeSelf) return;
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb.dead) Awake(mb);
            foreach (Transform k in g.transform.kids.ToArray()) Activate(k.gameObject);
        }

        // The most derived instance method of that name (any access); with arg, one taking a parameter is preferred.
        internal static MethodInfo Method(Type type, string name, bool arg = false)
        {
            string key = type.FullName + ":" + name + arg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).ToList();
                found = all.FirstOrDefault(m => m.GetParameters().Length == (arg ? 1 : 0)) ?? all.FirstOrDefault();
            }
            return methods[key] = found;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0 && Call(mb, m, null) is IEnumerator e) mb.StartCoroutine(e);
        }

        // Like Unity, an exception in game code is logged and the loop goes on.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g) Kill(g);
            else if (o is Component c)
            {
                // A Transform is left in place without any message, unlike Unity, which logs an
                // error when code tries to destroy a Transform.
                if (c is Transform) return;
                Gone(c);
                c.gameObject.comps.Remove(c);
            }
            else o.dead = true;
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            c.dead = true;
        }

        static void Kill(GameObject g)
        {
            if (g.dead) return;
            foreach (Transform k in g.transform.kids.ToArray()) Kill(k.gameObject);
            foreach (Component c in g.comps.ToArray()) Gone(c);
            g.dead = true;
            Transform p = g.transform.parent;
            if (p != null) p.kids.Remove(g.transform);
            objects.Remove(g);
        }

        // Deep copy of a hierarchy: public fields (and the stand-ins' own fields) are copied, references into the
        // copied hierarchy point at the copies; then the copies awake.
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            GameObject copy = CloneTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = src.transform.position;
            foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
            if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            GameObject g = new GameObject(src.name) { self = src.self, layer = src.layer, ph = src.ph };
            Transform t = g.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localScale = s.localScale; t.localEulerAngles = s.localEulerAngles;
            if (parent != null) { t.p = parent; parent.kids.Add(t); }
            map[src] = g; map[s] = t;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.dead) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add(c);
            }
            foreach (Transform k in s.kids) CloneTree(k.gameObject, t, map, pairs);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            Assembly stubs = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of game classes are skipped even when marked
                    // [SerializeField], so the copy keeps its constructor's values for them. Unity
                    // copies such fields on Instantiate.
                    if ((!f.IsPublic && t.Assembly != stubs) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    object v;
                    if (Copy(f.GetValue(from), map, out v)) f.SetValue(to, v);
                }
        }

        // Values, strings, Unity objects (remapped), arrays/lists of those and EventDelegates are copied; nothing else.
        static bool Copy(object v, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { Object m; if (map.TryGetValue(o, out m)) r = m; return true; }
            if (v is EventDelegate e) { r = e.Remap(map); return true; }
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object x; Copy(a.GetValue(i), map, out x); c.SetValue(x, i); }
                r = c;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object i in (IList)v) { object x; Copy(i, map, out x); l.Add(x); }
                r = l;
                return true;
            }
            // Any other reference type, such as a [Serializable] class or a dictionary, stays at
            // the copy's initial value. Unity deep-copies serializable classes.
            return false;
        }
    }

    public sealed class WaitForEndOfFrame { }
    // Finished at once.
    public class AsyncOperation { }

    // A running coroutine: a stack of nested iterators and what the top one waits for.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal bool done;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Ready()
        {
            if (wait is Coroutine c) return c.done;
            if (wait is WWW w) return w.isDone;
            // Any other yielded value, WaitForEndOfFrame included, resumes at the next frame's
            // coroutine step, as null does. In Unity, WaitForEndOfFrame resumes at the end of the
            // same frame, after rendering.
            return true;
        }

        internal void Step()
        {
            if (done) return;
            // Only destruction of the owner stops a coroutine. Unlike Unity, deactivating the
            // owner's GameObject leaves it running.
            if (owner != null && owner.dead) { done = true; return; }
            if (!Ready()) return;
            while (true)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Debug.LogException(e); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = top.Current;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Step(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Clear() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // Input state is set by the host; SetMouse takes effect at the next Engine.Frame (down/up last one frame).
    // The host has a mouse and no touches.
    public static class Input
    {
        static bool want, held, down, up;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(Vector3 position, bool buttonDown) { mousePosition = position; want = buttonDown; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so other buttons always read false here, while Unity reports
        /// the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void Step() { down = want && !held; up = !want && held; held = want; }
        internal static void Clear() { want = held = down = up = false; keys.Clear(); mousePosition = Vector3.zero; }
    }

    // Log lines are kept in Debug.Logs (the host may print them); exceptions also go to standard error.
    public static class Debug
    {
        public static List<string> Logs = new List<string>();
        public static List<Exception> Exceptions = new List<Exception>();

        static void Add(string line)
        {
            if (Logs.Count > 5000) Logs.RemoveRange(0, 1000);
            Logs.Add(line);
        }
        public static void Log(object message) { Add(message + ""); }
        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Add("Exception: " + e);
            Console.Error.WriteLine("Exception: " + e);
        }
    }
}
