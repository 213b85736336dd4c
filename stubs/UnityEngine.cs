// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the members that the game's scripts and the
// start (example/) call. Objects, components and the scene tree work for real; devices do not (no sound, no browser).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // A deep copy of a prefab's hierarchy: references that pointed inside the prefab point into the copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be instantiated here: passing a component throws
            // InvalidCastException, whereas Unity copies its GameObject and returns the copied
            // component.
            GameObject copy = Clone((GameObject)(Object)original, null, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Copied(f.GetValue(c), map));
            SceneManager.roots.Add(copy);
            return (T)(Object)copy;
        }

        static GameObject Clone(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original name, whereas Unity appends "(Clone)".
            var to = new GameObject(from.name) { active = from.active };
            RectTransform t = (RectTransform)to.transform, f = (RectTransform)from.transform;
            t.localPosition = f.localPosition;
            t.localEulerAngles = f.localEulerAngles;
            t.sizeDelta = f.sizeDelta;
            t.pivot = f.pivot;
            if (!(parent is null)) t.SetParent(parent, false);
            map[from] = to;
            map[f] = t;
            foreach (Component c in from.components.Skip(1))
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = to;
                to.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in f.children) Clone(child.gameObject, t, map);
            return to;
        }

        static object Copied(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object k) ? k : o;
            if (value is Array a)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(Copied(a.GetValue(i), map), i);
                return c;
            }
            if (value is IList l)
            {
                var c = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in l) c.Add(Copied(e, map));
                return c;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate and accepts only GameObjects, unlike Unity, which defers it
            // to the end of the frame and can also remove single components.
            var g = (GameObject)obj;
            Transform p = g.transform.parent;
            if (p is null) SceneManager.roots.Remove(g);
            else p.children.Remove(g.transform);
            g.Kill();
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new RectTransform();
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// A GameObject built here belongs to no scene until it is parented or instantiated, unlike
        /// Unity, which adds new objects to the active scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => SceneManager.Objects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal void Kill()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Rotation is write-only here, and position ignores rotation and scale, unlike Unity's
        /// Transform.
        /// </summary>
        public Quaternion rotation { set => localEulerAngles = value.euler; }
        internal Vector3 position => parentT is null ? localPosition : parentT.position + localPosition;

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.Find(c => c.gameObject.name == part)) is null) return null;
            return t;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentT is null) SceneManager.roots.Remove(gameObject);
            else parentT.children.Remove(this);
            parentT = newParent;
            if (newParent is null) SceneManager.roots.Add(gameObject);
            else newParent.children.Add(this);
            if (worldPositionStays) localPosition = world - (newParent is null ? Vector3.zero : newParent.position);
        }

        /// <summary>
        /// A root object has no parent here, so this throws, whereas Unity returns its index among
        /// the scene roots.
        /// </summary>
        public int GetSiblingIndex() => parentT.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Min(index, parentT.children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    // The engine loop, driven by the host: Start once before the first FixedUpdate, for objects active in the hierarchy.
    public static class Engine
    {
        /// <summary>
        /// Only Start and FixedUpdate are sent; Awake, OnEnable and Update never run here, whereas
        /// Unity calls them.
        /// </summary>
        public static void Tick()
        {
            StartPending();
            foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "FixedUpdate");
        }

        public static void StartPending()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            SceneManager.Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Call(MonoBehaviour b, string message)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
    }

    public struct Quaternion
    {
        internal Vector3 euler;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class Input
    {
        /// <summary>
        /// The host sets this, whereas Unity reads it from the mouse.
        /// </summary>
        public static Vector3 mousePosition;
    }

    // The stand-in's screen: its size in pixels.
    public static class Screen
    {
        /// <summary>
        /// The size is fixed, whereas Unity reports the actual screen or window.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    // No browser here: the address is printed.
    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    // Named blank placeholders for art and sound.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // No sound device: keeps its volume and plays nothing.
    public class AudioSource : Component
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) { }
    }
}
