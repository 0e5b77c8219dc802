// Stands in for the Unity engine (UnityEngine): the player loop. Host is not a Unity type; the program hosting the game drives frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        sealed class Pending { public MonoBehaviour owner; public string name; public double due; }
        sealed class Routine { public MonoBehaviour owner; public string name; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public double wakeAt; public int frame; public bool done; }
        sealed class Delayed { public Object obj; public double due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Delayed> delayed = new List<Delayed>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame;
        const double Eps = 1e-6;

        // Input: events queued by the host, applied at the start of the next frame.
        internal const KeyCode Pointer = (KeyCode)(-1);
        static readonly List<KeyValuePair<KeyCode, bool>> inputEvents = new List<KeyValuePair<KeyCode, bool>>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static Vector3 pointer;

        public static bool QuitRequested { get; internal set; }

        public static void SetKey(KeyCode key, bool down) { inputEvents.Add(new KeyValuePair<KeyCode, bool>(key, down)); }
        public static void SetPointer(Vector3 screenPosition, bool down) { pointer = screenPosition; SetKey(Pointer, down); }
        public static void SetScreenSize(int width, int height) { Screen.w = width; Screen.h = height; }

        /// <summary>One frame of the given length: input edges, Start, FixedUpdate, Update, Invokes, coroutines, LateUpdate, then Destroys.</summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.Advance(seconds);
            pressed.Clear(); released.Clear();
            foreach (var e in inputEvents)
            {
                if (e.Value && held.Add(e.Key)) pressed.Add(e.Key);
                else if (!e.Value && held.Remove(e.Key)) released.Add(e.Key);
            }
            inputEvents.Clear();

            var list = new List<Behaviour>();
            foreach (GameObject g in objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is Behaviour b) list.Add(b);

            foreach (Behaviour b in list)
                if (!b.started && Running(b)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs at most once per frame here, and only when the frame has a positive
            // length; Unity runs it on a fixed timestep, possibly several times or not at all in a
            // frame.
            if (Time.deltaTime > 0f) Broadcast(list, "FixedUpdate");
            Broadcast(list, "Update");
            RunInvokes();
            RunRoutines();
            Broadcast(list, "LateUpdate");

            for (int i = delayed.Count - 1; i >= 0; i--)
                if (delayed[i].due <= Time.now + Eps) { QueueDestroy(delayed[i].obj, 0f); delayed.RemoveAt(i); }
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static bool Running(Behaviour b) { return !b.destroyed && b.awoken && b.isEnabled && b.go.activeInHierarchy; }

        static void Broadcast(List<Behaviour> list, string message)
        {
            foreach (Behaviour b in list) if (b.started && Running(b)) Send(b, message);
        }

        // ---- messages ----

        /// <summary>The named method on the most derived type that has it, any access.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static bool Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            if (m == null) return false;
            Call(m, c, null);
            return true;
        }

        static void Call(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
        }

        internal static void LogException(Exception ex)
        {
            // The exception is logged as error text, with frames containing "System.Reflection" or
            // "InvokeStub_" removed; Unity reports such exceptions through Debug.LogException.
            string text = ex.GetType().Name + ": " + ex.Message;
            foreach (string line in (ex.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection") && !line.Contains("InvokeStub_")) text += "\n" + line.TrimEnd();
            Debug.LogError(text);
        }

        internal static void SendMessage(GameObject g, string message, bool hasArg, object value)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
            {
                MethodInfo m = hasArg ? FindMethod(c.GetType(), message, 1) : null;
                if (m != null) Call(m, c, new object[] { value });
                else if ((m = FindMethod(c.GetType(), message, 0)) != null) Call(m, c, null);
            }
        }

        /// <summary>Awake on first activation, OnEnable/OnDisable as the component's active-and-enabled state changes.</summary>
        internal static void Refresh(Component c)
        {
            if (c is Transform || c.destroyed) return;
            if (!c.awoken && c.go.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
            bool want = c.awoken && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled);
            if (want && !c.enableCalled) { c.enableCalled = true; Send(c, "OnEnable"); }
            else if (!want && c.enableCalled) { c.enableCalled = false; Send(c, "OnDisable"); }
            if (!c.go.activeInHierarchy && c is MonoBehaviour mb) StopRoutines(mb, null);
        }

        internal static void RefreshTree(GameObject g)
        {
            var all = new List<Component>();
            Subtree(g, all, null);
            foreach (Component c in all) Refresh(c);
        }

        static void Subtree(GameObject g, List<Component> comps, List<GameObject> gos)
        {
            if (gos != null) gos.Add(g);
            if (comps != null) comps.AddRange(g.components);
            foreach (Transform t in g.tr.children.ToArray()) Subtree(t.go, comps, gos);
        }

        internal static void MakeLive(GameObject root)
        {
            var gos = new List<GameObject>();
            Subtree(root, null, gos);
            foreach (GameObject g in gos) { g.live = true; objects.Add(g); }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new Pending { owner = owner, name = name, due = Time.now + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(p => p.owner == (object)owner && (name == null || p.name == name));
        }

        // Like Unity, a pending Invoke still fires while its object is inactive; it is dropped when the object is destroyed.
        static void RunInvokes()
        {
            var due = invokes.FindAll(p => p.due <= Time.now + Eps);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Pending p in due)
            {
                if (!invokes.Remove(p) || p.owner.destroyed) continue;
                if (!Send(p.owner, p.name)) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.name + " couldn't be called.");
            }
            invokes.RemoveAll(p => p.owner.destroyed);
        }

        // ---- coroutines ----

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.go.name + "' is inactive!");
                return;
            }
            var r = new Routine { owner = owner, name = name };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines)
                if (r.owner == (object)owner && (name == null || r.name == name)) r.done = true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || r.frame == frame) continue;
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
                if (r.wakeAt <= Time.now + Eps) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds scaled time, an IEnumerator runs nested.
        static void Advance(Routine r)
        {
            r.frame = frame;
            r.wakeAt = 0;
            while (!r.done)
            {
                if (r.stack.Count == 0) { r.done = true; return; }
                IEnumerator e = r.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); r.done = true; return; }
                if (!more) { r.stack.Pop(); continue; }
                object y = e.Current;
                if (y is WaitForSeconds w) { r.wakeAt = Time.now + w.seconds; return; }
                if (y is IEnumerator inner) { r.stack.Push(inner); continue; }
                // Any other yielded value, such as WaitForEndOfFrame or WaitForFixedUpdate, just
                // resumes next frame like null, whereas Unity waits for what that instruction
                // names.
                return;
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) delayed.Add(new Delayed { obj = obj, due = Time.now + t });
            else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>OnDisable, then OnDestroy, then the object and its children are gone (== null).</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform here destroys its whole GameObject; Unity refuses and logs an
            // error instead.
            if (obj is Transform tr) obj = tr.go;
            if (obj is GameObject g)
            {
                var comps = new List<Component>();
                var gos = new List<GameObject>();
                Subtree(g, comps, gos);
                foreach (Component c in comps) Disable(c);
                foreach (Component c in comps) Finish(c);
                foreach (GameObject o in gos) { o.destroyed = true; objects.Remove(o); }
                if (g.tr.par != null) g.tr.par.children.Remove(g.tr);
                g.tr.par = null;
            }
            else if (obj is Component c)
            {
                Disable(c);
                Finish(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c.enableCalled) { c.enableCalled = false; Send(c, "OnDisable"); }
        }

        static void Finish(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopRoutines(mb, null); CancelInvokes(mb, null); }
        }

        // ---- placeholders ----

        /// <summary>Blank stand-ins for the null serialized reference fields of every component in the hierarchy (what the scene/prefab data would hold).</summary>
        public static void FillPlaceholders(GameObject root) { Fill(root, 0); }

        static void Fill(GameObject root, int depth)
        {
            var comps = new List<Component>();
            Subtree(root, comps, null);
            foreach (Component c in comps) FillFields(c, c.GetType(), c.go, depth);
        }

        static void FillFields(object target, Type type, GameObject owner, int depth)
        {
            for (Type t = type; t != null && !Object.IsCoreType(t) && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false)) continue;
                    Type ft = f.FieldType;
                    if (ft.IsValueType || ft == typeof(string) || ft.IsArray || ft.IsGenericType || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (f.GetValue(target) != null || IsSingleton(ft)) continue;
                    // Here a reference field that is still null gets a new child object,
                    // component, asset or serializable instance, up to three levels deep. In Unity
                    // such a field keeps whatever the scene or prefab data holds, including null.
                    object v = Placeholder(ft, f.Name, owner, depth);
                    if (v != null) f.SetValue(target, v);
                }
        }

        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "MSingleton`1") return true;
            return false;
        }

        static object Placeholder(Type ft, string name, GameObject owner, int depth)
        {
            if (ft == typeof(GameObject)) return Child(owner, name);
            if (ft == typeof(Transform)) return Child(owner, name).tr;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                Type ct = ft == typeof(Renderer) ? typeof(MeshRenderer) : ft == typeof(Collider) ? typeof(BoxCollider) : ft;
                if (depth >= 3 || ct.IsAbstract || Object.IsCoreType(ct)) return null;
                GameObject child = Child(owner, name);
                child.self = false;
                Component comp = child.AddComponent(ct);
                Fill(child, depth + 1);
                child.SetActive(true);
                return comp;
            }
            if (typeof(Material).IsAssignableFrom(ft) || typeof(Texture).IsAssignableFrom(ft) || typeof(AudioClip).IsAssignableFrom(ft) || typeof(Mesh).IsAssignableFrom(ft))
            {
                var asset = (Object)Activator.CreateInstance(ft, true);
                asset.name = name;
                return asset;
            }
            if (typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            if (ft == typeof(AnimationCurve)) return new AnimationCurve();
            if (!Attribute.IsDefined(ft, typeof(SerializableAttribute), false) || (ft.Namespace != null && ft.Namespace.StartsWith("System"))) return null;
            object o = Activator.CreateInstance(ft, true);
            if (depth < 3) FillFields(o, ft, owner, depth + 1);
            return o;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var g = new GameObject(name, owner.live);
            g.layer = owner.layer;
            g.tr.SetParent(owner.tr, false);
            return g;
        }

        // ---- scene ----

        /// <summary>Every live GameObject, active or not (prefab templates excluded).</summary>
        internal static List<GameObject> AllObjects() { return objects.FindAll(g => !g.destroyed); }

        /// <summary>Destroys every object and clears time, input, pending Invokes/coroutines/destroys and cached assets; for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.tr.par == null) DestroyNow(g);
            objects.Clear(); invokes.Clear(); routines.Clear(); toDestroy.Clear(); delayed.Clear();
            inputEvents.Clear(); held.Clear(); pressed.Clear(); released.Clear();
            pointer = Vector3.zero;
            frame = 0;
            Time.Reset();
            Screen.w = Screen.DefaultWidth; Screen.h = Screen.DefaultHeight;
            QuitRequested = false;
            Resources.Clear();
            PlayerPrefs.Unload();
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (GameObject g in AllObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Send(c, "OnApplicationQuit");
        }
    }
}
