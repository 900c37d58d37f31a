// Stands in for the people counter (the device): listens on 127.0.0.1 and answers the program's
// requests from the state of a small network of units (CounterUnit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DorbeFen;
using DorlaTia.BlackfinCore;

namespace DeviceStandIn
{
    /// <summary>
    /// Stand-in for the counter: serves one TCP client at a time on 127.0.0.1. Frames, CRCs and
    /// encryption are the project's own (DeviceMaster, Packet, PacketHeader, CRC8).
    /// </summary>
    public sealed class CounterStandIn : IDisposable
    {
        private readonly TcpListener m_listener;
        private Timer m_walking;
        private Thread m_thread;
        private volatile bool m_running;
        private CounterLink m_link;

        /// <summary>
        /// The units of the network; lock SyncRoot to read or change them while serving.
        /// </summary>
        public List<CounterUnit> Units { get; private set; }
        public readonly object SyncRoot = new object();

        public CounterStandIn(int port) : this(port, CounterUnit.DefaultNetwork())
        {
        }

        public CounterStandIn(int port, List<CounterUnit> units)
        {
            Units = units;
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The port listened on (useful when started on port 0).
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            CRC.CRC8.InitTable();
            m_listener.Start();
            m_running = true;
            m_thread = new Thread(Serve) { IsBackground = true, Name = "Counter stand-in" };
            m_thread.Start();
        }

        /// <summary>
        /// Sets one person walking back and forth through each counting unit's view (not the
        /// validation camera's); each unit moves its person a step every 100 ms.
        /// </summary>
        public void StartWalking()
        {
            lock (SyncRoot)
            {
                ushort id = 1;
                foreach (CounterUnit unit in Units.Where(u => u.BuildMajor != CounterUnit.VAL_CAM_BUILD))
                {
                    unit.StartWalking(id++);
                }
            }
            m_walking = new Timer(state =>
            {
                lock (SyncRoot)
                {
                    Units.ForEach(u => u.Walk());
                }
            }, null, 100, 100);
        }

        public void Dispose()
        {
            if (m_walking != null)
            {
                m_walking.Dispose();
            }
            m_running = false;
            m_listener.Stop();
            CounterLink link = m_link;
            if (link != null)
            {
                link.Close();
            }
        }

        private void Serve()
        {
            while (m_running)
            {
                Socket socket;
                try
                {
                    socket = m_listener.AcceptSocket();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                m_link = new CounterLink(this, socket);
                m_link.Run();
                m_link = null;
            }
        }

        /// <summary>
        /// The units a request addressed to "to" reaches: all for 0, else the unit of that address.
        /// </summary>
        internal IEnumerable<CounterUnit> Targets(byte to)
        {
            return Units.Where(u => to == 0 || u.Address == to).ToList();
        }
    }

    /// <summary>
    /// Stand-in for the counter: one client connection. Received frames are unescaped and queued
    /// by DeviceMaster; Run hands them to GotPacket, which answers them.
    /// </summary>
    internal sealed class CounterLink : DeviceMaster<Packet>
    {
        private readonly CounterStandIn m_owner;
        private readonly Socket m_socket;
        private volatile bool m_closed;

        public CounterLink(CounterStandIn owner, Socket socket)
        {
            m_owner = owner;
            m_socket = socket;
            ConnectionErrorEvent += (sender, text, exp, type) =>
            {
                if (type == ConnectionErrorType.FATAL)
                {
                    m_closed = true;
                }
            };
            CommsSocket = socket;
        }

        public void Run()
        {
            while (!m_closed)
            {
                ProcessPackets();
                Thread.Sleep(2);
            }
            ShutdownDevice();
            m_socket.Close();
        }

        public void Close()
        {
            m_closed = true;
        }

