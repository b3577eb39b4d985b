// Stand-in for the Unity player itself: the frame loop, prefabs, scenes, Instantiate/Destroy and the
// script lifecycle. The example program and the tests drive it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static bool buildingPrefab;
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<KeyValuePair<Object, float>> timers = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferAwake;
        internal static string pendingScene;
        public static bool quitRequested;

        internal static IEnumerable<GameObject> LiveObjects { get { return objects.ToArray(); } }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            buildingPrefab = true;
            try { prefabs[path] = build(); }
            finally { buildingPrefab = false; }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Destroys every root not kept by DontDestroyOnLoad, builds the scene, then wakes what it built.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            int mark = Object.lastId;
            deferAwake++;
            try { scenes[name](); }
            finally { deferAwake--; }
            if (deferAwake == 0)
                foreach (GameObject go in objects.ToArray())
                    if (go.GetInstanceID() > mark) Refresh(go, false);
        }

        public static void Step(int n) { for (int i = 0; i < n; i++) Step(); }

        public static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            // Physics runs once per frame and no FixedUpdate message is ever sent, unlike Unity's
            // fixed-timestep loop.
            Physics.Simulate();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && !mb.started) { mb.started = true; Call(mb, "Start", null); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && mb.started) Call(mb, "Update", null);
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.comps.ToArray())
                        if (c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                            try { c.EngineFrame(); } catch (Exception e) { Debug.LogException(e); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && mb.started) Call(mb, "LateUpdate", null);
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
            routines.RemoveAll(c => c.done);
            // Timed destroys happen only after the end-of-frame coroutines, so those coroutines
            // still see objects passed to Destroy this frame, while Unity destroys them before the
            // frame ends.
            foreach (var t in timers.ToArray())
                if (t.Value <= Time.time) { timers.Remove(t); DestroyNow(t.Key); }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.comps)
                {
                    try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            foreach (GameObject go in prefabs.Values) go.destroyed = true;
            objects.Clear();
            routines.Clear();
            prefabs.Clear();
            scenes.Clear();
            timers.Clear();
            pendingScene = null;
            quitRequested = false;
            deferAwake = 0;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Physics.touching.Clear();
            MojingSample.CrossPlatformInput.CrossPlatformInputManager.Reset();
        }

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            SendApplicationMessage("OnApplicationQuit", null);
            // Then, as in Unity, every object is destroyed (OnDisable, OnDestroy: the game's socket closes).
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
        }

        public static void SendApplicationMessage(string name, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.comps.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, name, arg);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.comps)
                        if (c is MonoBehaviour mb && mb.onEnabled) list.Add(mb);
            return list;
        }

        // Finds a message by name on the behaviour's class or its bases (private too) and calls it.
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // Brings the components of go (and, if deep, its children) in line with its active state:
        // Awake and OnEnable on first activation, OnEnable/OnDisable on changes, coroutines stop on deactivation.
        internal static void Refresh(GameObject go, bool deep)
        {
            if (go.asset || go.destroyed) return;
            bool live = go.activeInHierarchy;
            foreach (Component c in go.comps.ToArray())
            {
                if (c.destroyed) continue;
                if (live && !c.awoken && deferAwake == 0)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour mb) Call(mb, "Awake", null);
                    try { c.EngineAwake(); } catch (Exception e) { Debug.LogException(e); }
                }
                if (c is Behaviour b) b.SyncEnabled();
            }
            if (!go.activeInHierarchy)
                foreach (Coroutine r in routines) if (r.owner.gameObject == go) r.done = true;
            if (deep)
                foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject, true);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.frame) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
            if (c.wait is WWW w) return w.isDone;
            if (c.wait is Coroutine n) return n.done;
            return true;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                c.wait = c.routine.Current;
                c.frame = Time.frameCount;
                if (c.wait is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            timers.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Component c in go.comps.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                go.transform.Detach();
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp) DestroyComponent(comp);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.onEnabled)
            {
                b.onEnabled = false;
                if (b is MonoBehaviour m) Call(m, "OnDisable", null);
            }
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine r in routines) if (r.owner == mb) r.done = true;
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
            c.destroyed = true;
            c.gameObject.comps.Remove(c);
        }

        // A copy of the original's whole hierarchy, references inside it pointing to the copies
        // (an asset itself when made while a prefab builds).
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneRaw();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) Remap(c, map);
            Refresh(copy, true);
            return map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            if (parent != null) { go.transform.SetParent(parent, false); }
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, including private and non-serialized ones,
                // and it shares reference-typed values other than the Unity objects, arrays and
                // lists that Remap redirects. Unity's Instantiate copies only serialized fields.
                Component k = (Component)c.CloneRaw();
                k.gameObject = go;
                k.awoken = k.started = false;
                if (k is Behaviour b) b.onEnabled = false;
                go.comps.Add(k);
                map[c] = k;
            }
            foreach (Transform ch in src.transform.children) Copy(ch.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string)) continue;
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
                    else if (v is Array a)
                    {
                        Array na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object n2)) na.SetValue(n2, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out Object n3) ? n3 : e);
                        f.SetValue(c, nl);
                    }
                }
        }
    }
}
