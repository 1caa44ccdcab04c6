// Stand-in for the Unity engine's services: time, input, application and scene loading, player
// prefs, logging, screen, device info and web requests (WWW, read from a folder on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt; time += dt; timeSinceLevelLoad += dt; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeSinceLevelLoad = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool[] held = new bool[3], was = new bool[3], next = new bool[3];
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get; internal set; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return held[button] && !was[button]; }
        public static bool GetMouseButtonUp(int button) { return !held[button] && was[button]; }
        internal static void NextFrame() { was = (bool[])held.Clone(); held = (bool[])next.Clone(); }
        internal static void Reset() { held = new bool[3]; was = new bool[3]; next = new bool[3]; mousePosition = Vector3.zero; touches = new Touch[0]; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>Set by the host: false, as on a device; Android unless the host says otherwise.</summary>
        public static bool isEditor { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get { return Host.pendingLoad != null; } }

        /// <summary>The load takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            if (!CanStreamedLevelBeLoaded(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Host.pendingLoad = name;
        }
        public static void LoadLevel(int index) { LoadLevel(Host.SceneName(index) ?? "#" + index); }
        /// <summary>
        /// Loads as LoadLevel does and returns nothing, unlike Unity, which returns an
        /// AsyncOperation and loads the level in the background.
        /// </summary>
        public static void LoadLevelAsync(string name) { LoadLevel(name); }
        public static bool CanStreamedLevelBeLoaded(string name) { return Host.HasScene(name); }
        public static bool CanStreamedLevelBeLoaded(int index) { return Host.SceneName(index) != null; }
        public static void OpenURL(string url) { Host.openedURLs.Add(url); }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Writes nothing, unlike Unity, where Save writes the modified prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Host.Log(message, false); }
        public static void LogError(object message) { Host.Log(message, true); }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
    }

    /// <summary>
    /// A web request. The setting GAME_WWW_ROOT names a folder on this machine: a URL's host and path
    /// are read from that folder (the query string dropped). Without the setting, or for a missing
    /// file, the request ends with an error.
    /// </summary>
    public class WWW
    {
        byte[] data;
        string url;
        public string error { get; private set; }
        /// <summary>
        /// Always true because the constructor reads the file at once, unlike Unity, where a
        /// request finishes over later frames and yielding it waits for that.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            string root = Environment.GetEnvironmentVariable("GAME_WWW_ROOT");
            if (string.IsNullOrEmpty(root)) { error = "Could not resolve host: no network (GAME_WWW_ROOT is not set)"; return; }
            Uri uri = new Uri(url);
            string path = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "404 Not Found";
        }

        /// <summary>
        /// The version is ignored and nothing is cached, unlike Unity, which keeps the download in
        /// its cache under that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        /// <summary>A PNG's size is read from its header.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] b = bytes;
            if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return;
            texture.size = new Vector2((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
        }

        /// <summary>A level pack lists its scene names one per line; loading it makes them loadable.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (error != null) return null;
                AssetBundle bundle = new AssetBundle();
                bundle.name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
                foreach (string line in text.Split('\n'))
                    if (line.Trim().Length > 0 && !Host.bundleScenes.Contains(line.Trim())) Host.bundleScenes.Add(line.Trim());
                return bundle;
            }
        }
    }

    public class AssetBundle : Object { }
}
