/*
 * Data holders for targets, result counts, log entries, path maps grouped into a world, and a
 * diagnostic table. The notifying classes raise PropertyChanged through a private helper that
 * passes the property name, and only when a property setter or an explicit method runs. Changes
 * made inside a collection, or through a public field, raise nothing on the owning object.
 * WorldData keeps a list of PathMapData and merges incoming maps by ID. DiagnosticTable finds
 * entries by id with a linear search.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// Carries a single payload of any type to event handlers through the public m_Data field.
    /// </summary>
    public class BlackfinEventArgs<T> : EventArgs
    {
        //property of type T
        public T m_Data;

        public BlackfinEventArgs(T data)
        {
            m_Data = data;
        }
    }

    public class SimpleTargetCommsStruct : INotifyPropertyChanged
    {
        /// <summary>
        /// These public fields can be written directly, which bypasses the setters below, so no
        /// PropertyChanged is raised; m_TargetCount and m_TrackerData have no property at all.
        /// </summary>
        public byte m_TargetType = 0;
        public int m_TargetCount = 0;
        public ObservableCollection<SimpleTarget> m_SimpleTargetList = new ObservableCollection<SimpleTarget>();
        public UInt16 m_TrackerData = 0;

        public byte TargetType
        {
            get { return m_TargetType; }
            // Raises TargetType on every assignment, even when the value does not change.
            set
            {

                m_TargetType = value;
                NotifyPropertyChanged("TargetType");
            }
        }
        public ObservableCollection<SimpleTarget> TargetList
        {
            get { return m_SimpleTargetList; }
            // Replacing the collection raises TargetList on this object, but handlers attached to
            // the old collection's CollectionChanged do not see items in the new one.
            set
            {

                m_SimpleTargetList = value;
                NotifyPropertyChanged("TargetList");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class ResultDataCommsStruct : INotifyPropertyChanged
    {
        private List<uint> m_counts = new List<uint>();

        public List<uint> Counts
        {
            get { return m_counts; }
            // Only assigning a new list raises Counts; adding to or editing the existing
            // List<uint> raises nothing.
            set
            {
                m_counts = value;
                NotifyPropertyChanged("Counts");
            }
        }


        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class LogEntry
    {
        public System.UInt32 TimeStamp { get; set; } // milliseconds from blackfin boot time
        public System.UInt32 Type { get; set; }
        /// <summary>
        /// Size is set separately from Data; the class does not derive one from the other.
        /// </summary>
        public System.UInt32 Size { get; set; } // size of attached data
        public byte[] Data { get; set; } // data to attach
        public string StringMessage { get; set; }
    }

    public class LogData : INotifyPropertyChanged
    {
        private Dictionary<UInt32, LogEntry> m_entries = new Dictionary<UInt32, LogEntry>();

        /// <summary>
        /// The setter raises no notification; callers that change the dictionary must call
        /// EntryUpdated for bound views to refresh.
        /// </summary>
        public Dictionary<UInt32, LogEntry> Entries
        {
            get { return m_entries; }
            set { m_entries = value; }
        }

        /// <summary>
        /// NextEntry, FirstEntry and OldestEntry are plain auto-properties and raise no
        /// PropertyChanged.
        /// </summary>
        public UInt32 NextEntry { get; set; }
        public UInt32 FirstEntry { get; set; }
        public UInt32 OldestEntry { get; set; }

        /// <summary>
        /// Raises Entries by hand, because changing the dictionary's contents cannot raise a
        /// notification by itself.
        /// </summary>
        public void EntryUpdated()
        {
            NotifyPropertyChanged("Entries");
        }

        /// <summary>
        /// Releases each entry's byte array, then empties the dictionary and drops it. Entries
        /// returns null afterwards until a new dictionary is assigned, so any later access must go
        /// through the setter first.
        /// </summary>
        public void Cleanup()
        {
            foreach (KeyValuePair<UInt32, LogEntry> ent in m_entries)
                ent.Value.Data = null;
            m_entries.Clear();
            m_entries = null;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class PathMapData : INotifyPropertyChanged
    {
        private Byte id;
        private Int16 m_x;
        private Int16 m_y;
        private Int16 m_w;
        private Int16 m_h;
        private Byte m_ifmax;
        private Byte m_pfmax;
        private Byte[] m_pathMap;
        private Byte[] m_initNMap;

        /// <summary>
        /// The ID is fixed here and has no setter, because WorldData.AddPathMapData uses it as the
        /// key to match maps.
        /// </summary>
        public PathMapData(Byte id)
        {
            this.id = id;
        }

        public Byte ID
        {
            get { return id; }
        }

        public Int16 Width
        {
            get
            {
                return m_w;
            }
            set
            {
                m_w = value;
                NotifyPropertyChanged("Width");
            }
        }

        public Int16 Height
        {
            get
            {
                return m_h;

            }
            set
            {
                m_h = value;
                NotifyPropertyChanged("Height");
            }
        }


        public Int16 X
        {
            get
            {
                return m_x;

            }
            set
            {
                m_x = value;
                NotifyPropertyChanged("X");
            }
        }


        public Int16 Y
        {
            get
            {
                return m_y;

            }
            set
            {
                m_y = value;
                NotifyPropertyChanged("Y");
            }
        }


        /// <summary>
        /// The array reference is stored as given and not copied, so a change to its elements
        /// raises no PathMap notification.
        /// </summary>
        public Byte[] PathMap
        {
            get
            {
                return m_pathMap;

            }
            set
            {
                m_pathMap = value;
                NotifyPropertyChanged("PathMap");
            }
        }

        public Byte[] InitNMap
        {
            get
            {
                return m_initNMap;

            }
            set
            {
                m_initNMap = value;
                NotifyPropertyChanged("InitNMap");
            }
        }


        public Byte InitNFmax
        {
            get
            {
                return m_ifmax;

            }
            set
            {
                m_ifmax = value;
                NotifyPropertyChanged("InitNFmax");
            }
        }


        public Byte PathFmax
        {
            get
            {
                return m_pfmax;

            }
            set
            {
                m_pfmax = value;
                NotifyPropertyChanged("PathFmax");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class WorldData : INotifyPropertyChanged
    {
        private List<PathMapData> m_maps = new List<PathMapData>();
        private Int16 m_x;
        private Int16 m_y;
        private Int16 m_maxCoverage;
        private Int16 m_typicalCoverage;
        private Boolean m_master;

        /// <summary>
        /// Merges by ID. If a map with the same ID exists, it is updated in place, and its own
        /// setters raise per-property events. Otherwise p itself is added. For example, an existing
        /// map 3 with a PathMap, and an incoming map 3 carrying only an InitNMap, keeps its PathMap
        /// and PathFmax. It takes the new InitNMap and InitNFmax, and it takes the new X, Y, Width
        /// and Height.
        /// </summary>
        public void AddPathMapData(PathMapData p)
        {
            //need to update the path map if already present
            Boolean mapDoesNotExist = true;
            foreach (PathMapData mp in m_maps)
            {
                if (mp.ID == p.ID)
                {
                    // A null array means the update carries no map of that kind, so the stored map
                    // and its Fmax value are kept together.
                    if (p.InitNMap != null)
                    {
                        mp.InitNMap = p.InitNMap;
                        mp.InitNFmax = p.InitNFmax;
                    }
                    if (p.PathMap != null)
                    {
                        mp.PathMap = p.PathMap;
                        mp.PathFmax = p.PathFmax;
                    }
                    // Position and size are always copied, even when the incoming values are zero.
                    mp.Height = p.Height;
                    mp.Width = p.Width;
                    mp.X = p.X;
                    mp.Y = p.Y;
                    mapDoesNotExist = false;
                    // IDs are unique in the list because of this merge, so the first match is the
                    // only one.
                    break;
                }
            }

            if (mapDoesNotExist)
            {
                m_maps.Add(p);
            }
            // Raised for both an update and an add, so listeners refresh the whole list either
            // way.
            NotifyPropertyChanged("PathMaps");
        }

        /// <summary>
        /// Returns the live list; adding to it directly skips the ID merge and raises no
        /// notification.
        /// </summary>
        public List<PathMapData> PathMaps { get { return m_maps; } }

        public Boolean Master
        {
            get
            {
                return m_master;

            }
            set
            {
                m_master = value;
                NotifyPropertyChanged("Master");
            }
        }

        public Int16 X
        {
            get
            {
                return m_x;

            }
            set
            {
                m_x = value;
                NotifyPropertyChanged("X");
            }
        }

        public Int16 Y
        {
            get
            {
                return m_y;

            }
            set
            {
                m_y = value;
                NotifyPropertyChanged("Y");
            }
        }

        public Int16 MaxCoverage
        {
            get
            {
                return m_maxCoverage;

            }
            set
            {
                m_maxCoverage = value;
                NotifyPropertyChanged("MaxCoverage");
            }
        }

        public Int16 TypicalCoverage
        {
            get
            {
                return m_typicalCoverage;

            }
            set
            {
                m_typicalCoverage = value;
                NotifyPropertyChanged("TypicalCoverage");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    /// <summary>
    /// A single entry in the diagnostic table returned
    /// by our diagnostic function
    /// </summary>
    public class DiagnosticTableEntry
    {
        //Data structure
        //ID - 1
        //Data (id size) - n bytes 
        public int m_size;
        public Boolean m_ready;
        public int m_id;
        /// <summary>
        /// The buffer is a fixed 10 bytes at creation. m_size is kept separately and is not checked
        /// against it here.
        /// </summary>
        public byte[] m_data = new byte[10];

    }

    /// <summary>
    /// Holds entrys for a <class>DiagnosticTableEntry</class>
    /// </summary>
    public class DiagnosticTable
    {
        private ObservableCollection<DiagnosticTableEntry> m_entries = new ObservableCollection<DiagnosticTableEntry>();
        /// <summary>
        /// Appends with no duplicate check, so several entries can share an m_id.
        /// </summary>
        public void AddDiagnosticTableEntry(DiagnosticTableEntry entry)
        {
            m_entries.Add(entry);
        }

        /// <summary>
        /// Scans in insertion order and returns the first entry whose m_id matches, or null when
        /// none does, including when the table is empty.
        /// </summary>
        public DiagnosticTableEntry GetEntry(int id)
        {
            foreach (DiagnosticTableEntry e in m_entries)
            {
                if (e.m_id == id) return e;
            }
            return null;
        }
    }
}
