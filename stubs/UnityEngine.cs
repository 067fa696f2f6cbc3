// Stand-in for the Unity engine: the members that src/ calls, and the engine's own running
// (scene objects, messages sent by name, fixed frames) for the host's part in example/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }
    public class Sprite { public string name; }
    public class AudioClip { public string name; }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public class GameObject
    {
        public string name;
        public Transform transform;
        bool active = true;
        internal List<Component> components = new List<Component>();
        internal Action destroyed;
        public GameObject(string name) { this.name = name; Engine.objects.Add(this); transform = AddComponent<Transform>(); }
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
                if (found == null && child.gameObject.activeSelf)
                    found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale = Vector3.one;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
                t = t?.children.FirstOrDefault(c => c.gameObject.name == n);
            return t;
        }
    }

    public class Collider2D : Component { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Play only records the clip in played and makes no sound, unlike Unity's AudioSource.
        /// </summary>
        public void Play() => played.Add(clip);
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.05 seconds for every frame, unlike Unity, where deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static readonly float deltaTime = 0.05f;
    }

    public enum SystemLanguage { Chinese, English }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// The language comes from the LANG variable, where a value starting with "zh" means
        /// Chinese; Unity asks the operating system instead.
        /// </summary>
        public static SystemLanguage systemLanguage = (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
        /// <summary>
        /// A settable field here, so the host can switch the network off; in Unity this is a
        /// read-only property.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>Kept in a plain text file, a "key=value" line a key.</summary>
    public static class PlayerPrefs
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        static string file = "playerprefs.txt";
        static Dictionary<string, string> data;
        public static string path { get => file; set { file = value; data = null; } }
        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (string l in File.ReadAllLines(file).Where(l => l.Contains('=')))
                        data[l.Substring(0, l.IndexOf('='))] = l.Substring(l.IndexOf('=') + 1);
                return data;
            }
        }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, inv, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, inv, out float f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value.ToString(inv);
        public static void SetFloat(string key, float value) => Data[key] = value.ToString("R", inv);
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();
        public static void Save() => File.WriteAllLines(file, Data.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>The engine's running, for the host's part: it builds the scene, then calls Frame.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static long frameCount;
        static IEnumerable<Component> Live => objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList());

        /// <summary>Calls the component's method of that name, private ones too, as the engine's messages do.</summary>
        public static void Send(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

        public static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in Live) Send(c, message, args);
        }

        /// <summary>Awake for components whose object is active for the first time, then Start, Update, EveryUpdate and the tweens.</summary>
        public static void Frame()
        {
            // Awake waits for the next Frame here, unlike Unity, which calls it as soon as a
            // component is added to an active object; components on inactive objects wait until
            // they and their parents are active.
            foreach (Component c in Live) if (awoken.Add(c)) Send(c, "Awake");
            foreach (Component c in Live) if (started.Add(c)) Send(c, "Start");
            Broadcast("Update");
            UniRx.Observable.updates.OnNext(frameCount++);
            DG.Tweening.DOTween.Update(Time.deltaTime);
        }

        public static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime) Frame();
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys the scene's objects, ending what they subscribed to and their tweens.</summary>
        public static void Unload()
        {
            foreach (GameObject o in objects) o.destroyed?.Invoke();
            objects.Clear();
            awoken.Clear();
            started.Clear();
            DG.Tweening.DOTween.running.Clear();
        }
    }
}
