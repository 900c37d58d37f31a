/*
 * Models Blackfin devices for display. A tree of topology nodes wraps VirtualBlackfin objects and
 * keeps child nodes in four interface slots. Find walks that tree depth-first to locate a device
 * by its CanID. Small bindable records hold tracked targets, points and count lines, and they
 * raise INotifyPropertyChanged so that bound views refresh. SimpleTargetData and BlackfinPoint
 * raise the event from their setters, while FlashCountline raises its events only when DataUpdated
 * is called after its fields change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Sockets;
using System.Windows;
using System.ComponentModel;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// One node of the device tree. It holds a VirtualBlackfin, an interface byte and four child
    /// lists, one for each slot index 0 to 3.
    /// </summary>
    public class BlackfinTopologyNode
    {
        /// <summary>
        /// Both constructors call Init, which replaces this array, so the four lists always exist
        /// before any AddTopologyMember call.
        /// </summary>
        private List<BlackfinTopologyNode>[] m_children = new List<BlackfinTopologyNode>[4];
        private VirtualBlackfin m_vbf;
        private byte m_iface;

        public VirtualBlackfin VBF
        {
            get
            {
                return m_vbf;
            }
        }

        public byte Interface
        {
            get
            {
                return m_iface;
            }
        }

        public List<BlackfinTopologyNode>[] Children
        {
            get
            {
                return m_children;
            }
        }

        public BlackfinTopologyNode()
        {
            Init();    
        }

        public BlackfinTopologyNode(VirtualBlackfin vbf, byte iface)
        {
            Init();
            m_vbf = vbf;
            m_iface = iface;
        }

        /// <summary>
        /// Resets the node to empty: it clears the device and the interface and allocates fresh
        /// child lists. Calling it on a populated node discards every child already attached, and
        /// with them the whole subtree.
        /// </summary>
        public void Init()
        {
            m_vbf = null;
            m_iface = 0;
            m_children = new List<BlackfinTopologyNode>[4];
            for (int i = 0; i < m_children.Length; i++)
            {
                m_children[i] = new List<BlackfinTopologyNode>();
            }
        }

        public void SetVBF(VirtualBlackfin vbf)
        {
            m_vbf = vbf;
        }

        /// <summary>
        /// Depth-first pre-order search: this node is tested first, then each child subtree in slot
        /// order 0 to 3 and list order, and the first match wins. A node with no VBF returns null
        /// at once without looking at its children. An empty root from the default constructor
        /// therefore hides the whole tree until SetVBF is called.
        /// </summary>
        public BlackfinTopologyNode Find(byte id)
        {
            if (m_vbf == null) return null;

            if (m_vbf.CanID == id) return this;

            foreach (List<BlackfinTopologyNode> l in m_children)
            {
                foreach (BlackfinTopologyNode n in l)
                {
                    BlackfinTopologyNode t = n.Find(id);

                    if (t != null) return t;
                }
            }

            return null;
        }

        /// <summary>
        /// inf picks the child slot and must be 0 to 3, because the array has four entries; a
        /// higher value throws IndexOutOfRangeException. Nothing stops the same node being added
        /// twice, and Find would then reach it twice.
        /// </summary>
        public void AddTopologyMember(byte inf, BlackfinTopologyNode topMember)
        {
            m_children[inf].Add(topMember);
        }
    }



    /// <summary>
    /// Bindable state for one tracked target. Every setter except TargetUpdated raises
    /// PropertyChanged with its property name; TargetUpdated is a plain flag that raises no
    /// notification.
    /// </summary>
    public class SimpleTargetData : INotifyPropertyChanged
    {
        // Variables
        private Boolean m_updated;
        private UInt16 m_ID;
        private UInt16 m_Mode;
        private Byte m_Status;
        private Single m_Dx;
        private Single m_Dy;
        private Single m_x;
        private Single m_y;
        public event PropertyChangedEventHandler PropertyChanged;
        public bool TargetUpdated
        {
            get
            {
                return m_updated;
            }
            set
            {
                m_updated = value;
            }
        }
        public UInt16 TargetId
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
                NotifyPropertyChanged("TargetId");
            }
        }

        public UInt16 TargetMode
        {
            get
            {
                return m_Mode;
            }
            set
            {
                m_Mode = value;
                NotifyPropertyChanged("TargetMode");
            }
        }

        public Byte TargetStatus
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
                NotifyPropertyChanged("TargetStatus");
            }
        }

        public Single TargetDx
        {
            get
            {
                return m_Dx;
            }
            set
            {
                m_Dx = value;
                NotifyPropertyChanged("TargetDx");
            }
        }
        public Single TargetDy
        {
            get
            {
                return m_Dy;
            }
            set
            {
                m_Dy = value;
                NotifyPropertyChanged("TargetDy");
            }
        }
        public Single TargetX
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
                NotifyPropertyChanged("TargetX");
            }
        }
        public Single TargetY
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
                NotifyPropertyChanged("TargetY");
            }
        }

        /// <summary>
        /// Checks for subscribers first because invoking a null event delegate would throw
        /// NullReferenceException.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

      }
      /// <summary>
      /// Wraps a SimpleTargetData and takes its identity from the target ID. Two SimpleTargets are
      /// equal when their Data.TargetId values match, so Contains, IndexOf and hash lookups match
      /// targets by ID rather than by reference.
      /// </summary>
      public class SimpleTarget : INotifyPropertyChanged
        {
            // Variables
            private SimpleTargetData m_data = new SimpleTargetData();

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Drops every subscriber to this object's PropertyChanged; handlers registered on Data
            /// itself are left in place.
            /// </summary>
            public void Cleanup()
            {
                PropertyChanged = null;
            }

            // Propreties
            public SimpleTargetData Data
            {
                get
                {
                    return m_data;
                }
                set
                {
                    m_data = value;
                    NotifyPropertyChanged("Data");
                }
            }


            public override bool Equals(object obj)
            {
                if (obj is SimpleTarget)
                {
                    return (this.Data.TargetId == ((SimpleTarget)obj).Data.TargetId);
                }
                else
                {
                    // Any object that is not a SimpleTarget falls back to reference equality.
                    return base.Equals(obj);
                }
            }

            public override int GetHashCode()
            {
                // Returns the 16-bit ID widened to int, which agrees with Equals, so equal targets
                // share a hash code. The hash follows TargetId, so a target used as a hash set
                // member or dictionary key must not have its ID changed while stored.
                return Data.TargetId;
            }
            
            private void NotifyPropertyChanged(String info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
        }
     /// <summary>
     /// Bindable holder for one WPF Point; assigning ThePoint raises PropertyChanged.
     /// </summary>
     public class BlackfinPoint : INotifyPropertyChanged
     {
         private Point thePoint = new Point();

         /// <summary>
         /// Point is a value type, so the getter hands out a copy. Callers must assign a whole new
         /// Point: editing a copied Point leaves both the stored value and bound views unchanged.
         /// </summary>
         public Point ThePoint
         {
             get
             {
                 return thePoint;
             }
             set
             {
                 thePoint = value;
                 NotifyPropertyChanged("ThePoint");
             }
         }

         public event PropertyChangedEventHandler PropertyChanged;

         private void NotifyPropertyChanged(String info)
         {
             if (PropertyChanged != null)
             {
                 PropertyChanged(this, new PropertyChangedEventArgs(info));
             }
         }
     }
     /// <summary>
     /// Editable count line. The setters of Status, NumVertices and PointList raise nothing, so
     /// after changing them the caller invokes DataUpdated to refresh all bindings at once.
     /// NumVertices is stored separately here and is not kept in step with PointList.Count.
     /// </summary>
     public class FlashCountline : INotifyPropertyChanged
         {
             // Variables        
             private Byte status;
             private Byte nVertices;
             private ObservableCollection<BlackfinPoint> m_pointList = new ObservableCollection<BlackfinPoint>();
             /// <summary>
             /// Public field outside change notification; DataUpdated does not announce it.
             /// </summary>
             public UInt16 lineNumber;

             // Propreties
             public Byte Status
             {
                 get
                 {
                     return status;
                 }
                 set
                 {
                     status = value;
                 }
             }
             public Byte NumVertices
             {
                 get
                 {
                     return nVertices;
                 }
                 set
                 {
                     nVertices = value;
                 }
             }
             public ObservableCollection<BlackfinPoint> PointList
             {
                 get
                 {
                     return m_pointList;
                 }
                 set
                 {
                     m_pointList = value;
                 }
             }

             /// <summary>
             /// Raises the three notifications in a fixed order, Status, then NumVertices, then
             /// PointList.
             /// </summary>
             public void DataUpdated()
             {
                 NotifyPropertyChanged("Status");
                 NotifyPropertyChanged("NumVertices");
                 NotifyPropertyChanged("PointList");
             }

             public event PropertyChangedEventHandler PropertyChanged;
             private void NotifyPropertyChanged(String info)
             {
                 if (PropertyChanged != null)
                 {
                     PropertyChanged(this, new PropertyChangedEventArgs(info));
                 }
             }
         }
}
