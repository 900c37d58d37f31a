/*
 * Acts as the host end of a Blackfin bus link. It decodes incoming packets, keeps a list of
 * VirtualBlackfin objects for the units it hears from, and builds request packets for ping,
 * existence reports, discovery, world info and build version. A received packet passes a CRC
 * check, then optional multi-part reassembly by the sending unit, then a command dispatch;
 * commands not handled here are offered to every VirtualBlackfin. A ping reply clears the list and
 * opens a 3 s collection window, which ClockObject closes by taking address 126, broadcasting an
 * existence report, sorting the units and raising ConnectionCompleteEvent. Blocking requests pair
 * SendPacket with WaitForPacket, which waits on per-command events set by ProcessPackets, and
 * m_threadSync guards the unit list between the receive path and callers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// Incoming packets enter through the GotPacket override. Every outgoing packet, including
    /// those built by the virtual units, leaves through the base class SendPacket. Property changes
    /// are raised for the unit list, the connected unit and the master unit.
    /// </summary>
    public sealed class BlackfinConnectionPoint : DorbeFen.DeviceMaster<Packet>, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by ClockObject once the 3 s collection window after a ping reply has closed and
        /// the unit list has been sorted.
        /// </summary>
        public delegate void ConnectionComplete();
        public event ConnectionComplete ConnectionCompleteEvent;

        /// <summary>
        /// Reply wait in milliseconds for the world info requests. SetTimeout and
        /// CreateVirtualBlackfin also copy it onto every VirtualBlackfin. WritePing uses its own
        /// fixed 10000 ms instead.
        /// </summary>
        private int TimeOut = 10000;
        /// <summary>
        /// Bus address written as From in outgoing headers and passed to new units as their parent
        /// ID. The constructor sets it to 0, and ClockObject switches it to 126 when a connection
        /// completes.
        /// </summary>
        private byte m_AddressID = 100;
        /// <summary>
        /// Random ID this end sends in its existence reports, both FROM_REQUEST and FROM_LOCAL.
        /// </summary>
        private ushort m_RandomID = 0x1234;

        /// <summary>
        /// Per-command events keyed by command byte. m_packetReceived is set as soon as
        /// ProcessPackets recognises the command, and m_packetProcessed after its handler has
        /// returned true. WaitForPacket creates the entries on the first wait for that command;
        /// until then ProcessPackets finds no key and sets nothing.
        /// </summary>
        private Dictionary<byte, AutoResetEvent> m_packetReceived = new Dictionary<byte, AutoResetEvent>();
        private Dictionary<byte, AutoResetEvent> m_packetProcessed = new Dictionary<byte, AutoResetEvent>();

        public const int PRODUCT_ID = 21;
        /// <summary>
        /// Raised when a unit reports a power-up, after the unit list has been cleared and before
        /// the new ping is queued.
        /// </summary>
        public delegate void ConnectionReset();
        public event ConnectionReset ConnectionResetEvent;

        /// <summary>
        /// Raised from ReadWorldInfo for each path map record, with the unit that sent it and the
        /// decoded map.
        /// </summary>
        public delegate void PathMapReceivedHandler(VirtualBlackfin vbf, PathMapData d);
        public event PathMapReceivedHandler PathMapReceivedEvent;

        /// <summary>
        /// Root of the discovered topology. WriteGetTopology reinitialises it and AddNodeToTopology
        /// hangs children from it.
        /// </summary>
        BlackfinTopologyNode m_topology = new BlackfinTopologyNode();

        /// <summary>
        /// Runs WritePing away from the packet handling path when a power-up report arrives; it is
        /// null after ShutdownDevice.
        /// </summary>
        private BackgroundWorker readREWritePing;

        /// <summary>
        /// Units known on the bus, kept in arrival order until SortVirtualBlackfins orders them by
        /// CanID. Most reads and writes of it take m_threadSync.
        /// </summary>
        ObservableCollection<VirtualBlackfin> m_VirtualBlackfins = new ObservableCollection<VirtualBlackfin>();
        public ObservableCollection<VirtualBlackfin> VirtualBlackfins {
            get {
                return m_VirtualBlackfins;
            }
            set {
                m_VirtualBlackfins = value;
                NotifyPropertyChanged("VirtualBlackfins");
            }
        }

        /// <summary>
        /// Starts true, so ClockObject clocks the units. ReadPing sets it false to open the
        /// collection window, and ClockObject sets it true again once 3000 ms have passed.
        /// </summary>
        private bool m_connectionComplete = true;
        private VirtualBlackfin m_connectedUnit = null;
        public VirtualBlackfin ConnectedUnit {
            get { return m_connectedUnit; }
            set { m_connectedUnit = value; NotifyPropertyChanged("ConnectedUnit"); }
        }

        /// <summary>
        /// Lock for the unit list, taken by lookups, adds, clears, the sort and the clock loop.
        /// </summary>
        object m_threadSync = new Object();

        /// <summary>
        /// Computed on each read. It yields the unit only when exactly one unit has
        /// WorldPosition.Master set; with none, or with two or more claiming master, the result is
        /// null. No change notification fires by itself, hence MasterUnitUpdated.
        /// </summary>
        public VirtualBlackfin MasterUnit {
            get {
                VirtualBlackfin V=null;
                int Count=0;
                lock (m_threadSync) {
                    foreach (VirtualBlackfin B in VirtualBlackfins)
                        if (B.WorldPosition.Master) {
                            V = B;
                            Count++;
                        }
                }
                if (Count == 1)
                    return V;
                return null;
            }
        }

        /// <summary>
        /// Lets callers raise the MasterUnit change after they alter a unit's master flag, since
        /// the property is computed and has no setter.
        /// </summary>
        public void MasterUnitUpdated() {
            NotifyPropertyChanged("MasterUnit");
        }

        public BlackfinTopologyNode Topology {
            get {
                return m_topology;
            }
        }

        /// <summary>
        /// TickCount taken at the last ping reply, marking the start of the collection window.
        /// </summary>
        private int m_tickCount = 0;
        /// <summary>
        /// Count of nodes added to the topology since WriteGetTopology began; it is polled against
        /// the unit count to decide when discovery is finished.
        /// </summary>
        private int m_toplogyCount = 0;
        public BlackfinConnectionPoint()
        {
            m_AddressID = 0;

            readREWritePing = new BackgroundWorker();
            readREWritePing.DoWork += new DoWorkEventHandler(readREWritePing_DoWork);
            
        }

        ~BlackfinConnectionPoint()
        {
        }

        /// <summary>
        /// Applies the wait to this connection and to units already known; units created later pick
        /// it up in CreateVirtualBlackfin.
        /// </summary>
        public void SetTimeout(int val)
        {
            TimeOut = val;
            foreach (VirtualBlackfin V in VirtualBlackfins)
                V.TimeOut = val;
        }

        /// <summary>
        /// Shuts the base link first, then unhooks each unit's write handler and cleans the unit
        /// up, and finally disposes the ping worker. Unsubscribing with a new delegate instance
        /// works because delegates to the same method on the same target compare equal.
        /// </summary>
        public override void ShutdownDevice()
        {
            base.ShutdownDevice();
  
            foreach (VirtualBlackfin counter in m_VirtualBlackfins)
            {
                counter.WriteDataEvent -= new BlackfinEventHandler<Packet>(Counter_WriteDataEvent);
                counter.CleanupVirtualBlackfin();
            }

            if (readREWritePing != null)
            {
                readREWritePing.DoWork -= new DoWorkEventHandler(readREWritePing_DoWork);
                readREWritePing.Dispose();
            }
            readREWritePing = null;

        }
        /// <summary>
        /// Worker body; the boolean result of WritePing is discarded.
        /// </summary>
        void readREWritePing_DoWork(object sender, DoWorkEventArgs e)
        {
            WritePing();
        }
        /// <summary>
        /// Forwards a packet built by a VirtualBlackfin onto the shared link, so units send only
        /// through this connection.
        /// </summary>
        void Counter_WriteDataEvent(object sender, BlackfinEventArgs<Packet> data)
        {
            SendPacket(data.m_Data);
        }

        /// <summary>
        /// Returns the first unit matching both CanID and random ID, or null when none matches. The
        /// random ID tells apart units that report the same CanID.
        /// </summary>
        internal VirtualBlackfin GetVirtualBlackfin(byte id, ushort randomId)
        {
            lock (m_threadSync) {
                foreach (VirtualBlackfin VBF in m_VirtualBlackfins)
                    if (VBF.CanID == id && VBF.RandomID == randomId)
                        return VBF;
            }

            return null;
        }
        /// <summary>
        /// Returns the first unit with this CanID regardless of random ID, or null.
        /// </summary>
        internal VirtualBlackfin GetVirtualBlackfin(byte id)
        {
            lock (m_threadSync) {
                foreach (VirtualBlackfin VBF in m_VirtualBlackfins)
                    if (VBF.CanID == id)
                        return VBF;
            }

            return null;
        }

        /// <summary>
        /// While a collection window is open, it only checks whether 3000 ms have passed since the
        /// ping reply. Once the connection is complete, it clocks every unit under the lock. The
        /// TickCount subtraction keeps working across the counter's wraparound because int
        /// arithmetic is unchecked by default.
        /// </summary>
        public void ClockObject()
        {
            if (!m_connectionComplete)
            {
                if (System.Environment.TickCount - m_tickCount > 3000)
                {
                    // Closing the window: this end takes address 126, and every unit collected so
                    // far is told its new parent ID before the existence report goes out from that
                    // address.
                    m_AddressID = 126;
                    lock (m_threadSync) {
                        foreach (VirtualBlackfin counter in m_VirtualBlackfins)
                            counter.SetParentID(m_AddressID);
                    }
                    // Recipient 0 addresses the report to 0, the same To value used by the
                    // broadcast requests.
                    WriteReportExistance(0);
                    m_connectionComplete = true;
                    // Sorting happens before the completion event, so handlers see the units
                    // ordered by CanID.
                    SortVirtualBlackfins();

                    if (ConnectionCompleteEvent != null)
                        ConnectionCompleteEvent();
                }
            }
            else
            {
                lock (m_threadSync)
                {
                    for (int i = 0; i < m_VirtualBlackfins.Count; i++)
                        m_VirtualBlackfins[i].ClockObject();
                }
            }
        }

        /// <summary>
        /// Entry point for every received packet. The header is read and the sending unit looked up
        /// before EncryptDecryptPacket(false) is applied. A nonzero MultiStatus marks part of a
        /// split message: when the sender is known, its ReconstructPacket returns null until the
        /// whole message is assembled, and only then is the result dispatched. A part from an
        /// unknown sender is dispatched as it is.
        /// </summary>
        protected override void GotPacket(Packet packet)
        {
            if (packet.CheckCRC()) 
            {
                PacketHeader header = packet.GetHeaderIncoming();

                VirtualBlackfin parent = GetVirtualBlackfin(header.From);
                packet.EncryptDecryptPacket(false);

                if (header.MultiStatus != 0 && parent != null)
                {
                    Packet reconstructPacket = parent.ReconstructPacket(packet, header);
                    if (reconstructPacket != null)
                        ProcessPackets(reconstructPacket);
                }
                else
                    ProcessPackets(packet);  
            }
            else
            {
                // Packets failing CRC are dropped and only reported as a warning.
                SendConnectionWarningError("CRC Failure", ConnectionErrorType.WARNING);
            }
        }

      
        /// <summary>
        /// Dispatches a complete packet. A NESTED_COMMAND header carries the real command as the
        /// first payload byte. For the four link commands, the received event is set before the
        /// handler runs and, since status stays true, the processed event is set after it. DEBUG
        /// counts as handled only when ReadDebug returns true. Anything unhandled goes to every
        /// unit's ProcessPacketFromID.
        /// </summary>
        private void ProcessPackets(Packet packet)
        {
            bool status = true;
            PacketHeader header = packet.GetHeaderIncoming();
            Commands msgType = (Commands)header.Command;
            if (Commands.NESTED_COMMAND == msgType)
            {
                msgType = (Commands)packet.ReadByte();
            }

            switch (msgType)
            {
                case Commands.PING: if (m_packetReceived.ContainsKey((byte)msgType)) m_packetReceived[(byte)msgType].Set(); ReadPing(packet); break;
                case Commands.DISCOVERY_REQUEST: if (m_packetReceived.ContainsKey((byte)msgType)) m_packetReceived[(byte)msgType].Set(); ReadDiscoveryRequest(packet, header); break;
                case Commands.REPORT_EXISTENCE: if (m_packetReceived.ContainsKey((byte)msgType)) m_packetReceived[(byte)msgType].Set(); ReadReportExistance(packet); break;
                case Commands.WORLD_INFO: if (m_packetReceived.ContainsKey((byte)msgType)) m_packetReceived[(byte)msgType].Set(); ReadWorldInfo(packet, header); break;
                case Commands.DEBUG: status = ReadDebug(packet, header); break;
                default: status = false; break;
            }
            
            if (!status)
            {
                // Every unit is offered the packet, not just the first that accepts it. After a
                // unit consumes it, the read pointer is rewound and the header re-read so the next
                // unit starts at the payload again.
                bool found = false;
                lock (m_threadSync) {
                    foreach (VirtualBlackfin counter in VirtualBlackfins)
                    {
                        found = counter.ProcessPacketFromID(header, packet);
                        if (found)
                        {
                            packet.ResetReadPtr();
                            packet.GetHeaderIncoming();
                        }
                    }
                }
            }
            else
            {
                if (m_packetProcessed.ContainsKey((byte)msgType))
                    m_packetProcessed[(byte)msgType].Set();
            }

            // Cleanup happens here after all handling, so no handler or unit calls it itself.
            packet.CleanupPacket();
            packet = null;
        }

        public void WriteBuildVersion(string Build, byte To)
        {
            Packet packet = new Packet();
            PacketHeader pHeader = new PacketHeader();

            pHeader.To = To;
            pHeader.From = m_AddressID;
            pHeader.MultiStatus = 0;
            pHeader.Priority = 1;
            pHeader.Randomiser = 0;
            pHeader.Local = 0;
            pHeader.Command = (byte)Commands.DEBUG; 

            packet.WriteHeader(pHeader, PRODUCT_ID);
            packet.WriteByte((byte)DebugSubCommands.BUILDVERSION);
            string[] bVers = Build.Split('.');
            UInt16 ver1 = UInt16.Parse(bVers[0]);
            Byte ver2 = Byte.Parse(bVers[1]);
            UInt16 ver3 = UInt16.Parse(bVers[2]);
            UInt16 ver4 = UInt16.Parse(bVers[3]);

            packet.WriteShort(ver1);
            packet.WriteByte(ver2);
            packet.WriteShort(ver3);
            packet.WriteShort(ver4);
            packet.WriteByte(0);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Treats a BUILDVERSION packet whose GetPacketSize is 5 as handled here. Any other debug
        /// packet is rewound and its header re-read, so the read pointer sits just past the header
        /// when the units get it. The reassigned header stays local to this method.
        /// </summary>
        private bool ReadDebug(Packet packet, PacketHeader header)
        {
            byte type = packet.ReadByte();
            if (type == (byte)DebugSubCommands.BUILDVERSION)
            {
                if (packet.GetPacketSize() == 5)
                    return true; ;
            }
            packet.ResetReadPtr();
            header = packet.GetHeaderIncoming();
            return false;
        }

        /// <summary>
        /// A ping reply starts a fresh connection: the unit list is cleared, the sender becomes the
        /// connected unit with the random ID from the payload, and the 3 s collection window opens.
        /// If the payload cannot be read, the method returns after clearing the list, without
        /// setting a connected unit or opening the window.
        /// </summary>
        private void ReadPing(Packet packet)
        {            
            lock (m_threadSync)
            {
                VirtualBlackfins.Clear();
            }
            PingCommsStruct pData = new PingCommsStruct();
            try
            {
                pData.randomId = packet.ReadShort();
                pData.count = packet.ReadByte();
            }
            catch (Exception)
            {                
                return;
            }
            
            ReportExistanceCommsStruct resData = new ReportExistanceCommsStruct();
            // The sender's address from the header becomes the unit's CanID.
            resData.id = packet.GetHeaderIncoming().From;
            resData.randomID = pData.randomId;
            ConnectedUnit = CreateVirtualBlackfin(resData);
            m_tickCount = System.Environment.TickCount;
            m_connectionComplete = false;
        }

        /// <summary>
        /// The leading short of the payload is skipped. A request with Local set to 1 is answered
        /// with a FROM_LOCAL existence report that echoes its two bytes, and this end is recorded
        /// as a child of the sender. Otherwise a FROM_REQUEST report goes to the sender, except
        /// when the sender is the connected unit.
        /// </summary>
        private void ReadDiscoveryRequest(Packet packet, PacketHeader header)
        {
            packet.ReadShort();
                        
            if (header.Local == 1)
            {
                byte inf1 = packet.ReadByte();
                byte inf2 = packet.ReadByte();

                Packet packetSnd = new Packet();
                PacketHeader headerSnd = new PacketHeader();
                headerSnd.To = 0;
                headerSnd.From = m_AddressID;
                headerSnd.Local = 0;
                headerSnd.MultiStatus = 0;
                headerSnd.Priority = 1;
                headerSnd.Command = (byte)Commands.REPORT_EXISTENCE;
                packetSnd.WriteHeader(headerSnd, PRODUCT_ID);
                packetSnd.WriteByte((byte)ReportExistenceSubCommands.FROM_LOCAL);
                packetSnd.WriteShort(m_RandomID);
                packetSnd.WriteByte(inf1);
                packetSnd.WriteByte(inf2);
                packetSnd.WriteByte(1);
                packetSnd.WriteFooter();
                SendPacket(packetSnd);

                // The parent is the requester and the child is this end. The received second byte
                // picks the parent slot, and the fixed 1 maps to position 0.
                AddNodeToTopology(header.From, m_AddressID, m_RandomID, inf2, 1);
            }
            else if (m_connectedUnit == null)
                WriteReportExistance(header.From);
            else if (m_connectedUnit.CanID != header.From)
                WriteReportExistance(header.From);            
        }

        /// <summary>
        /// Handles existence reports by their first payload byte; unknown subcommands are ignored.
        /// </summary>
        private void ReadReportExistance(Packet packet)
        {
            ReportExistanceCommsStruct resData = new ReportExistanceCommsStruct();

            byte type = packet.ReadByte();

            switch (type)
            {
                // A unit answering a request is added, or refreshed when its CanID and random ID
                // pair is already known.
                case (byte)ReportExistenceSubCommands.FROM_REQUEST:
                    resData.randomID = packet.ReadShort();
                    resData.id = packet.GetHeaderIncoming().From;
                    CreateVirtualBlackfin(resData);
                    break;
                case (byte)ReportExistenceSubCommands.FROM_POWERUP:
                    lock (m_threadSync) {
                        m_VirtualBlackfins.Clear();
                    }
                    if (ConnectionResetEvent != null)
                        ConnectionResetEvent();
                    // WritePing blocks for up to 10 s waiting for its reply, so it runs on the
                    // worker instead of inside packet handling. No new ping starts while an
                    // earlier ping is still running, or after shutdown.
                    BackgroundWorker pingWorker = readREWritePing;
                    if (pingWorker != null && !pingWorker.IsBusy)
                        pingWorker.RunWorkerAsync();
                    break;
                // Payload order is random ID, parent address, then two link bytes; the header's
                // From is the child being added.
                case (byte)ReportExistenceSubCommands.FROM_LOCAL:
                    ushort rand_id = packet.ReadShort();
                    byte parent_id = packet.ReadByte();
                    byte inf1= packet.ReadByte();
                    byte inf2 = packet.ReadByte();
                    AddNodeToTopology(parent_id, packet.GetHeaderIncoming().From, rand_id, inf1, inf2);
                    break;
                // Flash table data is passed on only when the sending unit is already known.
                case (byte)ReportExistenceSubCommands.FROM_FLASH:
                    byte from = packet.GetHeaderIncoming().From;
                    VirtualBlackfin parent = GetVirtualBlackfin(from);
                    if (parent != null)
                        parent.ReadFlashTableReportExistence(packet);
                    break;
            } 
        }

        /// <summary>
        /// Decodes world info by the first payload byte. Types 0 and 2 carry a flags byte whose bit
        /// 0 sets Master, then X, Y and two coverage values as signed 16-bit numbers, followed by
        /// slave IDs. Type 2 also leads with a random ID and matches the unit on both IDs. Type 3
        /// carries one path map. Any exception ends parsing silently, keeping whatever was already
        /// written to the unit.
        /// </summary>
        public void ReadWorldInfo(Packet packet, PacketHeader header)
        {
            ushort uid=0;
            bool isMaster=true;
            Int16 X=0;
            Int16 Y=0;
            Int16 mPower=0;
            Int16 tPower=0;
            VirtualBlackfin unit = null;

            try
            {
                byte type = packet.ReadByte();
                switch (type)
                {
                    case 0: isMaster = (packet.ReadByte() & 0x01) == 1;
                            X = (Int16)packet.ReadShort();
                            Y = (Int16)packet.ReadShort();
                            mPower = (Int16)packet.ReadShort();
                            tPower = (Int16)packet.ReadShort();
                            unit = GetVirtualBlackfin(header.From);
                            if (unit != null)
                            {
                                unit.WorldPosition.Master = isMaster;
                                unit.WorldPosition.X = X;
                                unit.WorldPosition.Y = Y;
                                unit.WorldPosition.MaxCoverage = mPower;
                                unit.WorldPosition.TypicalCoverage = tPower;
                                // The slave list is rebuilt from the remaining bytes, one ID per
                                // byte, until only two bytes are left unread; a read failure just
                                // ends the list.
                                unit.Slaves.Clear();
                                try
                                {
                                    while (packet.GetPacketSize()-packet.GetCurrentReadPosition() > 2)
                                        unit.Slaves.Add(packet.ReadByte());
                                }
                                catch (Exception) { } 
                                lock (m_threadSync) {
                                    // The unit reads the rest of the packet itself while the list
                                    // lock is held.
                                    unit.ReadWorldInfo(packet, type);
                                }
                            }
                            break;
                    case 2: uid = packet.ReadShort();
                            isMaster = (packet.ReadByte() & 0x01) == 1;
                            X = (Int16)packet.ReadShort();
                            Y = (Int16)packet.ReadShort();
                            mPower = (Int16)packet.ReadShort();
                            tPower = (Int16)packet.ReadShort();
                            unit = GetVirtualBlackfin(header.From, uid);
                            if (unit != null)
                            {
                                unit.WorldPosition.Master = isMaster;
                                unit.WorldPosition.X = X;
                                unit.WorldPosition.Y = Y;
                                unit.WorldPosition.MaxCoverage = mPower;
                                unit.WorldPosition.TypicalCoverage = tPower;
                                unit.Slaves.Clear();
                                try
                                {
                                    while (packet.GetPacketSize()-packet.GetCurrentReadPosition() > 2)
                                        unit.Slaves.Add(packet.ReadByte());
                                }
                                catch (Exception) { } 
                                lock (m_threadSync) {
                                    // For type 2, every known unit, not only the sender, is given
                                    // the packet to read.
                                    foreach (VirtualBlackfin VBF in VirtualBlackfins)
                                        VBF.ReadWorldInfo(packet, type);
                                }
                            }
                            break;
                    // Path map record layout: map type, slave ID, X, Y, side length and scale,
                    // then side length squared bytes stored row-major. With a side of 4 there are
                    // 16 bytes, and row 1, column 2 lands at index 1*4+2 = 6.
                    case 3:
                            byte ptype = packet.ReadByte();
                            byte sid = packet.ReadByte();
                            X = (Int16)packet.ReadShort();
                            Y = (Int16)packet.ReadShort();
                            byte dimension = packet.ReadByte();
                            byte scale = packet.ReadByte();
                            byte[] Path = new byte[dimension*dimension];
                            for (int i = 0; i < dimension; i++)
                                for (int j = 0; j < dimension; j++)
                                    Path[i*dimension+j] = packet.ReadByte();
                            unit = GetVirtualBlackfin(header.From);
                            // A slave ID other than the sender's own address is added to the
                            // sender's slave list once.
                            if (!unit.Slaves.Contains(sid) && sid!=header.From)
                                unit.Slaves.Add(sid);
                            if (unit != null)
                            {
                                PathMapData d = new PathMapData(sid);
                                d.X = X;
                                d.Y = Y;
                                d.Width = dimension;
                                d.Height = dimension;
                                // Map type 1 fills PathMap and PathFmax, and type 2 fills InitNMap
                                // and InitNFmax. Any other type adds the record with only position
                                // and size set.
                                if (ptype == 1)
                                {
                                    d.PathMap = Path;
                                    d.PathFmax = scale;
                                }
                                else if(ptype == 2)
                                {
                                    d.InitNMap = Path;
                                    d.InitNFmax = scale;
                                }
                                unit.WorldPosition.AddPathMapData(d);
                                if (PathMapReceivedEvent != null)
                                    PathMapReceivedEvent(unit, d);
                            }
                        break;  
                }
            }
            catch (Exception) { }          
        }

        /// <summary>
        /// Logs the list before and after sorting. The double loop swaps whenever the element at i
        /// has a lower CanID than the one at j; because j runs over the whole list on each pass,
        /// the list ends in ascending CanID order. Each index assignment on the
        /// ObservableCollection raises its own replace notification, and the property change is
        /// raised once at the end.
        /// </summary>
        public void SortVirtualBlackfins()
        {
            VirtualBlackfin tmp = null;
            lock (m_threadSync) {
                foreach (VirtualBlackfin VBF in m_VirtualBlackfins)
                System.Diagnostics.Debug.WriteLine(VBF);
                for (int i = 0; i < m_VirtualBlackfins.Count; i++)
                    for (int j = 0; j < m_VirtualBlackfins.Count; j++)
                        if (m_VirtualBlackfins[i].CanID < m_VirtualBlackfins[j].CanID)
                        {
                            tmp = m_VirtualBlackfins[i];
                            m_VirtualBlackfins[i] = m_VirtualBlackfins[j];
                            m_VirtualBlackfins[j] = tmp;
                        }
                foreach (VirtualBlackfin VBF in m_VirtualBlackfins)
                System.Diagnostics.Debug.WriteLine(VBF);
            }
            NotifyPropertyChanged("VirtualBlackfins");
        }

        /// <summary>
        /// Returns the existing unit for this CanID and random ID pair. Otherwise it creates one
        /// with the current m_AddressID as parent, hooks the unit's outgoing packets to the link
        /// and appends it. Either way, the unit gets the current TimeOut.
        /// </summary>
        private VirtualBlackfin CreateVirtualBlackfin(ReportExistanceCommsStruct reData)
        {
            VirtualBlackfin vBF = GetVirtualBlackfin(reData.id, reData.randomID);
            if (vBF == null)
            {
                vBF = new VirtualBlackfin(reData.id, m_AddressID, reData.randomID);
                vBF.WriteDataEvent += new BlackfinEventHandler<Packet>(Counter_WriteDataEvent);
                lock (m_threadSync) {
                    VirtualBlackfins.Add(vBF);
                }
            }
            else
            {
                vBF.UpdateRandomID(reData.randomID);                
            }
            vBF.TimeOut = TimeOut;
            return vBF;
        }

        /// <summary>
        /// Blocking topology discovery rooted at the connected unit. The calling thread polls about
        /// once per millisecond for up to 20 s until the count of nodes added by AddNodeToTopology
        /// reaches the unit count, which is re-read on every pass. It returns true when the count
        /// is reached, and false on timeout or when no unit is connected.
        /// </summary>
        public bool WriteGetTopology()
        {
            if (ConnectedUnit != null)
            {
                m_toplogyCount = 0;
                m_topology.Init();
                m_topology.SetVBF(ConnectedUnit);
                ConnectedUnit.WriteDeviceDescovery();

                int startTicks = System.Environment.TickCount;
                while (System.Environment.TickCount - startTicks < 20000)
                {
                    if (m_toplogyCount >= VirtualBlackfins.Count)
                        return true;

                    Thread.Sleep(1);
                }
            }
            return false;
        }

        /// <summary>
        /// Broadcasts a ping with no payload, From and To both 0 and Local 1. It then blocks until
        /// ReadPing has received and handled the reply, for at most 10000 ms before the received
        /// signal.
        /// </summary>
        public bool WritePing()
        {
            Packet packet = new Packet();
            PacketHeader header = new PacketHeader();
            header.Command = (byte)Commands.PING;
            header.From = 0;
            header.To = 0;
            header.Local = 1;
            header.MultiStatus = 0;
            header.Priority = 1;
            packet.WriteHeader(header, PRODUCT_ID);
            packet.WriteFooter();
            SendPacket(packet);

            return WaitForPacket((byte)Commands.PING, 10000);
        }

        /// <summary>
        /// Sends a FROM_REQUEST existence report carrying m_RandomID from the current address to
        /// the recipient.
        /// </summary>
        private void WriteReportExistance(byte recipient)
        {
            Packet packet = new Packet();
            PacketHeader header = new PacketHeader();
            header.Command = (byte)Commands.REPORT_EXISTENCE;
            header.From = m_AddressID;
            header.To = recipient;
            header.Local = 0;
            header.MultiStatus = 0;
            header.Priority = 1;

            packet.WriteHeader(header, PRODUCT_ID);
            packet.WriteByte((byte)ReportExistenceSubCommands.FROM_REQUEST);
            packet.WriteShort(m_RandomID);
            packet.WriteFooter();
            SendPacket(packet);
        }

        /// <summary>
        /// Broadcasts a discovery request with an empty payload from the current address.
        /// </summary>
        private void WriteDeviceDescovery()
        {
            Packet packet = new Packet();
            PacketHeader pHeader = new PacketHeader();
            pHeader.To = 0;
            pHeader.From = m_AddressID;
            pHeader.Command = (byte)Commands.DISCOVERY_REQUEST;
            pHeader.MultiStatus = 0;
            pHeader.Priority = 1;
            pHeader.Randomiser = 0;
            pHeader.Local = 0;
            packet.WriteHeader(pHeader, PRODUCT_ID);
            packet.WriteFooter();
            SendPacket(packet);
        }

        /// <summary>
        /// Requests world info for all units and waits up to TimeOut for the first WORLD_INFO reply
        /// to be received and handled. Later replies are still decoded by ProcessPackets but are
        /// not waited for.
        /// </summary>
        public bool WriteWorldInfo()
        {
            Packet packet = new Packet();
            PacketHeader pHeader = new PacketHeader();

            pHeader.To = 0;
            pHeader.From = m_AddressID;
            pHeader.Local = 0;
            pHeader.MultiStatus = 0;
            pHeader.Priority = 1;
            pHeader.Command = (byte)Commands.WORLD_INFO;

            packet.WriteHeader(pHeader, PRODUCT_ID);
            packet.WriteByte((byte)WorldInfoSubCommands.ALL);
            packet.WriteFooter();
            SendPacket(packet);
            return WaitForPacket((byte)Commands.WORLD_INFO, TimeOut);
        }

        /// <summary>
        /// Same as WriteWorldInfo, but asks with the EXTENDED subcommand.
        /// </summary>
        public bool WriteWorldInfoExtended()
        {
            Packet packet = new Packet();
            PacketHeader pHeader = new PacketHeader();

            pHeader.To = 0;
            pHeader.From = m_AddressID;
            pHeader.Local = 0;
            pHeader.MultiStatus = 0;
            pHeader.Priority = 1;
            pHeader.Command = (byte)Commands.WORLD_INFO;

            packet.WriteHeader(pHeader, PRODUCT_ID);
            packet.WriteByte((byte)WorldInfoSubCommands.EXTENDED);
            packet.WriteFooter();
            SendPacket(packet);
            return WaitForPacket((byte)Commands.WORLD_INFO, TimeOut);
        }

        /// <summary>
        /// Creates the pair of events for this command on first use; otherwise it resets both, so
        /// signals left by earlier replies are not taken as this reply. It waits up to timeout for
        /// the received signal, then without limit for the processed signal that ProcessPackets
        /// sets after the handler returns. It returns false only when the first wait times out.
        /// </summary>
        private bool WaitForPacket(byte packetType, int timeout)
        {
            if (m_packetReceived.ContainsKey(packetType))
            {
                m_packetReceived[packetType].Reset();
                m_packetProcessed[packetType].Reset();
            }
            else
            {
                m_packetProcessed.Add(packetType, new AutoResetEvent(false));
                m_packetReceived.Add(packetType, new AutoResetEvent(false));
            }

            if (!m_packetReceived[packetType].WaitOne(timeout))                
                return false;                

            return m_packetProcessed[packetType].WaitOne();
        }

        /// <summary>
        /// Adds a child under an existing topology node. Nothing happens when the parent is missing
        /// or the child is already in the tree, so repeats do not raise the count. Otherwise the
        /// count rises, and the matching unit, if known, starts its own discovery, extending the
        /// search one level. Single-bit values 1, 2, 4 and 8 map to 0 to 3: inf2 sets the child's
        /// position, defaulting to 0, and inf1 the parent slot, so inf1 = 4 uses slot 2. Any other
        /// inf1 leaves the child unattached but counted.
        /// </summary>
        private void AddNodeToTopology(byte parent_id, byte child_id, ushort rand_id, byte inf1, byte inf2)
        {
             BlackfinTopologyNode parent = m_topology.Find(parent_id);
             if (parent == null)
                 return;

             BlackfinTopologyNode check_child = m_topology.Find(child_id);
             if (check_child != null)
                 return;

             m_toplogyCount++;
             VirtualBlackfin vbf = GetVirtualBlackfin(child_id);  
             
             if(vbf!=null)
                vbf.WriteDeviceDescovery();

             byte pos = 0;
             switch (inf2)
             {
                 case 1: pos = 0; break;
                 case 2: pos = 1; break;
                 case 4: pos = 2; break;
                 case 8: pos = 3; break;
                 default: pos = 0; break;
             }
             // The node is created even when no unit matches the child address, in which case it
             // holds a null unit.
             BlackfinTopologyNode child = new BlackfinTopologyNode(vbf, pos);
            
                switch (inf1)
                {
                    case 1: parent.AddTopologyMember(0, child); break;
                    case 2: parent.AddTopologyMember(1, child); break;
                    case 4: parent.AddTopologyMember(2, child); break;
                    case 8: parent.AddTopologyMember(3, child); break;
                    default: break;
                }
        }
        /// <summary>
        /// Lets callers refresh bindings after changing units in place.
        /// </summary>
        public void VirtualBlackfinUpdate()
        {
            NotifyPropertyChanged("VirtualBlackfins");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised synchronously on whichever thread made the change.
        /// </summary>
        private void NotifyPropertyChanged(String info){if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(info));}}
    }
}
