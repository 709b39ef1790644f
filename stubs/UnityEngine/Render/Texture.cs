// Stand-in for the Unity engine (textures, render textures, sprites), not the engine itself.
// Nothing is rendered, so no pixel is ever read back: a Texture2D stays transparent black, and
// EncodeToPNG writes those pixels as a valid PNG file.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;

        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8;  // bits per channel
            ihdr[9] = 6;  // RGBA
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest))
                z.Write(new byte[(width * 4 + 1) * height]);  // each row: filter 0, then its pixels
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(typed));
            png.Write(number);
        }

        static uint Crc32(byte[] bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// This is a plain field, so setting it changes no render target. In Unity, setting it
        /// changes where drawing and ReadPixels take place.
        /// </summary>
        public static RenderTexture active;

        RenderTexture() { }

        /// <summary>
        /// The depth argument is dropped and Release does nothing. Unity keeps a depth buffer of
        /// that many bits and frees the texture's memory on Release.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }

    public class Sprite : Object
    {
        Sprite() { }
    }
}
