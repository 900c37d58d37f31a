using System;
using System.Collections.Generic;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// The headers of a baseline JPEG around the scan data a counter sends in a video frame
    /// (VideoFrame: header + ImageData[5..] + footer).
    /// Layout: SOI, DQT (the standard luminance and chrominance tables of the JPEG standard, Annex K,
    /// scaled by scaleFactor in 1/32 units - 32 is the standard table - each entry clamped to 1..255),
    /// SOF0 (8 bit, three components Y Cb Cr, Y sampled 2x2 and Cb, Cr 1x1, i.e. 4:2:0; Y uses table 0,
    /// Cb and Cr table 1), DHT (the standard Huffman tables: DC/AC 0 luminance, DC/AC 1 chrominance),
    /// and SOS (Y with tables 0/0, Cb and Cr with 1/1, spectral 0..63). The footer is EOI.
    /// </summary>
    public static class JPGHeader
    {
        /// <summary>Standard luminance quantisation table (natural order).</summary>
        private static readonly byte[] m_lumQuant =
        {
            16, 11, 10, 16, 24, 40, 51, 61,
            12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56,
            14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101,
            72, 92, 95, 98, 112, 100, 103, 99
        };

        /// <summary>Standard chrominance quantisation table (natural order).</summary>
        private static readonly byte[] m_chromQuant =
        {
            17, 18, 24, 47, 99, 99, 99, 99,
            18, 21, 26, 66, 99, 99, 99, 99,
            24, 26, 56, 99, 99, 99, 99, 99,
            47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99
        };

        /// <summary>Zig-zag order: the natural index of each coefficient in the order DQT stores them.</summary>
        private static readonly byte[] m_zigZag =
        {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5,
            12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
            35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51,
            58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
        };

        private static readonly byte[] m_dcLumBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        private static readonly byte[] m_dcLumVals = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        private static readonly byte[] m_dcChromBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        private static readonly byte[] m_dcChromVals = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

        private static readonly byte[] m_acLumBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        private static readonly byte[] m_acLumVals =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
            0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
            0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
            0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
            0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
            0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
            0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        private static readonly byte[] m_acChromBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        private static readonly byte[] m_acChromVals =
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
            0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
            0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
            0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
            0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
            0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
            0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        /// <summary>
        /// Builds the JPEG header for a frame of width x height whose quantisation is the standard
        /// tables times scaleFactor / 32. VideoFrame's restart interval is 0: the scan has no restart markers.
        /// </summary>
        public static byte[] CreateJPGHeader(ushort width, ushort height, short scaleFactor, int restartInterval)
        {
            List<byte> h = new List<byte>();

            // SOI

            h.Add(0xFF);
            h.Add(0xD8);

            // DQT: table 0 luminance, table 1 chrominance, 8 bit entries in zig-zag order

            h.AddRange(new byte[] { 0xFF, 0xDB, 0x00, 2 + 2 * 65 });
            AddQuantTable(h, 0, m_lumQuant, scaleFactor);
            AddQuantTable(h, 1, m_chromQuant, scaleFactor);

            // SOF0: baseline, 8 bit, three components

            h.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 17, 8 });
            h.Add((byte)(height >> 8));
            h.Add((byte)height);
            h.Add((byte)(width >> 8));
            h.Add((byte)width);
            h.Add(3);
            h.AddRange(new byte[] { 1, 0x22, 0 });
            h.AddRange(new byte[] { 2, 0x11, 1 });
            h.AddRange(new byte[] { 3, 0x11, 1 });

            // DHT: the standard tables

            AddHuffmanTable(h, 0x00, m_dcLumBits, m_dcLumVals);
            AddHuffmanTable(h, 0x10, m_acLumBits, m_acLumVals);
            AddHuffmanTable(h, 0x01, m_dcChromBits, m_dcChromVals);
            AddHuffmanTable(h, 0x11, m_acChromBits, m_acChromVals);

            // SOS

            h.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 12, 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            return h.ToArray();
        }

        /// <summary>
        /// The end of a JPEG (EOI).
        /// </summary>
        public static byte[] CreateJPGFooter()
        {
            return new byte[] { 0xFF, 0xD9 };
        }

        private static void AddQuantTable(List<byte> h, byte id, byte[] table, short scaleFactor)
        {
            h.Add(id);
            for (int i = 0; i < 64; ++i)
            {
                int v = (table[m_zigZag[i]] * scaleFactor + 16) / 32;
                h.Add((byte)Math.Max(1, Math.Min(255, v)));
            }
        }

        private static void AddHuffmanTable(List<byte> h, byte classAndId, byte[] bits, byte[] values)
        {
            int length = 2 + 1 + 16 + values.Length;
            h.AddRange(new byte[] { 0xFF, 0xC4, (byte)(length >> 8), (byte)length, classAndId });
            h.AddRange(bits);
            h.AddRange(values);
        }
    }
}
