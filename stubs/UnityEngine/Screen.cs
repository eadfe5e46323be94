// Stand-in for the Unity engine: Screen (the display size) and ScreenCapture (screenshots).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>The display size in pixels: 1080 x 1920.</summary>
    public static class Screen
    {
        public static int width { get; } = 1080;

        public static int height { get; } = 1920;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Saves a screenshot as a PNG of the screen size times superSize; here a blank (black)
        /// image. On mobile platforms a relative filename is under Application.persistentDataPath.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            RuntimePlatform p = Application.platform;
            if (p == RuntimePlatform.Android || p == RuntimePlatform.IPhonePlayer)
                filename = Path.Combine(Application.persistentDataPath, filename);
            int scale = Math.Max(1, superSize), w = Screen.width * scale, h = Screen.height * scale;
            using FileStream file = File.Create(filename);
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            WriteInt(header, 0, w);
            WriteInt(header, 4, h);
            header[8] = 8; // 8 bits per channel, colour type 2 (RGB)
            header[9] = 2;
            WriteChunk(file, "IHDR", header);
            using MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            WriteChunk(file, "IDAT", data.ToArray());
            WriteChunk(file, "IEND", Array.Empty<byte>());
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { Encoding.ASCII.GetBytes(type), data })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            s.Write(head);
            s.Write(data);
            s.Write(tail);
        }
    }
}
