// Stand-in for the Unity engine's object model: Object, GameObject, Transform, Component, Behaviour, MonoBehaviour
// (not Unity's code; written from the game's calls). Rotation is kept but ignored in world positions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool dead;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.dead; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o == null ? IsNull(this) : o is Object b && this == b; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Engine.Destroy(o, 0f); }
        public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
        public static void DestroyObject(Object o) { Engine.Destroy(o, 0f); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            // Any object's root is marked, unlike Unity, which accepts only root objects, or
            // components on them, and warns otherwise.
            if (g != null) g.transform.root.gameObject.ddol = true;
        }
        public static Object Instantiate(Object original) { return Engine.Clone(original); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) Engine.routines.Add(c);
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, ph, asset, ddol;
        Transform t;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            t = new Transform();
            Attach(t);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return t; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && !asset && (t.p == null || t.p.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            // Activation only awakes behaviours that have not been awoken yet. OnEnable and
            // OnDisable are never sent, unlike Unity, which sends them on each change of active
            // state.
            if (value && activeInHierarchy) Engine.Activate(this);
        }

        internal void Attach(Component c) { c.go = this; comps.Add(c); if (c is MonoBehaviour mb) Engine.behaviours.Add(mb); }

        // Finds without creating, even in a placeholder.
        internal Component Get(Type type)
        {
            foreach (Component c in comps) if (!c.dead && type.IsInstanceOfType(c)) return c;
            return null;
        }
        static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component)
                && type != typeof(Behaviour) && type != typeof(Transform);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component c = Get(type);
            // In a placeholder a missing component is added and returned, where Unity would give
            // null.
            if (c == null && ph && CanAdd(type)) c = AddComponent(type);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (ph && c is MonoBehaviour) Placeholders.Fill(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Awake(mb);
            return c;
        }

        void Collect<T>(List<T> list, bool all, bool first)
        {
            foreach (Component c in comps)
                if (!c.dead && c is T x) { list.Add(x); if (first) return; }
            foreach (Transform k in t.kids)
            {
                if (first && list.Count > 0) return;
                if (all || k.gameObject.self) k.gameObject.Collect(list, all, first);
            }
        }
        public T GetComponentInChildren<T>()
        {
            List<T> l = new List<T>();
            Collect(l, false, true);
            if (l.Count == 0 && ph && CanAdd(typeof(T))) return GetComponent<T>();
            return l.Count > 0 ? l[0] : default(T);
        }
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); Collect(results, false, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            Collect(l, includeInactive, false);
            return l.ToArray();
        }

        // Calls the method on every MonoBehaviour of this object that has it. A disabled UIButton blocks clicks and presses.
        public void SendMessage(string methodName, object value = null)
        {
            if ((methodName == "OnClick" || methodName == "OnPress") && Get(typeof(UIButton)) is UIButton b && !b.isEnabled) return;
            foreach (Component c in comps.ToArray())
            {
                if (c.dead || !(c is MonoBehaviour)) continue;
                // A method that no component has is skipped silently, unlike Unity's SendMessage,
                // which by default logs an error when nothing receives the message.
                var m = Engine.Method(c.GetType(), methodName, value != null);
                if (m != null && Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { value }) is IEnumerator e)
                    ((MonoBehaviour)c).StartCoroutine(e);
            }
        }

        // "a/b/c" finds an active object named c whose parent is b under a; a leading '/' asks for a root.
        public static GameObject Find(string path)
        {
            string[] names = path.TrimStart('/').Split('/');
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.dead || g.name != names[names.Length - 1] || !g.activeInHierarchy) continue;
                Transform x = g.t;
                int i = names.Length - 1;
                while (i > 0 && x.p != null && x.p.gameObject.name == names[i - 1]) { x = x.p; i--; }
                if (i == 0 && (!path.StartsWith("/") || x.p == null)) return g;
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
        public Transform parent { get { return p; } set { SetParent(value, true); } }
        internal Transform root { get { return p == null ? this : p.root; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        internal Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return p == null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition); }
            set { localPosition = p == null ? value : Div(value - p.position, p.lossyScale); }
        }
        static Vector3 Div(Vector3 a, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, p)) return;
            Vector3 pos = position, scale = lossyScale;
            if (p != null) p.kids.Remove(this);
            p = newParent;
            if (p != null) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }

        // Relative path "a/b"; inside a placeholder a missing child is made (active, parent's layer).
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                if (n.Length == 0) continue;
                Transform c = t.kids.Find(k => k.gameObject.name == n);
                if (c == null)
                {
                    if (!t.gameObject.ph) return null;
                    GameObject g = new GameObject(n) { ph = true, layer = t.gameObject.layer };
                    c = g.transform;
                    c.SetParent(t, false);
                }
                t = c;
            }
            return t;
        }
    }
}

// Imported by a game file that uses none of its types; an internal type makes the namespace exist in the assembly.
namespace UnityEngine.UI { internal static class Namespace { } }
