// Stand-in for UnityEngine.Application, SystemInfo, Screen and SleepTimeout: the paths come from
// Engine.DataPath, OpenURL only logs, the device id is made once and kept in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type)
        {
            logMessageReceived?.Invoke(text, string.Empty, type);
        }

        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static string identifier
        {
            get { return "com.example.game"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // Sends OnApplicationQuit; the host stops after the command that quit.
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Quit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        // True when a scene of that name is registered with the SceneManager.
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return SceneManagement.SceneManager.CanLoad(levelName);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Headless"; }
        }

        // Stable per data folder: made on first use and kept in device_id.txt.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Engine.DataPath, "device_id.txt");
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, made);
                return made;
            }
        }
    }

    // Width and height are settable by the host (Unity's are read-only).
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