        protected override void GotPacket(Packet packet)
        {
            if (!packet.CheckCRC())
            {
                return;
            }
            PacketHeader header = packet.GetHeaderIncoming();
            packet.EncryptDecryptPacket(false);
            byte[] frame = packet.GetPacket();
            // Header (4 bytes), payload, CRC (1 byte). The program never sends multi-part packets.
            if (header.MultiStatus != 0 || frame.Length < 5)
            {
                return;
            }
            byte[] payload = new byte[frame.Length - 5];
            Array.Copy(frame, 4, payload, 0, payload.Length);
            byte command = header.Command;
            int start = 0;
            if (command == (byte)Commands.NESTED_COMMAND && payload.Length > 0)
            {
                command = payload[0];
                start = 1;
            }
            lock (m_owner.SyncRoot)
            {
                Handle(header, (Commands)command, payload, start);
            }
        }

        private void Handle(PacketHeader request, Commands command, byte[] payload, int start)
        {
            List<CounterUnit> units = m_owner.Units;
            switch (command)
            {
                case Commands.PING:
                    // The unit on the link answers; the others then report that they exist.
                    CounterUnit linked = units.First(u => u.Parent == null);
                    Reply(linked, request, command, w => { w.Write(linked.RandomId); w.Write((byte)units.Count); });
                    foreach (CounterUnit unit in units.Where(u => u != linked))
                    {
                        Reply(unit, request, Commands.REPORT_EXISTENCE, w => { w.Write((byte)0); w.Write(unit.RandomId); });
                    }
                    return;
                case Commands.DISCOVERY_REQUEST:
                    if (request.Local == 0)
                    {
                        foreach (CounterUnit unit in m_owner.Targets(request.To))
                        {
                            Discover(unit, request);
                        }
                    }
                    return;
                case Commands.REPORT_EXISTENCE:
                    return;
            }
            foreach (CounterUnit unit in m_owner.Targets(request.To).Where(u => u.Answering))
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(payload, start, payload.Length - start));
                try
                {
                    Answer(unit, request, command, reader);
                }
                catch (EndOfStreamException)
                {
                }
            }
        }

        /// <summary>
        /// Each unit below the asked unit reports itself under it; the unit on the link also asks
        /// the program (locally) to report itself, which places the program in the tree. Units
        /// hang on a unit's network sides 2 and 3 (masks 4 and 8), the program on side 0 (mask 1).
        /// </summary>
        private void Discover(CounterUnit unit, PacketHeader request)
        {
            List<CounterUnit> children = m_owner.Units.Where(u => u.Parent == unit).ToList();
            for (int i = 0; i < children.Count; i++)
            {
                CounterUnit child = children[i];
                byte slot = (byte)(4 << i);
                Reply(child, request, Commands.REPORT_EXISTENCE, w =>
                {
                    w.Write((byte)3);
                    w.Write(child.RandomId);
                    w.Write(unit.Address);
                    w.Write(slot);
                    w.Write((byte)1);
                });
            }
            if (unit.Parent == null)
            {
                Send(unit.Address, request.From, Commands.DISCOVERY_REQUEST, 1, w =>
                {
                    w.Write(unit.RandomId);
                    w.Write((byte)1);
                    w.Write((byte)1);
                });
            }
        }

