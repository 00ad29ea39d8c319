// Stand-in for the game engine's player loop and services (the engine is not on these machines):
// scenes built by registered builders, frames of a fixed length, messages, coroutines, trigger
// events, prefs kept in memory and in a file, and the few device settings the scripts touch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 seconds of unscaled time, whereas Unity's frame time
        /// varies with the device.
        /// </summary>
        public const float FrameTime = 0.02f;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int? pendingScene;
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static bool building;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;

            public bool Next()
            {
                if (!steps.MoveNext()) return false;
                wait = steps.Current is WaitForSeconds w ? w.seconds : 0;
                return true;
            }
        }

        // The scene's objects, in the order they were made.
        public static IEnumerable<GameObject> Objects
        {
            get { return components.OfType<Transform>().Select(t => t.gameObject).ToArray(); }
        }

        internal static IEnumerable<T> Active<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.IsDestroyed && c.gameObject.activeInHierarchy).ToArray();
        }

        // Takes an object and its children out of the scene: an asset that Instantiate clones.
        public static void MakePrefab(GameObject root)
        {
            root.inScene = false;
            foreach (Component c in root.components) components.Remove(c);
            foreach (Transform child in root.transform.children) MakePrefab(child.gameObject);
        }

        internal static void Register(Component c)
        {
            c.gameObject.inScene = true;
            components.Add(c);
            if (!building) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && !b.IsDestroyed && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        // Destroys the scene's objects and builds the scene of that index; Awake follows the wiring.
        public static void LoadScene(int index)
        {
            foreach (Component c in components) c.gameObject.destroyed = true;
            components.Clear();
            routines.Clear();
            touching.Clear();
            Application.loadedLevel = index;
            building = true;
            try
            {
                Scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (Component c in components.ToArray()) Wake(c);
        }

        // Runs the game for that much unscaled time.
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step();
        }

        // One frame; true when it ended by loading a scene.
        public static bool Step()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (Component c in components.ToArray()) Wake(c);
            foreach (MonoBehaviour b in Live())
            {
                if (b.started) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "Update");
            Triggers();
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                r.wait -= Time.deltaTime;
                if (r.wait > 1e-4f) continue;
                bool more = false;
                if (!Guard(r.owner, "coroutine", () => more = r.Next()) || !more) routines.Remove(r);
            }
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "LateUpdate");
            foreach (Object o in doomed.ToArray()) Remove(o);
            doomed.Clear();
            if (pendingScene == null) return false;
            int index = pendingScene.Value;
            pendingScene = null;
            LoadScene(index);
            return true;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return components.OfType<MonoBehaviour>().ToArray().Where(b => b.enabled && !b.IsDestroyed && b.gameObject.activeInHierarchy);
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component c)
            {
                components.Remove(c);
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)o;
            components.RemoveAll(x => x.gameObject == go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
        }

        // A trigger box that starts to overlap a box of another object tells the behaviours of both.
        static void Triggers()
        {
            BoxCollider[] boxes = Active<BoxCollider>().ToArray();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    // Unlike Unity, no Rigidbody is needed, only box colliders are tested by their
                    // bounds, and there is no OnTriggerStay or OnTriggerExit.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    SendAll(a.gameObject, "OnTriggerEnter", b);
                    SendAll(b.gameObject, "OnTriggerEnter", a);
                }
            }
            touching = now;
        }

        static void SendAll(GameObject go, string message, object argument)
        {
            // Disabled behaviours get no trigger message here, while Unity sends trigger messages
            // to disabled MonoBehaviours too.
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled && !b.IsDestroyed) Send(b, message, argument);
        }

        static void Send(MonoBehaviour b, string message, params object[] arguments)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Guard(b, message, () => method.Invoke(b, arguments));
        }

        // An exception from a script is written to the console, and the frame goes on.
        static bool Guard(MonoBehaviour b, string message, Action call)
        {
            try
            {
                call();
                return true;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.Log(e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + message + ")");
                return false;
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
    }

    // Counts scaled time, so a paused game keeps it waiting.
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        // The scene is loaded at the end of the frame.
        public static void LoadLevelAsync(int index)
        {
            Engine.pendingScene = index;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Setting it changes nothing here, while in Unity it controls whether the device may dim
        /// and sleep.
        /// </summary>
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    // The stand-in device is a phone.
    public static class SystemInfo
    {
        /// <summary>
        /// Unity reports the device it runs on; this always answers Handheld.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }

    // There is no renderer: drawn lines are written to the console.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            Log("line " + start + " to " + end + " " + color);
        }

        /// <summary>
        /// An empty body: Unity clears its developer console, but lines already written to the
        /// console here stay.
        /// </summary>
        public static void ClearDeveloperConsole()
        {
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max is exclusive.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    // Kept in memory; Load and Save keep them in a file of key=value lines.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out string value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Load(string path)
        {
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int at = line.IndexOf('=');
                if (at > 0) values[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
        }

        public static void Save(string path)
        {
            File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
        }
    }
}
