// Stand-in for UnityEngine: textures holding RGBA pixels (rows bottom-up), PNG encoding, sprites.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    /// <summary>Base of the textures: a size and RGBA pixels allocated on first use.</summary>
    public class Texture : Object
    {
        int m_Width, m_Height;
        byte[] m_Data;

        public int width => m_Width;
        public int height => m_Height;

        internal byte[] data => m_Data ??= new byte[m_Width * m_Height * 4];

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Data = null;
        }

        internal void CopyFrom(Texture src)
        {
            Span<int> s = MemoryMarshal.Cast<byte, int>(src.data.AsSpan()), d = MemoryMarshal.Cast<byte, int>(data.AsSpan());
            if (src.m_Width == m_Width && src.m_Height == m_Height)
            {
                s.CopyTo(d);
                return;
            }
            if (src.m_Width == 0 || src.m_Height == 0)
                return;
            for (int y = 0; y < m_Height; y++)
            {
                int row = (int)((long)y * src.m_Height / m_Height) * src.m_Width;
                for (int x = 0; x < m_Width; x++)
                    d[y * m_Width + x] = s[row + (int)((long)x * src.m_Width / m_Width)];
            }
        }

        internal void Fill(Color color)
        {
            Color32 c = color;
            MemoryMarshal.Cast<byte, int>(data.AsSpan()).Fill(BitConverter.ToInt32(new[] { c.r, c.g, c.b, c.a }));
        }
    }

    /// <summary>
    /// A texture whose pixels scripts read and write; encodes to PNG, takes its size from PNG/JPEG
    /// data.
    /// </summary>
    public class Texture2D : Texture
    {
        static uint[] s_Crc;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, height);
            format = textureFormat;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null)
                return;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            int x0 = Math.Max(0, Math.Max(-sx, -destX)), x1 = Math.Min(w, Math.Min(rt.width - sx, width - destX));
            for (int y = 0; y < h && x1 > x0; y++)
            {
                int ry = sy + y, dy = destY + y;
                if (ry >= 0 && ry < rt.height && dy >= 0 && dy < height)
                    Buffer.BlockCopy(rt.data, (ry * rt.width + sx + x0) * 4, data, (dy * width + destX + x0) * 4, (x1 - x0) * 4);
            }
        }

        /// <summary>
        /// Nothing is uploaded because the pixels live only in the byte array, whereas Unity
        /// uploads pending pixel changes to the GPU here.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        public bool Resize(int width, int height)
        {
            SetSize(width, height);
            return true;
        }

        /// <summary>
        /// Only the width and height are read from the PNG or JPEG header, and the pixels start out
        /// zeroed, while Unity decodes the whole image into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w = -1, h = -1;
            if (data.Length >= 24 && data[0] == 137 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
                h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            }
            else if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int p = 2; p + 8 < data.Length && data[p] == 0xFF; p += 2 + BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(p + 2)))
                {
                    int m = data[p + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(p + 5));
                        w = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(p + 7));
                        break;
                    }
                }
            }
            if (w < 0)
                return false;
            SetSize(w, h);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int ch = format == TextureFormat.RGB24 ? 3 : 4, w = width;
            byte[] src = data;
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                var row = new byte[w * ch + 1];
                for (int y = height - 1; y >= 0; y--)
                {
                    int s = y * w * 4;
                    if (ch == 4)
                        Buffer.BlockCopy(src, s, row, 1, w * 4);
                    else
                        for (int x = 0; x < w; x++)
                        {
                            row[1 + x * 3] = src[s + x * 4];
                            row[2 + x * 3] = src[s + x * 4 + 1];
                            row[3 + x * 3] = src[s + x * 4 + 2];
                        }
                    z.Write(row);
                }
            }
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, w);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(ch == 4 ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            var b = new byte[body.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            body.CopyTo(b, 8);
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_Crc = t;
            }
            uint crc = ~0u;
            for (int i = 4; i < b.Length - 4; i++)
                crc = s_Crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
            png.Write(b);
        }
    }

    /// <summary>
    /// A texture cameras render into; `active` is what Texture2D.ReadPixels reads.
    /// </summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
        }

        public bool Create() => true;

        /// <summary>Frees the pixels; they are allocated again on the next use, as in Unity.</summary>
        public void Release() => SetSize(width, height);
    }

    /// <summary>A rectangle of a texture, shown by UI images.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pixelsPerUnit is dropped, while Unity's sprite keeps it and exposes it.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }
}
