// Stand-in for the Unity engine: only the members that src/ calls, plus Engine, which the start uses
// to drive it. A flat list of scene objects; no hierarchy, physics, rendering or audio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's part: scenes, frames, messages and Invoke timers.</summary>
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        public static string scene, pending;
        static readonly List<(MonoBehaviour b, string m, double due)> timers = new List<(MonoBehaviour, string, double)>();
        static double clock;

        public static void Reset()
        {
            objects.Clear(); timers.Clear(); PlayerPrefs.values.Clear();
            scene = pending = null; clock = 0; Time.timeScale = 1; AudioListener.volume = 1;
            Advertisements.Advertisement.loaded = false; Input.pressed = null;
        }

        internal static void Later(MonoBehaviour b, string m, float t) => timers.Add((b, m, clock + t));

        static List<MonoBehaviour> Live() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        public static void Frame(float length)
        {
            if (pending != null)
            {
                objects.Clear(); timers.Clear(); scene = pending; pending = null;
                scenes[scene]();
            }
            Time.deltaTime = length * Time.timeScale;
            var live = Live();
            // Awake runs here, at the start of the first frame after an object appears, unlike
            // Unity, which runs it during scene load or inside Instantiate; an object made during
            // a Start call gets Awake and Start only on the next frame.
            foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in live.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live().Where(b => b.started && b.gameObject.activeSelf)) Call(b, "Update");
            Input.pressed = null;
            clock += Time.deltaTime;
            foreach (var t in timers.Where(t => t.due <= clock).ToList()) { timers.Remove(t); Call(t.b, t.m); }
        }

        /// <summary>A message by name, as the engine sends it; an exception is printed and the frame goes on.</summary>
        public static void Call(object target, string name, params object[] args)
        {
            var m = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            try { m?.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>Trigger and collision messages; a hidden object gets none.</summary>
        public static void Send(GameObject o, string name, params object[] args)
        {
            if (o.activeSelf) foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) Call(b, name, args);
        }
    }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = (GameObject)original;
            var copy = new GameObject(o.name + "(Clone)") { tag = o.tag, activeSelf = o.activeSelf };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in o.components) copy.components.Add(c.CopyTo(copy));
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity, which also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject o)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = o;
            if (c is MonoBehaviour b) b.awoken = b.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void Invoke(string methodName, float time) => Engine.Later(this, methodName, time);
        /// <summary>
        /// Writes to standard error, where Unity logs through Debug.Log.
        /// </summary>
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static float Distance(Vector3 a, Vector3 b) =>
            MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion { }

    public class Collider : Component { }
    public class Collision { public GameObject gameObject; }
    public class Rigidbody : Component { public Vector3 velocity; }
    public class MeshRenderer : Component { public bool enabled = true; }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener { public static float volume = 1; }
    public static class Time { public static float timeScale = 1, deltaTime; }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory and emptied by Engine.Reset, unlike Unity, which saves prefs between
        /// runs.
        /// </summary>
        internal static Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static KeyCode? pressed;
        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    public static class Application
    {
        /// <summary>
        /// Gives the position among the Engine.scenes keys, not Unity's build-settings index.
        /// </summary>
        public static int loadedLevel => Engine.scenes.Keys.ToList().IndexOf(Engine.scene);
        public static void LoadLevel(int index) => LoadLevel(Engine.scenes.Keys.ElementAt(index));
        public static void LoadLevel(string name) => Engine.pending = name;
        public static void OpenURL(string url) => Console.Error.WriteLine("open " + url);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Application.LoadLevel(name);
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool loaded;
        public static bool IsReady() => loaded;
    }
}
