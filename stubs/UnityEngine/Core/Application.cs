// Stand-in for Unity's Application and Debug: a desktop player whose data folders sit under EngineHost.DataPath;
// log lines go to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Platform and reachability are settable here and version and product name below are
        /// fixed; Unity's are all read-only and come from the device and player settings.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0";
        public static string productName => "Games";
        public static string persistentDataPath => EngineHost.DataPath;
        public static string dataPath => Folder("Data");
        public static string temporaryCachePath => Folder("cache");

        static string Folder(string name) => Directory.CreateDirectory(Path.Combine(EngineHost.DataPath, name)).FullName;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            EngineHost.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            EngineHost.SendApplicationQuit();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message + " (" + context + ")");
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}
