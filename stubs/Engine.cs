// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the player loop,
// coroutines, scene loading through builders that the start registers, time, screen, input and
// the log. A plain replacement written from the game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host side of the stand-in: the start and the tests register scene builders, load the
    /// first scene and run frames with the input of each frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene, activeScene;
        internal static int frame, levelLoadFrame;

        /// <summary>Set by Application.Quit; the start stops running frames.</summary>
        public static bool quit { get; internal set; }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>A clean world: no objects, no ads set up, and PlayerPrefs read from dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in objects.ToList())
                Object.Destroy(go);
            behaviours.Clear();
            routines.Clear();
            Physics2D.touching.Clear();
            Appodeal.Reset();
            pendingScene = activeScene = null;
            frame = levelLoadFrame = 0;
            quit = false;
            Input.Set(null, null);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            Load();
        }

        /// <summary>
        /// One frame: input, physics, Start, Update, coroutines, LateUpdate, OnGUI, then a
        /// pending scene load.
        /// </summary>
        public static void Frame(Touch[] touches = null, KeyCode[] keys = null)
        {
            frame++;
            Input.Set(touches, keys);
            Physics2D.Step();
            foreach (MonoBehaviour b in Live())
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Live())
                Send(b, "Update");
            foreach (Routine r in routines.ToList())
                if (r.frame < frame && frame >= r.resumeFrame)
                    Step(r);
            foreach (MonoBehaviour b in Live())
                Send(b, "LateUpdate");
            foreach (MonoBehaviour b in Live())
                Send(b, "OnGUI");
            if (pendingScene != null)
                Load();
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                Object.Destroy(go);
            behaviours.RemoveAll(b => !b);
            activeScene = name;
            levelLoadFrame = frame;
            Console.WriteLine("scene: " + name);
            build();
            AwakeAll();
        }

        static void AwakeAll()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b && !b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
        }

        // Behaviours that are alive, enabled and active when their turn comes.
        static IEnumerable<MonoBehaviour> Live()
        {
            AwakeAll();
            return behaviours.ToList().Where(b => b && b.enabled && b.awoken && b.gameObject.activeInHierarchy);
        }

        /// <summary>Calls the event function if the behaviour has it; an exception is logged.</summary>
        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                info?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame, resumeFrame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        static void Step(Routine r)
        {
            bool more = false;
            if (r.owner)
            {
                try
                {
                    more = r.body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.resumeFrame = r.body.Current is WaitForSeconds w ? frame + (int)Math.Ceiling(w.seconds / Time.deltaTime - 1e-4) : 0;
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float timeSinceLevelLoad => (Engine.frame - Engine.levelLoadFrame) * deltaTime;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 160f;
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; }

        public static void Quit() { Engine.quit = true; }

        /// <summary>Writes a blank placeholder PNG; a bare file name goes under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
            Console.WriteLine("screenshot: " + path);
        }
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static KeyCode[] keys = new KeyCode[0], lastKeys = new KeyCode[0];

        internal static void Set(Touch[] frameTouches, KeyCode[] frameKeys)
        {
            touches = frameTouches ?? new Touch[0];
            lastKeys = keys;
            keys = frameKeys ?? new KeyCode[0];
        }

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>True on the frame the key goes down: held now, not in the frame before.</summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("exception: " + exception); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
