// Stand-in for the Unity engine (UnityEngine.dll), not the engine: a scene of GameObjects and
// components that sends scripts their messages as Unity does, so the scripts in src/ run in a
// console. Only the members that src/ and the host program call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Copies the hierarchy into the scene; fields that point inside the original point at the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)" to it.
            GameObject copy = original.Copy(map);
            foreach (object o in map.Values)
                for (Type t = o.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(o, Remap(f.GetValue(o), map));
            copy.transform.SetParent(null);
            Engine.Refresh(copy, true);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is IList list)
            {
                IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; ++i)
                    if (copy.IsFixedSize) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        public static void Destroy(Object obj)
        {
            // This stub accepts only a GameObject (a component throws InvalidCastException) and
            // destroys it at once, running OnDisable and OnDestroy now; Unity also destroys
            // components and delays destruction until after the current Update loop.
            var gameObject = (GameObject)obj;
            gameObject.transform.SetParent(null);
            SceneManager.roots.Remove(gameObject);
            Kill(gameObject);
        }

        static void Kill(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component c in gameObject.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m)
                {
                    m.Sync(false);
                    if (m.awoken) m.Call("OnDestroy");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray()) Kill(child.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Scene().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene
        {
            get
            {
                Transform root = transform;
                while (root.parent is object) root = root.parent;
                return SceneManager.roots.Contains(root.gameObject);
            }
        }

        /// <summary>
        /// RectTransform among the types makes a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            SceneManager.roots.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Component AddComponent(Type type)
        {
            // Unity runs Awake and OnEnable of a script added to an active GameObject inside
            // AddComponent or the GameObject constructor; here they wait for the next Engine.Step
            // or Refresh.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this, value);
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Call(methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(g => g.tag == tag);

        internal GameObject Copy(Dictionary<object, object> map)
        {
            map[this] = Clone();
            foreach (Component c in components)
            {
                Object copy = c.Clone();
                if (copy is MonoBehaviour m) m.awoken = m.started = m.running = false;
                map[c] = copy;
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(map);
            return (GameObject)map[this];
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            T found = default(T);
            // This stub also searches inactive GameObjects, unlike Unity's one-argument
            // GetComponentInParent, which skips them.
            for (Transform t = transform; t is object && found == null; t = t.parent) found = t.GetComponent<T>();
            return found;
        }

        public T[] GetComponentsInChildren<T>() => Engine.Tree(gameObject).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            if (parent is null) SceneManager.roots.Remove(gameObject); else parent.children.Remove(this);
            // localPosition stays as it was; Unity's SetParent(p) keeps the world position by
            // default, which changes localPosition.
            parent = p;
            if (p is null) SceneManager.roots.Add(gameObject); else p.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; (this as MonoBehaviour)?.Sync(false); }
        }
    }

    public class Collider : Behaviour { }

    public class Sprite : Object { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, running;
        bool live => !destroyed && gameObject.activeInHierarchy && gameObject.inScene;

        /// <summary>
        /// Awake once, when first live and wake is asked; then OnEnable or OnDisable when running changes.
        /// </summary>
        internal void Sync(bool wake)
        {
            if (!awoken)
            {
                if (!wake || !live) return;
                awoken = true;
                Call("Awake");
            }
            if (running != (live && enabled))
            {
                running = !running;
                Call(running ? "OnEnable" : "OnDisable");
            }
        }

        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.target == this && i.method == methodName);
    }

    /// <summary>
    /// The host's side of the stand-in: the player loop, and prefabs kept out of the scene.
    /// </summary>
    public static class Engine
    {
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>
        /// Takes a root GameObject out of the scene: it wakes no script and no Find call sees it.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            SceneManager.roots.Remove(gameObject);
            return gameObject;
        }

        /// <summary>
        /// One frame: wakes what is new, then Start where due, FixedUpdate, Update and the due
        /// invokes; then time moves on by one fixed step.
        /// </summary>
        public static void Step()
        {
            foreach (GameObject root in SceneManager.roots.ToArray()) Refresh(root, true);
            MonoBehaviour[] scripts = Scene().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour s in scripts)
                if (s.running && !s.started)
                {
                    s.started = true;
                    s.Call("Start");
                }
            // Each frame runs exactly one FixedUpdate and then advances time by the fixed step;
            // Unity may run zero or several FixedUpdate calls per frame and advances Time.time by
            // the frame's own deltaTime.
            foreach (MonoBehaviour s in scripts) if (s.running && s.started) s.Call("FixedUpdate");
            foreach (MonoBehaviour s in scripts) if (s.running && s.started) s.Call("Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.target) i.target.Call(i.method);
            }
            Time.time += Time.fixedDeltaTime;
        }

        internal static void Refresh(GameObject gameObject, bool wake)
        {
            foreach (MonoBehaviour s in gameObject.components.OfType<MonoBehaviour>().ToArray()) s.Sync(wake);
            foreach (Transform child in gameObject.transform.children.ToArray()) Refresh(child.gameObject, wake);
        }

        /// <summary>
        /// The active GameObjects of the scene, depth first.
        /// </summary>
        internal static IEnumerable<GameObject> Scene() => SceneManager.roots.ToArray().SelectMany(Tree);

        internal static IEnumerable<GameObject> Tree(GameObject gameObject) => gameObject.activeSelf
            ? gameObject.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)).Prepend(gameObject)
            : Enumerable.Empty<GameObject>();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed here; in Unity fixedDeltaTime can be set, and 0.02 is only its default.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
    }

    public class SerializeField : Attribute { }

    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}
