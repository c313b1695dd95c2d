// Stand-in for ExifLib (ExifReader.ReadJpeg, JpegInfo): reads a JPEG's width and height from the
// frame header (SOF marker) of its stream.
using System.IO;

namespace ExifLib
{
    public class JpegInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public static class ExifReader
    {
        // Walks the JPEG's marker segments up to the frame header. A stream that is not a JPEG, or
        // ends before a frame header, gives null.
        public static JpegInfo ReadJpeg(Stream stream)
        {
            if (stream.ReadByte() != 0xFF || stream.ReadByte() != 0xD8)
            {
                return null;
            }

            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                if (b != 0xFF)
                {
                    continue;
                }

                int marker = stream.ReadByte();
                while (marker == 0xFF)
                {
                    marker = stream.ReadByte();
                }
                // Markers without a length: TEM, RSTn, SOI; EOI or an end of stream stops the walk.
                if (marker < 0 || marker == 0xD9)
                {
                    return null;
                }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
                {
                    continue;
                }

                int length = ReadUInt16(stream);
                if (length < 2)
                {
                    return null;
                }

                // SOF0..SOF15, except DHT (C4), JPG (C8) and DAC (CC): precision, height, width.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    stream.ReadByte();
                    int height = ReadUInt16(stream);
                    int width = ReadUInt16(stream);
                    if (width < 0 || height < 0)
                    {
                        return null;
                    }
                    return new JpegInfo { Width = width, Height = height };
                }

                if (!Skip(stream, length - 2))
                {
                    return null;
                }
            }
        }

        // Big-endian, as in the JPEG header; -1 at the end of the stream.
        private static int ReadUInt16(Stream stream)
        {
            int high = stream.ReadByte();
            int low = stream.ReadByte();
            return high < 0 || low < 0 ? -1 : (high << 8) | low;
        }

        private static bool Skip(Stream stream, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (stream.ReadByte() < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
