// Stands in for the people counter (the device): the state of one unit of the counter network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Stand-in for the counter: one record of a unit's device log.
    /// </summary>
    public class LogRecord
    {
        public uint Type;
        public uint Time;
        public byte[] Data;
    }

    /// <summary>
    /// Stand-in for the counter: a person the unit tracks in its view (id and position).
    /// </summary>
    public class TrackedTarget
    {
        public ushort Id;
        public short X;
        public short Y;
    }

    /// <summary>
    /// Stand-in for the counter: a numbered log. Entries are numbered on from Base; a reset moves
    /// Base past the last entry, so the numbers go on and the log reads empty.
    /// </summary>
    public class RecordLog
    {
        public readonly List<LogRecord> Records = new List<LogRecord>();
        public uint Base;

        public uint Next
        {
            get { return Base + (uint)Records.Count; }
        }

        public void Add(uint type, uint time, byte[] data)
        {
            Records.Add(new LogRecord { Type = type, Time = time, Data = data });
        }

        public void Reset()
        {
            Base = Next;
            Records.Clear();
        }

        /// <summary>
        /// The numbers of the entries held between from and to, both included.
        /// </summary>
        public IEnumerable<uint> Range(uint from, uint to)
        {
            for (uint n = Math.Max(from, Base); n <= to && n < Next; n++)
            {
                yield return n;
            }
        }
    }

    /// <summary>
    /// Stand-in for the counter: one unit (address, random id, board and build, flash table,
    /// clock, counts, device log, network settings). The flash table holds what was written;
    /// Committed holds what the last commit made permanent, which a unit reset loads again.
    /// </summary>
    public class CounterUnit
    {
        public const ushort KEY_COMMS_ID = 0x0001;
        public const ushort KEY_HEIGHT = 0x1800;
        public const ushort KEY_X = 0x1801;
        public const ushort KEY_Y = 0x1802;
        public const ushort KEY_LENS = 0x1803;
        public const ushort KEY_NODE_LIST = 0x1805;
        public const ushort KEY_DETECT_FLAG = 0x1806;
        public const ushort KEY_COUNT_LINE_1 = 0x1C00;
        public const ushort KEY_VIDEO_WIDTH = 0x3001;
        public const ushort KEY_VIDEO_HEIGHT = 0x3002;
        public const ushort KEY_VIDEO_QUALITY = 0x3004;
        /// <summary>
        /// The build a validation camera (board "ValCam") runs.
        /// </summary>
        public const ushort VAL_CAM_BUILD = 47;
        /// <summary>
        /// A walking person's step each time the unit is clocked: one 10 cm path map cell.
        /// </summary>
        public const short WALK_STEP = 10;
        /// <summary>
        /// Half the path map's side (16 cells of 10 cm): its lower left corner lies this far below
        /// and left of the unit.
        /// </summary>
        public const short PATH_MAP_HALF = 80;

        public byte Address;
        public ushort RandomId;
        public CounterUnit Parent;
        public byte BoardByte;
        public ushort BuildMajor = 42;
        public byte BuildSeparator = 0;
        public ushort BuildMinor = 2;
        public ushort BuildTest = 400;
        public ushort DisableFlag = 0;
        public uint SerialNumber;

        public SortedDictionary<ushort, byte[]> Flash;
        public SortedDictionary<ushort, byte[]> Committed;
        public readonly SortedDictionary<ushort, byte[]> Defaults = new SortedDictionary<ushort, byte[]>();

        /// <summary>
        /// Counts of the eight count lines: Counts[n] people in over line n + 1, Counts[8 + n]
        /// people out (the counts panel shows Counts[0] and Counts[1], lines 1 and 2).
        /// </summary>
        public readonly uint[] Counts = new uint[16];
        public readonly RecordLog DeviceLog = new RecordLog();
        public string NetworkSettings = "";
        /// <summary>
        /// False for a unit whose link went down: it answers no request.
        /// </summary>
        public bool Answering = true;
        public readonly HashSet<ushort> ActiveDiagnostics = new HashSet<ushort>();
        /// <summary>
        /// The people in view, sent on the target stream.
        /// </summary>
        public readonly List<TrackedTarget> Targets = new List<TrackedTarget>();
        /// <summary>
        /// Path map and init-N map: 16 x 16 cells of 10 cm, row by row from the lower left corner
        /// at (X - 80, Y - 80), so the map is centred on the unit.
        /// </summary>
        public readonly byte[] PathMap = new byte[16 * 16];
        public readonly byte[] InitNMap = new byte[16 * 16];
        /// <summary>
        /// Video frames a validation camera has sent (its next frame number).
        /// </summary>
        public uint VideoFrames;

        private TrackedTarget m_walker;
        private short m_walkStep = WALK_STEP;

        private uint m_clockSet;
        private DateTime m_clockSetAt;
        private readonly DateTime m_startedAt = DateTime.UtcNow;

        private static readonly DateTime Epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Random Rand = new Random();

        /// <summary>
        /// A unit with the first flash values a people counter holds. A ValCam (build 47) also
        /// holds the video keys.
        /// </summary>
        public CounterUnit(byte address, CounterUnit parent, byte boardByte, ushort buildMajor, string name)
        {
            Address = address;
            Parent = parent;
            BoardByte = boardByte;
            BuildMajor = buildMajor;
            lock (Rand)
            {
                RandomId = (ushort)Rand.Next(1, 0xFFFF);
                SerialNumber = (uint)Rand.Next(100000, 999999);
            }
            Clock = (uint)(DateTime.UtcNow - Epoch).TotalSeconds;

            Defaults[0x0000] = Text(name);
            Defaults[KEY_COMMS_ID] = BitConverter.GetBytes(address);
            Defaults[0x0002] = Text("PC" + SerialNumber);
            Defaults[0x0003] = Text("Site");
            Defaults[0x0004] = Text("1");
            Defaults[0x0005] = Text("UTC");
            Defaults[0x0006] = BitConverter.GetBytes(SerialNumber);
            Defaults[0x000D] = Text("21");
            Defaults[0x000E] = BitConverter.GetBytes((short)0);
            Defaults[0x000F] = Text("");
            Defaults[0x1402] = new byte[] { 0 };
            Defaults[0x1800] = BitConverter.GetBytes((short)300);
            Defaults[KEY_X] = BitConverter.GetBytes((short)(parent == null ? 0 : 200));
            Defaults[KEY_Y] = BitConverter.GetBytes((short)0);
            Defaults[0x1803] = new byte[] { 1 };
            Defaults[0x1804] = BitConverter.GetBytes(1.0f);
            Defaults[KEY_NODE_LIST] = new byte[0];
            Defaults[KEY_DETECT_FLAG] = new byte[] { (byte)(parent == null ? 1 : 2) };
            Defaults[0x1807] = new byte[] { 0 };
            Defaults[0x1809] = BitConverter.GetBytes((short)0);
            // Count line: status, vertex count, then X and Y per vertex; line 0 crosses the view.
            Defaults[0x1C00] = new byte[] { 1, 2, 0x9C, 0xFF, 0, 0, 100, 0, 0, 0 };
            for (ushort key = 0x1C01; key <= 0x1C07; key++)
            {
                Defaults[key] = new byte[] { 0, 0 };
            }
            Defaults[0x1C08] = BitConverter.GetBytes(900u);
            Defaults[0x1C09] = BitConverter.GetBytes((short)0);
            // Relays: polarity, line pulse widths, heartbeat period (s) and heartbeat pulse width
            // (bit 15 on: heartbeat enabled), off by default.
            for (ushort key = 0x2C00; key <= 0x2C04; key += 4)
            {
                Defaults[key] = new byte[] { 0 };
                Defaults[(ushort)(key + 1)] = new byte[] { 100, 0, 100, 0 };
                Defaults[(ushort)(key + 2)] = BitConverter.GetBytes((short)60);
                Defaults[(ushort)(key + 3)] = BitConverter.GetBytes((short)100);
            }
            if (buildMajor == VAL_CAM_BUILD)
            {
                Defaults[0x3000] = new byte[] { 7 };
                Defaults[0x3001] = BitConverter.GetBytes((short)320);
                Defaults[0x3002] = BitConverter.GetBytes((short)240);
                Defaults[0x3004] = new byte[] { 50 };
                Defaults[0x3005] = new byte[] { 1 };
                Defaults[0x3006] = new byte[] { 1 };
                Defaults[0x3008] = new byte[] { parent == null ? address : parent.Address };
            }
            Flash = Copy(Defaults);
            Committed = Copy(Defaults);

            DeviceLog.Add(0x000001, Clock - 3600, new byte[0]);
            // A warning's data is its reason, a 32-bit code (1: ID not configured).
            DeviceLog.Add(0x400004, Clock - 1800, BitConverter.GetBytes(1));
        }

        /// <summary>
        /// The default network: an IP master (address 1), one CAN node (address 2) and a
        /// validation camera (address 3, build 47, video master the master) below it, the master
        /// listing the node and holding the network settings.
        /// </summary>
        public static List<CounterUnit> DefaultNetwork()
        {
            CounterUnit master = new CounterUnit(1, null, 5, 42, "Master");
            CounterUnit node = new CounterUnit(2, master, 3, 42, "Node");
            CounterUnit camera = new CounterUnit(3, master, 3, VAL_CAM_BUILD, "ValCam");
            master.Defaults[KEY_NODE_LIST] = new byte[] { node.Address };
            master.Flash[KEY_NODE_LIST] = new byte[] { node.Address };
            master.Committed[KEY_NODE_LIST] = new byte[] { node.Address };
            master.NetworkSettings = "IPaddr: 127.0.0.1\nsubnet: 255.0.0.0\ngateway: 127.0.0.1\nIPDHCP: no\n" +
                "DNSSer: 1 - 127.0.0.1\nCIPaddr: 127.0.0.1\nCHostName: counter\nCPort: 4505\n" +
                "CTimeout: 30\nCEnable: 0\nPassword: admin\nVersion: 1.0\nMac1st4: 305419896\nMac2nd4: 4660\n";
            return new List<CounterUnit> { master, node, camera };
        }

        /// <summary>
        /// Seconds since 2000-01-01; a set value goes on counting from when it was set.
        /// </summary>
        public uint Clock
        {
            get { return m_clockSet + (uint)(DateTime.UtcNow - m_clockSetAt).TotalSeconds; }
            set
            {
                m_clockSet = value;
                m_clockSetAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// A unit runs as the master of its network when the detect flag it last made permanent
        /// says MASTER; a flag written but not made permanent shows only in its flash table.
        /// </summary>
        public bool IsMaster
        {
            get
            {
                byte[] flag;
                return Committed.TryGetValue(KEY_DETECT_FLAG, out flag) && flag.FirstOrDefault() == 1;
            }
        }

        public short X
        {
            get { return Short(KEY_X); }
        }

        public short Y
        {
            get { return Short(KEY_Y); }
        }

        /// <summary>
        /// Half the width of the floor the unit sees, from its mounting height (cm) and the view
        /// angle of its lens (lens 2: 40 degrees, else 60): wider with height.
        /// </summary>
        public short MaxCoverage
        {
            get
            {
                double halfAngle = (Get(KEY_LENS).FirstOrDefault() == 2 ? 20 : 30) * Math.PI / 180;
                return (short)(Short(KEY_HEIGHT) * Math.Tan(halfAngle));
            }
        }

        /// <summary>
        /// Where the unit tracks well: three quarters of its coverage.
        /// </summary>
        public short TypicalCoverage
        {
            get { return (short)(MaxCoverage * 3 / 4); }
        }

        /// <summary>
        /// Sets one person (the given target id) walking back and forth through the unit's view.
        /// </summary>
        public void StartWalking(ushort id)
        {
            m_walker = new TrackedTarget { Id = id, X = X, Y = Y };
            Targets.Add(m_walker);
        }

        /// <summary>
        /// Moves the walking person one step along Y through the unit's position, turning at the
        /// edge of its typical coverage. A step over count line 1 or 2 (as the flash table holds
        /// them now) counts the person in or out by the side they come from; the path map cell
        /// stepped on goes up by one.
        /// </summary>
        public void Walk()
        {
            if (m_walker == null)
            {
                return;
            }
            int along = m_walker.Y - Y + m_walkStep;
            if (Math.Abs(along) > TypicalCoverage)
            {
                m_walkStep = along > 0 ? (short)-WALK_STEP : WALK_STEP;
                along = m_walker.Y - Y + m_walkStep;
            }
            short fromX = m_walker.X;
            short fromY = m_walker.Y;
            m_walker.X = X;
            m_walker.Y = (short)(Y + along);

            for (int line = 0; line < 2; line++)
            {
                int crossed = Crossing(Get((ushort)(KEY_COUNT_LINE_1 + line)), fromX, fromY, m_walker.X, m_walker.Y);
                if (crossed != 0)
                {
                    Counts[crossed > 0 ? line : 8 + line]++;
                }
            }

            int column = (m_walker.X - (X - PATH_MAP_HALF)) / 10;
            int row = (m_walker.Y - (Y - PATH_MAP_HALF)) / 10;
            if (m_walker.X >= X - PATH_MAP_HALF && m_walker.Y >= Y - PATH_MAP_HALF && column < 16 && row < 16 && PathMap[row * 16 + column] < 255)
            {
                PathMap[row * 16 + column]++;
            }
        }

        /// <summary>
        /// Whether a step from (x0, y0) to (x1, y1) crosses a count line (status, vertex count,
        /// then X and Y of each vertex): 1 from its right to its left (in), -1 the other way (out),
        /// 0 not at all.
        /// </summary>
        private static int Crossing(byte[] line, int x0, int y0, int x1, int y1)
        {
            for (int v = 0; line.Length >= 2 && v + 1 < line[1] && 10 + 4 * v <= line.Length; v++)
            {
                int ax = BitConverter.ToInt16(line, 2 + 4 * v);
                int ay = BitConverter.ToInt16(line, 4 + 4 * v);
                int bx = BitConverter.ToInt16(line, 6 + 4 * v);
                int by = BitConverter.ToInt16(line, 8 + 4 * v);
                // The step's ends against the segment (a point on it counts as left), then the
                // segment's ends against the step.
                bool before = Side(ax, ay, bx, by, x0, y0) < 0;
                bool after = Side(ax, ay, bx, by, x1, y1) < 0;
                if (before != after && Side(x0, y0, x1, y1, ax, ay) * Side(x0, y0, x1, y1, bx, by) <= 0)
                {
                    return before ? 1 : -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Which side of the way from (ax, ay) to (bx, by) the point (x, y) lies: -1 right, 1 left, 0 on it.
        /// </summary>
        private static int Side(int ax, int ay, int bx, int by, int x, int y)
        {
            return Math.Sign((long)(bx - ax) * (y - ay) - (long)(by - ay) * (x - ax));
        }

        /// <summary>
        /// The node addresses in the node list, up to the first zero.
        /// </summary>
        public IEnumerable<byte> Slaves
        {
            get { return Get(KEY_NODE_LIST).TakeWhile(b => b != 0); }
        }

        /// <summary>
        /// A diagnostic table entry: 2 is the uptime in seconds, 288 the warm-up state (bit 4 set
        /// once warmed up); others are empty.
        /// </summary>
        public byte[] Diagnostic(ushort id)
        {
            switch (id)
            {
                case 2: return BitConverter.GetBytes((ulong)(DateTime.UtcNow - m_startedAt).TotalSeconds);
                case 288: return BitConverter.GetBytes((short)0x10);
                default: return new byte[0];
            }
        }

        public byte[] Get(ushort key)
        {
            byte[] data;
            return Flash.TryGetValue(key, out data) ? data : new byte[0];
        }

        public static SortedDictionary<ushort, byte[]> Copy(SortedDictionary<ushort, byte[]> table)
        {
            return new SortedDictionary<ushort, byte[]>(table.ToDictionary(e => e.Key, e => (byte[])e.Value.Clone()));
        }

        private short Short(ushort key)
        {
            byte[] data = Get(key);
            return data.Length >= 2 ? BitConverter.ToInt16(data, 0) : (short)0;
        }

        private static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }
    }
}
