// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): real HTTP through HttpClient, and file://
// read from disk. Textures and sounds are blank placeholders; an asset bundle holds what a test or run gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;
        public readonly string url;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Fetch(url, form);
        }

        static async Task<byte[]> Fetch(string url, WWWForm form)
        {
            if (url.StartsWith("file://")) return await File.ReadAllBytesAsync(url.Substring(7));
            HttpResponseMessage response = form == null
                ? await client.GetAsync(url)
                : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public float progress
        {
            // Progress is only 0 or 1 here, where Unity reports fractional download progress.
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get
            {
                if (!request.IsCompleted || !request.IsFaulted) return null;
                Exception e = request.Exception.GetBaseException();
                return string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
            }
        }

        public byte[] bytes
        {
            get { return request.IsCompleted && !request.IsFaulted ? request.Result : new byte[0]; }
        }

        public string text
        {
            get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); }
        }

        public Texture2D texture
        {
            get { return new Texture2D(); }
        }

        public AudioClip audioClip
        {
            get { return new AudioClip(); }
        }

        public AssetBundle assetBundle
        {
            get { return error == null ? AssetBundle.From(bytes) : null; }
        }

        /// <summary>
        /// Dispose does nothing here, so the request keeps running; Unity's Dispose stops and
        /// releases the request.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>
        /// The encoding is ignored here, where Unity encodes the value with it.
        /// </summary>
        public void AddField(string fieldName, string value, System.Text.Encoding e)
        {
            AddField(fieldName, value);
        }
    }

    // An asset bundle: its file holds its name as text, and its contents are what a test or run gives under
    // that name (prefabs made as Resources.Prefab makes them); art that it was not given is a blank placeholder.
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Dictionary<string, Object>> given = new Dictionary<string, Dictionary<string, Object>>();
        Dictionary<string, Object> contents;

        public static void Give(string bundle, string assetName, Object asset)
        {
            if (!given.ContainsKey(bundle)) given[bundle] = new Dictionary<string, Object>();
            given[bundle][assetName] = asset;
        }

        internal static void Reset()
        {
            given.Clear();
        }

        internal static AssetBundle From(byte[] file)
        {
            string name = System.Text.Encoding.UTF8.GetString(file);
            return new AssetBundle { name = name, contents = given.TryGetValue(name, out var c) ? c : new Dictionary<string, Object>() };
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { readyFrame = Time.frameCount + 1, assetBundle = From(binary) };
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, System.Type type)
        {
            if (contents.TryGetValue(name, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            return typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material)
                ? Resources.Load(name, type) : null;
        }

        public Object[] LoadAll(System.Type type)
        {
            return contents.Values.Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Only marks the bundle destroyed and ignores the argument; Unity frees the bundle's data
        /// and, given true, also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle;
    }
}
