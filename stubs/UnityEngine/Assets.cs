// Stand-in for the Unity engine (UnityEngine): art assets (textures, materials, shaders, clips, bundles), blank unless a file backs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    public class Texture : Object {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Texture {
        Color32[] pixels;
        public TextureFormat format { get; private set; }
        Texture2D() : this(0, 0, TextureFormat.ARGB32, false) { }   // a blank placeholder
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color32[Math.Max(0, width * height)];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        /// <summary>
        /// Does nothing here, where Unity uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Leaves the pixels as they are, where Unity copies them from the active render texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        // Reads the size from a PNG header; other data leaves the texture as it is.
        public bool LoadImage(byte[] data) {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            // The pixels are left all zero here, where Unity decodes the image's own pixels; JPEG
            // data is refused here, though Unity loads it too.
            pixels = new Color32[width * height];
            return true;
        }
        public byte[] EncodeToPNG() {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--) {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data) {
            WriteInt(s, data.Length);
            byte[] td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            data.CopyTo(td, 4);
            s.Write(td, 0, td.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); }
            WriteInt(s, (int)~crc);
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture {
        public static RenderTexture active { get; set; }
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        /// <summary>
        /// Depth and format are dropped here, where Unity keeps them in its depth and format
        /// properties.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Shader : Object {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// An unknown name gives a new empty shader here, where Unity returns null.
        /// </summary>
        public static Shader Find(string name) {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    // Keeps the properties set on it (by name or Shader.PropertyToID number); every property exists.
    public class Material : Object {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public Shader shader { get; set; }
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) {
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        T Get<T>(int id, T missing) => props.TryGetValue(id, out object v) ? (T)v : missing;
        static int Id(string name) => Shader.PropertyToID(name);
        /// <summary>
        /// Unity answers by the properties the material's shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) => true;
        public bool HasProperty(int nameID) => true;
        public float GetFloat(string propertyName) => GetFloat(Id(propertyName));
        public float GetFloat(int nameID) => Get(nameID, 0f);
        public void SetFloat(string propertyName, float value) => SetFloat(Id(propertyName), value);
        public void SetFloat(int nameID, float value) => props[nameID] = value;
        public Color GetColor(string propertyName) => GetColor(Id(propertyName));
        public Color GetColor(int nameID) => Get(nameID, Color.white);
        public void SetColor(string propertyName, Color value) => SetColor(Id(propertyName), value);
        public void SetColor(int nameID, Color value) => props[nameID] = value;
        public Texture GetTexture(string propertyName) => Get<Texture>(Id(propertyName), null);
        public void SetTexture(string propertyName, Texture value) => SetTexture(Id(propertyName), value);
        public void SetTexture(int nameID, Texture value) => props[nameID] = value;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => Get(Id("_MainTex_ST"), new Vector2(1, 1)); set => props[Id("_MainTex_ST")] = value; }
    }

    public class AudioClip : Object { }

    public class AnimationClip : Object {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();   // fired by AnimationState.FireEvents
        public float length { get; internal set; }
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class AnimationCurve {
        /// <summary>
        /// Always 0 here, where Unity interpolates between the curve's keys.
        /// </summary>
        public float Evaluate(float time) => 0f;
    }

    public class AssetBundle : Object {
        string path;
        /// <summary>
        /// Only checks that the file exists and never reads its bytes, unlike Unity, which loads
        /// the bundle from them.
        /// </summary>
        public static AssetBundle CreateFromFile(string path) => File.Exists(path) ? new AssetBundle { path = path, name = Path.GetFileName(path) } : null;
        public Object Load(string name, Type type) => Resources.Placeholder(path + "/" + name, type);
        /// <summary>
        /// The argument is ignored; in Unity, true also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public struct LightmapData {
        public Texture2D lightmapFar { get; set; }
    }
    public static class LightmapSettings {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static class RenderSettings {
        public static Color ambientLight { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static FogMode fogMode { get; set; }
    }
}
