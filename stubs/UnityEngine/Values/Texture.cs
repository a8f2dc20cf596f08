// Stand-in for Unity's texture assets: UnityEngine.Texture (base), Texture2D (a CPU-side grid of Color
// pixels, row 0 at the bottom, that ReadPixels fills from the active RenderTexture and EncodeToPNG writes
// as a real PNG) and RenderTexture (a render target holding width*height Color pixels, blank until
// something draws into it).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        private Color[] colors = new Color[0];

        // The render target ReadPixels reads from (null: the screen).
        public static RenderTexture active { get; set; }

        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        // What has been drawn into the target: width*height colours, row 0 at the bottom. Resized
        // (blank) when the size changes.
        public Color[] pixels
        {
            get
            {
                if (colors.Length != width * height)
                    colors = new Color[width * height];
                return colors;
            }
        }
    }

    public class Texture2D : Texture
    {
        private readonly int w;
        private readonly int h;
        private readonly Color[] colors;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            colors = new Color[width * height];
        }

        // A placeholder asset (the scene builder's blank texture).
        public Texture2D() : this(1, 1)
        {
        }

        public override int width
        {
            get => w;
            set => throw new InvalidOperationException("A Texture2D's width cannot be changed.");
        }

        public override int height
        {
            get => h;
            set => throw new InvalidOperationException("A Texture2D's height cannot be changed.");
        }

        // Copies the source rectangle of the active render target (a blank screen when none is active)
        // into this texture with its lower-left corner at (destX, destY); parts outside either are skipped.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture target = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            int sw = (int)source.width, sh = (int)source.height;
            Color[] from = target != null ? target.pixels : null;
            int fromW = target != null ? target.width : Screen.width;
            int fromH = target != null ? target.height : Screen.height;
            for (int j = 0; j < sh; j++)
            {
                for (int i = 0; i < sw; i++)
                {
                    int fx = sx + i, fy = sy + j, tx = destX + i, ty = destY + j;
                    if (fx < 0 || fy < 0 || fx >= fromW || fy >= fromH || tx < 0 || ty < 0 || tx >= w || ty >= h)
                        continue;
                    colors[ty * w + tx] = from != null ? from[fy * fromW + fx] : Color.black;
                }
            }
        }

        // Uploads the pixels to the graphics card in Unity; here the pixels are already where they are used.
        public void Apply()
        {
        }

        // A PNG file (8-bit RGBA, unfiltered rows, zlib-compressed) of the pixels, top row first.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = colors[y * w + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                raw.WriteTo(z);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, (uint)w);
            WriteInt(header, 4, (uint)h);
            header[8] = 8;  // bits per channel
            header[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        private static void WriteInt(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head);
            png.Write(data);
            var crc = new byte[4];
            WriteInt(crc, 0, Crc32(head, 4, 4, data));
            png.Write(crc);
        }

        private static uint[] crcTable;

        // CRC-32 (the PNG/zlib polynomial) over the chunk type and data.
        private static uint Crc32(byte[] a, int offset, int count, byte[] b)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
                crc = crcTable[(crc ^ a[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte x in b)
                crc = crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
