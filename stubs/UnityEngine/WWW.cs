// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): real HTTP through HttpClient, and file://
// read from disk. Asset bundles are blank placeholders, and so are textures and sounds.
using System;
using System.Collections.Generic;
using System.IO;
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
            get { return error == null ? new AssetBundle() : null; }
        }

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

        public void AddField(string fieldName, string value, System.Text.Encoding e)
        {
            AddField(fieldName, value);
        }
    }

    // An asset bundle's content is art and scenes, which are not here: art comes back as blank placeholders.
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { readyFrame = Time.frameCount + 1, assetBundle = new AssetBundle() };
        }

        public Object Load(string name)
        {
            return null;
        }

        public Object Load(string name, System.Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material)
                ? Resources.Load(name, type) : null;
        }

        public Object[] LoadAll(System.Type type)
        {
            return new Object[0];
        }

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
