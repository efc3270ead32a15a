// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat, ImageConversion and Sprite (the Unity engine is not available here): pixels kept in memory, nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored: only one level of pixels is kept and no colour-space
        /// conversion is done, unlike Unity, which builds mip levels and treats linear data
        /// differently.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width; this.height = height; format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => m_Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        /// <summary>
        /// Empty body: pixels are read straight from the array, so there is nothing to upload; in
        /// Unity, Apply sends SetPixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Raw bytes in the texture's format, rows from the bottom, as Unity lays them out.
        public void LoadRawTextureData(byte[] data)
        {
            // Only RGBA32, ARGB32, BGRA32 and RGB24 are decoded; any other format throws
            // NotSupportedException here, while Unity also loads formats such as Alpha8 and
            // RGB565.
            int bpp = format switch { TextureFormat.RGBA32 or TextureFormat.ARGB32 or TextureFormat.BGRA32 => 4, TextureFormat.RGB24 => 3, _ => throw new NotSupportedException("LoadRawTextureData: format " + format) };
            if (data == null || data.Length < m_Pixels.Length * bpp) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int o = i * bpp;
                float F(int k) => data[o + k] / 255f;
                m_Pixels[i] = format switch
                {
                    TextureFormat.ARGB32 => new Color(F(1), F(2), F(3), F(0)),
                    TextureFormat.BGRA32 => new Color(F(2), F(1), F(0), F(3)),
                    TextureFormat.RGB24 => new Color(F(0), F(1), F(2), 1f),
                    _ => new Color(F(0), F(1), F(2), F(3)),
                };
            }
        }

        // Nothing is rendered here, so the render target holds what a camera clears it to: Camera.main's background colour.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var cam = Camera.main;
            Color c = cam != null ? cam.backgroundColor : Color.black;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, c);
        }
    }

    public static class ImageConversion
    {
        // A real PNG (8-bit RGBA, no filtering), top row first.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = tex.GetPixel(x, y);
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            void Crc(byte[] b, int from) { for (int i = from; i < b.Length; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); } }
            Crc(head, 4); Crc(data, 0);
            var tail = new byte[4];
            BE(tail, 0, ~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }
}
