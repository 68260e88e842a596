// Stand-in for Unity's textures and art assets (UnityEngine.Texture, Texture2D, RenderTexture, Graphics, Sprite,
// Font, Material, TextAsset, Bounds): blank placeholders with a size. A texture keeps the encoded image bytes it was loaded from
// (LoadImage reads the size from the PNG/JPEG header); Blit and ReadPixels pass those bytes along; EncodeToPNG
// returns the kept PNG bytes, or else a valid blank PNG of the texture's size. Temporary render textures are not
// pooled, so releasing one does nothing.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private int _width, _height;
        [SerializeField] private byte[] _image;

        public int width { get => _width; internal set => _width = value; }
        public int height { get => _height; internal set => _height = value; }
        internal byte[] image { get => _image; set => _image = value; }

        internal void CopyFrom(Texture src)
        {
            _width = src._width;
            _height = src._height;
            _image = src._image;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Texture2D() { }

        public bool LoadImage(byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            image = data;
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var active = RenderTexture.active;
            // Carries image bytes only when the whole active render texture is copied at the
            // origin into a texture of the same size. Any other region leaves no bytes, so
            // EncodeToPNG gives a blank image, whereas Unity copies the requested pixel region.
            bool whole = active != null && destX == 0 && destY == 0 && source.x == 0 && source.y == 0
                && (int)source.width == active.width && (int)source.height == active.height
                && active.width == width && active.height == height;
            image = whole ? active.image : null;
        }

        public void Apply() { }

        public byte[] EncodeToPNG() => IsPng(image) ? image : BlankPng(width, height);

        static bool IsPng(byte[] d) => d != null && d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d))
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length && d[i] == 0xFF;)
            {
                int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        static byte[] BlankPng(int w, int h)
        {
            w = Math.Max(w, 1);
            h = Math.Max(h, 1);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)w);
            BigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }

        static void BigEndian(byte[] a, int at, uint v)
        {
            a[at] = (byte)(v >> 24); a[at + 1] = (byte)(v >> 16); a[at + 2] = (byte)(v >> 8); a[at + 3] = (byte)v;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// Ignores depthBuffer, format and readWrite, which Unity applies to the texture it hands
        /// out.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) =>
            new RenderTexture { width = width, height = height };

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Also gives dest the size of source, while Unity scales source into dest and leaves
        /// dest's size as it was.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) => dest.CopyFrom(source);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size), name = texture.name };
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Font : Object { }

    public class Material : Object { }

    public class TextAsset : Object
    {
        [SerializeField] private string _text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text; }
        public string text => _text;
    }
}
