// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal static int lastId;
        int id = ++lastId;
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }
        /// <summary>
        /// The short type name is used here, while Unity prints the namespace-qualified name, such
        /// as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object CloneRaw()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++lastId;
            o.destroyed = false;
            return o;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.DestroyLater(obj, t); }
        /// <summary>
        /// For an object inside a hierarchy, the whole root is kept here, while Unity accepts only
        /// root objects and warns for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool asset, keep;
        bool active = true;
        Transform _transform;

        /// <summary>
        /// Any string is accepted here, while Unity's tag setter throws for a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.buildingPrefab;
            _transform = new Transform();
            _transform.gameObject = this;
            comps.Add(_transform);
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (asset || destroyed || !active) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// RequireComponent attributes are not honoured here, so unlike Unity no dependent
        /// components are added.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in comps) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        // Like Unity, skips inactive objects unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive || asset);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool all)
        {
            if (!all && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform ch in _transform.children) ch.gameObject.Collect(list, all);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.objects) if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        // Calls a method by name (private too, 0 or 1 parameter) on every MonoBehaviour of this object.
        internal void Send(string method, object arg)
        {
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, method, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        // Engine hooks for the built-in components.
        internal virtual void EngineAwake() { }
        internal virtual void EngineFrame() { }
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool onEnabled;

        public bool enabled { get { return _enabled; } set { _enabled = value; SyncEnabled(); } }

        internal void SyncEnabled()
        {
            bool want = awoken && !destroyed && _enabled && gameObject.activeInHierarchy;
            if (want == onEnabled) return;
            onEnabled = want;
            if (this is MonoBehaviour mb) Engine.Call(mb, want ? "OnEnable" : "OnDisable", null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartRoutine(this, Engine.Call(this, methodName, null) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this && c.name == methodName) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this) c.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal object wait;
        internal int frame;
        internal float resumeAt;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 lpos, lscale = Vector3.one;
        Quaternion lrot = Quaternion.identity;
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? lpos : _parent.TransformPoint(lpos); }
            set { lpos = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? lrot : _parent.rotation * lrot; }
            set { lrot = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return _parent == null ? lscale : Vector3.Scale(_parent.lossyScale, lscale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lpos + lrot * Vector3.Scale(lscale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lrot) * (p - lpos), lscale);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Children are enumerated from a copy here, so reparenting inside a foreach does not
        /// change what is visited, unlike Unity's live child list.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                lscale = p == null ? scale : Div(scale, p.lossyScale);
            }
            Engine.Refresh(gameObject, true);
        }
        internal void Detach() { if (_parent != null) _parent.children.Remove(this); _parent = null; }
        internal void CopyLocal(Transform src) { lpos = src.lpos; lrot = src.lrot; lscale = src.lscale; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
