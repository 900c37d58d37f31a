/*
 * Represents one frame of camera output: a session ID, a frame number and a time, with optional
 * counts, tracked targets, a compressed image body and extended unit data. The byte-array
 * constructor parses a flag-driven binary packet into these properties, and Serialize writes the
 * same layout back. Each section is present only when its flag bit is set. The image body carries
 * no JPEG tables, so InitializeTables reads its five-byte size and quality prefix. It then builds
 * or reuses a matching header and footer held in static fields under a lock, and wraps all three
 * in a JPGStream that Image decodes and JPGData copies out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DorlaTia.BlackfinCore
{
    public class VideoFrame
    {
        /// <summary>
        /// Read-only stream that joins a shared header, a frame body and a footer into one JPEG
        /// byte sequence without copying them. The first five body bytes are the size and quality
        /// prefix and are skipped, so Length is header + body - 5 + footer.
        /// </summary>
        private class JPGStream : Stream
        {
            public byte[] header;
            public byte[] body;
            public byte[] footer;

            public override bool CanRead
            {
                // The three arrays are assigned after construction by InitializeTables, so reading
                // needs all of them set.
                get { return header != null && body != null && footer != null; }
            }

            public override bool CanSeek
            {
                get { return true; }
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void Flush()
            {
                throw new NotImplementedException();
            }

            public override long Length
            {
                get { return header.Length + body.Length - 5 + footer.Length; }
            }

            private long pointer;
            public override long Position
            {
                get { return pointer; }
                set
                {
                    pointer = value;
                    if (pointer > Length) throw new IndexOutOfRangeException();
                }
            }

            /// <summary>
            /// Copies byte by byte from whichever part the position falls in. Example: a 600-byte
            /// header, a 1005-byte body and a 2-byte footer give a Length of 1602. Position 600
            /// reads body[5], position 1599 reads body[1004] and position 1600 reads footer[0].
            /// Once the end is reached, it returns the number of bytes copied so far.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                for (int x = 0; x < count; ++x)
                {
                    if (pointer >= Length) return x;

                    if (pointer < header.Length)
                    {
                        buffer[offset + x] = header[pointer];
                    }
                    else if ((pointer >= header.Length) && (pointer < header.Length + body.Length - 5))
                    {
                        // Offset by 5 to step over the body's width, height and quality prefix.
                        buffer[offset + x] = body[pointer - header.Length + 5];
                    }
                    else if (pointer >= (body.Length - 5) + header.Length)
                    {
                        // Index into the footer, found by subtracting the header length and the
                        // body length without its prefix.
                        long q = pointer - header.Length - (body.Length - 5);
                        buffer[offset + x] = footer[q];
                    }
                    pointer++;
                }
                // Only reached when the loop copied every requested byte.
                return count;
            }

            /// <summary>
            /// End-relative offsets are subtracted from Length, so a positive offset moves back
            /// from the end.
            /// </summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        pointer = offset;
                        break;
                    case SeekOrigin.Current:
                        pointer = pointer + offset;
                        break;
                    case SeekOrigin.End:
                        pointer = Length - offset;
                        break;
                }
                return pointer;
            }

            public override void SetLength(long value)
            {
                throw new NotImplementedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Cache of the most recent JPEG header and footer, shared by every VideoFrame and keyed by
        /// width, height and scale factor. InitializeTables reads and writes all of them only
        /// inside m_frameLock.
        /// </summary>
        private static int width = 0;
        private static int height = 0;
        private static int quality = 0;
        private static byte[] header = null;
        private static byte[] footer = null;
        private static object m_frameLock = new Object();


        /// <summary>
        /// Optional sections carried after the extended-data head byte. Each property stays null
        /// when its bit was clear in the packet, and Serialize writes a section only when its
        /// property is set.
        /// </summary>
        public class VideoExtendedData
        {
            public class ValidationCameraCalibrationParameters
            {
                public short X { get; private set; }
                public short Y { get; private set; }

                public ValidationCameraCalibrationParameters(short x, short y)
                {
                    X = x;
                    Y = y;
                }
            }

            /// <summary>
            /// Build and SafeImage are dotted strings built by the byte-array constructor;
            /// Serialize splits them on '.' and expects four numeric parts.
            /// </summary>
            public class UnitInformation
            {
                public byte ID { get; private set; }
                public bool Master { get; private set; }
                public short X { get; private set; }
                public short Y { get; private set; }
                public short MaxCoverage { get; private set; }
                public short TypCoverage { get; private set; }
                public string Build { get; private set; }
                public string SafeImage { get; private set; }
                public byte Board { get; private set; }
                public ushort Hardware { get; private set; }
                public byte DSP { get; private set; }

                public UnitInformation(byte id, bool master, short x, short y, short max, short typ, string build, string safe,
                    byte board, ushort hardware, byte dsp)
                {
                    ID = id;
                    Master = master;
                    X = x;
                    Y = y;
                    MaxCoverage = max;
                    TypCoverage = typ;
                    Build = build;
                    SafeImage = safe;
                    Board = board;
                    Hardware = hardware;
                    DSP = dsp;
                }
            }

            public PathMapData PathMap { get; set; }
            public BlackfinFlashTable FlashTable { get; set; }
            public UnitInformation UnitInfo { get; set; }
            public List<LogEntry> Log { get; set; }
            /// <summary>
            /// Carried on the wire as whole minutes in a signed 16-bit value.
            /// </summary>
            public TimeSpan? UtcOffset { get; set; }
            public ValidationCameraCalibrationParameters CalibrationParameters { get; set; }
        }

        /// <summary>
        /// One tracked target, 7 bytes on the wire: a status byte, then ID, X and Y as 16-bit
        /// values.
        /// </summary>
        public class VideoTarget
        {
            public byte Status { get; private set; }
            public ushort ID { get; private set; }
            public short X { get; private set; }
            public short Y { get; private set; }

            public VideoTarget(byte status, ushort id, short x, short y)
            {
                Status = status;
                ID = id;
                X = x;
                Y = y;
            }
        }

        public List<VideoTarget> Targets { get; set; }
        public List<uint> Counts { get; set; }
        public VideoExtendedData ExtendedData { get; set; }
        public byte[] ImageData { get; set; }
        /// <summary>
        /// Only the low 24 bits survive a round trip through Serialize and the byte-array
        /// constructor.
        /// </summary>
        public uint Frame { get; set; }
        public byte SessionID { get; private set; }
        public uint Time { get; private set; }


        public VideoFrame(byte id, uint time)
        {
            SessionID = id;
            Time = time;
        }

        public byte[] JPGData
        {

            // Create properly formatted JPG so it can be saved

            get
            {
                // Initialize JPG table and ready header/footer in case we need to send to XP

                JPGStream s = InitializeTables();

                // Sized to match JPGStream.Length: the full header and footer plus the body
                // without its five-byte prefix.
                byte[] c = new byte[ImageData.Length + footer.Length + header.Length - 5];
                s.Read(c, 0, c.Length);
                return c;
            }

        }

        /// <summary>
        /// Returns null when there is no image body; otherwise it decodes the reassembled JPEG and
        /// returns its first frame.
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                // try to reduce memory consumption

                if (ImageData == null) return null;

                // Initialize JPG table and ready header/footer in case we need to send to XP

                JPGStream s = InitializeTables();

                // Create target image and return it

                JpegBitmapDecoder d = new JpegBitmapDecoder(s, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                return d.Frames[0];
            }

            //BitmapCreateOptions.PreservePixelFormat is necessary for proper display on XP lacking WIC.
        }

        // Create from byte array

        public VideoFrame(byte[] data)
        {
            // Fields are read in the order Serialize writes them: flags, session ID, 24-bit frame
            // number and 32-bit time. The optional sections then follow in flag-bit order: 0x01
            // counts, 0x02 targets, 0x04 image and 0x08 extended data. Bit 0x10, which Serialize
            // sets, is not inspected here. Reads past the end of data yield 0xFF bytes instead of
            // failing, because GetByte casts ReadByte's -1.
            Stream s = new MemoryStream(data);
            byte flags = GetByte(s);
            SessionID = GetByte(s);
            Frame = GetUInt24(s);
            Time = GetUInt(s);

            // Counts

            if ((flags & 0x01) == 0x01)
            {
                // The count prefix is one byte, so up to 255 values of four bytes each follow.
                byte cnt = GetByte(s);
                Counts = new List<uint>();
                for (int i = 0; i < cnt; i++)
                {
                    byte[] temp = new byte[4];
                    for (int x = 0; x < 4; x++) temp[x] = (byte)s.ReadByte();
                    Counts.Add(BitConverter.ToUInt32(temp, 0));
                }
            }
            if ((flags & 0x02) == 0x02)
            {
                // The target count is 16-bit, and each target takes 7 bytes.
                ushort num = (ushort)GetShort(s);
                Targets = new List<VideoTarget>();
                for (ushort i = 0; i < num; i++)
                {
                    byte status = GetByte(s);
                    ushort id = (ushort)GetShort(s);
                    short x = GetShort(s);
                    short y = GetShort(s);
                    Targets.Add(new VideoTarget(status, id, x, y));
                }
            }
            if ((flags & 0x04) == 0x04)
            {
                // The size is 16-bit, limiting the body to 65535 bytes. These bytes include the
                // five-byte size and quality prefix that InitializeTables reads.
                ushort size = (ushort)GetShort(s);
                ImageData = new byte[size];
                s.Read(ImageData, 0, size);
            }
            if ((flags & 0x08) == 0x08)
            {
                ExtendedData = new VideoExtendedData();
                // datahead bits are 0x01 path map, 0x02 init-N map, 0x04 unit info with flash
                // table, 0x10 UTC offset and 0x20 calibration, and sections follow in that order.
                // No section is read for 0x08.
                byte datahead = GetByte(s);

                // Pathmap

                if ((datahead & 0x03) != 0)
                {
                    // Either map bit brings the shared path-map header: ID, X, Y and a single size
                    // byte used for both width and height.
                    byte id = GetByte(s);
                    PathMapData p = new PathMapData(id);
                    p.X = GetShort(s);
                    p.Y = GetShort(s);
                    p.Width = GetByte(s);
                    p.Height = p.Width;
                    // Both Fmax bytes come before either map, so the order must stay Fmax, Fmax,
                    // map, map to match Serialize.
                    if ((datahead & 0x01) == 0x01)
                    {
                        p.PathFmax = GetByte(s);
                    }
                    if ((datahead & 0x02) == 0x02)
                    {
                        p.InitNFmax = GetByte(s);
                    }
                    if ((datahead & 0x01) == 0x01)
                    {
                        // The map holds width squared bytes, so a width of 20 reads 400 bytes.
                        byte[] map = new byte[p.Width * p.Height];
                        for (int cnt = 0; cnt < map.Length; cnt++)
                        {
                            map[cnt] = GetByte(s);
                        }
                        p.PathMap = map;
                    }
                    if ((datahead & 0x02) == 0x02)
                    {
                        byte[] map = new byte[p.Width * p.Height];
                        for (int cnt = 0; cnt < map.Length; cnt++)
                        {
                            map[cnt] = GetByte(s);
                        }
                        p.InitNMap = map;
                    }
                    ExtendedData.PathMap = p;
                }
                if ((datahead & 0x04) == 0x04)
                {
                    byte id = GetByte(s);
                    // Any value other than 1 reads as not master; Serialize writes 2 for that
                    // case.
                    bool master = GetByte(s) == 1;
                    short x = GetShort(s);
                    short y = GetShort(s);
                    short max = GetShort(s);
                    short typ = GetShort(s);

                    string build = GetUShort(s) + "." + GetByte(s) + "." + GetUShort(s) + "." + GetUShort(s);
                    byte board = GetByte(s);
                    ushort hard = GetUShort(s);
                    // SafeImage gets a fixed first part of 41 plus three read parts taking 4
                    // bytes; Serialize drops the first part when writing it back.
                    string safe = "41." + GetByte(s) + "." + GetByte(s) + "." + GetUShort(s);
                    byte dsp = GetByte(s);

                    ExtendedData.UnitInfo = new VideoExtendedData.UnitInformation(id, master, x, y, max, typ, build, safe, board, hard, dsp);

                    // Flash Table

                    ushort length = GetUShort(s);
                    // The length prefix counts bytes, not entries. Each entry adds 4 bytes of key
                    // and size plus its data, so entries with 2 and 6 data bytes give 16.
                    BlackfinFlashTable f = new BlackfinFlashTable();
                    for (int cnt = 0; cnt < length; )
                    {
                        // Stops early rather than reading past the buffer when too few bytes
                        // remain for an entry header or its data.
                        if (s.Length - s.Position < 4) break;
                        ushort key = GetUShort(s);
                        ushort keylen = GetUShort(s);
                        if (s.Length - s.Position < keylen) break;
                        byte[] data2 = new byte[keylen];
                        s.Read(data2, 0, keylen);
                        f.UpdateEntry(key, keylen, data2);

                        // Advances by the entry's full size, the same sum Serialize writes as the
                        // table length.
                        cnt += keylen + 4;
                    }

                    // RETROFIT: UnitInformation doesn't exist on early firmware

                    f.AddEntry((ushort)Flash_Key.General_CommsID, 1, new byte[1] {id});
                    ExtendedData.FlashTable = f;
                }
                if ((datahead & 16) == 16)
                {
                    // TimeSpan accepts minutes outside 0 to 59, so -300 gives an offset of minus
                    // five hours.
                    ExtendedData.UtcOffset = new TimeSpan(0, GetShort(s), 0);
                }
                if ((datahead & 32) == 32)
                {
                    var l = new List<short>();
                    // Values arrive as a count byte followed by that many shorts. All of them are
                    // consumed so later reads stay aligned, but only the first two are kept.
                    byte cnt = GetByte(s);
                    for (int x = 0; x < cnt; x++)
                    {
                        l.Add(GetShort(s));
                    }

                    // With fewer than two values, CalibrationParameters stays null.
                    if (l.Count >= 2)
                    {
                        ExtendedData.CalibrationParameters = new VideoExtendedData.ValidationCameraCalibrationParameters(l[0], l[1]);
                    }
                }
            }
        }

        // Initialize the JPG table and return a JSG stream with everything needed for saving or proper JPG display.

        private JPGStream InitializeTables()
        {
            // The body starts with width and height as 16-bit values and a quality byte at index
            // 4; the compressed data proper begins at index 5.
            ushort hPixels = BitConverter.ToUInt16(ImageData, 0);
            ushort vPixels = BitConverter.ToUInt16(ImageData, 2);
            byte Q = ImageData[4];

            // Quality scaling

            float q = Q;
            // Maps quality to a table scale factor clamped to 0 to 127. Examples: Q 0 gives 127, Q
            // 10 gives 160 clamped to 127, Q 25 gives 64, Q 75 gives 16, Q 100 gives 0, and Q 255
            // gives -98 clamped to 0.
            short scaleFactor;
            if (q < 1) scaleFactor = 127;
            else if (q < 50) scaleFactor = (short)((1600 / q) + 0.5F);
            else scaleFactor = (short)(((16 * (100 - q)) / 25) + 0.5F);
            if (scaleFactor > 127) scaleFactor = 127;
            if (scaleFactor < 0) scaleFactor = 0;

            // Keep thread-safe class variables updated with the latest header and footer.

            bool cached = false;
            JPGStream s = new JPGStream();
            lock (m_frameLock)
            {
                // The cached arrays are reused only when width, height and scale factor all match
                // the cache.
                if ((header != null) && (footer != null) && width == hPixels && height == vPixels && quality == scaleFactor)
                {
                    s.header = header;
                    s.footer = footer;
                    cached = true;
                }
            }
            if (!cached)
            {
                // Built outside the lock so that header generation does not hold up other frames.
                // The results then replace the cache and are handed to this stream in one locked
                // step.
                byte[] newHeader = JPGHeader.CreateJPGHeader(hPixels, vPixels, scaleFactor, 0);
                byte[] newFooter = JPGHeader.CreateJPGFooter();
                lock (m_frameLock)
                {
                    header = newHeader;
                    footer = newFooter;
                    width = hPixels;
                    height = vPixels;
                    quality = scaleFactor;
                    s.header = newHeader;
                    s.footer = newFooter;
                }
            }

            // The body keeps its prefix, and JPGStream skips it when reading.
            s.body = ImageData;

            return s;
        }

        // Convert back to byte array from object
        // Must match the present build version of the Q5 algorithm

        public byte[] Serialize()
        {
            // The output order must match the byte-array constructor section by section, so a
            // field added to one needs the same change in the other.
            List<byte> data = new List<byte>();

            byte flags = 0;

            // Version Flags

            flags |= 0x10;

            // Section bits follow which properties are non-null; the 0x10 bit above is set on
            // every call and the constructor does not check it.
            if (Counts != null) flags |= 0x01;
            if (Targets != null) flags |= 0x02;
            if (ImageData != null) flags |= 0x04;
            if (ExtendedData != null) flags |= 0x08;

            data.Add(flags);

            // Add Session ID (default 0)

            data.Add(SessionID);

            // Add 3 LSB of Frame

            data.Add(BitConverter.GetBytes(Frame)[0]);
            // Only three of Frame's four bytes are written, matching GetUInt24 on the reading
            // side.
            data.Add(BitConverter.GetBytes(Frame)[1]);
            data.Add(BitConverter.GetBytes(Frame)[2]);

            // Add 32-bit Time

            data.Add(BitConverter.GetBytes(Time)[0]);
            data.Add(BitConverter.GetBytes(Time)[1]);
            data.Add(BitConverter.GetBytes(Time)[2]);
            data.Add(BitConverter.GetBytes(Time)[3]);

            // Add Counts array if it is not null

            if (Counts != null)
            {
                // The count is written as one byte to match the constructor's byte read.
                data.Add((byte)Counts.Count);

                foreach (uint u in Counts)
                {
                    for (int x = 0; x < 4; x++)
                    {
                        data.Add(BitConverter.GetBytes(u)[x]);
                    }
                }
            }

            // Add Targets array if it is not null

            if (Targets != null)
            {
                data.Add(BitConverter.GetBytes((ushort)Targets.Count)[0]);
                data.Add(BitConverter.GetBytes((ushort)Targets.Count)[1]);

                foreach (VideoTarget t in Targets)
                {
                    data.Add(t.Status);
                    data.AddRange(BitConverter.GetBytes(t.ID));
                    data.AddRange(BitConverter.GetBytes(t.X));
                    data.AddRange(BitConverter.GetBytes(t.Y));
                }
            }

            // Add ImageData data if it is not null

            if (ImageData != null)
            {
                // The length is written as 16 bits, and the body goes out with its five-byte
                // prefix intact.
                data.Add((BitConverter.GetBytes((ushort)ImageData.Length)[0]));
                data.Add((BitConverter.GetBytes((ushort)ImageData.Length)[1]));
                data.AddRange(ImageData);
            }

            // Add extended data segments

            if (ExtendedData != null)
            {
                byte headdata = 0;

                if (ExtendedData.PathMap != null)
                {
                    if (ExtendedData.PathMap.PathMap != null)
                    {
                        headdata |= 0x01;
                    }
                    if (ExtendedData.PathMap.InitNMap != null)
                    {
                        headdata |= 0x02;
                    }
                }
                // Unit info and flash table are written as one section, so both must be set for
                // bit 0x04.
                if (ExtendedData.UnitInfo != null && ExtendedData.FlashTable != null)
                {
                    headdata |= 0x04;
                }

                if (ExtendedData.Log != null)
                {
                    // Bit 0x08 marks that Log is set, but no log bytes are written and the
                    // constructor reads none.
                    headdata |= 0x08;
                }

                if (ExtendedData.UtcOffset.HasValue) headdata |= 0x10;

                if (ExtendedData.CalibrationParameters != null) headdata |= 0x20;

                data.Add(headdata);

                // Add pathmap(s) (Can have one of each available

                if (ExtendedData.PathMap != null)
                {
                    data.Add(ExtendedData.PathMap.ID);
                    data.AddRange(BitConverter.GetBytes((ushort)ExtendedData.PathMap.X));
                    data.AddRange(BitConverter.GetBytes((ushort)ExtendedData.PathMap.Y));
                    // Only Width is written; the reader sets Height equal to it.
                    data.Add((byte)ExtendedData.PathMap.Width);

                    if (ExtendedData.PathMap.PathMap != null)
                    {
                        data.Add(ExtendedData.PathMap.PathFmax);
                    }
                    if (ExtendedData.PathMap.InitNMap != null)
                    {
                        data.Add(ExtendedData.PathMap.InitNFmax);
                    }

                    if (ExtendedData.PathMap.PathMap != null)
                    {
                        data.AddRange(ExtendedData.PathMap.PathMap);
                    }
                    if (ExtendedData.PathMap.InitNMap != null)
                    {
                        data.AddRange(ExtendedData.PathMap.InitNMap);
                    }
                }

                // Add UnitInformation and Flash table

                if (ExtendedData.UnitInfo != null && ExtendedData.FlashTable != null)
                {
                    data.Add(ExtendedData.UnitInfo.ID);
                    // Writes 1 for master and 2 otherwise; the reader treats anything but 1 as
                    // false.
                    data.Add(ExtendedData.UnitInfo.Master ? (byte)1 : (byte)2);
                    data.AddRange(BitConverter.GetBytes(ExtendedData.UnitInfo.X));
                    data.AddRange(BitConverter.GetBytes(ExtendedData.UnitInfo.Y));
                    data.AddRange(BitConverter.GetBytes(ExtendedData.UnitInfo.MaxCoverage));
                    data.AddRange(BitConverter.GetBytes(ExtendedData.UnitInfo.TypCoverage));

                    string[] strs = ExtendedData.UnitInfo.Build.Split('.');
                    // A Build that does not split into four parts is written as 7 zero bytes, the
                    // size of the ushort, byte, ushort, ushort layout.
                    if (strs.Length != 4)
                    {
                        data.AddRange(new byte[7]);
                    }
                    else
                    {
                        data.AddRange(BitConverter.GetBytes(UInt16.Parse(strs[0])));
                        data.Add(Byte.Parse(strs[1]));
                        data.AddRange(BitConverter.GetBytes(UInt16.Parse(strs[2])));
                        data.AddRange(BitConverter.GetBytes(UInt16.Parse(strs[3])));
                    }
                    data.Add(ExtendedData.UnitInfo.Board);
                    data.AddRange(BitConverter.GetBytes(ExtendedData.UnitInfo.Hardware));
                    strs = ExtendedData.UnitInfo.SafeImage.Split('.');
                    if (strs.Length != 4)
                    {
                        // The 4 zero bytes stand for the byte, byte, ushort layout. The first
                        // dotted part is never written because the reader supplies it.
                        data.AddRange(new byte[4]);
                    }
                    else
                    {
                        data.Add(Byte.Parse(strs[1]));
                        data.Add(Byte.Parse(strs[2]));
                        data.AddRange(BitConverter.GetBytes(UInt16.Parse(strs[3])));
                    }
                    data.Add(ExtendedData.UnitInfo.DSP);

                    // Marks where the 16-bit table length goes; it is written as zero and
                    // overwritten once all entries are summed.
                    int index = data.Count;
                    data.AddRange(BitConverter.GetBytes((ushort)0));

                    ushort a = 0;
                    foreach (BlackfinFlashEntry b in ExtendedData.FlashTable.FlashEntries)
                    {
                        data.AddRange(BitConverter.GetBytes(b.KeyID));
                        data.AddRange(BitConverter.GetBytes(b.KeySize));
                        for (int x = 0; x < b.KeySize; x++) data.Add(b.Data[x]);

                        // Each entry counts 4 header bytes plus its data, the same sum the reader
                        // uses to walk the table.
                        a += (ushort)(4 + b.KeySize);
                    }

                    data[index] = BitConverter.GetBytes(a)[0];
                    data[index + 1] = BitConverter.GetBytes(a)[1];

                }

                // Include the UTC offset if available.

                if (ExtendedData.UtcOffset.HasValue)
                {
                    // The cast truncates any fractional minutes.
                    data.AddRange(BitConverter.GetBytes((short)ExtendedData.UtcOffset.Value.TotalMinutes));
                }

                // Add camera calibration parameters if available.

                if (ExtendedData.CalibrationParameters != null)
                {
                    // Writes a count byte of 2, since only X and Y are stored; the reader keeps
                    // the first two values.
                    data.Add(0x02);
                    data.AddRange(BitConverter.GetBytes(ExtendedData.CalibrationParameters.X));
                    data.AddRange(BitConverter.GetBytes(ExtendedData.CalibrationParameters.Y));
                }
            }

            // Return list as an array

            return data.ToArray();
        }

        /// <summary>
        /// Returns 0xFF past the end of the stream, since ReadByte's -1 is cast to byte.
        /// </summary>
        private static byte GetByte(Stream p)
        {
            return (byte)p.ReadByte();
        }

        /// <summary>
        /// Reads four bytes in BitConverter order, the same order BitConverter.GetBytes produces in
        /// Serialize.
        /// </summary>
        private static uint GetUInt(Stream p)
        {
            byte[] arr = new byte[4];
            for (int x = 0; x < 4; x++) arr[x] = (byte)p.ReadByte();
            return BitConverter.ToUInt32(arr, 0);
        }

        /// <summary>
        /// Fills the three low bytes and leaves the top one zero, so values run from 0 to
        /// 16,777,215.
        /// </summary>
        private static uint GetUInt24(Stream p)
        {
            byte[] arr = new byte[4];
            for (int x = 0; x < 3; x++) arr[x] = (byte)p.ReadByte();
            return BitConverter.ToUInt32(arr, 0);
        }

        private static short GetShort(Stream p)
        {
            byte[] arr = new byte[2];
            for (int x = 0; x < 2; x++) arr[x] = (byte)p.ReadByte();
            return BitConverter.ToInt16(arr, 0);
        }

        private static ushort GetUShort(Stream p)
        {
            byte[] arr = new byte[2];
            for (int x = 0; x < 2; x++) arr[x] = (byte)p.ReadByte();
            return BitConverter.ToUInt16(arr, 0);
        }

    }
}
