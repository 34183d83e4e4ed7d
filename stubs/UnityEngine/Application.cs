// Stand-in for UnityEngine.Application (Unity engine): the data folders (under the folder that the
// environment variable UNITY_DATA_PATH names, by default one under the system temp dir) and level loading.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static readonly List<string> levels = new List<string>();
        // The levels that the build leaves out (a test or run names them; they come as downloaded bundles).
        public static readonly HashSet<string> levelsNotInBuild = new HashSet<string>();

        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }
        public static bool isPlaying = true;
        public static bool isEditor = false;

        internal static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "jetbee-data");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        static string Folder(string name)
        {
            string path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return !levelsNotInBuild.Contains(levelName);
        }

        // The level is loaded at the end of this frame; the operation is done the frame after.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Scene.pendingLevel = levelName;
            Scene.pendingLevelIndex = IndexOf(levelName);
            return new AsyncOperation { readyFrame = Time.frameCount + 1 };
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return new AsyncOperation { readyFrame = Time.frameCount + 1 };
        }

        static int IndexOf(string levelName)
        {
            if (!levels.Contains(levelName)) levels.Add(levelName);
            return levels.IndexOf(levelName);
        }

        internal static void LevelLoaded(string levelName, int index)
        {
            loadedLevelName = levelName;
            loadedLevel = index;
        }

        internal static void ResetLevel()
        {
            loadedLevelName = "";
            loadedLevel = 0;
            levelsNotInBuild.Clear();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }
}
