// Stand-in for Unity's Application and SystemInfo (UnityEngine) and their enums: an Android handheld
// whose data folder is GAME_DATA (else ~/.local/share/game), online unless GAME_OFFLINE=1.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Unlike Unity, where dataPath is the game's own data folder and differs from
        /// persistentDataPath, this stub returns the same folder for both.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        public static string version { get { return "1.0.0"; } }
        public static string bundleIdentifier { get { return "com.example.game"; } }
        /// <summary>
        /// This stub always reports Android, whereas Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>
        /// This stub only logs the URL; Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        // Stops the host after the current command.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true, true); }
    }

    public static class SystemInfo
    {
        // Made once per data folder and kept there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceModel { get { return "Handheld"; } }
        public static string operatingSystem { get { return "Android OS"; } }
    }
}