        private void Answer(CounterUnit unit, PacketHeader request, Commands command, BinaryReader r)
        {
            byte sub = 0;
            if (command != Commands.LIST_DEVICES && command != Commands.STREAM_REQUEST &&
                command != Commands.FLASH_TABLE && command != Commands.RESET_UNIT)
            {
                sub = r.ReadByte();
            }
            switch (command)
            {
                case Commands.LIST_DEVICES:
                    foreach (CounterUnit other in m_owner.Units.Where(u => u != unit))
                    {
                        Reply(unit, request, command, w =>
                        {
                            w.Write(other.Address);
                            w.Write((byte)1);
                            w.Write(unit.Clock);
                            w.Write(other.RandomId);
                        });
                    }
                    Reply(unit, request, command, w => w.Write((byte)0));
                    break;
                case Commands.DEBUG:
                    // Sub 2 asks for the build version; LED and text requests get no reply.
                    if (sub == (byte)DebugSubCommands.BUILDVERSION && r.BaseStream.Position == r.BaseStream.Length)
                    {
                        Reply(unit, request, command, w =>
                        {
                            w.Write(sub);
                            w.Write(unit.BuildMajor);
                            w.Write(unit.BuildSeparator);
                            w.Write(unit.BuildMinor);
                            w.Write(unit.BuildTest);
                            w.Write(unit.BoardByte);
                        });
                    }
                    break;
                case Commands.DATETIME:
                    uint time = r.ReadUInt32();
                    if (sub == 1)
                    {
                        unit.Clock = time;
                    }
                    Reply(unit, request, command, w => { w.Write(sub); w.Write(unit.Clock); });
                    break;
                case Commands.PRODUCTION_DATA:
                    if (sub == (byte)ProductionDataSubCommands.GET)
                    {
                        Reply(unit, request, command, w =>
                        {
                            w.Write(sub);
                            w.Write((ushort)1);
                            w.Write(unit.DisableFlag);
                            w.Write(unit.SerialNumber);
                        });
                    }
                    break;
                case Commands.FLASH_TABLE:
                    AnswerFlash(unit, request, r);
                    break;
                case Commands.COLDFIRE:
                    if (sub == (byte)ColdfireSubCommands.GET_NET_CONFIG_FILE)
                    {
                        Reply(unit, request, command, w => { w.Write(sub); w.Write(System.Text.Encoding.UTF8.GetBytes(unit.NetworkSettings)); });
                    }
                    else if (sub == (byte)ColdfireSubCommands.SET_NET_CONFIG_FILE)
                    {
                        unit.NetworkSettings = System.Text.Encoding.UTF8.GetString(Rest(r));
                        Reply(unit, request, command, w => { w.Write(sub); w.Write((ushort)1); });
                    }
                    break;
                case Commands.DIAGNOSTICS:
                    AnswerDiagnostics(unit, request, sub, r);
                    break;
                case Commands.PEOPLE_COUNTER:
                    if (sub == (byte)PeopleCounterSubCommands.RESET_COUNTS)
                    {
                        Array.Clear(unit.Counts, 0, unit.Counts.Length);
                        Reply(unit, request, command, w => w.Write(sub));
                    }
                    break;
                case Commands.STREAM_REQUEST:
                    r.ReadInt16();
                    r.ReadUInt16();
                    byte streamSub = r.ReadByte();
                    r.ReadByte();
                    Stream(unit, request, (Commands)(r.ReadByte() >> 2), streamSub);
                    break;
                case Commands.WORLD_INFO:
                    AnswerWorldInfo(unit, request, sub, r);
                    break;
                case Commands.VIDEO:
                    AnswerVideo(unit, request, sub);
                    break;
                case Commands.RESET_UNIT:
                    // A restarted unit loads its flash table from what was last committed.
                    unit.Flash = CounterUnit.Copy(unit.Committed);
                    break;
            }
        }

