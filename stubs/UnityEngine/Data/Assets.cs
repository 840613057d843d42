// Stand-in for the Unity engine: asset types held as data (Texture, Texture2D with real PNG encoding, RenderTexture, Sprite, Material, Shader, Mesh, AudioClip).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_Width, m_Height;

        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; format = textureFormat; }
        public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D width is read-only"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D height is read-only"); } }
        public TextureFormat format { get; private set; }
        Color32[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]); } }

        /// <summary>
        /// Has an empty body here, so nothing happens; in Unity, Apply uploads the texture's pixel
        /// changes to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Has an empty body, so no pixels are copied and the texture keeps its size and contents;
        /// in Unity, ReadPixels copies pixels from the active render target into this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        // Reads the image's size from its PNG or JPEG header; the pixels are not decoded (nothing is drawn here).
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                format = TextureFormat.ARGB32;
                return Init(BE(data, 16, 4), BE(data, 20, 4));
            }
            if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { format = TextureFormat.RGB24; return Init(BE(data, i + 7, 2), BE(data, i + 5, 2)); }
                    i += 2 + BE(data, i + 2, 2);
                }
            }
            Init(8, 8);
            return false;
        }
        bool Init(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
        static int BE(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }

        /// <summary>
        /// Writes an 8-bit RGBA PNG of the texture's current size. This stub has no way to set
        /// pixels, so the pixel buffer is always freshly zeroed and every pixel comes out
        /// transparent black. Unity encodes the texture's actual contents.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            int w = m_Width, h = m_Height, stride = w * 4 + 1;
            byte[] raw = new byte[stride * h];
            Color32[] px = Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[(h - 1 - y) * w + x];
                    int o = y * stride + 1 + x * 4;
                    raw[o] = c.r; raw[o + 1] = c.g; raw[o + 2] = c.b; raw[o + 3] = c.a;
                }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
            Buffer.BlockCopy(data, 0, td, 4, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc = ~crc;
            s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
            s.Write(td, 0, td.Length);
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new Shader for any name, even one that matches no shader; Unity returns null
        /// when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Object m_Owner;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string key, T fallback) { return m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback; }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { Vector2 sc = GetTextureScale(name); m_Props[name + "_ST"] = new Vector4(sc.x, sc.y, value.x, value.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.z, st.w); }
        public void SetTextureScale(string name, Vector2 value) { Vector2 o = GetTextureOffset(name); m_Props[name + "_ST"] = new Vector4(value.x, value.y, o.x, o.y); }
        public Vector2 GetTextureScale(string name) { Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.x, st.y); }
    }

    public class Mesh : Object
    {
        internal Object m_Owner;
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            Bounds b = default(Bounds); b.SetMinMax(min, max); bounds = b;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here and zero unless set; in Unity, length is read-only and comes from the
        /// clip's audio data.
        /// </summary>
        public float length { get; set; }
    }
}
