// Stand-in for Unity's asset types (Unity engine): text assets hold their text; textures, sounds and
// materials are blank placeholders, since the game's art is not here.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public readonly byte[] bytes;

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        public string text
        {
            get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    // A texture holds its pixels (blank at first) and writes them as a real PNG.
    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// The format and mipmap arguments are ignored here; Unity keeps the format as the
        /// texture's format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whatever wrapMode holds; Unity
            // repeats them when wrapMode is Repeat.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels.Length == 0 ? new Color(0f, 0f, 0f, 0f) : pixels[y * width + x];
        }

        // What is drawn on the screen is not here: the pixels read back are blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
        }

        /// <summary>
        /// Empty here, since GetPixel and EncodeToPNG read the pixel array itself; in Unity, Apply
        /// uploads SetPixel changes to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        // Takes the size from a PNG's header; the picture itself stays blank.
        public bool LoadImage(byte[] data)
        {
            // JPEG data gives false here, while Unity's LoadImage also reads JPEG.
            if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Round(Mathf.Clamp01(v) * 255f));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteBigEndian(header, width);
            WriteBigEndian(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBigEndian(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            WriteBigEndian(png, data.Length);
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            png.Write(typed, 0, typed.Length);
            WriteBigEndian(png, (int)Crc32(typed));
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xffffffff;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        public Vector2 mainTextureOffset;
        public Shader shader;
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            properties = new Dictionary<string, object>(source.properties);
        }

        internal Material()
        {
        }

        T Get<T>(string propertyName, T otherwise)
        {
            return properties.TryGetValue(propertyName, out object v) ? (T)v : otherwise;
        }

        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return Get(propertyName, 0f);
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            properties[propertyName] = vector;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            properties[propertyName] = texture;
        }

        /// <summary>
        /// Offsets set here are kept apart from mainTextureOffset, even for "_MainTex", unlike
        /// Unity, where both name one value.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            properties[propertyName + "_Offset"] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            return Get(propertyName + "_Offset", new Vector2(0f, 0f));
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            properties[propertyName + "_Scale"] = scale;
        }

        public void SetColor(string propertyName, Color color)
        {
            properties[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return Get(propertyName, new Color(0f, 0f, 0f, 0f));
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Gives a shader for any name, where Unity gives null for a shader it cannot find.
            return new Shader { name = name };
        }
    }
}

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
    }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Vector3[] normals;
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain field here, apart from sharedMesh; in Unity, reading mesh gives a copy of
        /// sharedMesh that the filter then uses.
        /// </summary>
        public Mesh mesh;
        public Mesh sharedMesh;
    }
}