        /// <summary>
        /// Flash table requests carry the unit's random id first; list, read, write, commit and reset.
        /// </summary>
        private void AnswerFlash(CounterUnit unit, PacketHeader request, BinaryReader r)
        {
            ushort randomId = r.ReadUInt16();
            byte sub = r.ReadByte();
            if (randomId != unit.RandomId)
            {
                return;
            }
            switch ((FlashTableSubCommands)sub)
            {
                case FlashTableSubCommands.GETTABLE:
                    Reply(unit, request, Commands.FLASH_TABLE, w =>
                    {
                        w.Write(randomId);
                        w.Write(sub);
                        w.Write((ushort)unit.Flash.Count);
                        foreach (ushort key in unit.Flash.Keys)
                        {
                            w.Write(key);
                        }
                    });
                    break;
                case FlashTableSubCommands.GETENTRY:
                    List<ushort> keys = new List<ushort>();
                    while (Remaining(r) >= 2)
                    {
                        keys.Add(r.ReadUInt16());
                    }
                    Reply(unit, request, Commands.FLASH_TABLE, w =>
                    {
                        w.Write(randomId);
                        w.Write(sub);
                        foreach (ushort key in keys.Where(k => unit.Flash.ContainsKey(k)))
                        {
                            w.Write(key);
                            w.Write((ushort)unit.Flash[key].Length);
                            w.Write(unit.Flash[key]);
                        }
                    });
                    break;
                case FlashTableSubCommands.SETENTRY:
                    while (Remaining(r) >= 4)
                    {
                        ushort key = r.ReadUInt16();
                        ushort size = r.ReadUInt16();
                        if (key == 0xFFFF)
                        {
                            break;
                        }
                        // A key written with no data goes back to its default.
                        byte[] data = r.ReadBytes(size);
                        if (size > 0)
                        {
                            unit.Flash[key] = data;
                        }
                        else if (unit.Defaults.ContainsKey(key))
                        {
                            unit.Flash[key] = (byte[])unit.Defaults[key].Clone();
                        }
                    }
                    ReplyWritten(unit, request, randomId, sub, w => w.Write((byte)0));
                    break;
                case FlashTableSubCommands.WRITETABLE:
                    unit.Committed = CounterUnit.Copy(unit.Flash);
                    Reply(unit, request, Commands.FLASH_TABLE, w => { w.Write(randomId); w.Write(sub); });
                    break;
                case FlashTableSubCommands.RESET:
                    unit.Flash = CounterUnit.Copy(unit.Defaults);
                    ReplyWritten(unit, request, randomId, sub, w => { });
                    break;
            }
        }

        /// <summary>
        /// Replies to a flash write or reset with the unit's comms id, which the unit takes on from
        /// its General.CommsID key from now on.
        /// </summary>
        private void ReplyWritten(CounterUnit unit, PacketHeader request, ushort randomId, byte sub, Action<BinaryWriter> rest)
        {
            byte[] id = unit.Get(CounterUnit.KEY_COMMS_ID);
            byte address = id.Length > 0 && id[0] > 0 && id[0] < 126 ? id[0] : unit.Address;
            Reply(unit, request, Commands.FLASH_TABLE, w => { w.Write(randomId); w.Write(sub); w.Write(address); rest(w); });
            unit.Address = address;
        }

