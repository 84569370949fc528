// Stand-in for Unity's UnityEngine.Application, Screen, SystemInfo, Resources, LogType and ThreadPriority (engine not available here).
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_logCallback;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static string dataPath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "data"); }
        }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-standin");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

        internal static void ResetApp() { s_logCallback = null; isQuitting = false; }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            var cb = s_logCallback;
            if (cb == null) return;
            s_logCallback = null;
            try { cb(condition, stackTrace, type); }
            catch (Exception) { }
            finally { if (s_logCallback == null) s_logCallback = cb; }
        }

        public static void CaptureScreenshot(string filename)
        {
            var dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, new byte[0]);
        }

        // No browser or store here: the last URL asked for is kept.
        public static string openedURL { get; private set; }

        public static void OpenURL(string url) { openedURL = url; }

        // The host ends once the game asks to quit.
        public static bool isQuitting { get; private set; }

        public static void Quit() { isQuitting = true; }

        public static string loadedLevelName { get { return Engine.ActiveScene; } }
        public static int loadedLevel { get { return Engine.SceneIndex(Engine.ActiveScene); } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index) ?? "#" + index, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadAsync(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoadAsync(name, true); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
