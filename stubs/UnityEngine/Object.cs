// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and the inspector attributes. The life cycle itself lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0, Type t1 = null, Type t2 = null) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
        /// <summary>
        /// Equals checks reference identity only. Unity's Object.Equals applies the same rule as
        /// ==, where a destroyed object counts as null. Here a destroyed object's Equals(null) is
        /// false even though == null is true.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        // Unity's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // This walks up to the root and keeps that whole hierarchy, even when the target is a
            // child. Unity honours DontDestroyOnLoad only for root objects and logs a warning
            // otherwise. So in this stub, calling it on a child also preserves the child's root
            // and all of that root's descendants.
            if (!(go is null)) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, null);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.live) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool selfActive = true, live, keep, asset, building;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            Engine.Register(this, rect ? new RectTransform() : new Transform());
            live = activeInHierarchy;
            if (components != null) foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, Transform transform) { this.name = name; building = true; Engine.Register(this, transform); }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
            => selfActive && !destroyed && (m_Transform.m_Parent is null ? !asset && !building : m_Transform.m_Parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            selfActive = value;
            Engine.Refresh(this);
        }
        // activeInHierarchy, except that a prefab asset counts as active (GetComponentsInChildren on a prefab).
        internal bool ActiveChain() => selfActive && !destroyed && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.ActiveChain());

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.ActiveChain()) return;
            foreach (var c in go.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in go.m_Transform.children.ToArray()) Collect(ch.gameObject, inactive, list);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.live) continue;
                if (name.Contains('/'))
                {
                    var path = name.TrimStart('/').Split('/');
                    if (go.name != path[path.Length - 1]) continue;
                    var t = go.transform; int i = path.Length - 1;
                    while (i > 0 && !(t.m_Parent is null) && t.m_Parent.name == path[i - 1]) { t = t.m_Parent; i--; }
                    if (i == 0 && (!name.StartsWith("/") || t.m_Parent is null)) return go;
                }
                else if (go.name == name) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started, enabledCalled;
        public GameObject gameObject => go;
        public Transform transform => go?.m_Transform;
        public override string name { get => go?.name; set { if (!(go is null)) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = value == null ? Engine.FindMethod(GetType(), methodName, 0) ?? Engine.FindMethod(GetType(), methodName, 1) : Engine.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// This value is stored separately from localRotation, and setting one never changes the
        /// other. In Unity both properties describe the same rotation.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }
        public Vector3 position
        {
            // World position is the sum of local positions up the parent chain, and parent
            // rotation and scale are ignored, unlike Unity. For example, a child at local (1,0,0)
            // under a parent at (5,0,0) with scale (2,2,2) reports (6,0,0) here, where Unity gives
            // (7,0,0). The setter uses the same sum in reverse.
            get => (m_Parent is null ? Vector3.zero : m_Parent.position) + localPosition;
            set => localPosition = value - (m_Parent is null ? Vector3.zero : m_Parent.position);
        }
        public Vector3 lossyScale => m_Parent is null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.m_Parent is null)) t = t.m_Parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This enumerates a copy of the child list taken when the enumeration starts. Children
        /// reparented inside a foreach are therefore neither skipped nor visited twice. Unity
        /// instead walks the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; !(t is null); t = t.m_Parent) if (ReferenceEquals(t, this)) return;
            Reparent(p, worldPositionStays);
            Engine.Refresh(gameObject);
        }
        internal void Reparent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = pos;
        }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
        /// <summary>Kept as plain angles (no effect on positions).</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        internal virtual void CopyFrom(Transform t) { localPosition = t.localPosition; localScale = t.localScale; localRotation = t.localRotation; localEulerAngles = t.localEulerAngles; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
        }
    }
}
