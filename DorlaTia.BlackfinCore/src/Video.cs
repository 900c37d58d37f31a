using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// This class represents a video file that exists on an instrument
    /// </summary>
    public class VideoFile
    {
        /// <summary>
        /// Creates a new VideoFile object.
        /// </summary>
        /// <param name="start">First frame in video</param>
        /// <param name="end">Last frame in video</param>
        /// <param name="frames">Number of frames in the video</param>
        /// <param name="bytes">Total bytes on disk that store the video file</param>
        /// <param name="id">The id of the video file.</param>
        public VideoFile(UInt32 start, UInt32 end, UInt32 frames, UInt64 bytes, byte id, TimeSpan offset)
        {
            // All values come straight from the unit's directory reply, which reads total and free
            // space as 32-bit values.
            this.Start = start;
            this.End = end;
            this.Frames = frames;
            this.BytesOnDisk = bytes;
            this.ID = id;
            this.UtcOffset = offset;
        }

        // A bit of security fluffing, yes this class is immutable
        // at the moment, but if I change that at a later date, I
        // won't forget to revert these things.
        #region Properties
        public UInt32 Start { get; private set; }
        public UInt32 End { get; private set; }
        public UInt32 Frames { get; private set; }
        public UInt64 BytesOnDisk { get; private set; }
        public byte ID { get; private set; }
        public TimeSpan UtcOffset { get; private set; }
        #endregion

        /// <summary>
        /// Compares this VideoFile object to another. Does NOT compare
        /// contents of video files.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // UtcOffset is not compared. Any object that is not a VideoFile, including null, falls
            // back to reference equality.
            VideoFile rhs = obj as VideoFile;
            if (rhs != null)
            {
                return rhs.ID == this.ID && 
                       rhs.Start == this.Start &&
                       rhs.End == this.End &&
                       rhs.Frames == this.Frames &&
                       this.BytesOnDisk == rhs.BytesOnDisk;
            }
            return base.Equals(obj); 
        }

        public override int GetHashCode()
        {
            // The hash uses only fields that Equals compares, so equal files hash alike. The
            // product wraps on overflow in an unchecked context. For example, Start 2, End 3,
            // Frames 4, ID 1 gives 24 + 1 + 43 = 68.
            return (int)(Start * End * Frames) + ID + 43;
        }
    }

    /// <summary>
    /// This object keeps track of the set of videos that are
    /// stored in the directory on an instrument
    /// </summary>
    public class VideoDir : INotifyPropertyChanged
    {
        /// <summary>
        /// The collection instance never changes, so bindings stay attached across updates.
        /// </summary>
        public ObservableCollection<VideoFile> VideoFiles { get; private set; }
        public UInt64 TotalStorage { get; private set; }
        public UInt64 FreeSpace { get; private set; }

        public VideoDir()
        {
            VideoFiles = new ObservableCollection<VideoFile>();
        }

        public void Update(ulong total, ulong free, System.Collections.Generic.IEnumerable<VideoFile> list)
        {
            // Clear raises one Reset and each Add raises its own event. Listeners therefore see an
            // empty list briefly before it refills.
            VideoFiles.Clear();
            foreach (VideoFile v in list)
                VideoFiles.Add(v);

            TotalStorage = total;
            FreeSpace = free;

            if( PropertyChanged != null )
            {
                PropertyChanged(this, new PropertyChangedEventArgs("VideoFiles"));
                PropertyChanged(this, new PropertyChangedEventArgs("TotalStorage"));
                PropertyChanged(this, new PropertyChangedEventArgs("FreeSpace"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// This class represents a single point on video schedule. 
    /// </summary>
    public class VideoScheduleEntry
    {
        /// <summary>
        /// Schedules can either
        /// end at a certain time
        /// or when a certain number
        /// of frames have been collected.
        /// </summary>
        public enum SCHEDULE_END_CONDITION : byte { END_AT_TIME = 0x01, END_AT_COUNT = 0x02 };
        /// <summary>
        /// The enum's byte value, 1 or 2, is what WriteSetVideoSchedule sends as the entry type.
        /// </summary>
        public SCHEDULE_END_CONDITION Type { get; private set; }
        public UInt32 StartTime { get; private set; }
        public UInt32 EndTime { get; private set; }
        public TimeSpan UtcOffset { get; private set; }

        /// <summary>
        /// Constructor for a schedule point.
        /// For an END_AT_COUNT schedule, the end value specifies the number
        /// of frames until the end of the video session.
        /// </summary>
        /// <param name="start">Start time of video recording</param>
        /// <param name="end">End time of video recording</param>
        /// <param name="type">Either recording time or recording frame count</param>
        public VideoScheduleEntry( UInt32 start, UInt32 end, SCHEDULE_END_CONDITION type , TimeSpan offset)
        {
            StartTime = start;
            EndTime = end;
            Type = type;
            UtcOffset = offset;
        }

        public override bool Equals(object obj)
        {
            // UtcOffset is not compared, so entries that differ only in offset are equal.
            VideoScheduleEntry rhs = obj as VideoScheduleEntry;
            if( rhs != null )
            {
                return this.StartTime == rhs.StartTime &&
                       this.EndTime == rhs.EndTime &&
                       this.Type == rhs.Type;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // This matches Equals by using only StartTime, EndTime and Type. For example,
            // StartTime 10, EndTime 20 and END_AT_TIME give 200 + 233 + 1 = 434.
            return (int)(StartTime * EndTime) + 233 + (byte)Type;
        }
    }
}
