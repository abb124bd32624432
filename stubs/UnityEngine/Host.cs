// Stand-in for the Unity engine (not Unity's code): the player loop that a host steps frame by
// frame, with time, input, scenes, assets, saved values, random numbers and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player does around the scripts: the host registers scenes and assets, queues
    /// input and steps frames.
    /// </summary>
    public static class Host
    {
        internal static bool building;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string sceneToLoad;
        private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static List<Routine> routines = new List<Routine>();
        private static Vector3? click;
        private static KeyCode? key;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void AddAsset(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>
        /// A mouse click at screen pixels, seen by the scripts in the next frame only.
        /// </summary>
        public static void Click(Vector3 point)
        {
            click = point;
        }

        public static void Press(KeyCode code)
        {
            key = code;
        }

        /// <summary>
        /// One frame: input, Update, coroutines, physics, animators, destroys, then a scene load.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.click = click != null;
            Input.mousePosition = click ?? Input.mousePosition;
            Input.key = key;
            click = null;
            key = null;

            foreach (GameObject obj in objects.ToArray())
            {
                foreach (Component component in obj.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabled && obj.activeInHierarchy)
                    {
                        if (!behaviour.started)
                        {
                            behaviour.started = true;
                            behaviour.Send("Start");
                        }
                        behaviour.Send("Update");
                    }
                }
            }

            foreach (Routine routine in routines.ToArray())
            {
                GameObject owner = routine.owner.gameObject;
                routine.wait -= Time.deltaTime;
                if (!objects.Contains(owner) || !owner.activeInHierarchy || (routine.wait <= 0 && !Advance(routine)))
                    routines.Remove(routine);
            }

            Physics2D.Step(Time.deltaTime);

            foreach (GameObject obj in objects.ToArray())
            {
                obj.GetComponent<Animator>()?.Step(obj.activeInHierarchy, Time.deltaTime);
            }

            foreach (GameObject obj in destroyed.ToArray())
            {
                Remove(obj);
            }
            destroyed.Clear();

            if (sceneToLoad != null)
                Load();
        }

        /// <summary>
        /// Destroys every scene object, then builds the scene and wakes it.
        /// </summary>
        private static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject obj in objects.ToArray())
            {
                Remove(obj);
            }
            routines.Clear();
            Physics2D.contacts.Clear();
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.transform.parent == null)
                    Wake(obj);
            }
        }

        private static void Remove(GameObject obj)
        {
            if (!objects.Remove(obj))
                return;
            obj.transform.parent = null;
            foreach (Transform child in obj.transform)
            {
                Remove(child.gameObject);
            }
            foreach (Component component in obj.components)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                    behaviour.Send("OnDestroy");
            }
        }

        /// <summary>
        /// Awake, once, on each behaviour of an active object and its active children.
        /// </summary>
        internal static void Wake(GameObject obj)
        {
            if (!obj.activeInHierarchy)
                return;
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            }
            foreach (Transform child in obj.transform)
            {
                Wake(child.gameObject);
            }
        }

        internal static void SendAll(GameObject obj, string message, params object[] args)
        {
            foreach (Component component in obj.components.ToArray())
            {
                (component as MonoBehaviour)?.Send(message, args);
            }
        }

        /// <summary>
        /// Runs the routine up to its first yield at once.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
                routines.Add(routine);
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
                return false;
            routine.wait = (routine.body.Current as WaitForSeconds)?.seconds ?? 0;
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Kept across scene loads. At 0 the frames still run, with no time passing.
        /// </summary>
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        X,
    }

    public static class Input
    {
        internal static bool click;
        internal static KeyCode? key;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && click;
        }

        public static bool GetKeyDown(KeyCode code)
        {
            return key == code;
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// Leaves out max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    /// <summary>
    /// Saved values live in a file in the working directory, read again on each get.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string Path = "PlayerPrefs.txt";
        private static Dictionary<string, int> unsaved = new Dictionary<string, int>();

        private static Dictionary<string, int> Read()
        {
            if (!File.Exists(Path))
                return new Dictionary<string, int>();
            return File.ReadAllLines(Path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return unsaved.TryGetValue(key, out int value) || Read().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            unsaved[key] = value;
        }

        public static void Save()
        {
            Dictionary<string, int> values = Read();
            foreach (KeyValuePair<string, int> pair in unsaved)
            {
                values[pair.Key] = pair.Value;
            }
            File.WriteAllLines(Path, values.Select(pair => pair.Key + "=" + pair.Value));
            unsaved.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The asset the host registered under this path, else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Host.assets.TryGetValue(path, out Object asset);
            return asset as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }
    }
}
