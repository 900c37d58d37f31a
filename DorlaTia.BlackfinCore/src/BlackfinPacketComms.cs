/*
 * Defines the numeric codes of the Blackfin protocol: top-level commands carried in the 6-bit
 * command field of PacketHeader, the sub-command bytes used under individual commands, small
 * payload structs, and the flash-table key space. Flash keys are grouped into blocks that start at
 * multiples of 0x400, and each block's first key equals its base. Flash_Data_Types uses the upper
 * nibble of a ushort. Several enums give one value two names, so converting such a value back to a
 * name can return either one.
 */
using System;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// Values must fit the six bits PacketHeader.Command keeps, so 0 to 63 are usable; larger
    /// values would be masked down by the setter.
    /// </summary>
    public enum Commands : byte
    {
        /// <summary>
        /// Packet.EncryptDecryptPacket leaves an empty-payload PING as it is, while other empty
        /// commands are rewritten as NESTED_COMMAND.
        /// </summary>
        PING = 0,
        DISCOVERY_REQUEST = 1,
        REPORT_EXISTENCE = 2,
        PONG = 3,
        LIST_DEVICES = 4,
        DEBUG = 5,
        RESET_UNIT = 6,
        STREAM_REQUEST = 7,
        /// <summary>
        /// When an outgoing packet has no payload, Packet.EncryptDecryptPacket moves the real
        /// command into a one-byte payload and puts this value in the header instead.
        /// </summary>
        NESTED_COMMAND = 8,
        ENCAPSULATED = 9,
        DATETIME = 10,
        HEARTBEAT = 11,
        DIAGNOSTICS = 16,
        PROGRAM = 26,
        FLASH_TABLE = 27,
        COLDFIRE = 28,
        PRODUCTION_DATA = 29,
        ARRAY_PREDOC = 33,
        ARRAY_DOC = 34,
        ARRAY_TRACKED = 35,
        COUNTS = 36,
        WORLD_INFO = 37,
        CONTOUR_TGT = 38,
        MAPPED_TGT = 39,
        RETRACKER_TGT = 40,
        PEOPLE_COUNTER = 48,
        VIDEO = 51,
        TEST_PKT = 62,
        /// <summary>
        /// 63 is the largest value a 6-bit field can hold.
        /// </summary>
        MAXIMUM = 63 //Leave this as the last enum value
    }

    [Flags]
    public enum ContourTgtSubCommands : byte
    {
        LIST = 0
    }

    [Flags]
    public enum CountsSubCommand : byte
    {
        LOG_GETBYINDEX = 0,
        LOG_GETINDEXRANGE = 1,
        LOG_RESET = 2,
        LOG_GETBYTIME = 3
    }

    [Flags]
    public enum DebugSubCommands : byte
    {
        TEXT = 0,
        LEDCTRL = 1,
        BUILDVERSION = 2,
        RELAY = 3,
        TIMEGET = 4,
        TIMESET = 5
    }

    [Flags]
    public enum DiagnosticTableSubCommands : byte
    {
        /// <summary>
        /// Codes are grouped by high nibble: 0x0 memory dump, 0x1 log, 0x2 table, 0x3 timings.
        /// </summary>
        MEMDUMP_REQUEST = 0,
        MEMDUMP_DATA = 1,
        LOG_GETBYINDEX = 0x10,
        LOG_GETMSGCOUNTS = 0x11,
        LOG_GETINDEXRANGE = 0x12,
        LOG_GETMSGSTRING = 0x13,
        LOG_RESET = 0x14,
        TABLE_GETACTIVE = 0x20,
        TABLE_SETACTIVE = 0x21,
        TABLE_GETDEFS = 0x22,
        TABLE_STREAM = 0x23,
        TIMINGS_GETDEFS = 0x30,
        TIMINGS_GETLIST = 0x31,
    }

    /// <summary>
    /// Random identifier carried by a discovery request, matched by the randomID in
    /// ReportExistanceCommsStruct.
    /// </summary>
    public struct DiscoveryRequestCommsStruct
    {
        public UInt16 randomID;
    }

    [Flags]
    public enum FlashTableSubCommands : byte
    {
        GETTABLE = 0,
        GETENTRY = 1,
        SETENTRY = 2,
        WRITETABLE = 3,
        RESET = 4
    }

    /// <summary>
    /// Neither member is 0, so default(LensType) has no named value.
    /// </summary>
    public enum LensType : byte
    {
        TRK_LENS_60 = 1,
        TRK_LENS_40 = 2
    }

    /// <summary>
    /// One device entry in a LIST_DEVICES reply, giving its address, interface, last-seen counter
    /// and random identifier.
    /// </summary>
    public struct ListDevicesCommsStruct
    {
        public byte address;
        public byte iface;
        public UInt32 lastseen;
        public UInt32 randomid;
    }

    [Flags]
    public enum MappedTgtSubCommands : byte
    {
        LIST = 0,
        IND = 1,
    }

    /// <summary>
    /// Fits the 2-bit MultiStatus field of PacketHeader. BlackfinReconstructor.Reconstruct handles
    /// only the three multi-part values, so a SINGLE packet passed to it yields null.
    /// </summary>
    [Flags]
    public enum MultiPacketStatus : byte
    {
        SINGLE = 0,
        /// <summary>
        /// A start packet claims or creates a reconstruction buffer keyed by command, From, To,
        /// Local and Priority.
        /// </summary>
        START_OF_MANY = 1,
        ONE_OF_MANY = 2,
        /// <summary>
        /// On the end packet the last reassembled byte is compared with a CRC8 over the preceding
        /// bytes before the whole packet is returned.
        /// </summary>
        END_OF_MANY = 3
    }

    /// <summary>
    /// Unlike most enums here, each member is a distinct power of two, so members can be OR-ed to
    /// select several network settings at once. Twelve bits are used, so the set fits the ushort
    /// base type.
    /// </summary>
    [Flags]
    public enum NetConfigEnum : ushort
    {
        NET_CONF_MASK_IP = 1,
        NET_CONF_MASK_SUB = 2,
        NET_CONF_MASK_GATEWAY = 4,
        NET_CONF_MASK_DHCP = 8,
        NET_CONF_MASK_DNS1 = 16,
        NET_CONF_MASK_DNS2 = 32,
        NET_CONF_MASK_DNS3 = 64,
        NET_CONF_MASK_CIP = 128,
        NET_CONF_MASK_HOST = 256,
        NET_CONF_MASK_PORT = 512,
        NET_CONF_MASK_TIMEOUT = 1024,
        NET_CONF_MASK_MAC = 2048
        /* Beware - shorts */
    }

    [Flags]
    public enum PeopleCounterSubCommands : byte
    {
        COUNTS = 0,
        RESET_COUNTS = 1
    }

    /// <summary>
    /// Random identifier and count carried by a ping.
    /// </summary>
    public struct PingCommsStruct
    {
        public UInt16 randomId;
        public byte count;
    }

    [Flags]
    public enum ProductionDataSubCommands : byte
    {
        GET = 0,
        SET = 1,
        CLEAR = 2
    }

    [Flags]
    public enum ProgramSubCommands : byte
    {
        PROGRAM_INIT = 0,
        PROGRAM_BLOCK_LOAD = 1,
        PROGRAM_ABORT = 2,
        PROGRAM_COMMIT = 3,
        PROGRAM_STATUS = 4,
        PROGRAM_GET = 5
    }

    [Flags]
    public enum RTCCMapType : byte
    {
        PATH = 0x01,
        INITN = 0x02,
        /// <summary>
        /// BOTH equals PATH OR-ed with INITN.
        /// </summary>
        BOTH = 0x3
    }

    /// <summary>
    /// Reply to a discovery request, echoing its randomID alongside the device id.
    /// </summary>
    public struct ReportExistanceCommsStruct
    {
        public byte id;
        public UInt16 randomID;
    }

    [Flags]
    public enum ReportExistenceSubCommands : byte
    {
        FROM_REQUEST = 0,
        FROM_POWERUP = 1,
        FROM_FLASH = 2,
        FROM_LOCAL = 3
    }

    [Flags]
    public enum RetrackerTgtSubCommands : byte
    {
        LIST = 0,
        POSLIST = 1,
    }

    /// <summary>
    /// Stream control sub-commands: acknowledge, poll, or request a single shot.
    /// </summary>
    [Flags]
    public enum StreamSubCommands : byte
    {
        ACK = 0,
        POLL = 1,
        SINGLESHOT = 2
    }
    
    public enum WorldInfoSubCommands : byte
    {
        ALL = 0,
        SMALL = 1,
        EXTENDED = 2,
        MAP_REQUEST = 3,
        MAP_RESET = 4
    }

    /* Flash Variable Data types */
    [Flags]
    public enum Flash_Data_Types : ushort
    {
        /// <summary>
        /// Type codes sit in the upper nibble; NULL marks an entry with no typed value.
        /// </summary>
        NULL = 0,
        SHORT = 0x1000,
        LONG = 0x2000,
        FLOAT = 0x3000,
        STRING = 0x4000,
        TIME = 0x5000,
        CHAR = 0x6000,
        BYTE = 0x7000
    }

    [Flags]
    public enum Flash_General : ushort
    {
        /// <summary>
        /// GENERAL and GENERAL_NAME share 0, the block base and its first key.
        /// </summary>
        GENERAL = 0x0000,   /* General keys*/
        GENERAL_NAME = 0x0000,   /* String keys*/
        GENERAL_COMMS_ID = 0x0001,
        GENERAL_DEVICE_ID = 0x0002,
        GENERAL_SITE_NAME = 0x0003,
        GENERAL_SITE_ID = 0x0004,
        GENERAL_LOCALE_DESCRIPTION = 0x0005,
        GENERAL_SERIALNUM = 0x0006,
        GENERAL_HWDISABLE = 0x0007,
        GENERAL_COMMSTEST = 0x0008,
        GENERAL_MAX_VOLTS = 0x0009,
        GENERAL_ALLOWED_BACK_BOARD = 0x000A,
        GENERAL_APP_VARIANT = 0x000B,
        GENERAL_HEARTBEATSIGNAL = 0x000C,
        GENERAL_PRODUCT_ID = 0x000D,
        GENERAL_TIMEZONE = 0x000E,
        GENERAL_USER_STRING = 0x000F,
    }

    /// <summary>
    /// Keys for this block run from 0x2400 to 0x2409.
    /// </summary>
    [Flags]
    public enum Flash_Q1 : ushort
    {
        /* Analyser (ARM) keys */
        FKS_Q1 = 0x2400,
        FKE_Q1_PRIOR_TYPE = 0x2400,
        FKE_Q1_TILL_IDS = 0x2401,
        FKE_Q1_Y_OFFSET = 0x2402,
        FKE_Q1_LEFT_OFFSET = 0x2403,
        FKE_Q1_RIGHT_OFFSET = 0x2404,
        FKE_Q1_X_SPLIT = 0x2405,
        FKE_Q1_LEFT_IGNORE = 0x2406,
        FKE_Q1_RIGHT_IGNORE = 0x2407,
        FKE_Q1_TILL1QPOS = 0x2408,
        FKE_Q1_TILL2QPOS = 0x2409,
    }

    [Flags]
    public enum Flash_Q2 : ushort
    {
        FKS_Q2 = 0x2800,
        /// <summary>
        /// Keys for this block run from 0x2800 to 0x2811.
        /// </summary>
        FKE_Q2_QAW = 0x2800,
        FKE_Q2_QAW2 = 0x2801,
        FKE_Q2_COW_L = 0x2802,
        FKE_Q2_COW_R = 0x2803,
        FKE_Q2_D2A = 0x2804,
        FKE_Q2_ROY = 0x2805,
        FKE_Q2_PAYPOINTS = 0x2806,
        FKE_Q2_CODE_TYPE = 0x2807,
        FKE_Q2_PRIORS = 0x2808,
        FKE_Q2_HEURISTIC_COEFFS = 0x2809,
        FKE_Q2_ZOMBIE_MATCH_DISTANCE = 0x280A,
        FKE_Q2_ZOMBIE_MAX_LIFETIME = 0x280B,
        FKE_Q2_ARRIVAL_TIME_TO_JOIN = 0x280C,
        FKE_Q2_HEURISTIC_ASSOCIATION_TIME = 0x280D,
        FKE_Q2_HEURISTIC_BACK_TOL = 0x280E,
        FKE_Q2_HEURISTIC_QUEUE_DELTA = 0x280F,
        FKE_Q2_ADJUST_INLINE_QUEUELINES = 0x2810,
        FKE_Q2_ADD_PERIODIC_HEURISTICS = 0x2811,
    }

    [Flags]
    public enum Flash_ReTracker : ushort
    {
        /// <summary>
        /// RETRACKER names the block base and also equals RETRACKER_HEIGHT.
        /// </summary>
        RETRACKER = 0x1800,
        RETRACKER_HEIGHT = 0x1800,
        RETRACKER_X = 0x1801,
        RETRACKER_Y = 0x1802,
        RETRACKER_LENS = 0x1803,
        RETRACKER_SPREAD = 0x1804,
        RETRACKER_NODELIST = 0x1805,
        RETRACKER_DETECTFLAG = 0x1806,
        RETRACKER_COUPLEDETECT = 0x1807,
        RETRACKER_COUPLESIZE = 0x1808,
        RETRACKER_DISCPRESET = 0x1809,
    }

    [Flags]
    public enum Flash_Snaky : ushort
    {
        FKS_SNAKY = 0x2000,
        FKE_SNAKY_TILLS = 0x2000,
        FKE_SNAKY_EXCLUSIONS = 0x2001,
        FKE_SNAKY_OUTPUT_FLAGS = 0x2002,
        FKE_SNAKY_QPATH_NPOINTS = 0x2003,
        FKE_SNAKY_QPATH_POINTS = 0x2004,
    }
    
    [Flags]
    public enum Flash_Tracker : ushort
    {
        TRACKER = 0x1400,
        TRACKER_PEAKONLY = 0x1400,
        TRACKER_POSONLY = 0x1401,
        TRACKER_MOTIONVAL = 0x1402,
    }

    [Flags]
    public enum Flash_Uart : ushort
    {
        /// <summary>
        /// UART names the block base and also equals UART0_SPEED.
        /// </summary>
        UART = 0x800,
        UART0_SPEED = 0x800,
        UART1_SPEED = 0x801,
        UART_FORMATFLAG = 0x802
    }

    [Flags]
    public enum Flash_Array : ushort
    {
        /// <summary>
        /// ARRAY names the block base and also equals ARRAY_OPMODE.
        /// </summary>
        ARRAY = 0x400,
        ARRAY_OPMODE = 0x400,
        ARRAY_AOMENABLE = 0x401,
        ARRAY_LIVEDOCCTRL = 0x402,
        ARRAY_DOCSHIFT = 0x403,
        ARRAY_FAKEMODE = 0x404,
        ARRAY_DISABLEPROC = 0x405
    }

    [Flags]
    public enum Flash_Can0 : ushort
    {
        CAN0 = 0xC00,
        CAN0_SPEED = 0xC00,
        CAN0_TESTMODE = 0xC01,
        CAN0_BIASFACTOR = 0xC02,
        CAN0_PARAMS = 0xC03
    }

    [Flags]
    public enum Flash_Can1 : ushort
    {
        CAN1 = 0x1000,
        CAN1_SPEED = 0x1000,
        CAN1_TESTMODE = 0x1001,
        CAN1_BIASFACTOR = 0x1002
    }

    [Flags]
    public enum Flash_Countlines : ushort
    {
        FKS_COUNTLINE = 0x1C00,
        FKE_LINEDEF0 = 0x1C00,
        FKE_LINEDEF1 = 0x1C01,
        FKE_LINEDEF2 = 0x1C02,
        FKE_LINEDEF3 = 0x1C03,
        FKE_LINEDEF4 = 0x1C04,
        FKE_LINEDEF5 = 0x1C05,
        FKE_LINEDEF6 = 0x1C06,
        FKE_LINEDEF7 = 0x1C07,
        FKE_LOGPERIOD = 0x1C08,
        FKE_OPMODE = 0x1C09
    }

    [Flags]
    public enum Flash_Relay : ushort
    {
        FKS_RELAY = 0x2C00,
        FKE_RELAY1_POLARITY = 0x2C00,
        FKE_RELAY1_COUNTLINE_PW = 0x2C01,
        FKE_RELAY1_HEARTBT_PERIOD = 0x2C02,
        FKE_RELAY1_HEARTBT_PW = 0x2C03,
        FKE_RELAY2_POLARITY = 0x2C04,
        FKE_RELAY2_COUNTLINE_PW = 0x2C05,
        FKE_RELAY2_HEARTBT_PERIOD = 0x2C06,
        FKE_RELAY2_HEARTBT_PW = 0x2C07,
    }

    public enum Flash_Video : ushort
    {
        /// <summary>
        /// FKS_VIDEO names the block base and also equals the capture-mask key.
        /// </summary>
        FKS_VIDEO = 0x3000,
        FKE_VIDEO_CAPTURE_MASK = 0x3000,
        FKE_VIDEO_IMAGE_WIDTH = 0x3001,
        FKE_VIDEO_IMAGE_HEIGHT = 0x3002,
        FKE_VIDEO_IMAGE_AOI = 0x3003,
        FKE_VIDEO_IMAGE_QUALITY = 0x3004,
        FKE_VIDEO_IMAGE_SUBSAMPLE = 0x3005,
        FKE_VIDEO_TARGETS_SUBSAMPLE = 0x3006,
        FKE_VIDEO_MASTER_ID = 0x3008,
        FKE_VIDEO_TEST_MODE = 0x3009
    }

    [Flags]
    public enum ColdfireSubCommands : byte
    {
        GET_NET_CONFIG_FILE = 4,
        SET_NET_CONFIG_FILE = 5
    }
    /// <summary>
    /// Single-bit values, so a frame request can combine counts, targets, image and extended data,
    /// e.g. 0x01 | 0x04 = 0x05 for counts plus image.
    /// </summary>
    [Flags]
    public enum VideoFrameRequests : byte
    {
        VF_COUNTS = 0x01,
        VF_TARGETS = 0x02,
        VF_IMAGE = 0x04,
        VF_EXTENDED = 0x08,
    }

    [Flags]
    public enum VideoSubCommands : byte
    {
        BF_PKT_VIDEO_REQUEST_DIR = 0,
        BF_PKT_VIDEO_DIR = 1,
        BF_PKT_VIDEO_DELETE_SESSION = 2,
        BF_PKT_VIDEO_SESSION_DELETED = 3,
        BF_PKT_VIDEO_STATUS = 4,
        BF_PKT_VIDEO_DIR_FORMAT = 5,

        /// <summary>
        /// REQUEST_FRAMES and FRAME share 0x10.
        /// </summary>
        BF_PKT_VIDEO_REQUEST_FRAMES = 0x10, /* Get frame(s) */
        BF_PKT_VIDEO_FRAME = 0x10, /* Get frame(s) - Deprecated */
        BF_PKT_VIDEO_REQUEST_SCHEDULE = 0x20, /* Get retrieval schedule */
        BF_PKT_VIDEO_SCHEDULE = 0x21, /* Get retrieval schedule response*/
    }

    /* Sub commands for array messages */
    [Flags]
    public enum ArraySubCommands : byte
    {
        /// <summary>
        /// Compression level of an array payload, from none up to very high.
        /// </summary>
        COMPRESSION_NONE = 0x00,
        COMPRESSION_LOSSLESS_DIFF = 0x01,
        COMPRESSION_LOSSLESS = 0x02,
        COMPRESSION_MEDIUM = 0x03,
        COMPRESSION_HIGH = 0x04,
        COMPRESSION_VERY_HIGH = 0x05,
    }
}
