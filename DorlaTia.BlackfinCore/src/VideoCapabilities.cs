using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// Wraps the video subcommands (under command 0x33, VIDEO) for one VirtualBlackfin. A handler
    /// must be attached to SendAndWaitForPacket before any Write call, because invoking the event
    /// with no subscriber throws NullReferenceException.
    /// </summary>
    public class VideoCapabilities : INotifyPropertyChanged
    {
        #region Variables
        bool m_IsRecording;
        VideoDir m_videoDir;
        ObservableCollection<VideoScheduleEntry> m_videoSchedule;
        #endregion

        #region Properties
        private VirtualBlackfin m_virtualBlackfin { get; set; }
        public VideoDir VideoDirectory { get { return m_videoDir; } }
        public byte LastProgress { get; private set; }
        public ObservableCollection<VideoScheduleEntry> VideoSchedule
        {
            get { return m_videoSchedule; }
        }
        public bool IsRecording
        {
            get
            {
                return m_IsRecording;
            }
            private set
            {
                if (m_IsRecording != value)
                {
                    m_IsRecording = value;
                    NotifyPropertyChanged("IsRecording");
                }
            }
        }
        #endregion

        #region Events
        public event VideoStatusChangedHandler VideoStatusChanged;
        public event VideoFrameReceivedHandler VideoFrameReceivedEvent;
        internal event WriteCommandHandler SendAndWaitForPacket;
        #endregion

        #region Constructor
        public VideoCapabilities(VirtualBlackfin vbf)
        {
            this.m_virtualBlackfin = vbf;
            m_videoDir = new VideoDir();
            m_videoSchedule = new ObservableCollection<VideoScheduleEntry>();
        }
        #endregion

        #region Write Commands
        /// <summary>
        /// Get a list of videos 
        /// 
        ///  NOTE: This is an asynchronous command. What this means is
        ///  that there is no reply to say that this command has been executed.
        ///  However there may be other communications from the unit because of this command
        ///  being sent, e.g. fetching a list as a result of this command.
        ///  So any OnPacketReceived events may be based on activity because
        ///  this function was called.
        /// </summary>
        public bool WriteGetStoredVideoList()
        {
            // The last argument to SendAndWaitForPacket is the reply subcommand to wait for. Here
            // it is 1, which ReadVideo parses in its 0x01 case to rebuild VideoDirectory.
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_REQUEST_DIR;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);
            p.WriteFooter();
            return SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_DIR);
        }

        /// <summary>
        /// Determine whether we are recording or not.
        /// </summary>
        public bool WriteGetRecordingStatus()
        {
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_STATUS;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);
            p.WriteFooter();
            // This waits for reply 4, which the 0x04 case of ReadVideo parses into IsRecording and
            // LastProgress.
            return SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_STATUS);
        }

        /// <summary>
        /// Delete a video file from the unit.
        /// 
        /// NOTE: This is an asynchronous command. What this means is
        /// that there is no reply to say that this command has been executed.
        /// However there may be other communications from the unit because of this command
        /// being sent, e.g. fetching a list as a result of this command.
        /// So any OnPacketReceived events may be based on activity because
        /// this function was called.
        ///</summary>
        public bool WriteDeleteStoredVideo(byte id)
        {
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_DELETE_SESSION;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);

            p.WriteByte(id);
            p.WriteFooter();

            // This waits only for reply 3, the 0x03 case of ReadVideo. The refreshed directory
            // list arrives separately and is not awaited.
            if (!SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_SESSION_DELETED))
                return false;
            return true;
        }

        /// <summary>
        /// Delete all video files currently stored on the unit.
        /// </summary>
        public bool WriteDeleteAllStoredVideo()
        {
            // Id 0xFF stands for every stored file, so it cannot name a single video.
            return WriteDeleteStoredVideo(0xFF);
        }

        /// <summary>
        /// Retrieve a set of frames from a video file on the unit.
        /// The frames will come back asynchronously,
        /// emitting OnVideoFrameReceivedEvent events
        /// each time a frame is received.
        /// </summary>
        public void WriteGetStoredVideo(byte id, uint frameFrom,
                                                uint frameTo)
        {
            // Equal bounds request one frame. A reversed range is rejected here because the
            // unsigned subtraction below would wrap around.
            if (frameTo < frameFrom)
            {
                throw new ArgumentOutOfRangeException("Cannot request negative range");
            }

            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            h.Priority = 3;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_REQUEST_FRAMES;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);
            p.WriteByte(id);
            // Every frame number in the range is written. For example, from 10 to 12 writes 10, 11
            // and 12, so the packet grows by one value per frame.
            for (uint i = 0; i <= (frameTo - frameFrom); i++)
            {
                p.WriteLong(frameFrom + i);
            }
            p.WriteFooter();
            // Timeout, command and subcommand are all 0, so the call does not wait for a reply and
            // its result is discarded. Frames come back as subcommands 0x10 to 0x1F through
            // ReadVideo and VideoFrameReceivedEvent.
            SendAndWaitForPacket(p, 0, 0, 0);
        }

        /// <summary>
        /// Query the unit for the list of pre-programmed video schedule
        /// </summary>
        public bool WriteGetVideoSchedule()
        {
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_REQUEST_SCHEDULE;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);

            p.WriteFooter();
            // This waits for reply 33 (0x21), the same reply as WriteSetVideoSchedule. ReadVideo
            // then replaces VideoSchedule with the unit's copy.
            return SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_SCHEDULE);
        }

        /// <summary>
        /// Format the video storage of the unit.
        /// Formatting operation will take a while.
        /// Both in command response and also the querying of the video - it will appear as if the unit doesn't
        /// support any video unil the operation is completed.
        /// </summary>
        public bool WriteFormatCommand()
        {
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_DIR_FORMAT;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);
            p.WriteFooter();
            // This waits for reply 5, and the 0x05 case of ReadVideo reads no payload.
            return SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_DIR_FORMAT);
        }

        /// <summary>
        /// Schedule a video recording to occur at certain times.
        /// This schedule remains else until it has been sent or a factory reset
        /// occurs.
        /// </summary>
        public bool WriteSetVideoSchedule()
        {
            Packet p = new Packet();
            PacketHeader h = m_virtualBlackfin.CreateStandardHeader();
            h.Command = (byte)Commands.VIDEO;
            byte subsection = (byte)VideoSubCommands.BF_PKT_VIDEO_SCHEDULE;
            p.WriteHeader(h, BlackfinConnectionPoint.PRODUCT_ID);
            p.WriteByte(subsection);

            // Entries are sent sorted by StartTime, while VideoSchedule itself keeps its order.
            // OrderBy is stable, so entries with equal start times go out in collection order.
            var ordered = VideoSchedule.OrderBy(x => x.StartTime);
            foreach (VideoScheduleEntry e in ordered)
            {
                p.WriteByte((byte)e.Type);
                p.WriteLong(e.StartTime);
                p.WriteLong(e.EndTime);
                // The offset is sent as whole minutes and any fraction is truncated. For example,
                // +5:30 is sent as 330 and -1:00 as -60.
                p.WriteShort((short)e.UtcOffset.TotalMinutes);
            }
            p.WriteFooter();
            // The 0x21 reply clears VideoSchedule and refills it from the unit, so local entries
            // are replaced by whatever the unit reports.
            return SendAndWaitForPacket(p, m_virtualBlackfin.TimeOut, h.Command, (byte)VideoSubCommands.BF_PKT_VIDEO_SCHEDULE);
        }
        #endregion

        #region Read Commands
        // Reads an 8-byte unsigned long from a packet.
        // Don't use for super large numbers!
        private static UInt64 GetULong(Packet p)
        {
            // The bytes arrive most significant first and are stored from index 7 down. On a
            // little-endian host BitConverter then yields the big-endian value: bytes 00 00 00 00
            // 00 00 01 00 give 256.
            byte[] data = new byte[8];  // needed for conversion
            for (int i = 7; i >= 0; i--)
            {
                data[i] = p.ReadByte();
            }
            return BitConverter.ToUInt64(data, 0);
        }

        /// <summary>
        /// Read the received packet, execute any call backs or return values that are required
        /// </summary>
        internal void ReadVideo(Packet packet, byte subCommand)
        {
            // Frame packets carry their subcommand, 0x10 to 0x1F, as part of the frame. It is kept
            // as the first byte of the data passed to VideoFrame.
            if ((subCommand >= 0x10) && (subCommand <= 0x1F))
            {
                // received a video packet
                int size = 0;
                // The buffer is sized from the current read position to the packet end. It is
                // filled with the subcommand plus every byte except the packet's last one. For
                // example, size 20 at position 8 gives 12 bytes: the subcommand plus bytes 8 to
                // 18.
                byte[] data = new byte[packet.GetPacketSize() - packet.GetCurrentReadPosition()];
                data[size++] = subCommand;
                while (packet.GetCurrentReadPosition() < (packet.GetPacketSize() - 1))
                {
                    data[size++] = packet.ReadByte();
                }
                VideoFrame frame = new VideoFrame(data);
                if (VideoFrameReceivedEvent != null)
                    VideoFrameReceivedEvent(frame);
                return;
            }

            switch (subCommand)
            {
                case (byte)VideoSubCommands.BF_PKT_VIDEO_DIR: //list of stored video read
                    {
                        // Blackfin Info
                        uint total = packet.ReadLong();
                        // Each record that follows holds an id byte, start, end, frame count, size
                        // and a signed UTC offset in minutes. A raw offset of 0xFFC4 becomes -60
                        // minutes.
                        uint free = packet.ReadLong();

                        // Records are kept in the order the unit sends them.
                        List<VideoFile> orderedlist = new List<VideoFile>();
                        // video info (Nth set of info)
                        while (packet.GetCurrentReadPosition() + 19 <= packet.GetPacketSize() - 1)
                        {
                            byte id = packet.ReadByte();
                            uint start = packet.ReadLong();
                            uint end = packet.ReadLong();
                            uint frames = packet.ReadLong();
                            ulong size = packet.ReadLong();
                            TimeSpan utc_offset = new TimeSpan(0, (short)packet.ReadShort(), 0); //UTC offset
                            orderedlist.Add(new VideoFile(start, end, frames, size, id, utc_offset));
                        }
                        // Update replaces the whole list, so files missing from this reply
                        // disappear from VideoDirectory.
                        m_videoDir.Update(total, free, orderedlist);
                    }
                    break;
                case (byte)VideoSubCommands.BF_PKT_VIDEO_SESSION_DELETED: //video deleted
                    {
                        UInt32 id = packet.ReadByte();

                        // we _should_ get a video directory frame come back with the now updated list. 
                    }
                    break;
                case (byte)VideoSubCommands.BF_PKT_VIDEO_SCHEDULE: //schedule set
                    {
                        // Clearing first means the reply fully replaces the local schedule, and a
                        // reply with no records leaves it empty.
                        m_videoSchedule.Clear();
                        while (packet.GetCurrentReadPosition() + 11 <= packet.GetPacketSize() - 1)
                        {
                            //format is: [ type - 1b ] [ start - 4 ] [ end - 4 ] [ utc offset - 2 ]
                            byte type = packet.ReadByte();
                            // A type of 1 maps to END_AT_TIME, and any other value maps to
                            // END_AT_COUNT.
                            uint start = packet.ReadLong();
                            uint end = packet.ReadLong();
                            TimeSpan utc_offset = new TimeSpan(0, (short)packet.ReadShort(), 0); //UTC get offset
                            m_videoSchedule.Add(new VideoScheduleEntry(start, end, (type == 1 ? VideoScheduleEntry.SCHEDULE_END_CONDITION.END_AT_TIME : VideoScheduleEntry.SCHEDULE_END_CONDITION.END_AT_COUNT), utc_offset));
                        }
                        // This is raised as well as the collection's own change events, for
                        // bindings that watch the property.
                        NotifyPropertyChanged("VideoSchedule");
                    }
                    break;
                case (byte)VideoSubCommands.BF_PKT_VIDEO_STATUS: //get recording status
                    {
                        // Blackfin Info
                        IsRecording = packet.ReadByte() > 0 ? true : false;
                        // This count is compared with the last directory parsed. Any difference
                        // raises VideoStatusChanged, so a handler can request the list again.
                        byte download_available = packet.ReadByte();

                        // If the available download count differs from the known file count,
                        // signal a status change
                        if (download_available != m_videoDir.VideoFiles.Count)
                        {
                            //does the task have a handler?
                            if (VideoStatusChanged != null)
                                VideoStatusChanged();
                        }

                        // Video info
                        if (packet.GetCurrentReadPosition() < packet.GetPacketSize() - 1)
                        {
                            // The progress byte is optional. When it is absent, LastProgress keeps
                            // its previous value and no notification is raised.
                            LastProgress = packet.ReadByte();
                            NotifyPropertyChanged("LastProgress");
                        }
                    }
                    break;
                case (byte)VideoSubCommands.BF_PKT_VIDEO_DIR_FORMAT: //formatting status read
                    break;
                default:
                    // Any other subcommand throws, including the request codes 0x00, 0x02 and 0x20
                    // if the unit echoes them.
                    throw new Exception("Unhandled Video Subcommand: " + subCommand);
            }
        }
        #endregion

        #region PropertyChanged
        private void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Delegate Definitions
        public delegate void VideoStatusChangedHandler();
        public delegate void VideoFrameReceivedHandler(VideoFrame f);
        /// <summary>
        /// A call with TimeOut 0 and command 0 is used when no reply is awaited.
        /// </summary>
        internal delegate bool WriteCommandHandler(Packet p, int TimeOut, byte command, byte subcommand);
        #endregion
    }
}
