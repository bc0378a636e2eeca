// Stand-in for the Unity engine's scripting API (UnityEngine), not the engine: only the members that
// the game's scripts and the example call. Host.cs plays the engine's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name;

        static bool Dead(Object o) => o is null || o.destroyed;

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Returns an active deep copy, children and components included.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone(null);
            copy.transform.position = position;
            // Forced active, while Unity's copy keeps the original's active state.
            copy.SetActive(true);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // A delayed Destroy waits on the host's timers; without a delay the object dies at
            // once here, whereas Unity destroys it after the current Update loop.
            if (t > 0) Host.After(t, null, () => Destroy(obj));
            else if (obj is GameObject go) go.Kill();
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Live().SelectMany(g => g.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool active => activeSelf;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        // Awake runs once for each component, when its object is first active outside a scene load.
        internal void Wake()
        {
            if (Host.Loading || !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (!c.awake)
                {
                    c.awake = true;
                    c.Message("Awake");
                }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
        }

        /// <summary>
        /// The Transform is kept outside the component list, so GetComponent&lt;Transform&gt;()
        /// gives null here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Wake();
            return c;
        }

        /// <summary>
        /// A message that no component handles is ignored here; Unity's SendMessage by default
        /// reports an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray()) c.Message(methodName, value);
        }

        /// <summary>
        /// An undefined tag gives an empty result here; Unity throws for tags it does not know.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        internal GameObject Clone(Transform parent)
        {
            // The copy keeps the original's name, whereas Unity names it with "(Clone)" appended.
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component c in components) copy.components.Add(c.CopyTo(copy));
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }

        internal void Kill()
        {
            destroyed = transform.destroyed = true;
            Host.Objects.Remove(this);
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awake, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awake = copy.started = false;
            return copy;
        }

        // Calls a message method such as Awake or OnCollisionEnter2D when the script has one.
        internal void Message(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && !destroyed)
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);

        public void Invoke(string methodName, float time) => Host.After(time, this, () => Message(methodName));
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2 normalized
        {
            get
            {
                float m = MathF.Sqrt(x * x + y * y);
                return m > 0 ? new Vector2(x / m, y / m) : this;
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the program; null when there is none.
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new T { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    // Kept in a plain file in the working directory, so progress survives between runs.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string productName = "Bricks";
    }

    public enum KeyCode { Space }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The host sets this frame's key and touches; they are cleared after the frame.
    public static class Input
    {
        public static KeyCode? keyDown;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>
        /// Only recorded: no contact here consults the set, while Unity stops collisions between
        /// the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) ignored.Add((layer1, layer2));
            else ignored.Remove((layer1, layer2));
        }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer here; Unity returns -1 for it.
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        public static int RandomRange(int min, int max) => rng.Next(min, max);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>
        /// Prints the clip's name instead of playing audio.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }
}
