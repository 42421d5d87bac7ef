// Stand-in for the Unity engine: objects, components, the player loop and coroutines, as far as
// the game's scripts use them. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // Unity's serializer follows [Serializable] and [NonSerialized]

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only GameObjects are queued; a component passed here is left in place, while Unity
            // would remove that component.
            if (obj is GameObject go) Engine.doomed.Add((go, Time.time + t));
        }

        /// <summary>Copies the object, its children and each component's serialized fields.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy's scripts get Awake and Start only in the next frame's passes, while Unity
            // runs Awake inside Instantiate for an active copy.
            GameObject copy = source.Copy(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    foreach (var f in Serializer.Fields(c.GetType()))
                        f.SetValue(pair.Value, Serializer.Clone(f.GetValue(c), map));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        public static T FindAnyObjectByType<T>() where T : Object =>
            Engine.Live<T>().FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => FindAnyObjectByType<T>();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>Makes an asset: the loop never runs it and no Find returns it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.asset;

        /// <summary>
        /// No OnEnable or OnDisable is sent here or anywhere else in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            // Deactivating stops the coroutines of the scripts below.
            if (!value) foreach (var r in Engine.routines) if (!r.owner.gameObject.activeInHierarchy) r.done = true;
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

        internal Component Add(Type type, bool fill)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (fill) Serializer.Fill(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            activeInHierarchy ? components.OfType<T>()
                .Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray()
                : new T[0];

        /// <summary>
        /// A tag that nothing carries gives null here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Live().FirstOrDefault(g => g.CompareTag(tag));
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Live().Where(g => g.CompareTag(tag)).ToArray();

        /// <summary>Calls the named method on every script of this object, as physics and pointer events do.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            // A script without the method is skipped silently; Unity's default SendMessage logs an
            // error when no script receives the message.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName, value);
        }

        internal GameObject Copy(Dictionary<Object, Object> map, Transform parent = null)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            Transform t = copy.transform;
            t.parent = parent;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            map[this] = copy;
            map[transform] = t;
            foreach (var c in components.Skip(1)) map[c] = copy.Add(c.GetType(), false);
            foreach (var child in transform.children) child.gameObject.Copy(map, t);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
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
            var r = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(r);
            r.Run();
            return r;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Transform root => parent is null ? this : parent.root;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        /// <summary>
        /// For a root object, SetAsLastSibling does nothing and GetSiblingIndex gives 0, while
        /// Unity orders and counts root objects among the scene's roots.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parent is null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }

        public int GetSiblingIndex() => parent is null ? 0 : parent.children.IndexOf(this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        float until;

        internal void Run()
        {
            frame = Engine.frameCount;
            if (!routine.MoveNext()) { done = true; return; }
            // Any yielded value other than WaitForSeconds, including a nested Coroutine or
            // IEnumerator, just waits one frame, while Unity waits for the nested routine to
            // finish.
            until = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal void Step()
        {
            if (!done && Engine.frameCount > frame && Time.time >= until) Run();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>The host's player loop.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(GameObject go, float at)> doomed = new List<(GameObject, float)>();
        internal static int frameCount;

        /// <summary>Runs one frame: Awake, Start, Update, coroutines, LateUpdate, video, then Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Scripts()) if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in Scripts()) if (b.enabled && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Scripts()) if (b.enabled && b.started) Call(b, "Update");
            foreach (var r in routines.ToArray()) r.Step();
            routines.RemoveAll(r => r.done);
            foreach (var b in Scripts()) if (b.enabled && b.started) Call(b, "LateUpdate");
            foreach (var v in Live<Video.VideoPlayer>().ToArray())
                if (v.enabled) v.Advance(Time.deltaTime);
            foreach (var d in doomed.ToArray())
                if (Time.time >= d.at) { doomed.Remove(d); DestroyNow(d.go); }
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy);
        internal static IEnumerable<T> Live<T>() => Live().SelectMany(g => g.components).OfType<T>();

        // Each script is checked again when its turn comes, as an earlier one may have turned it off.
        static IEnumerable<MonoBehaviour> Scripts() =>
            Live<MonoBehaviour>().ToArray()
                .Where(b => b.gameObject.activeInHierarchy);

        internal static void DestroyNow(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.transform.parent = null;
            // The scripts never get OnDestroy here, unlike Unity.
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
            foreach (var r in routines) if (ReferenceEquals(r.owner.gameObject, go)) r.done = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            // An exception in a script reaches the host as it is.
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    /// <summary>What Unity's serializer does for the scripts: fills serialized fields and copies them.</summary>
    static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        static bool IsPlainClass(Type t) => t.IsClass && t.IsSerializable && t != typeof(string) && !typeof(Object).IsAssignableFrom(t);

        /// <summary>Arrays, Lists, strings and [Serializable] classes are never null.</summary>
        internal static void Fill(object obj)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsPlainClass(t))
                {
                    object value = Activator.CreateInstance(t);
                    Fill(value);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Clone(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Clone(item, map));
                    return newList;
                case object plain when IsPlainClass(plain.GetType()):
                    object result = Activator.CreateInstance(plain.GetType());
                    foreach (var f in Fields(plain.GetType())) f.SetValue(result, Clone(f.GetValue(plain), map));
                    return result;
                default:
                    return value;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only the quitting event is raised and the program keeps running, while Unity's Quit ends
        /// the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
