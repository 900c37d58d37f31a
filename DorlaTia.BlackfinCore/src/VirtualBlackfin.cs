using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// This is an object that represents a processor that is a supported by pritara. These process include 
    /// Coldfire, Blackfin, and WiFiSoC. This is a local representation of the remote device. Note that this is not meant to
    /// represent a physical processor. Thus, the object that represents a device on the network is called a 
    /// Virtual Blackfin. The purpose of this representation is to make sure that we have local copies of all the 
    /// necessary objects that the remote object needs for it to have a local image of it. Major functions to this 
    /// object are setting network address, get network address, get camera name, and many more.
    /// </summary>
    public sealed class VirtualBlackfin : INotifyPropertyChanged
    {
        /// <summary>
        /// Defines the string names for the different supported boards.
        /// </summary>
        public static class BoardStrings
        {
            public const string CAN_NODE = "CAN Node";
            public const string IP = "IP";
            public const string RELAY = "Relay";
            public const string CAN_MASTER = "CAN Master";
            public const string UNKNOWN = "Unknown";
            public const string VALCAM = "ValCam";
        }

        public const byte VAL_CAM_BUILD = 47;
        public const byte PEOPLE_COUNTER_BUILD = 42;

        /// <summary>
        /// Wait events keyed by command and subcommand. An entry is added on the first request for
        /// a pair and reused for every later one, and both dictionaries always receive the same
        /// keys together. Lookups rely on PacketWaitData comparing equal for the same pair. Access
        /// goes through m_waitLock because ProcessPacketFromID may run while a caller is blocked in
        /// SendAndWaitForPacket.
        /// </summary>
        private Dictionary<PacketWaitData, System.Threading.AutoResetEvent> m_packetReceived = new Dictionary<PacketWaitData, System.Threading.AutoResetEvent>();
        private Dictionary<PacketWaitData, System.Threading.AutoResetEvent> m_packetProcessed = new Dictionary<PacketWaitData, System.Threading.AutoResetEvent>();
        private readonly object m_waitLock = new object();

        /// <summary>
        /// Defines the different warm up states an infared camera may be in.
        /// \li WARMED_UP Camera is ready to use.
        /// \li WARMING_UP Camera is not ready to use.
        /// \li NOT_PRESENT The station is not infared.
        /// </summary>
        public enum WarmupState : int { NOT_PRESENT = 0, WARMED_UP = 1, WARMING_UP = 2 };

        /// <summary>
        /// Raised when a property in this object has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify the observer that a property in this object has changed.
        /// This is used for GUI updates in data binding.
        /// </summary>
        /// <param name="info">The name of the property that has changed.</param>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// The amount of milliseconds to wait before timing out. This is usually dependent on 
        /// the type of connection as well as the remote networks configuration.
        /// </summary>
        public int TimeOut { get; internal set; }

        /// <summary>
        /// Generic target status packet event. These events are passed onto the next module so it can handle the data.
        /// </summary>
        public event BlackfinEventHandler<SimpleTargetCommsStruct> TargetPacketReceivedEvent;

        /// <summary>
        /// Generic write event. These events are passed onto the next module so it can handle the writing of the data.
        /// </summary>
        public event BlackfinEventHandler<Packet> WriteDataEvent;

        /// <summary>
        /// Generic people count data receive event. These events are passed onto the next module so it can handle the data.
        /// </summary>
        public event BlackfinEventHandler<ResultDataCommsStruct> CurrentCountDataEvent;

        /// <summary>
        /// Generic flash table event. These events are passed onto the next module so it can handle the data.
        /// </summary>
        public event BlackfinEventHandler FlashTableChanged;

        private BlackfinFlashTable m_flashTable = new BlackfinFlashTable();
        private BlackfinReconstructor m_PacketReconstructor = new BlackfinReconstructor();

        private List<StreamData> m_StreamList = new List<StreamData>();

        private WorldData m_worldData = new WorldData();
        private ColdfireData m_coldfireData = new ColdfireData();

        /// <summary>
        /// Gets the video capabilities object bound to this remote controller.
        /// </summary>
        public VideoCapabilities VideoCapabilities { get; private set; }

        /// <summary>
        /// Setter / Getter of the observable collection of connected slave devices.
        /// </summary>
        public ObservableCollection<Byte> Slaves
        {
            get { return m_slaves; }
            set
            {
                this.m_slaves = value;
                NotifyPropertyChanged("Slaves");
            }
        }

        /// <summary>
        /// Setter / Getter of the observable collection of connected simple targets.
        /// </summary>
        public ObservableCollection<SimpleTarget> TargetList
        {
            get { return m_SimpleTargetList; }
            set
            {
                this.m_SimpleTargetList = value;
                NotifyPropertyChanged("TargetList");
            }
        }

        /// <summary>
        /// A representation of the remote networks flash table.
        /// </summary>
        public BlackfinFlashTable FlashTable
        {
            get { return m_flashTable; }
        }

        /// <summary>
        /// Reset the specified key id to its default value.
        /// </summary>
        /// <param name="key">The key to reset.</param>
        public void DefaultFlashEntry(UInt16 key)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.SETENTRY);
            // Every key, 65535 included, is sent with a size of 0 and no data bytes, and nothing
            // waits for the reply.
            if (key != 65535)
            {
                packet.WriteShort(key);
                packet.WriteShort(0);
            }
            else
            {
                packet.WriteShort(65535);
                packet.WriteShort(0);
            }
            packet.WriteFooter();

            SendPacket(packet);
        }

        private void SendPacket(Packet packet)
        {
            // A timeout of 0 means the packet is handed on and nothing waits; the (0, 0) wait key
            // is still registered on first use.
            SendAndWaitForPacket(packet, 0, 0, 0);
        }

        /// <summary>
        /// A representation of the remote networks count log.
        /// </summary>
        public LogData CountLog
        {
            get { return m_countLogData; }
            set
            {
                m_countLogData = value;
            }
        }

        /// <summary>
        /// A report of the remote networks diagnostic log.
        /// </summary>
        public LogData DeviceLog
        {
            get { return m_deviceLogData; }
            set
            {
                m_deviceLogData = value;
                NotifyPropertyChanged("DeviceLog");
            }
        }

        /// <summary>
        /// The current network settings bound to the remote network.
        /// </summary>
        public ColdfireData IPBoardData
        {
            get { return m_coldfireData; }
            set
            {
                m_coldfireData = value;
                NotifyPropertyChanged("IPBoardData");
            }
        }

        /// <summary>
        /// The times at which log entries are recorded.
        /// </summary>
        public UInt32 UnitTime
        {
            get{ return m_counterTime;}
            set 
            {
                // Notifies only on an actual change, unlike the other setters here.
                if (value != UnitTime)
                {
                    m_counterTime = value;
                    NotifyPropertyChanged("UnitTime");
                }
            }
        }

        /// <summary>
        /// The Pritara classified serial number for the network.
        /// </summary>
        public UInt32 SerialNumber
        {
            get { return this.serialNumber; }
            set
            {
                this.serialNumber = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// The remote networks misconfiguration flag.
        /// </summary>
        public UInt16 DisableFlag
        {
            get { return this.hardwareFlag; }
            set
            {
                this.hardwareFlag = value;
                NotifyPropertyChanged("DisableFlag");
            }
        }

        /// <summary>
        /// The remote networks unique board type, as defined by the commands enumeration.
        /// </summary>
        public Byte DSPBoardType
        {
            get { return this.m_dsp; }
            set
            {
                this.m_dsp = value;
                NotifyPropertyChanged("DSPBoardType");
            }
        }

        /// <summary>
        /// The build version of this networks firmware.
        /// </summary>
        public String Build
        {
            get { return this.m_build; }
            set
            {
                this.m_build = value;
                NotifyPropertyChanged("Build");
            }
        }

        /// <summary>
        /// The remote networks safe image version.
        /// </summary>
        public String SafeImage
        {
            get { return this.m_safeimage; }
            set
            {               
                this.m_safeimage = value;
                NotifyPropertyChanged("SafeImage");
            }
        }

        /// <summary>
        /// The type of board.
        /// </summary>
        public String Board
        {
            get { return this.m_board; }
            set 
            { 
                this.m_board = value;
                NotifyPropertyChanged("Board");
            }
        }

        /// <summary>
        /// The remote networks board type as a raw byte.
        /// </summary>
        public Byte BoardByte
        {
            get { return this.m_boardByte; }
            set
            {
                this.m_boardByte = value;
                NotifyPropertyChanged("BoardByte");
            }
        }

        /// <summary>
        /// The remote networks hardware availability as defined by the commands enumeration. 
        /// Listed hardware includes Simple target tracking (the ability to track movement of objects within a defined space), 
        /// Result data (the ability to perform localized processing of a scene), Video (the ability to stream video data),
        /// DSP folding (the ability to fold counting data between connected networks). Currently unsupported (i.e. reversed to pritara) are
        /// tracking (a form of target tracking), fg (foreground?), peopleinzone/counter(counting method).
        /// </summary>
        public UInt16 HardwareAvailable
        {
            get { return this.m_hardware; }
            set
            {
                this.m_hardware = value;
                NotifyPropertyChanged("HardwareAvailable");
            }
        }

        /// <summary>
        /// Setter/Getter of the world data.
        /// </summary>
        public WorldData WorldPosition
        {
            get { return m_worldData; }
            set
            {
                m_worldData = value;
                NotifyPropertyChanged("WorldPosition");
            }
        }

        /// <summary>
        /// Gets the current warm up state of the camera
        /// </summary>
        public WarmupState InWarmup
        {
            get
            {
                VirtualBlackfin.WarmupState warmUpState = VirtualBlackfin.WarmupState.NOT_PRESENT;

                // Diagnostic entry 288 is read as a 16-bit value, little-endian as BinaryReader
                // reads it. With the 16 (0x10) bit set the camera is warmed up, otherwise warming
                // up; bytes 0x10 0x00 give 16 and so WARMED_UP. A missing or incomplete entry, or
                // one shorter than 2 bytes, gives NOT_PRESENT.
                DiagnosticTableEntry warmupEntry = m_diagnosticTable.GetEntry(288);
                if (warmupEntry != null && warmupEntry.m_ready && warmupEntry.m_data != null)
                {
                    using (MemoryStream ms = new MemoryStream(warmupEntry.m_data))
                    {
                        BinaryReader reader = new BinaryReader(ms);
                        try
                        {
                            UInt16 state = (UInt16)reader.ReadInt16();
                            if ((state & 16) == 0)
                            {
                                warmUpState = VirtualBlackfin.WarmupState.WARMING_UP;
                            }
                            else
                            {
                                warmUpState = VirtualBlackfin.WarmupState.WARMED_UP;
                            }
                        }
                        catch (Exception)
                        {
                            warmUpState = VirtualBlackfin.WarmupState.NOT_PRESENT;
                        }
                    }
                }

                return warmUpState;
            }
        }

        /// <summary>
        /// Gets the uptime for the camera
        /// </summary>
        public UInt64 Uptime
        {
            get
            {
                // Diagnostic entry 2 is read as an 8-byte little-endian counter; a missing or
                // incomplete entry, or one shorter than 8 bytes, reads as 0.
                DiagnosticTableEntry uptimeEntry = m_diagnosticTable.GetEntry(2);
                if (uptimeEntry != null && uptimeEntry.m_ready && uptimeEntry.m_data != null)
                {
                    using (MemoryStream ms = new MemoryStream(uptimeEntry.m_data))
                    {
                        BinaryReader reader = new BinaryReader(ms);
                        try
                        {
                            return reader.ReadUInt64();
                        }
                        catch (Exception)
                        {
                            return 0;
                        }
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the random id which local remote agreement is on.
        /// </summary>
        public UInt16 RandomID
        {
            get { return this.m_RandomID; }
        }

        /// <summary>
        /// Gets the stream list of possible stream types.
        /// </summary>
        public List<StreamData> StreamList
        {
            get { return m_StreamList; }
        }

        /// <summary>
        /// Describes the output of a counting device. May represent \class PeopleCounter2D, or a \class ResultData objects . This property is 
        /// set following an asynchronous stream. This packet is broadcast over the entire network and is received by all the devices 
        /// in the network.
        /// </summary>
        public ResultDataCommsStruct ResultData
        {
            get { return this.m_ResultData; }
            set
            {
                this.m_ResultData = value;
                NotifyPropertyChanged("ResultData");
            }
        }

        /// <summary>
        /// Indexed by device address from LIST_DEVICES replies; the 127 slots cover addresses 0 to
        /// 126.
        /// </summary>
        private bool[] m_Children = new bool[127];
        private ResultDataCommsStruct m_ResultData = new ResultDataCommsStruct();
        private Int16[] m_ArrayOut = new Int16[256];

        private ObservableCollection<SimpleTarget> m_SimpleTargetList = new ObservableCollection<SimpleTarget>();

        private ObservableCollection<Byte> m_slaves = new ObservableCollection<Byte>();

        
        private int m_StreamClockIndex = 0;


        private Byte m_AddressID = 0;

        /// <summary>
        /// The calculated network address of this network (assigned to the network through the various configuration techniques).
        /// </summary>
        public Byte CanID
        {
            get { return this.m_AddressID; }
        } 

        private Byte m_PCID = 0;
        private UInt16 m_RandomID = 0;
        
        private LogData m_countLogData;
        private LogData m_deviceLogData;
        private UInt32 m_counterTime = 0;
        private String m_build;
        private String m_board;
        private String m_safeimage;
        private byte m_boardByte = 0;
        private byte m_dsp = 0;
        private UInt16 hardwareFlag;
        private UInt16 m_hardware = 0;
        private UInt32 serialNumber = 0;

        private DiagnosticTable m_diagnosticTable = new DiagnosticTable();

        /// <summary>
        /// Default virtual blackfin constructor.
        /// </summary>
        public VirtualBlackfin()
        {
            Initialize();
        }

        /// <summary>
        /// Constructor that takes the network address, the parent id and the random id.
        /// </summary>
        public VirtualBlackfin(Byte address, Byte from, UInt16 randomid)
        {
            // Initialize runs first because it zeroes the address and parent id; assigning them
            // afterwards keeps the values passed in.
            Initialize();
            this.m_AddressID = address;
            this.m_PCID = from;
            this.m_RandomID = randomid;
        }

        ~VirtualBlackfin()
        {

        }

        /// <summary>
        /// Releases the wait events and nulls their dictionaries, after which every
        /// SendAndWaitForPacket call returns false. CountLog and DeviceLog are cleaned up in place;
        /// only Initialize creates new ones.
        /// </summary>
        internal void CleanupVirtualBlackfin()
        {
            this.CountLog.Cleanup();
            this.DeviceLog.Cleanup();
            
            m_coldfireData.Reset();

            foreach (KeyValuePair<PacketWaitData, System.Threading.AutoResetEvent> items in m_packetReceived)
            {
                items.Value.Close();
            }
            m_packetReceived.Clear();
            m_packetReceived = null;

            foreach (KeyValuePair<PacketWaitData, System.Threading.AutoResetEvent> items in m_packetProcessed)
            {
                items.Value.Close();
            }
            m_packetProcessed.Clear();
            m_packetProcessed = null;
        }

        //handles the incoming packet
        //reconstructs it and puts that back into the datastream
        /// <summary>
        /// Handles the incoming packet. This is the router for packet data.
        /// The data passed to this router is then 're-stitched' or reconstructed so it can be handled correctly.
        /// </summary>
        /// <param name="packet">The data being returning from the packet receiving from the remote network.</param>
        /// <param name="header">The header associated with the incoming network packet.</param>
        /// <returns>A reconstructed packet. This could be the incoming packet if no pieces.</returns>
        public Packet ReconstructPacket(Packet packet, PacketHeader header)
        {
            return m_PacketReconstructor.Reconstruct(packet);
        }

        /// <summary>
        /// Sets the next parent ID for this created network. This ID is used as a stamp for commands that are run 
        /// on this class. We track these stamps for debugging purposes so we can see who is sending what to whom.
        /// </summary>
        /// <param name="id"></param>
        public void SetParentID(Byte id)
        {
            this.m_PCID = id;
        }

        /// <summary>
        /// Clears the counting log of all entries held by the device. This does not clear the 
        /// logs stored on the remote device!
        /// </summary>
        public void ClearCountLog()
        {
            this.CountLog.Entries.Clear();
        }

        /// <summary>
        /// Resets the addresses, the logs and the list of available streams.
        /// </summary>
        public void Initialize()
        {
            // Addresses go back to 0 and the logs are replaced, so a later call clears the
            // device's address until a SETENTRY or RESET reply sets it again. The four stream
            // entries are rebuilt with streaming off, and the rotation index restarts at 0.
            m_AddressID = 0;
            m_PCID = 0;
            m_countLogData = new LogData();
            m_deviceLogData = new LogData();
            m_StreamClockIndex = 0;
            m_StreamList.Clear();
            m_StreamList.Add(new StreamData(false, "Result Data (Simple 2 Count Lines)", (byte)Commands.PEOPLE_COUNTER, (byte)PeopleCounterSubCommands.COUNTS, 1, 2, 1, 1200));
            m_StreamList.Add(new StreamData(false, "Targets", (byte)Commands.RETRACKER_TGT, (byte)RetrackerTgtSubCommands.POSLIST, 1, 2, 1, 1200));
            m_StreamList.Add(new StreamData(false, "Diagnostic Table", (byte)Commands.DIAGNOSTICS, (byte)DiagnosticTableSubCommands.TABLE_STREAM, 8, 3, 1, 1200));
            m_StreamList.Add(new StreamData(false, "Video Stream", (byte)Commands.VIDEO, 20, 16, 2, 1, 1200));
        }

        /// <summary>
        /// Setup a standard packet that is to be used by a majority of the processes on this object.
        /// </summary>
        /// <returns>A standardized packet header.</returns>
        internal PacketHeader CreateStandardHeader()
        {
            // To and From are copied from the current address and parent id when the header is
            // built. A header built before UpdateIDs or SetParentID keeps the old values.
            PacketHeader header = new PacketHeader();

            header.Command = 0;
            header.From = m_PCID;
            header.To = m_AddressID;
            header.Local = 0;
            header.MultiStatus = 0;
            header.Priority = 1;

            return header;
        }


        /// <summary>
        /// This is a non-generic function!!! This has been implemented specifically for this Blackfin object. This is a 
        /// blocking function that parses a datastream and its associated header. Because of the  type of network created 
        /// with these devices (i.e. a layered network with a simple black box device abstraction) we need to have a way 
        /// to determine how to handle the incoming data. This function is usually called by a higher order object that is 
        /// receiving the data on its behalf. It then looks at the header to determine how to best parse the incoming data. 
        /// We do this because we have no explicit way to abstractly type the incoming data. (i.e. the command tells me 
        /// how I should know what data is being passed).
        /// </summary>
        /// <param name="header">The header that is accompanying the incoming network data defined by a Packet structure.</param>
        /// <param name="packet">The raw data associated with the incoming header.</param>
        /// <returns>True for generic success in handling some data, false in any other failure case.</returns>
        public Boolean ProcessPacketFromID(PacketHeader header, Packet packet)
        {
            Commands cmd;

            byte subcmd = 0;
            ushort randomid = 0;

            // Only packets from address 0 or from this device's own address are handled; anything
            // else returns false without touching state or signalling waiters.
            if (header.From != 0 && header.From != m_AddressID)
                return false;

            // A nested command carries a second header inside the payload; it is consumed here and
            // the real command byte follows it.
            if (header.Command == (byte)Commands.NESTED_COMMAND)
            {
                packet.GetHeaderIncoming();
                cmd = (Commands)packet.ReadByte();
            }
            else
            {
                cmd = (Commands)header.Command;
            }


            // These two replies carry no subcommand byte, so they are keyed with subcommand 0, the
            // same value WriteListDevices waits on.
            if (cmd == Commands.LIST_DEVICES || cmd == Commands.STREAM_REQUEST)
            {
                subcmd = 0;
            }
            else if (cmd == Commands.FLASH_TABLE)
            {
                // Flash table replies mirror the request layout, with the random id before the
                // subcommand; ReadFlashTable compares it with this device's id.
                randomid = packet.ReadShort();
                subcmd = packet.ReadByte();
            }
            else
            {
                subcmd = packet.ReadByte();
            }

            // This key must equal the command and subcommand the matching Write method passed to
            // SendAndWaitForPacket, or that caller times out even though its reply arrived.
            PacketWaitData waitData = new PacketWaitData((byte)cmd, subcmd);
            
            // The received event is set before the packet is parsed and the processed event after
            // it. A caller in SendAndWaitForPacket therefore returns only once the local state
            // below reflects the reply; returning on the received signal alone would let callers
            // read properties not yet updated.
            lock (m_waitLock)
            {
                if (m_packetReceived.ContainsKey(waitData))
                {
                    m_packetReceived[waitData].Set();
                }
            }
            
            switch (cmd)
            {

                case Commands.LIST_DEVICES: ReadListDevices(packet); break;

                case Commands.DEBUG:
                    switch (subcmd)
                    {
                        case (byte)DebugSubCommands.TEXT: ReadText(packet); break;
                        case (byte)DebugSubCommands.BUILDVERSION: ReadBuildVersion(packet); break;
                        // The TIMEGET reply carries the unit time as one 32-bit value.
                        case (byte)DebugSubCommands.TIMEGET: this.UnitTime = packet.ReadLong(); break;
                    }
                    break;

                case Commands.DATETIME: ReadFromDateTime(packet, subcmd); break;
                case Commands.DIAGNOSTICS: ReadDiagnosticsLog(packet, subcmd); break;
                case Commands.FLASH_TABLE: ReadFlashTable(packet, randomid, subcmd); break;
                case Commands.PRODUCTION_DATA: ReadProductionData(packet, subcmd); break;
                case Commands.COLDFIRE: switch (subcmd)
                    {
                        case (byte)ColdfireSubCommands.GET_NET_CONFIG_FILE: ReadColdfireGetNetConfig(packet); break;
                        case (byte)ColdfireSubCommands.SET_NET_CONFIG_FILE: ReadColdfireSetNetConfig(packet); break;
                    }
                    break;
                case Commands.RETRACKER_TGT: ReadTargets(packet, subcmd); break;

                case Commands.COUNTS:
                    switch (subcmd)
                    {
                        case (byte)CountsSubCommand.LOG_GETBYINDEX:
                        case (byte)CountsSubCommand.LOG_GETINDEXRANGE:
                        case (byte)CountsSubCommand.LOG_RESET:
                        case (byte)CountsSubCommand.LOG_GETBYTIME:
                            ReadCountLog(packet, subcmd);
                            break;
                    }
                    break;

                case Commands.PEOPLE_COUNTER:
                    switch (subcmd)
                    {
                        case (byte)PeopleCounterSubCommands.COUNTS: ReadResultData(packet, subcmd); break;
                        // RESET_COUNTS replies carry no payload; the waiters are released by the
                        // signals around this switch.
                        case (byte)PeopleCounterSubCommands.RESET_COUNTS: break;
                    }
                    break;
                
                // VideoCapabilities exists only after a build version reply with the ValCam major
                // number. Video packets received earlier still signal waiters but are not parsed.
                case Commands.VIDEO: // Video configuration command
                    {
                        if (VideoCapabilities != null)
                            VideoCapabilities.ReadVideo(packet, subcmd);
                        break;
                    }
            }

            lock (m_waitLock)
            {
                if (m_packetProcessed.ContainsKey(waitData))
                {
                    m_packetProcessed[waitData].Set();
                }
            }

            return true;
            
        }

        /// <summary>
        /// Clock outgoing stream requests. The stream list holds a list of requests that are expected to 
        /// be active. The virtual network is polled for information in intervals by this clock. The axis points
        /// for the clock should be used in every visual operation we want to do. For exemple, target tracking uses
        /// this axis of time to updated the positions of the different targets. This needs to be invoked at a constant rate (in MS).
        /// The clock is specified by and owned by the generic model.
        /// </summary>
        public void ClockObject()
        {
            // One stream entry is examined per call, in rotation. With the four entries Initialize
            // creates, each stream is checked on every fourth call. The index wraps after
            // incrementing, and Initialize resets it when the list is rebuilt so it never points
            // past the end.
            if (m_StreamList.Count > 0)
            {
                StreamData data = m_StreamList[m_StreamClockIndex];
                if (data.stream)
                {
                    // DateTime ticks are 100 ns, so 5000000 ticks is half a second. An active
                    // stream is re-requested at most every 0.5 s, and only when its turn in the
                    // rotation comes round.
                    if (data.lastreq < System.DateTime.Now.Ticks - 5000000)
                    {
                        WriteStreamRequest(data);
                    }
                }
                m_StreamClockIndex++;
                if (m_StreamClockIndex >= m_StreamList.Count)
                {
                    m_StreamClockIndex = 0;
                }
            }
        }

        /// <summary>
        /// Toggle the stream type for the virtual network. 
        /// </summary>
        /// <param name="streamtype">The command id associated with the stream.</param>
        /// <param name="onoff">Turn the stream on or off.</param>
        public void ToggleStream(Commands streamtype, Boolean onoff)
        {
            for (int index = 0; index < m_StreamList.Count; index++)
            {
                StreamData item = m_StreamList[index];
                if (item.commandcode == (byte)streamtype)
                {
                    item.stream = onoff;
                }
            }
        }

        /// <summary>
        /// Send a device discovery request to the remote network.
        /// </summary>
        public void WriteDeviceDescovery()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DISCOVERY_REQUEST;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Request the list of devices known to the remote network.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteListDevices()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.LIST_DEVICES;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteFooter();

            // Waits on subcommand 0 because LIST_DEVICES replies carry no subcommand byte.
            return SendAndWaitForPacket(packet, TimeOut, header.Command, 0);
        }

        /// <summary>
        /// Request the production data (disable flag and serial number) of the remote network.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetProductionData()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.PRODUCTION_DATA;
            Byte subCommand = (byte)ProductionDataSubCommands.GET;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write or read the remote networks state from flash memory
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetFlashTable()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.GETTABLE);
            packet.WriteFooter();

            // This takes two round trips. GETTABLE first fills FlashTable.FlashEntries with the
            // key list, and because SendAndWaitForPacket returns only after that reply is
            // processed, the GETENTRY request below already sees the new keys. If the first
            // request fails, no entry request is sent.
            if (!SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.GETTABLE))
            {
                return false;
            }
            else
            {
                return WriteGetFlashTableEntrys(FlashTable.FlashEntries);
            }
        }

        /// <summary>
        /// This define the flash key that we are going to be addressing
        /// </summary>
        /// <param name="key">An octet holding the needed key address.</param>
        /// <param name="waitForReply">A flag that tells wether to wait for the remote device to response.</param>
        /// <returns></returns>
        public Boolean WriteGetFlashTableEntry(UInt16 key, Boolean waitForReply)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.GETENTRY);
            packet.WriteShort(key);
            packet.WriteFooter();

            // Without waitForReply the timeout is 0, so the call returns true as soon as the
            // request is handed on.
            return (SendAndWaitForPacket(packet, ((waitForReply == true) ? TimeOut : 0), header.Command, (byte)FlashTableSubCommands.GETENTRY));
        }

        /// <summary>
        /// Define a list of flash keys that we intend to send to the remote network to access or acquire from
        /// flash memory.
        /// </summary>
        /// <param name="keys">A collection of flash keys for which we want to acquire the data from flash.</param>
        /// <returns></returns>
        public Boolean WriteGetFlashTableEntrys(List<UInt16> keys)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.GETENTRY);
            foreach (UInt16 key in keys)
            {
                packet.WriteShort(key);
            }
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.GETENTRY);
        }

        /// <summary>
        /// Define a list of flash keys that we intend to send to the remote network to access or acquire from
        /// flash memory.
        /// </summary>
        /// <param name="flashEntries">A collection of flash entries for which we want to acquire the data from flash.</param>
        /// <returns></returns>
        public Boolean WriteGetFlashTableEntrys(ObservableCollection<BlackfinFlashEntry> flashEntries)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.GETENTRY);
            foreach (BlackfinFlashEntry flashEntry in flashEntries)
            {
                packet.WriteShort(flashEntry.KeyID);
            }
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.GETENTRY);
        }

        /// <summary>
        /// Write a flash key value to the remote network in an attempt to
        /// set the value at the remote device (the device keeps the value in volatile memory).
        /// Values are only set in volatile memory. No permanence is actuall implemented until the write operation
        /// has been committed.
        /// </summary>
        /// <param name="flashEntry">The flash entry we intend to set at the remote network.</param>
        /// <returns></returns>
        public Boolean WriteSetFlashTableEntry(BlackfinFlashEntry flashEntry)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.SETENTRY);
            // Key 65535 is the null key and is sent with size 0 and no data. For any other key,
            // Data must hold at least KeySize bytes.
            if (flashEntry.KeyID != 65535)
            {
                packet.WriteShort(flashEntry.KeyID);
                packet.WriteShort(flashEntry.KeySize);
                for (int index = 0; index < flashEntry.KeySize; index++)
                {
                    packet.WriteByte(flashEntry.Data[index]);
                }
            }
            else
            {
                packet.WriteShort(65535);
                packet.WriteShort(0);
            }
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.SETENTRY);
        }

        /// <summary>
        /// Write a list of flash keys to the remote network in an attempt to
        /// set the value at the remote device (the device keeps the value in volatile memory).
        /// </summary>
        /// <param name="ids">The flash entry keys we intend to set at the remote network.</param>
        /// <returns></returns>
        public Boolean WriteSetFlashTableEntrys(List<UInt16> ids)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.SETENTRY);
            // Ids missing from the local flash table are skipped with nothing sent for them; 65535
            // is written as a null-key entry with size 0.
            foreach (UInt16 id in ids)
            {
                if (id != 65535)
                {
                    BlackfinFlashEntry flashEntry = FlashTable.FindFlashEntry(id);
                    if (flashEntry != null)
                    {
                        packet.WriteShort(flashEntry.KeyID);
                        packet.WriteShort(flashEntry.KeySize);
                        for (int index = 0; index < flashEntry.KeySize; index++)
                        {
                            packet.WriteByte(flashEntry.Data[index]);
                        }
                    }
                }
                else
                {
                    packet.WriteShort(65535);
                    packet.WriteShort(0);
                }
            }
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.SETENTRY);
        }

        /// <summary>
        /// Make the current volatile memory permanent (written to flash).
        /// </summary>
        /// <returns></returns>
        public Boolean WriteFlashWriteTable()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.FLASH_TABLE;            

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.WRITETABLE);
            packet.WriteFooter();


            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.WRITETABLE);
        }

        /// <summary>
        /// Reset the remote networks configuration back to its default representation.
        /// </summary>
        /// <returns></returns>
        public Boolean WriteFlashReset()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader(); 
            header.Command = (byte)Commands.FLASH_TABLE;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(m_RandomID);
            packet.WriteByte((byte)FlashTableSubCommands.RESET);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, (byte)FlashTableSubCommands.RESET);
        }

        /// <summary>
        /// Write and request the world information from the remote device.
        /// </summary>
        /// <returns>true for success, false on failure.</returns>
        public Boolean WriteWorldInfo()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.WORLD_INFO;
            Byte subCommand = (byte)WorldInfoSubCommands.ALL;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Retrieve extended world information from the current selected device. This gathers up the complete 
        /// RTCC (Regions, Tripwires, Calibration, Current, Extended) files. This also has a counter part \def WorldData class type.
        /// </summary>
        /// <returns>true for success, false on failure.</returns>
        public Boolean WriteWorldInfoExtended()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.WORLD_INFO;
            Byte subCommand = (byte)WorldInfoSubCommands.EXTENDED;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network in an attemp to reset its world info.
        /// </summary>
        public void WriteWorldInfoReset()
        {
            // Built by hand instead of with CreateStandardHeader, so it goes to address 0 rather
            // than this device's address, at priority 3. Nothing waits for a reply.
            Packet packet = new Packet();
            PacketHeader header = new PacketHeader();
            header.To = 0;
            header.From = m_PCID;
            header.Local = 0;
            header.MultiStatus = 0;
            header.Priority = 3;

            header.Command = (byte)Commands.WORLD_INFO;
            Byte subCommand = (byte)WorldInfoSubCommands.MAP_RESET;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteByte(3);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Write and request World Info Path Map on async stream.
        /// </summary>
        /// <param name="type">one of RTCCMapType</param>
        /// <param name="ID">The identifier of the requested item.</param>
        public void WriteWorldInfoPathMapAsync(RTCCMapType type, Byte ID)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            // Priority 3 instead of the standard 1. Nothing waits here; a reply is released
            // through ReadWorldInfo.
            header.Priority = 3;

            header.Command = (byte)Commands.WORLD_INFO;
            Byte subCommand = (byte)WorldInfoSubCommands.MAP_REQUEST;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteByte((byte)type);
            packet.WriteByte(ID);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Write a request to the remote network to reset its counting results.
        /// </summary>
        public Boolean WriteResetStreamCounts()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.PEOPLE_COUNTER;
            Byte subCommand = (byte)PeopleCounterSubCommands.RESET_COUNTS;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write an asynchronous stream request to the remote network so we can listen to the remote device.
        /// </summary>
        /// <param name="data"></param>
        public void WriteStreamRequest(StreamData data)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            Byte option = 0;
            header.Command = (byte)Commands.STREAM_REQUEST;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(data.period);
            packet.WriteShort(data.timeout);
            packet.WriteByte(data.subcommand);
            packet.WriteByte(data.trigger);
            // The option byte packs the command code into the upper six bits and the priority into
            // the lower two. For command code 5 and priority 1: (5 & 63) << 2 = 20, then 20 | 1 =
            // 21. Command codes above 63 lose their high bits.
            option = (Byte)(data.commandcode & 63);
            option <<= 2;
            option |= (Byte)(data.priority & 3);
            packet.WriteByte(option);
            packet.WriteByte(1); // Start streaming
            packet.WriteFooter();

            SendPacket(packet);

            // Stamped after the send so the half-second throttle in ClockObject counts from this
            // request.
            data.lastreq = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Reply a request for one shot stream request. This stream does not periodically repeat.
        /// </summary>
        /// <param name="data">The request data.</param>
        public Boolean WriteSingleStreamRequest(StreamData data)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            Byte option = 0;
            header.Command = (byte)Commands.STREAM_REQUEST;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteShort(data.period);
            packet.WriteShort(data.timeout);
            packet.WriteByte(data.subcommand);
            packet.WriteByte(data.trigger);
            option = (Byte)(data.commandcode & 63);
            option <<= 2;
            option |= (Byte)(data.priority & 3);
            packet.WriteByte(option);
            packet.WriteByte(2); // only send once
            packet.WriteFooter();

            // The wait is keyed on the streamed command and subcommand, not on STREAM_REQUEST,
            // because the reply that completes this call is the data the stream produces.
            return SendAndWaitForPacket(packet, TimeOut, data.commandcode, data.subcommand);
        }

        /// <summary>
        /// Write a request to the remote network to acquire the count log so we can have an image of it locally.
        /// </summary>
        /// <param name="firstEntry">Starting entry.</param>
        /// <param name="lastEntry">Ending entry.</param>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetCountLog(UInt32 firstEntry, UInt32 lastEntry)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.COUNTS;
            Byte subCommand = (byte)CountsSubCommand.LOG_GETBYINDEX;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteLong(firstEntry);
            packet.WriteLong(lastEntry);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network to acquire the count log by time so we can have an image of it locally.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetCountLogByTime(UInt32 startTime, UInt32 endTime)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.COUNTS;
            Byte subCommand = (byte)CountsSubCommand.LOG_GETBYTIME;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteLong(startTime);
            packet.WriteLong(endTime);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network for information about its count log.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetCountLogInfo()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.COUNTS;
            Byte subCommand = (byte)CountsSubCommand.LOG_GETINDEXRANGE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network to clear its count log. 
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteClearCountLog()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.COUNTS;
            Byte subCommand = (byte)CountsSubCommand.LOG_RESET;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network to gather diagnostics info
        /// </summary>
        /// <param name="firstEntry">Starting entry.</param>
        /// <param name="lastEntry">Ending entry.</param>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetDiagnosticsLog(UInt32 firstEntry, UInt32 lastEntry)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DIAGNOSTICS;
            Byte subCommand = (byte)DiagnosticTableSubCommands.LOG_GETBYINDEX;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteLong(firstEntry);
            packet.WriteLong(lastEntry);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network to gather information about message counts.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetDiagnosticsLogMessageCounts()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DIAGNOSTICS;
            Byte subCommand = (byte)DiagnosticTableSubCommands.LOG_GETMSGCOUNTS;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote network to gather information about the entries in the counter log.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetDiagnosticsLogInfo()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            // The local diagnostic log is emptied before the range request; the LOG_GETINDEXRANGE
            // reply clears it again before storing the new range.
            DeviceLog.Entries.Clear();
            DeviceLog.FirstEntry = 0;
            DeviceLog.NextEntry = 0;
            DeviceLog.OldestEntry = 0;


            header.Command = (byte)Commands.DIAGNOSTICS;
            Byte subCommand = (byte)DiagnosticTableSubCommands.LOG_GETINDEXRANGE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();
            return SendAndWaitForPacket(packet, TimeOut,
                header.Command, subCommand);
        }

        /// <summary>
        /// Write a request to the remote device to clear its diagnostics log.
        /// </summary>
        /// <returns>True for success. False otherwise.</returns>
        public Boolean WriteGetDiagnosticsLogClear()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DIAGNOSTICS;
            Byte subCommand = (byte)DiagnosticTableSubCommands.LOG_RESET;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Send a request to the remote network to in an attempt to get the built version of the
        /// remote device.
        /// </summary>
        public Boolean WriteGetBuildVersion()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DEBUG;
            Byte subCommand = (byte)DebugSubCommands.BUILDVERSION;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Either set/get the time on the remote device.
        /// </summary>
        /// <param name="write">Set. If false, then this is a get.</param>
        /// <param name="ixtaRia">The number in seconds since the epoch (Waring this IS NOT Linux).</param>
        public Boolean WriteDateTime(Boolean write, UInt32 ixtaRia)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();
            header.Command = (byte)Commands.DATETIME;
            // Subcommand 1 sets the device clock to ixtaRia and 0 asks for it. The value is sent
            // either way, and ReadFromDateTime updates UnitTime only for subcommand 0.
            Byte subCommand = write ? (byte)1 : (byte)0;

            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            packet.WriteLong(ixtaRia);
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, (byte)Commands.DATETIME, subCommand);
        }

        /// <summary>
        /// Send a request to the current device asking the device to stop the indicator LED.
        /// This is mainly used as a toggle mechanism. The remote network continually runs through 
        /// a default LED test sequence which it repeats indefinitely. We request that it stops indicating
        /// the LED state through some sequence.
        /// </summary>
        public void WriteTurnOffLEDs()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.DEBUG;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte((byte)DebugSubCommands.LEDCTRL);
            packet.WriteShort(m_RandomID);
            packet.WriteLong(0x00000050);
            packet.WriteLong(0x00000050);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Send a request to the current device asking the device to start the indicator LED.
        /// This is mainly used as a toggle mechanism. The remote network continually runs through 
        /// a default LED test sequence which it repeats indefinitely. We request that it stops indicating
        /// the LED state through some sequence.
        /// </summary>
        public void WriteFlashLEDs()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.DEBUG;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte((byte)DebugSubCommands.LEDCTRL);
            packet.WriteShort(m_RandomID);
            packet.WriteLong(0x05028001);
            packet.WriteLong(0x05028001);
            packet.WriteFooter();

            SendPacket(packet);
        }

        /// <summary>
        /// Send a request to the remote network asking the network to reset. The request sent is a hardware reset.
        /// Note that the remote network will never respond to a request made by this command because it has stopped
        /// processing commands when it receives this packet.
        /// </summary>
        public void WriteResetUnit()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.RESET_UNIT;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteFooter();

            SendPacket(packet); // no reply
        }

        /// <summary>
        /// Request that the remote network) set a set of diagnostic table entries to a flagged state
        /// so that they can be processed for checking.
        /// </summary>
        /// <param name="entryIds">The set of entry ids we are intending to modify.</param>
        public Boolean WriteDiagnosticsTableSetActiveEntries(List<ushort> entryIds)
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.DIAGNOSTICS;
            byte subCommand = (byte)DiagnosticTableSubCommands.TABLE_SETACTIVE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subCommand);
            // The entry count goes out as one byte, so the list must hold at most 255 ids for the
            // count to match the ids that follow; each id is followed by a zero byte.
            packet.WriteByte((byte)entryIds.Count);

            foreach (ushort entryId in entryIds)
            {
                packet.WriteShort(entryId);
                packet.WriteByte(0);
            }
            packet.WriteFooter();

            return SendAndWaitForPacket(packet, TimeOut, header.Command, subCommand);
        }

        /// <summary>
        /// Get the network configuration for the IP based remote device.
        /// </summary>
        /// <returns>Whether the request was successful.</returns>
        public Boolean WriteGetColdfireNetConfig()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.COLDFIRE;
            byte subcommand = (byte)ColdfireSubCommands.GET_NET_CONFIG_FILE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subcommand);
            packet.WriteFooter();

            // Cleared before sending so that GetPassed is true only if a reply to this request was
            // processed.
            m_coldfireData.GetPassed = false;
            return SendAndWaitForPacket(packet, TimeOut, header.Command, subcommand);
        }

        /// <summary>
        /// Set the network configuration for the IP based remote device.
        /// </summary>
        /// <returns>Whether the request was successful.</returns>
        public Boolean WriteSetColdfireNetConfig()
        {
            Packet packet = new Packet();
            PacketHeader header = CreateStandardHeader();

            header.Command = (byte)Commands.COLDFIRE;
            byte subcommand = (byte)ColdfireSubCommands.SET_NET_CONFIG_FILE;
            packet.WriteHeader(header, BlackfinConnectionPoint.PRODUCT_ID);
            packet.WriteByte(subcommand);
            byte[] data = m_coldfireData.GetData();
            for (int index = 0; index < data.Length; index++)
            {
                packet.WriteByte(data[index]);
            }
            packet.WriteFooter();

            // Cleared before sending so that SetPassed reflects only the reply to this request.
            m_coldfireData.SetPassed = false;
            return SendAndWaitForPacket(packet, TimeOut, header.Command, subcommand);
        }


        /// <summary>
        /// Sends a request and, when timeout is above zero, blocks until the reply for the same
        /// command and subcommand has been both received and processed. Waits are keyed by that
        /// pair alone, so two callers waiting on the same pair share one pair of events. The second
        /// caller's reset can swallow a signal meant for the first, and an AutoResetEvent set once
        /// releases only one waiter. Returns false once CleanupVirtualBlackfin has nulled the
        /// dictionaries, when no reply arrives within timeout milliseconds, or when processing
        /// takes longer than 20 seconds.
        /// </summary>
        private Boolean SendAndWaitForPacket(Packet packet, int timeout, byte command, byte subcommand)
        {
            if (m_packetProcessed == null || m_packetReceived == null)
                return false;

            PacketWaitData waitData = new PacketWaitData(command, subcommand);

            System.Threading.AutoResetEvent receivedEvent;
            System.Threading.AutoResetEvent processEvent;

            lock (m_waitLock)
            {
                if (!m_packetReceived.ContainsKey(waitData))
                {
                    receivedEvent = new System.Threading.AutoResetEvent(false);
                    m_packetReceived.Add(waitData, receivedEvent);

                    processEvent = new System.Threading.AutoResetEvent(false);
                    m_packetProcessed.Add(waitData, processEvent);
                }
                else
                {
                    receivedEvent = m_packetReceived[waitData];
                    processEvent = m_packetProcessed[waitData];
                }
            }

            // Both events are reset before the packet leaves, not after. A signal left over from
            // an earlier reply therefore cannot satisfy this wait, while a reply arriving during
            // WriteDataEvent still sets the event after the reset and is not lost.
            receivedEvent.Reset();
            processEvent.Reset();

            if (WriteDataEvent != null)
            {
                WriteDataEvent(this, new BlackfinEventArgs<Packet>(packet));
            }

            // A zero timeout means the events stay registered but nothing waits; true here only
            // says the packet was handed to WriteDataEvent.
            if (timeout == 0)
            {
                return true;
            }

            // The TimeSpan is built from milliseconds; a TimeOut of 3000 waits 3 seconds for the
            // received signal.
            if (!receivedEvent.WaitOne(new TimeSpan(0, 0, 0, 0, timeout)))
            {
                return false;
            }

            // Need to wait for packet to be processed before returning
            return processEvent.WaitOne(new TimeSpan(0, 0, 0, 0, 20000));
        }

        /// <summary>
        /// An address of 0 ends the record with nothing further read. Only addresses below 127, the
        /// length of m_Children, are recorded.
        /// </summary>
        private void ReadListDevices(Packet packet)
        {
            ListDevicesCommsStruct listdevice;

            listdevice = new ListDevicesCommsStruct();
            listdevice.address = packet.ReadByte();
            if (listdevice.address > 0)
            {
                listdevice.iface = packet.ReadByte();
                listdevice.lastseen = packet.ReadLong();
                listdevice.randomid = packet.ReadShort();

                if (listdevice.address < m_Children.Length)
                {
                    m_Children[listdevice.address] = true;
                }

            }

        }

        /// <summary>
        /// Reads characters until a zero byte; a packet that ends without one stops through the
        /// swallowed exception.
        /// </summary>
        private void ReadText(Packet packet)
        {
            string text = "";
            try
            {
                
                char component = 'f';
                for (;component != (char)0; )
                {
                    component = (char)packet.ReadByte();
                    if (component != (char)0)
                    {
                        text += component;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read RTCC (Regions, Tripwires, Calibration) information off the incoming packet. This packet is handled locally. \see WorldData for more information.
        /// </summary>
        /// <param name="packet">The target packet.</param>
        /// <param name="subCommand">The subcommand used to identify what type of data we have.</param>
        public void ReadWorldInfo(Packet packet, byte subCommand)
        {
            // Only signals both wait events for this WORLD_INFO subcommand, releasing a caller
            // blocked in WriteWorldInfo or WriteWorldInfoExtended; the payload is not parsed here.
            var key = new PacketWaitData((byte)Commands.WORLD_INFO, subCommand);
            lock (m_waitLock)
            {
                if (m_packetReceived.ContainsKey(key))
                {
                    m_packetReceived[key].Set();
                }
                if (m_packetProcessed.ContainsKey(key))
                {
                    m_packetProcessed[key].Set();
                }
            }
        }

        /// <summary>
        /// The chunk id is the low seven bits of the first byte. Only chunk 0 is read, as up to 256
        /// signed 16-bit values, and a shorter packet leaves the remaining slots holding their
        /// earlier values.
        /// </summary>
        private void ReadArray(Packet packet)
        {
            Byte startend = packet.ReadByte();
            Byte chunkid = (Byte)(0x7f & startend);
            UInt16 pktlen = packet.ReadShort();

            if (chunkid == 0)
            {
                try
                {
                    for (int index = 0; index < 256; index++)
                    {
                        m_ArrayOut[index] = (Int16)packet.ReadShort();
                    }
                }
                catch (EndOfStreamException )
                {
                }
            }
        }

        /// <summary>
        /// Target positions replace the local target list. Every known target is first marked not
        /// updated, each target in the packet is updated or added by id, and targets left unmarked
        /// are removed. Only POSLIST is handled; other subcommands and truncated packets return
        /// null, and for a truncated packet the removal pass and the event are skipped.
        /// </summary>
        private SimpleTargetCommsStruct ReadTargets(Packet packet, byte subCommand)
        {
            try
            {
                if (subCommand == (byte)RetrackerTgtSubCommands.POSLIST)
                {
                    SimpleTargetCommsStruct packettargets = new SimpleTargetCommsStruct();

                    packettargets.m_TargetCount = packet.ReadShort();
                    packettargets.m_SimpleTargetList.Clear();
                    foreach (SimpleTarget tgt in m_SimpleTargetList)
                    {
                        tgt.Data.TargetUpdated = false;
                    }

                    for (int index = 0; index < packettargets.m_TargetCount; index++)
                    {
                        // Each target record is 7 bytes: a status byte, a 16-bit id, then signed
                        // 16-bit x and y.
                        Byte status = packet.ReadByte();
                        UInt16 id = packet.ReadShort();
                        SimpleTargetData tgtdata = new SimpleTargetData();
                        Boolean found = false;

                        tgtdata.TargetId = id;
                        tgtdata.TargetStatus = status;
                        Int16 x = (Int16)packet.ReadShort();
                        Int16 y = (Int16)packet.ReadShort();
                        tgtdata.TargetX = x;
                        tgtdata.TargetY = y;
                        tgtdata.TargetUpdated = true;

                        SimpleTarget st = null;
                        foreach (SimpleTarget target in m_SimpleTargetList)
                        {
                            if (target.Data.TargetId == id)
                            {
                                st = target;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            SimpleTarget newtgt = new SimpleTarget();
                            newtgt.Data = tgtdata;
                            m_SimpleTargetList.Add(newtgt);
                        }
                        else
                        {
                            st.Data = tgtdata;
                        }
                    }

                    for(int index = 0; index < m_SimpleTargetList.Count; index++) {
                        SimpleTarget tgt = m_SimpleTargetList[index];
                        if (!tgt.Data.TargetUpdated && tgt != null) {
                            m_SimpleTargetList.Remove(tgt);
                            tgt.Cleanup();
                            tgt = null;
                            // Steps back after removal so the item that moved into this index is
                            // not skipped.
                            index--;
                        }
                    }

                    if (TargetPacketReceivedEvent != null)
                    {
                        TargetPacketReceivedEvent(this, new BlackfinEventArgs<SimpleTargetCommsStruct>(packettargets));
                    }

                    return packettargets;
                }
            }
            catch (EndOfStreamException )
            {
                ;
            }
            return null;
        }

        private ResultDataCommsStruct ReadResultData(Packet packet, byte subCommand)
        {
            try
            {
                ResultDataCommsStruct current = new ResultDataCommsStruct();

                // Reads 32-bit counts while at least 4 bytes remain; with 13 bytes left, three
                // counts are read and 1 byte stays unread. The new set replaces ResultData rather
                // than merging with it.
                while (packet.GetPacketSize() - packet.GetCurrentReadPosition() >= 4)
                {
                    current.Counts.Add(packet.ReadLong());
                }

                this.ResultData = current;

                if (CurrentCountDataEvent != null)
                {
                    CurrentCountDataEvent(this, new BlackfinEventArgs<ResultDataCommsStruct>(current));
                }
            }
            catch (EndOfStreamException )
            {
                ;
            }

            return m_ResultData;
        }

        private void ReadFlashTable(Packet packet, ushort randomID, Byte subCommand)
        {
            // Flash replies carrying another random id are ignored.
            if (this.m_RandomID != randomID)
                return;

            // Any exception while parsing is swallowed, leaving the table as far as it got. For
            // GETTABLE that can be a cleared table holding only some of the keys.
            try
            {
                switch (subCommand)
                {
                    case (byte)FlashTableSubCommands.GETTABLE:
                        {
                            // The key list replaces the local table entirely; entry values are
                            // fetched afterwards with GETENTRY.
                            m_flashTable.ClearTable();
                            UInt16 num = packet.ReadShort();
                            for (int index = 0; index < num; index++)
                            {
                                UInt16 key = packet.ReadShort();
                                m_flashTable.AddEntry(key);
                            }


                            break;
                        }

                    case (byte)FlashTableSubCommands.GETENTRY:
                        {
                            Byte[] tempdata = new Byte[512];
                            int numberOfKeys = 0;
                            // Entries repeat as key, size and data until a key of 65535 or until
                            // two or fewer bytes remain. The scratch buffer is reused for every
                            // entry and replaced by a larger one when an entry exceeds it, so only
                            // its first size bytes belong to the current key.
                            for (; packet.GetPacketSize() - packet.GetCurrentReadPosition() > 2; )
                            {
                                numberOfKeys++;
                                UInt16 key = packet.ReadShort();
                                if (key == 65535)
                                    break;       // PKT_NULLKEY = 65535

                                UInt16 size = packet.ReadShort();
                                if (size > tempdata.Length)
                                {
                                    tempdata = new Byte[size];
                                }

                                for (int index = 0; index < size; index++)
                                {
                                    tempdata[index] = packet.ReadByte();
                                }
                                m_flashTable.UpdateEntry(key, size, tempdata);
                            }

                            break;
                        }

                    // After a SETENTRY or RESET reply the device holds changes not yet written to
                    // flash. Permanent stays false until a WRITETABLE reply sets it true again.
                    case (byte)FlashTableSubCommands.SETENTRY:
                        {
                            Byte writtenid = packet.ReadByte();
                            Byte writtensubid = packet.ReadByte();

                            // The SETENTRY reply carries the address the device now uses. When it
                            // differs, the local address and random id are updated, so
                            // CreateStandardHeader sends later requests to the new address.
                            // writtensubid only advances the read position.
                            if (writtenid != m_AddressID)
                            {
                                UpdateIDs(writtenid, randomID);
                            }
                            // Its no longer permanent
                            this.FlashTable.Programmed = true;
                            this.FlashTable.Permanent = false;

                            break;
                        }

                    case (byte)FlashTableSubCommands.RESET:
                        {
                            Byte writtenid = packet.ReadByte();

                            if (writtenid != m_AddressID)
                            {
                                UpdateIDs(writtenid, randomID);
                            }
                            // Its no longer permanent
                            this.FlashTable.Programmed = true;
                            this.FlashTable.Permanent = false;
                            break;
                        }

                    case (byte)FlashTableSubCommands.WRITETABLE:
                        {
                            // Its now permanent
                            this.FlashTable.Permanent = true;
                        }
                        break;
                }

            }
            catch (Exception)
            {
                ;
            }
        }

        private void ReadCountLog(Packet packet, Byte subCommand)
        {
            switch (subCommand)
            {
                case (byte)CountsSubCommand.LOG_GETBYINDEX:
                    {
                        // The reply starts with the index of its first record, and each following
                        // record takes the next index. A record at an index already held replaces
                        // the old one.
                        UInt32 entry = packet.ReadLong();
                        try
                        {
                            // Parsing stops when two or fewer bytes remain unread. A truncated
                            // record ends the loop through EndOfStreamException, keeping the
                            // records already stored, and EntryUpdated is raised in either case.
                            while (packet.GetPacketSize() - packet.GetCurrentReadPosition() > 2)
                            {
                                // Each count log record starts with a length byte that counts the
                                // 6 header bytes (length, type, 4-byte timestamp), so a length of
                                // 10 leaves 4 data bytes.
                                Byte size = (Byte)(packet.ReadByte() - 6);
                                Byte type = packet.ReadByte();
                                UInt32 timestamp = packet.ReadLong();
                                LogEntry logEntry = new LogEntry();
                                logEntry.TimeStamp = timestamp;
                                logEntry.Type = type;
                                logEntry.Size = size;
                                logEntry.Data = new Byte[size];
                                for (UInt32 index = 0; index < size; index++)
                                {
                                    logEntry.Data[index] = packet.ReadByte();
                                }
                                lock (this.CountLog)
                                {
                                    if (CountLog.Entries.ContainsKey(entry))
                                    {
                                        CountLog.Entries.Remove(entry);
                                        CountLog.Entries.Add(entry, logEntry);
                                    }
                                    else
                                    {
                                        CountLog.Entries.Add(entry, logEntry);
                                    }
                                }
                                entry++;
                            }
                        }
                        catch (EndOfStreamException )
                        {
                            ;
                        }
                        CountLog.EntryUpdated();
                    }
                    break;
                 
                case (byte)CountsSubCommand.LOG_GETINDEXRANGE:
                    CountLog.OldestEntry = packet.ReadLong();
                    CountLog.FirstEntry = packet.ReadLong();
                    CountLog.NextEntry = packet.ReadLong();
                    break;
                
                case (byte)CountsSubCommand.LOG_GETBYTIME:
                    CountLog.OldestEntry = packet.ReadLong();
                    CountLog.FirstEntry = packet.ReadLong();
                    CountLog.NextEntry = packet.ReadLong();
                    break;
            }
        }

        private void ReadDiagnosticsLog(Packet packet, Byte subcommand)
        {
            switch (subcommand)
            {
                case (byte)DiagnosticTableSubCommands.LOG_GETBYINDEX:
                    {
                        // The reply starts with the index of its first record, and each following
                        // record takes the next index. A record at an index already held replaces
                        // the old one.
                        UInt32 entry = packet.ReadLong();
                        try
                        {
                            while (packet.GetPacketSize() - packet.GetCurrentReadPosition() > 2)
                            {
                                byte[] tempdata = new Byte[8];
                                for (int index = 0; index < 8; index++)
                                {
                                    tempdata[index] = packet.ReadByte();
                                }
                                // The diagnostic log record header is 8 bytes, big-endian. Byte 0
                                // is the record length including the header, bytes 1 to 3 a 24-bit
                                // type, and bytes 4 to 7 the timestamp; bytes 00 00 01 00 in
                                // positions 4 to 7 give a timestamp of 256.
                                UInt32 timestamp = ((UInt32)tempdata[4] << 24) + ((UInt32)tempdata[5] << 16) + ((UInt32)tempdata[6] << 8) + tempdata[7];
                                UInt32 type = ((UInt32)tempdata[1] << 16) + ((UInt32)tempdata[2] << 8) + tempdata[3];
                                // A record length of 12 leaves 4 data bytes after the 8-byte
                                // header.
                                UInt16 size = (UInt16)(tempdata[0] - 8);
                                LogEntry logEntry = new LogEntry();
                                logEntry.TimeStamp = timestamp;
                                logEntry.Type = type;
                                logEntry.Data = new Byte[size];
                                for (UInt32 index = 0; index < size; index++)
                                {
                                    logEntry.Data[index] = packet.ReadByte();
                                }
                                lock (this.DeviceLog)
                                {
                                    if (DeviceLog.Entries.ContainsKey(entry))
                                    {
                                        DeviceLog.Entries[entry] = logEntry;
                                    }
                                    else
                                    {
                                        DeviceLog.Entries.Add(entry, logEntry);
                                    }
                                }
                                entry++;
                            }
                        }
                        catch (EndOfStreamException )
                        {
                            ;
                        }
                        DeviceLog.EntryUpdated();
                    }
                    break;

                case (byte)DiagnosticTableSubCommands.LOG_GETINDEXRANGE:
                    // Entries are dropped before the new range is stored, so records from an
                    // earlier range never mix with it.
                    this.DeviceLog.Entries.Clear();
                    DeviceLog.OldestEntry = packet.ReadLong();
                    DeviceLog.FirstEntry = packet.ReadLong();
                    DeviceLog.NextEntry = packet.ReadLong();
                    break;

                case (byte)DiagnosticTableSubCommands.TABLE_STREAM:
                    {
                        // The item count is one byte, so one packet carries at most 255 entries.
                        byte entryCount = packet.ReadByte();
                        for (byte index = 0; index < entryCount; index++)
                        {
                            UInt16 id = packet.ReadShort();
                            UInt16 size = packet.ReadShort();

                            // An id of 0xFFFF or a size of 0 is followed by no chunk number and no
                            // data, so the loop goes straight to the next id and size pair.
                            if (id != 0xFFFF)
                            {
                                if (size != 0)
                                {
                                    byte subid = packet.ReadByte();
                                    int tempsize = 256;

                                    // Diagnostic table entries arrive in chunks of up to 256
                                    // bytes; subid is the chunk number and size the full entry
                                    // length. For size 600, chunk 0 leaves 600 bytes, so 256 are
                                    // read and the entry is not complete. Chunk 2 leaves 600 - 512
                                    // = 88, so 88 bytes are read and the entry is complete.
                                    int sizeleft = size - subid * 256;
                                    bool completed = false;
                                    if (sizeleft < tempsize)
                                        tempsize = sizeleft;

                                    if (sizeleft <= 256)
                                        completed = true;

                                    DiagnosticTableEntry entry = m_diagnosticTable.GetEntry(id);
                                    if (entry == null)
                                    {
                                        entry = new BlackfinCore.DiagnosticTableEntry();
                                        m_diagnosticTable.AddDiagnosticTableEntry(entry);
                                    }

                                    entry.m_id = id;

                                    // Check entry size.
                                    int localIndex;
                                    // The buffer only grows, to the full entry size, so each chunk
                                    // can be written at its own offset as it arrives; a later,
                                    // smaller size keeps the larger buffer. A new buffer starts at
                                    // zero, so chunks not yet received read as zero.
                                    if (size > entry.m_data.Length)
                                    {
                                        entry.m_data = new byte[size];
                                        for (localIndex = 0; localIndex < size; localIndex++)
                                        {
                                            entry.m_data[localIndex] = 0;
                                        }
                                    }


                                    for (localIndex = 0; localIndex < tempsize; localIndex++)
                                    {
                                        entry.m_data[(subid * 256) + localIndex] = packet.ReadByte();
                                    }

                                    // m_ready follows only the most recent chunk. It is true after
                                    // the final chunk and false after any other, without tracking
                                    // whether the earlier chunks were seen.
                                    if (completed)
                                    {
                                        entry.m_ready = true;
                                    }
                                    else
                                    {
                                        entry.m_ready = false;
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The time value is read for both subcommands, but UnitTime changes only on the get reply,
        /// subcommand 0.
        /// </summary>
        private void ReadFromDateTime(Packet packet, byte subCommand)
        {
            UInt32 ixtaria = packet.ReadLong();
            if (subCommand == 0)
            {
                this.UnitTime = ixtaria;
            }
        }

        private void ReadBuildVersion(Packet packet)
        {
            UInt16 major = packet.ReadShort();
            Byte seperator1 = packet.ReadByte();

            UInt16 minor = packet.ReadShort();
            UInt16 test = packet.ReadShort();

            Build = (major).ToString() +"."+ (seperator1).ToString() +"."+ (minor).ToString()+"."+ (test).ToString();

            BoardByte = packet.ReadByte();

            // The trailing fields are optional: 2 bytes of hardware flags, 4 bytes of safe image
            // version and 1 byte of DSP board type make 7. Shorter replies leave these properties
            // at their previous values.
            if (packet.GetPacketSize() - packet.GetCurrentReadPosition() >= 7)
            {
                HardwareAvailable = packet.ReadShort();
                SafeImage = "41." + (packet.ReadByte()).ToString() + "." + (packet.ReadByte()).ToString() + "." + (packet.ReadShort()).ToString();
                DSPBoardType = packet.ReadByte();
            } 
            if (BoardByte == (byte)BoardBytes.CANNode) {
                Board = BoardStrings.CAN_NODE;
            } else if (BoardByte == (byte)BoardBytes.IP) {
                Board = BoardStrings.IP;
            } else if (BoardByte == (byte)BoardBytes.Relay) {
                Board = BoardStrings.RELAY;
            } else if (BoardByte == (byte)BoardBytes.CANMaster || 
                BoardByte == (byte)BoardBytes.OldCANMaster ||
                BoardByte == (byte)BoardBytes.StandaloneCANMaster) {
                Board = BoardStrings.CAN_MASTER;
            } else {
                Board = BoardStrings.UNKNOWN;
            }

            // Create video capabilities object if this is ValCam.
            if (major == VAL_CAM_BUILD)
            {
                if (this.VideoCapabilities == null)
                {
                    this.VideoCapabilities = new VideoCapabilities(this);
                    this.VideoCapabilities.SendAndWaitForPacket += new VideoCapabilities.WriteCommandHandler(this.SendAndWaitForPacket);
                }
                Board = BoardStrings.VALCAM;
            }
        }

        private void ReadProductionData(Packet packet, byte subCommand)
        {
            switch (subCommand)
            {
                case (byte)ProductionDataSubCommands.GET:
                    // version only advances the read position; the disable flag and the serial
                    // number follow it.
                    UInt16 version = packet.ReadShort();
                    this.DisableFlag = packet.ReadShort();
                    this.SerialNumber = packet.ReadLong();
                    break;
            }
        }

        private void ReadColdfireGetNetConfig(Packet packet)
        {
            List<Byte> data = new List<Byte>();
            // Bytes are copied until one byte remains, and that last byte is left unread.
            while (packet.GetCurrentReadPosition() < packet.GetPacketSize() - 1)
            {
                data.Add(packet.ReadByte());
            }
            m_coldfireData.SetData(data.ToArray());
            m_coldfireData.GetPassed = true;
        }

        private void ReadColdfireSetNetConfig(Packet packet)
        {
            try
            {
                UInt16 status = packet.ReadShort();
                // Any nonzero status counts as success.
                if (status != 0)
                {
                    m_coldfireData.SetPassed = true;
                }
                else
                {
                    m_coldfireData.SetPassed = false;
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Updates the random id of this network. This 
        /// is only used in cases where we by pass the normalized communication protocol
        /// by requesting flash programming. We need to be able to map the addresses of these 
        /// remote devices to a local rep.
        /// </summary>
        /// <param name="id">A random id word associated with the network device [0-65535].</param>
        public void UpdateRandomID(UInt16 id)
        {
            m_RandomID = id;
        }

        private void UpdateIDs(Byte commsID, UInt16 rnd_id)
        {
            m_AddressID = commsID;
            m_RandomID = rnd_id;
        }

        /// <summary>
        /// A generic report to other modules to allow them to determine how to handle the incoming information.
        /// This may cause other inner operations to be initiated (i.e. a bubble up action from  the layered objects).
        /// </summary>
        /// <param name="packet">The packet data off the wire.</param>
        public void ReadFlashTableReportExistence(Packet packet)
        {
            if (FlashTableChanged != null)
            {
                FlashTableChanged(this);
            }
        }
    }
}