        private void AnswerDiagnostics(CounterUnit unit, PacketHeader request, byte sub, BinaryReader r)
        {
            switch ((DiagnosticTableSubCommands)sub)
            {
                case DiagnosticTableSubCommands.LOG_GETBYINDEX:
                    uint from = r.ReadUInt32();
                    uint to = r.ReadUInt32();
                    Reply(unit, request, Commands.DIAGNOSTICS, w =>
                    {
                        w.Write(sub);
                        w.Write(Math.Max(from, unit.DeviceLog.Base));
                        foreach (uint n in unit.DeviceLog.Range(from, to))
                        {
                            LogRecord record = unit.DeviceLog.Records[(int)(n - unit.DeviceLog.Base)];
                            // Size, 24-bit type and time, most significant byte first, then the data.
                            w.Write((byte)(8 + record.Data.Length));
                            w.Write(new byte[] { (byte)(record.Type >> 16), (byte)(record.Type >> 8), (byte)record.Type });
                            w.Write(new byte[] { (byte)(record.Time >> 24), (byte)(record.Time >> 16), (byte)(record.Time >> 8), (byte)record.Time });
                            w.Write(record.Data);
                        }
                    });
                    break;
                case DiagnosticTableSubCommands.LOG_GETINDEXRANGE:
                    Reply(unit, request, Commands.DIAGNOSTICS, w =>
                    {
                        w.Write(sub);
                        w.Write(unit.DeviceLog.Base);
                        w.Write(unit.DeviceLog.Base);
                        w.Write(unit.DeviceLog.Next);
                    });
                    break;
                case DiagnosticTableSubCommands.LOG_RESET:
                    unit.DeviceLog.Reset();
                    Reply(unit, request, Commands.DIAGNOSTICS, w => w.Write(sub));
                    break;
                case DiagnosticTableSubCommands.TABLE_SETACTIVE:
                    byte count = r.ReadByte();
                    unit.ActiveDiagnostics.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        unit.ActiveDiagnostics.Add(r.ReadUInt16());
                        r.ReadByte();
                    }
                    Reply(unit, request, Commands.DIAGNOSTICS, w => w.Write(sub));
                    break;
            }
        }

        /// <summary>
        /// A stream request is answered with one packet of the streamed data; the program renews
        /// its stream requests every half second while a stream is on.
        /// </summary>
        private void Stream(CounterUnit unit, PacketHeader request, Commands command, byte sub)
        {
            if (command == Commands.PEOPLE_COUNTER && sub == (byte)PeopleCounterSubCommands.COUNTS)
            {
                Reply(unit, request, command, w =>
                {
                    w.Write(sub);
                    foreach (uint count in unit.Counts)
                    {
                        w.Write(count);
                    }
                });
            }
            else if (command == Commands.RETRACKER_TGT && sub == (byte)RetrackerTgtSubCommands.POSLIST)
            {
                // Count, then status, id, X and Y of each target.
                Reply(unit, request, command, w =>
                {
                    w.Write(sub);
                    w.Write((ushort)unit.Targets.Count);
                    foreach (TrackedTarget target in unit.Targets)
                    {
                        w.Write((byte)0);
                        w.Write(target.Id);
                        w.Write(target.X);
                        w.Write(target.Y);
                    }
                });
            }
            else if (command == Commands.DIAGNOSTICS && sub == (byte)DiagnosticTableSubCommands.TABLE_STREAM)
            {
                Reply(unit, request, command, w =>
                {
                    w.Write(sub);
                    w.Write((byte)unit.ActiveDiagnostics.Count);
                    foreach (ushort id in unit.ActiveDiagnostics)
                    {
                        byte[] data = unit.Diagnostic(id);
                        w.Write(id);
                        w.Write((ushort)data.Length);
                        if (data.Length > 0)
                        {
                            w.Write((byte)0);
                            w.Write(data);
                        }
                    }
                });
            }
            else if (command == Commands.VIDEO && sub == 0x14 && unit.Flash.ContainsKey(CounterUnit.KEY_VIDEO_WIDTH))
            {
                // A frame packet (flags 0x14: version, image) of session 0: frame number (24 bits),
                // time, then the image as the camera sends it: width, height, quality and the scan
                // data of a flat grey picture, 16 x 16 blocks each of four Y, one Cb and one Cr
                // 8 x 8 block that hold a zero DC difference and an end of block.
                ushort width = BitConverter.ToUInt16(unit.Get(CounterUnit.KEY_VIDEO_WIDTH), 0);
                ushort height = BitConverter.ToUInt16(unit.Get(CounterUnit.KEY_VIDEO_HEIGHT), 0);
                MemoryStream image = new MemoryStream();
                BinaryWriter iw = new BinaryWriter(image);
                iw.Write(width);
                iw.Write(height);
                iw.Write(unit.Get(CounterUnit.KEY_VIDEO_QUALITY)[0]);
                for (int mcu = 0; mcu < (width + 15) / 16 * ((height + 15) / 16); mcu++)
                {
                    iw.Write(new byte[] { 0x28, 0xA2, 0x8A, 0x00 });
                }
                uint frame = unit.VideoFrames++;
                Reply(unit, request, command, w =>
                {
                    w.Write(sub);
                    w.Write((byte)0);
                    w.Write(new byte[] { (byte)frame, (byte)(frame >> 8), (byte)(frame >> 16) });
                    w.Write(unit.Clock);
                    w.Write((ushort)image.Length);
                    w.Write(image.ToArray());
                });
            }
        }

        private void AnswerWorldInfo(CounterUnit unit, PacketHeader request, byte sub, BinaryReader r)
        {
            switch ((WorldInfoSubCommands)sub)
            {
                case WorldInfoSubCommands.ALL:
                case WorldInfoSubCommands.EXTENDED:
                    Reply(unit, request, Commands.WORLD_INFO, w =>
                    {
                        w.Write(sub);
                        if (sub == (byte)WorldInfoSubCommands.EXTENDED)
                        {
                            w.Write(unit.RandomId);
                        }
                        w.Write((byte)(unit.IsMaster ? 1 : 0));
                        w.Write(unit.X);
                        w.Write(unit.Y);
                        w.Write(unit.MaxCoverage);
                        w.Write(unit.TypicalCoverage);
                        w.Write(unit.Slaves.ToArray());
                        w.Write((byte)0);
                    });
                    break;
                case WorldInfoSubCommands.MAP_REQUEST:
                    byte type = r.ReadByte();
                    byte id = r.ReadByte();
                    CounterUnit mapped = m_owner.Units.FirstOrDefault(u => u.Address == id);
                    for (byte mapType = 1; mapType <= 2 && mapped != null; mapType++)
                    {
                        if ((type & mapType) != 0)
                        {
                            byte[] map = mapType == 1 ? mapped.PathMap : mapped.InitNMap;
                            byte kind = mapType;
                            Reply(unit, request, Commands.WORLD_INFO, w =>
                            {
                                w.Write(sub);
                                w.Write(kind);
                                w.Write(id);
                                w.Write((short)(mapped.X - CounterUnit.PATH_MAP_HALF));
                                w.Write((short)(mapped.Y - CounterUnit.PATH_MAP_HALF));
                                w.Write((byte)16);
                                w.Write(map.Max());
                                w.Write(map);
                            });
                        }
                    }
                    break;
                case WorldInfoSubCommands.MAP_RESET:
                    Array.Clear(unit.PathMap, 0, unit.PathMap.Length);
                    Array.Clear(unit.InitNMap, 0, unit.InitNMap.Length);
                    break;
            }
        }

        /// <summary>
        /// The recording status VideoPanel asks for: not recording, no recordings to download.
        /// </summary>
        private void AnswerVideo(CounterUnit unit, PacketHeader request, byte sub)
        {
            if (sub == (byte)VideoSubCommands.BF_PKT_VIDEO_STATUS)
            {
                Reply(unit, request, Commands.VIDEO, w => { w.Write(sub); w.Write((byte)0); w.Write((byte)0); });
            }
        }

        private static long Remaining(BinaryReader r)
        {
            return r.BaseStream.Length - r.BaseStream.Position;
        }

        private static byte[] Rest(BinaryReader r)
        {
            return r.ReadBytes((int)Remaining(r));
        }

        private void Reply(CounterUnit unit, PacketHeader request, Commands command, Action<BinaryWriter> body)
        {
            Send(unit.Address, request.From, command, 0, body);
        }

        /// <summary>
        /// Builds a packet the way the program's own code does and sends it to the client.
        /// </summary>
        private void Send(byte from, byte to, Commands command, byte local, Action<BinaryWriter> body)
        {
            MemoryStream data = new MemoryStream();
            body(new BinaryWriter(data));

            PacketHeader header = new PacketHeader();
            header.To = to;
            header.From = from;
            header.Local = local;
            header.MultiStatus = 0;
            header.Priority = 1;
            header.Command = (byte)command;

            Packet packet = new Packet();
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            foreach (byte b in data.ToArray())
            {
                packet.WriteByte(b);
            }
            packet.WriteFooter();
            SendPacket(packet);
        }
    }
}
