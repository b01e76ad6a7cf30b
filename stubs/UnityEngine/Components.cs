// Stand-in for the Unity engine's built-in components and assets (UnityEngine): Camera, Canvas, colliders
// and Physics ray casts (x/y boxes), renderers, Sprite, Material, Texture2D (PNG size and encoding),
// Animation, AudioSource, TextAsset and Resources (files under <output>/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers from positions, image headers and files instead of a renderer or physics scene, and
    /// Canvas.ForceUpdateCanvases and AudioSource.PlayOneShot do nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;
        public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        /// <summary>
        /// The orthographic flag is ignored, and the screen maps linearly onto a box of half-height
        /// orthographicSize around the camera: on a 1280x720 screen with size 5, point (1280, 720)
        /// lands 8.89 right of and 5 above the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public static void ForceUpdateCanvases() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool HoldsXY(Vector3 p) => false;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override bool HoldsXY(Vector3 p)
        {
            var s = transform.lossyScale; var c = transform.position + Vector3.Scale(center, s);
            float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            return p.x >= c.x - hx && p.x <= c.x + hx && p.y >= c.y - hy && p.y <= c.y + hy;
        }
    }
    public static class Physics
    {
        /// <summary>Hits the active, enabled BoxColliders whose x/y box holds the ray origin's x/y, nearest (by z) first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
        /// <summary>
        /// The ray's direction is ignored and distance is the plain z difference, so colliders
        /// behind the origin still hit, with negative distances that sort first, and colliders
        /// other than BoxColliders never hit.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
            => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.HoldsXY(ray.origin))
                .Select(c => new RaycastHit { collider = c, distance = c.transform.position.z - ray.origin.z, point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z) })
                .Where(h => h.distance <= maxDistance).OrderBy(h => h.distance).ToArray();
    }

    public class Renderer : Component { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class Material : Object { }

    public class Texture : Object { public virtual int width { get; set; } public virtual int height { get; set; } }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        byte[] image;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; }
        /// <summary>Accepts PNG (size read from its header) or JPEG data; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BE(data, 16); height = BE(data, 20); image = data; return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) break;
                    int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; break; }
                    i += 2 + len;
                }
                image = data; return true;
            }
            return false;
        }
        static int BE(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
        /// <summary>There is no screen to read: pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>The loaded PNG, or a black PNG of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            if (image != null && image[0] == 0x89) return image;
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Put(len, 0, data.Length); s.Write(len);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; Put(c, 0, (int)~crc); s.Write(c);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
    }

    public class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }
        public bool Play(string animation) { lastPlayed = animation; return true; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip c) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
        public string text { get { var s = System.Text.Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>Root of the Resources folder (AppContext.BaseDirectory/Resources unless the host changes it).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
                .OrderBy(f => f.Length).FirstOrDefault();
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var file = FindFile(path);
            if (file == null) return null;
            var bytes = File.ReadAllBytes(file);
            var name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var t = new Texture2D(2, 2) { name = name };
                if (!t.LoadImage(bytes)) return null;
                return type == typeof(Texture2D) ? (Object)t : Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            var asset = new TextAsset(bytes, name);
            // Any other type gets a TextAsset or null, so audio clips, materials and prefabs never
            // load here, unlike Unity's Resources.
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
