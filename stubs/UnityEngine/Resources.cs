// Stand-in for UnityEngine.Resources (Unity engine): text assets read from the resources folder
// (the environment variable UNITY_RESOURCES_PATH, by default Resources/ beside the program), blank
// placeholders for art unless a test or run marks it as not shipped, and the prefabs that a test or
// run makes under their paths (scene content is not written into the project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Type[] art = { typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material) };
        static readonly Dictionary<string, Object> given = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);   // paths are not case-sensitive
        static readonly HashSet<string> notShipped = new HashSet<string>();

        // A prefab as the project's Resources/<path> holds it: an empty object named after its file, which the
        // test or run fills with components and children. It stays out of the scene (not found, sent no messages,
        // kept on level loads) until Instantiate copies it in.
        public static GameObject Prefab(string path)
        {
            var prefab = new GameObject(Path.GetFileName(path), true, null) { asset = true, keptOnLoad = true };
            given[path] = prefab;
            return prefab;
        }

        // Any other asset that Resources/<path> holds (a text asset holding an asset bundle, say).
        public static void Give(string path, Object asset)
        {
            given[path] = asset;
        }

        // Art that the build does not ship (a download), so that it loads null.
        public static void NotShipped(string path)
        {
            notShipped.Add(path);
        }

        internal static void Reset()
        {
            given.Clear();
            notShipped.Clear();
        }

        static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
            }
        }

        static string FileFor(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        static Object Placeholder(Type type, string path)
        {
            var placeholder = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (given.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (notShipped.Contains(path)) return null;
            if (art.Contains(systemTypeInstance)) return Placeholder(systemTypeInstance, path);
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = FileFor(path);
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f)
                .Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { readyFrame = Time.frameCount };
        }
    }
}
