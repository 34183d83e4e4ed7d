// Stand-in for UnityEngine.Resources (Unity engine): text assets read from the resources folder
// (the environment variable UNITY_RESOURCES_PATH, by default Resources/ beside the program), blank
// placeholders for art, and null for prefabs, which are scene content and are not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Type[] art = { typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material) };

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
