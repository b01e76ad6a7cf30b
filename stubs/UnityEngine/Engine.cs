// Stand-in for the Unity engine's player loop: component life cycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy), coroutines and their yield instructions, Time, deferred Destroy,
// Instantiate (hierarchy copy) and EngineHost, the host's part that drives frames.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugins")]

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame as deferred plug-in actions, Start (up to ten passes, so components enabled by
    /// a Start start in the same frame), Update, timed coroutines, LateUpdate, end-of-frame
    /// coroutines and due destroys; unlike Unity there is no FixedUpdate or rendering, and
    /// deltaTime is a fixed step set by the host.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait; internal int waitFrame; internal float waitUntil; internal bool done;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 30;
        /// <summary>
        /// This value is only stored: in Unity, timeScale scales deltaTime and how fast Time.time
        /// grows, but frames here advance time by deltaTime whatever timeScale holds, so a zero
        /// timeScale pauses nothing.
        /// </summary>
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static bool inFrame;
        internal static int pendingScene = -1;
        internal static int pendingRequests;
        internal static readonly List<Action> later = new List<Action>();
        /// <summary>Runs an action at the start of the next frame (plug-in stand-ins' asynchronous answers).</summary>
        internal static void Later(Action a) => later.Add(a);
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            EngineHost.Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args)
                        return m;
            return null;
        }

        internal static object Send(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m)) messages[key] = m = FindMethod(b.GetType(), message, 0);
            if (m == null) return null;
            try { return m.Invoke(b, null); } catch (Exception e) { Report(e); return null; }
        }

        internal static void Register(GameObject go, Transform t)
        {
            go.m_Transform = t; t.go = go; go.components.Add(t);
            objects.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            if (type == typeof(RectTransform))
            {
                if (go.m_Transform is RectTransform rt0) return rt0;
                var old = go.m_Transform; var rt = new RectTransform { go = go };
                rt.CopyFrom(old);
                rt.m_Parent = old.m_Parent;
                if (!(old.m_Parent is null)) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
                foreach (var ch in old.children) { ch.m_Parent = rt; rt.children.Add(ch); }
                go.components[go.components.IndexOf(old)] = rt; go.m_Transform = rt;
                old.destroyed = true;
                return rt;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.live) Wake(c);
            return c;
        }

        static void Attach(GameObject go, Component c)
        {
            c.go = go; go.components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.m_Enabled && !b.enabledCalled && b.go.live && !b.destroyed) { b.enabledCalled = true; Send(b, "OnEnable"); }
        }

        static void Sleep(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            StopCoroutines(b, x => true);
            if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || b.go is null || !b.go.live || !b.awoken) return;
            if (b.m_Enabled && !b.enabledCalled) { b.enabledCalled = true; Send(b, "OnEnable"); }
            else if (!b.m_Enabled && b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        // Brings the notified state of go and its children in line with activeInHierarchy.
        internal static void Refresh(GameObject go)
        {
            bool want = go.activeInHierarchy;
            if (want != go.live)
            {
                go.live = want;
                foreach (var c in go.components.ToArray())
                {
                    if (go.live != want) break;
                    if (want) Wake(c); else Sleep(c);
                }
            }
            foreach (var ch in go.m_Transform.children.ToArray()) Refresh(ch.gameObject);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.go is null || !owner.go.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner) && !co.done && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine c && c.done) continue;
                co.wait = y; co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.waitUntil - 1e-5f;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                default: return !endOfFrame && Time.frameCount > co.waitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && Ready(co, endOfFrame)) Advance(co);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                void Walk(GameObject x) { all.Add(x); foreach (var ch in x.m_Transform.children.ToArray()) Walk(ch.gameObject); }
                Walk(g);
                foreach (var x in all)
                    if (x.live) { x.live = false; foreach (var c in x.components.ToArray()) Sleep(c); }
                foreach (var x in all)
                {
                    foreach (var c in x.components.ToArray())
                    {
                        if (c is MonoBehaviour b) { StopCoroutines(b, _ => true); if (b.awoken && !b.destroyed) Send(b, "OnDestroy"); behaviours.Remove(b); }
                        c.destroyed = true;
                    }
                    x.destroyed = true; x.live = false;
                    objects.Remove(x);
                }
                g.m_Transform.m_Parent?.children.Remove(g.m_Transform);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) return;
                Sleep(comp);
                if (comp is MonoBehaviour b) { if (b.awoken) Send(b, "OnDestroy"); behaviours.Remove(b); }
                comp.destroyed = true;
                comp.go?.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
            {
                var (obj, at) = destroys[i];
                if (at > Time.time + 1e-5f) continue;
                destroys.RemoveAt(i--);
                DestroyNow(obj);
            }
        }

        // ---- scenes ----
        internal static void LoadScene(int index, LoadSceneMode mode)
        {
            // Unity completes a load in the next frame for both modes; here a single load
            // requested inside a frame runs once that frame has ended, and an additive load, or
            // one made outside a frame, runs at once.
            if (inFrame && mode == LoadSceneMode.Single) { pendingScene = index; return; }
            DoLoad(index, mode);
        }

        static void DoLoad(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.m_Transform.m_Parent is null && !go.keep && !go.asset) DestroyNow(go);
            SceneManager.active = new Scene(index);
            try { SceneManager.RaiseLoaded(SceneManager.active, mode); } catch (Exception e) { Report(e); }
        }

        // ---- Instantiate ----
        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }
        static readonly object Skip = new object();

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) { var copy = (T)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<object, object>(new RefEq());
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (o, c) in pairs) CopyFields(o, c, map, 0);
            root.m_Transform.localPosition = src.m_Transform.position;
            if (!(parent is null))
            {
                if (!worldStays) root.m_Transform.localPosition = src.m_Transform.localPosition;
                root.m_Transform.Reparent(parent, worldStays);
            }
            if (position.HasValue) root.m_Transform.position = position.Value;
            root.building = false;
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var t = (Transform)Activator.CreateInstance(src.m_Transform.GetType(), true);
            var g = new GameObject(src.name, t) { tag = src.tag, layer = src.layer, selfActive = src.selfActive };
            t.CopyFrom(src.m_Transform);
            map[src] = g; map[src.m_Transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in src.m_Transform.children)
            {
                var cg = CopyTree(ch.gameObject, map, pairs);
                cg.building = false;
                cg.m_Transform.m_Parent = t; t.children.Add(cg.m_Transform);
            }
            return g;
        }

        static bool Serialized(FieldInfo f)
            => !f.IsStatic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    var v = MapValue(f.GetValue(from), map, depth, false);
                    if (!ReferenceEquals(v, Skip)) f.SetValue(to, v);
                }
        }

        static object MapValue(object v, Dictionary<object, object> map, int depth, bool element)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return element ? v : Skip;
            if (v is Array a)
            {
                // Unity does not serialize multidimensional arrays, but here they are copied
                // shallowly; inside arrays and lists, delegates and objects of unserializable
                // types keep the original's reference.
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(MapValue(a.GetValue(i), map, depth, true), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(MapValue(e, map, depth, true));
                return nl;
            }
            // Plain [Serializable] classes outside System namespaces are deep-copied down to depth
            // 8. Past that depth, a field keeps the value the clone's constructor gave it, and a
            // list or array element keeps the original reference. An object reached twice becomes
            // one shared copy through the map, where Unity's serializer gives separate copies.
            bool data = (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System") && depth < 8;
            if (!data) return element ? v : Skip;
            if (map.TryGetValue(v, out var done)) return done;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = copy;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- frame ----
        internal static void RunFrame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.time += Time.deltaTime;
                var now = later.ToArray(); later.Clear();
                foreach (var a in now) try { a(); } catch (Exception e) { Report(e); }
                for (int pass = 0; pass < 10; pass++)
                {
                    var pending = behaviours.Where(b => !b.started && b.awoken && b.m_Enabled && b.go.live && !b.destroyed).ToList();
                    if (pending.Count == 0) break;
                    foreach (var b in pending)
                    {
                        if (b.started || !b.m_Enabled || !b.go.live || b.destroyed) continue;
                        b.started = true;
                        if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                    }
                }
                foreach (var b in behaviours.ToArray()) if (b.started && b.m_Enabled && b.go.live && !b.destroyed) Send(b, "Update");
                RunCoroutines(false);
                foreach (var b in behaviours.ToArray()) if (b.started && b.m_Enabled && b.go.live && !b.destroyed) Send(b, "LateUpdate");
                RunCoroutines(true);
                RunDestroys();
                Input.EndFrame();
            }
            finally { inFrame = false; }
            while (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; DoLoad(s, LoadSceneMode.Single); }
        }
    }

    /// <summary>The host's part: drives frames and sets what the device would (screen, touches, mouse).</summary>
    public static class EngineHost
    {
        /// <summary>Exceptions thrown by scripts (messages, coroutines); they are logged and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Raised by Reset, so plug-in stand-ins can clear their own state.</summary>
        public static event Action OnReset;
        public static float DeltaTime { set => Time.deltaTime = value; }

        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray()) if (!go.destroyed && go.m_Transform.m_Parent is null) Engine.DestroyNow(go);
            foreach (var go in Engine.objects.ToArray()) Engine.DestroyNow(go);
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear(); Engine.destroys.Clear(); Engine.later.Clear();
            Engine.pendingScene = -1;
            PlayerPrefs.DeleteAll();
            Time.time = 0; Time.frameCount = 0; Time.deltaTime = 1f / 30; Time.timeScale = 1;
            SceneManager.ResetState();
            Input.ResetState();
            Screen.width = 1280; Screen.height = 720;
            Exceptions.Clear();
            OnReset?.Invoke();
        }

        public static void RunFrame() => Engine.RunFrame();
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.RunFrame(); }

        /// <summary>Runs frames until condition holds or maxSeconds of wall-clock time passed; a frame lasts its
        /// deltaTime of wall-clock time while web requests are pending, so that real HTTP keeps pace with the game.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds >= maxSeconds) return condition();
                Engine.RunFrame();
                // while a web request is out, a frame takes its own time, as on a device
                if (Volatile.Read(ref Engine.pendingRequests) > 0) Thread.Sleep((int)(Time.deltaTime * 1000));
            }
            return true;
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetTouches(params Touch[] touches) => Input.touches = touches ?? new Touch[0];
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        /// <summary>Marks a hierarchy as an asset: out of the scene, never updated, survives scene loads;
        /// Instantiate gives an active copy that is awoken as usual.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            var root = go.transform.root.gameObject;
            root.transform.Reparent(null, true);
            root.asset = true;
            Engine.Refresh(root);
            root.selfActive = true;
            return go;
        }
    }
}
