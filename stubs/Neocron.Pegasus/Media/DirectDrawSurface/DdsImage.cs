// Stand-in for the game data library Neocron.Pegasus (not to be had): the DirectDraw Surface (.dds) reader.
using System;
using System.Drawing;
using System.IO;

namespace Neocron.Pegasus.Media.DirectDrawSurface
{
    /// <summary>
    /// The top mip level of a DDS file: uncompressed RGB(A) with any bit masks, or DXT1, DXT3 and DXT5 blocks.
    /// </summary>
    public class DdsImage
    {
        private const uint FourCcFlag = 0x4, AlphaPixelsFlag = 0x1;

        private int _width, _height;
        private byte[] _bgra;

        /// <summary>
        /// Reads the file from the reader's position ("DDS " magic, 124-byte header, pixel data) and decodes it.
        /// </summary>
        public void Parse(BinaryReader reader)
        {
            if (reader.ReadUInt32() != 0x20534444) throw new InvalidDataException("Not a DDS file.");
            var header = new uint[31];
            for (var i = 0; i < header.Length; i++) header[i] = reader.ReadUInt32();
            _height = (int)header[2];
            _width = (int)header[3];
            // The pixel format starts at header word 18: size, flags, FourCC, bit count, R, G, B, A masks.
            var flags = header[19];
            _bgra = new byte[_width * _height * 4];
            if ((flags & FourCcFlag) == 0)
            {
                ReadUncompressed(reader, (int)header[21] / 8, header[22], header[23], header[24], (flags & AlphaPixelsFlag) != 0 ? header[25] : 0);
                return;
            }
            switch (System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes(header[20])))
            {
                case "DXT1": ReadBlocks(reader, 0); break;
                case "DXT3": ReadBlocks(reader, 3); break;
                case "DXT5": ReadBlocks(reader, 5); break;
                default: throw new NotSupportedException("Unsupported DDS compression.");
            }
        }

        /// <summary>
        /// Returns the decoded image as a 32-bit ARGB bitmap.
        /// </summary>
        public Bitmap GetBitmap() => BgraPixels.ToBitmap(_width, _height, _bgra);

        private void ReadUncompressed(BinaryReader reader, int bytesPerPixel, uint rMask, uint gMask, uint bMask, uint aMask)
        {
            var pixel = new byte[4];
            for (var i = 0; i < _width * _height; i++)
            {
                reader.Read(pixel, 0, bytesPerPixel);
                var value = BitConverter.ToUInt32(pixel, 0);
                _bgra[i * 4] = Channel(value, bMask);
                _bgra[i * 4 + 1] = Channel(value, gMask);
                _bgra[i * 4 + 2] = Channel(value, rMask);
                _bgra[i * 4 + 3] = aMask == 0 ? (byte)255 : Channel(value, aMask);
            }
        }

        /// <summary>
        /// Scales the bits under the mask to 0..255.
        /// </summary>
        private static byte Channel(uint value, uint mask)
        {
            if (mask == 0) return 0;
            var shift = 0;
            while (((mask >> shift) & 1) == 0) shift++;
            var max = mask >> shift;
            return (byte)(((value & mask) >> shift) * 255 / max);
        }

        /// <summary>
        /// Decodes 4x4 blocks; <paramref name="dxt"/> 0 is DXT1 (no alpha block), 3 explicit and 5 interpolated alpha.
        /// </summary>
        private void ReadBlocks(BinaryReader reader, int dxt)
        {
            var alpha = new byte[16];
            var colors = new byte[4][];
            for (var by = 0; by < (_height + 3) / 4; by++)
            {
                for (var bx = 0; bx < (_width + 3) / 4; bx++)
                {
                    for (var i = 0; i < 16; i++) alpha[i] = 255;
                    if (dxt == 3)
                    {
                        var bits = reader.ReadUInt64();
                        for (var i = 0; i < 16; i++) alpha[i] = (byte)(((bits >> (4 * i)) & 0xF) * 17);
                    }
                    else if (dxt == 5)
                    {
                        int a0 = reader.ReadByte(), a1 = reader.ReadByte();
                        var bits = reader.ReadUInt16() | ((ulong)reader.ReadUInt32() << 16);
                        for (var i = 0; i < 16; i++)
                        {
                            var code = (int)((bits >> (3 * i)) & 7);
                            alpha[i] = (byte)(code == 0 ? a0 : code == 1 ? a1
                                : a0 > a1 ? ((8 - code) * a0 + (code - 1) * a1) / 7
                                : code == 6 ? 0 : code == 7 ? 255 : ((6 - code) * a0 + (code - 1) * a1) / 5);
                        }
                    }
                    ushort c0 = reader.ReadUInt16(), c1 = reader.ReadUInt16();
                    var indices = reader.ReadUInt32();
                    colors[0] = Rgb565(c0);
                    colors[1] = Rgb565(c1);
                    var fourColors = c0 > c1 || dxt != 0;
                    colors[2] = new byte[4];
                    colors[3] = new byte[4];
                    for (var c = 0; c < 3; c++)
                    {
                        colors[2][c] = (byte)(fourColors ? (2 * colors[0][c] + colors[1][c]) / 3 : (colors[0][c] + colors[1][c]) / 2);
                        colors[3][c] = (byte)(fourColors ? (colors[0][c] + 2 * colors[1][c]) / 3 : 0);
                    }
                    colors[2][3] = 255;
                    colors[3][3] = (byte)(fourColors ? 255 : 0);
                    for (var i = 0; i < 16; i++)
                    {
                        int x = bx * 4 + i % 4, y = by * 4 + i / 4;
                        if (x >= _width || y >= _height) continue;
                        var color = colors[(indices >> (2 * i)) & 3];
                        var offset = (y * _width + x) * 4;
                        Array.Copy(color, 0, _bgra, offset, 3);
                        _bgra[offset + 3] = (byte)(color[3] * alpha[i] / 255);
                    }
                }
            }
        }

        /// <summary>
        /// Expands a 5:6:5 colour to opaque BGRA.
        /// </summary>
        private static byte[] Rgb565(ushort color)
        {
            return new[] { (byte)((color & 0x1F) * 255 / 31), (byte)(((color >> 5) & 0x3F) * 255 / 63), (byte)((color >> 11) * 255 / 31), (byte)255 };
        }
    }
}
