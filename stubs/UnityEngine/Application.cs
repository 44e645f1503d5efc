// Stands in for Unity's engine (UnityEngine): the application, log, resources, time and the
// machine's facts. The host sets the paths and flags.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath = "";
        public static string dataPath = "";
        public static string identifier = "";
        public static string version = "";
        public static bool isMobilePlatform;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static void Quit()
        {
            // Only raises Engine.quitRequested for the host to see, and frames go on; Unity closes
            // the player instead.
            Engine.quitRequested = true;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Time
    {
        static Stopwatch clock = Stopwatch.StartNew();
        static float last;

        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        /// <summary>
        /// This is the unscaled time between two Ticks, with no upper limit. Unity scales deltaTime
        /// by Time.timeScale and caps it at Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get; private set; }

        internal static void Tick()
        {
            float now = realtimeSinceStartup;
            deltaTime = now - last;
            last = now;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    // Assets under <dataPath>/Resources: a TextAsset from a .txt or .bytes file, anything else a
    // blank placeholder named by its file.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
                return null;
            foreach (string found in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
            {
                string ext = Path.GetExtension(found);
                T asset = null;
                if (typeof(T) != typeof(TextAsset))
                    asset = (T)Activator.CreateInstance(typeof(T), true);
                else if (ext == ".txt" || ext == ".bytes")
                    asset = new TextAsset { bytes = File.ReadAllBytes(found) } as T;
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// Frees nothing, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is already done when returned, while Unity's unload runs over later
            // frames.
            return new AsyncOperation { isDone = true };
        }
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsLinux()) return OperatingSystemFamily.Linux;
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                return OperatingSystemFamily.Other;
            }
        }

        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public static class StaticBatchingUtility
    {
        // Batching is the renderer's work; nothing is rendered here.
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);
    }
}
