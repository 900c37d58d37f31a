/*
 * Constructs the shared model state that the partial-class methods work on: the engine, the
 * connected counter, the current unit and group, the list of groups built from the topology, and
 * the registered view models.
 */
using System.Collections.Generic;

using Commands = DorlaTia.BlackfinCore.Commands;


namespace PeopleCounterModel
{
    public partial class PeopleCounterModelMain
    {
        /// <summary>
        /// Engine and Counter start null, so the methods that need them throw or fail until a
        /// caller assigns them.
        /// </summary>
        public PeopleCounterModelMain()
        {
            Engine = null;
            CurrentVirtualBlackfin = null;
            CurrentVirtualBlackfinGroup = null;
            AllVirtualBlackfinGroups = new List<VirtualBlackfinGroup>();

            FileOps = new Helpers.FileOperations();
        }

        public DorlaTia.BlackfinCore.BlackfinEngine Engine
        {
            get;
            set;
        }
        
        public List<VirtualBlackfinGroup> AllVirtualBlackfinGroups
        {
            get;
            protected set;
        }

        public DorlaTia.BlackfinCore.VirtualBlackfin CurrentVirtualBlackfin
        {
            get;
            protected set;
        }

        public VirtualBlackfinGroup CurrentVirtualBlackfinGroup
        {
            get;
            protected set;
        }

        public Helpers.FileOperations FileOps
        {
            get;
            protected set;
        }

        public DorlaTia.BlackfinCore.BlackfinConnectionPoint Counter
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by RegisterViewModel; UpdateViewModels notifies these in list order.
        /// </summary>
        private List<ViewModelBase> m_viewModelList = new List<ViewModelBase>();
    }
}
