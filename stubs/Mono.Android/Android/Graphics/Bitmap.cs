// Stand-in for Android.Graphics.Bitmap (Mono.Android): an ARGB pixel buffer; Compress writes it as a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    /// <summary>
    /// An image in memory.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly int[] m_iPixels;

        private Bitmap(int iWidth, int iHeight)
        {
            Width = iWidth;
            Height = iHeight;
            m_iPixels = new int[iWidth * iHeight];
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// A new, fully transparent bitmap.
        /// </summary>
        public static Bitmap CreateBitmap(int iWidth, int iHeight, Config oConfig)
        {
            // A zero width or height gives an empty bitmap here, unlike Android, which throws
            // IllegalArgumentException when either is not above zero.
            return new Bitmap(iWidth, iHeight);
        }

        /// <summary>
        /// Writes the image to the stream; only PNG is supported (lossless, so the quality is ignored).
        /// </summary>
        public bool Compress(CompressFormat oFormat, int iQuality, Stream oStream)
        {
            // The quality is never checked here, unlike Android, which throws
            // IllegalArgumentException outside 0–100. The format argument is never read either.
            byte[] oHeader = new byte[13];
            WriteInt(oHeader, 0, Width);
            WriteInt(oHeader, 4, Height);
            oHeader[8] = 8;
            oHeader[9] = 6;
            MemoryStream oData = new MemoryStream();
            using (ZLibStream oZip = new ZLibStream(oData, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < Height; y++)
                {
                    oZip.WriteByte(0);
                    for (int x = 0; x < Width; x++)
                    {
                        int iArgb = m_iPixels[y * Width + x];
                        oZip.Write(new[] { (byte)(iArgb >> 16), (byte)(iArgb >> 8), (byte)iArgb, (byte)(iArgb >> 24) }, 0, 4);
                    }
                }
            }
            oStream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(oStream, "IHDR", oHeader);
            WriteChunk(oStream, "IDAT", oData.ToArray());
            WriteChunk(oStream, "IEND", new byte[0]);
            return true;
        }

        private static void WriteChunk(Stream oStream, string sType, byte[] oData)
        {
            byte[] oChunk = new byte[oData.Length + 12];
            WriteInt(oChunk, 0, oData.Length);
            for (int i = 0; i < 4; i++)
            {
                oChunk[4 + i] = (byte)sType[i];
            }
            Array.Copy(oData, 0, oChunk, 8, oData.Length);
            uint uCrc = 0xFFFFFFFF;
            for (int i = 4; i < oData.Length + 8; i++)
            {
                uCrc ^= oChunk[i];
                for (int k = 0; k < 8; k++)
                {
                    uCrc = (uCrc & 1) != 0 ? 0xEDB88320 ^ (uCrc >> 1) : uCrc >> 1;
                }
            }
            WriteInt(oChunk, oData.Length + 8, (int)~uCrc);
            oStream.Write(oChunk, 0, oChunk.Length);
        }

        private static void WriteInt(byte[] oBuffer, int iOffset, int iValue)
        {
            oBuffer[iOffset] = (byte)(iValue >> 24);
            oBuffer[iOffset + 1] = (byte)(iValue >> 16);
            oBuffer[iOffset + 2] = (byte)(iValue >> 8);
            oBuffer[iOffset + 3] = (byte)iValue;
        }

        /// <summary>
        /// An image file format.
        /// </summary>
        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat()
            {
            }

            public static CompressFormat Png { get; } = new CompressFormat();
        }

        /// <summary>
        /// A pixel format.
        /// </summary>
        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }
}
