// Stand-in for the Unity engine's platform services (UnityEngine): time, input, the log, the application, player
// preferences, screenshots and the Android Java bridge. The device is an Android phone; the Java bridge knows only
// the share intent, and starting it prints the share sheet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Both are the same frame time, unlike Unity, where deltaTime is scaled by Time.timeScale
        /// and unscaledDeltaTime is not.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
    }

    public static class Input
    {
        /// <summary>Where the last tap was; example/ sets it.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>The environment variable that names the data folder, and its default.</summary>
        public const string DataFolderSetting = "LAVA_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                // The folder comes from an environment variable or a savedata folder under the
                // current directory, unlike Unity, which gives a fixed folder per app.
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable(DataFolderSetting) ?? "savedata");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the device's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[browser] opens " + url);
    }

    /// <summary>Kept in a file under persistentDataPath, a "key=value" line each.</summary>
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, int> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        internal static void Forget() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each change is written to disk at once, unlike Unity, which writes preferences on
            // quit or on PlayerPrefs.Save.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 white PNG: nothing is rendered here.
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), BlankPng);
            Console.WriteLine("[screen] captured " + filename);
        }
    }

    public class AndroidJavaObject
    {
        private protected readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className) { }

        public T Call<T>(string methodName, params object[] args)
        {
            fields[methodName == "putExtra" ? (string)args[0] : methodName] = args.Last();
            return (T)(object)this;
        }

        // Starting the share chooser shows the share sheet.
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "startActivity") return;
            var chooser = (AndroidJavaObject)args[0];
            var intent = (AndroidJavaObject)chooser.fields["intent"];
            Console.WriteLine("[share sheet] " + chooser.fields["title"]);
            Console.WriteLine("[share sheet] text: " + intent.fields.GetValueOrDefault("android.intent.extra.TEXT"));
            Console.WriteLine("[share sheet] file: " + ((AndroidJavaObject)intent.fields["android.intent.extra.STREAM"]).fields["uri"]);
        }

        public T GetStatic<T>(string fieldName) => (T)fields[fieldName];

        public T CallStatic<T>(string methodName, params object[] args)
        {
            var result = new AndroidJavaObject(methodName);
            if (methodName == "parse") result.fields["uri"] = args[0];
            if (methodName == "createChooser")
            {
                result.fields["intent"] = args[0];
                result.fields["title"] = args[1];
            }
            return (T)(object)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            fields["ACTION_SEND"] = "android.intent.action.SEND";
            fields["EXTRA_STREAM"] = "android.intent.extra.STREAM";
            fields["EXTRA_TEXT"] = "android.intent.extra.TEXT";
            fields["currentActivity"] = new AndroidJavaObject("activity");
        }
    }
}
