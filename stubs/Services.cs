// Stand-in for the Unity engine (UnityEngine, UnityEngine.Analytics): PlayerPrefs kept in a file,
// Resources read from the folder beside the program, assets, audio, animator, renderers, GUI,
// attributes, analytics that prints its events, and the Android Java bridge that records its calls
// and prints the share intent. A plain replacement written from the game's calls, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Ints and strings, written to prefs.json under persistentDataPath by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (KeyValuePair<string, JsonElement> kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                values[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : kv.Value.GetString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public static class Resources
    {
        /// <summary>
        /// Resources/path.* beside the program: .xml or .txt gives a TextAsset, .png a Texture2D,
        /// or a Sprite when one is asked for.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(Texture2D));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type pngType)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            string name = Path.GetFileName(path);
            if (file.EndsWith(".png"))
            {
                Object image = pngType == typeof(Sprite) ? new Sprite() : new Texture2D();
                image.name = name;
                return image;
            }
            return new TextAsset { name = name, text = File.ReadAllText(file) };
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public int playCount { get; private set; }

        public void Play() { playCount++; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public IReadOnlyDictionary<string, bool> parameters => bools;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    /// <summary>Keeps the colour and depth set; DrawTexture draws nothing.</summary>
    public static class GUI
    {
        public static Color color = new Color(1f, 1f, 1f, 1f);
        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>
    /// A Java object seen through the bridge: it records the calls made on it. An instance call
    /// that returns an object returns this object (the Intent's setters chain); a static call or
    /// field gives a new object that remembers how it was made. startActivity prints the chooser's
    /// title and the intent's action, type, text and stream.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly List<(string method, object[] args)> calls = new List<(string, object[])>();

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        object[] Last(string method) => calls.LastOrDefault(c => c.method == method).args;

        object Extra(string key) => calls.LastOrDefault(c => c.method == "putExtra" && (string)c.args[0] == key).args?[1];

        public void Call(string method, params object[] args)
        {
            calls.Add((method, args));
            if (method != "startActivity")
                return;
            object[] chooser = ((AndroidJavaObject)args[0]).Last("createChooser");
            AndroidJavaObject intent = (AndroidJavaObject)chooser[0];
            string stream = (string)(intent.Extra("android.content.Intent.EXTRA_STREAM") as AndroidJavaObject)?.Last("parse")?[0];
            Console.WriteLine("share: chooser \"" + chooser[1] + "\" action " + intent.Last("setAction")?[0] + " type " + intent.Last("setType")?[0] +
                              " text \"" + intent.Extra("android.content.Intent.EXTRA_TEXT") + "\" stream " + stream);
        }

        public T Call<T>(string method, params object[] args)
        {
            calls.Add((method, args));
            return (T)(object)this;
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            AndroidJavaObject result = new AndroidJavaObject(className);
            result.calls.Add((method, args));
            return (T)(object)result;
        }

        public T GetStatic<T>(string fieldName)
        {
            string field = className + "." + fieldName;
            return typeof(T) == typeof(string) ? (T)(object)field : (T)(object)new AndroidJavaObject(field);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Prints the event's name and values.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics: " + customEventName + " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
        }
    }
}
