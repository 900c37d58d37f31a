/*
 * Holds the model's current selection, builds relay groups from the counter's topology, and tells
 * registered view models when the group assignment changes. CreateVirtualBlackfinGroups clears the
 * selection and walks the topology tree recursively, starting a new group at each further master.
 * It then sorts the groups by master CAN ID. The group overload of
 * SetCurrentActiveVirtualBlackfinInfo chooses the group that the stream and validation methods act
 * on.
 */
using System;

using DorlaTia.BlackfinCore;
using Helpers;


namespace PeopleCounterModel
{
    public partial class PeopleCounterModelMain
    {
        #region public

        /// <summary>
        /// When true, UpdatePathMapModel builds or refreshes PathMapModel; when false, it sets
        /// PathMapModel to null.
        /// </summary>
        public Boolean PathMapping
        {
            get;
            set;
        }

        public PathMapModel PathMapModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Registering the same view model twice is ignored. Each new one gets a back-reference to
        /// this model and later receives every ModelUpdated call.
        /// </summary>
        public void RegisterViewModel(ViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel", "View model can not be null");
            }
            if (!m_viewModelList.Contains(viewModel))
            {
                m_viewModelList.Add(viewModel);
                viewModel.Model = this;
            }
        }

        /// <summary>
        /// Sets the current unit without notifying any view model.
        /// </summary>
        public void SetCurrentActiveVirtualBlackfinInfo(VirtualBlackfin vbfIn)
        {
            if (vbfIn == null)
            {
                throw new ArgumentNullException("vbf", "vbf can not be null");
            }

            CurrentVirtualBlackfin = vbfIn;
        }

        /// <summary>
        /// View models are notified only when a different group is chosen. Selecting the same group
        /// again does nothing.
        /// </summary>
        public void SetCurrentActiveVirtualBlackfinInfo(VirtualBlackfinGroup vbfg)
        {
            if (vbfg == null)
            {
                throw new ArgumentNullException("vbfg", "vbfg can not be null");
            }

            if (CurrentVirtualBlackfinGroup != vbfg)
            {
                CurrentVirtualBlackfinGroup = vbfg;
                UpdateViewModels(MODEL_UPDATE_TYPE.VBF_GROUP_ASSIGNMENT_MADE);
            }
        }

        private void UpdateViewModels(PeopleCounterModelMain.MODEL_UPDATE_TYPE updateType)
        {
            foreach (ViewModelBase viewModel in m_viewModelList)
            {
                viewModel.ModelUpdated(updateType);
            }
        }

        /// <summary>
        /// Rebuilds AllVirtualBlackfinGroups from Counter.Topology. It returns false if any group
        /// lacks a master, or if the groups together hold a different number of units than Counter
        /// lists. The current unit and group are cleared even when it returns false.
        /// </summary>
        public bool CreateVirtualBlackfinGroups()
        {
            if (Engine == null)
            {
                throw new Exception("Engine can not be null");
            }
            if (Counter == null)
            {
                throw new Exception("Engine.Counter can not be null");
            }
            if (Counter.Topology.VBF == null)
            {
                throw new Exception("Topology information must have been requested");
            }

            // View models are told about the removal before the current group is cleared and the
            // list is emptied.
            UpdateViewModels(PeopleCounterModelMain.MODEL_UPDATE_TYPE.VBF_GROUP_ASSIGNMENT_REMOVED);

            CurrentVirtualBlackfinGroup = null;
            CurrentVirtualBlackfin = null;
            AllVirtualBlackfinGroups.Clear();

            BlackfinTopologyNode current = Counter.Topology;

            VirtualBlackfinGroup tempVirtualBlackfinGroup = new VirtualBlackfinGroup();
            // Nested groups are added to the list as the recursion meets them. The group holding
            // the root unit is added only after the walk finishes.
            ExtractGroups(current, tempVirtualBlackfinGroup);

            // Add last found group
            AllVirtualBlackfinGroups.Add(tempVirtualBlackfinGroup);

            // Check assignment of masters
            foreach (VirtualBlackfinGroup vbfg in AllVirtualBlackfinGroups)
            {
                // This check runs before the sort because the sort reads Master.CanID on every
                // group.
                if (null == vbfg.Master)
                {
                    return false;
                }
            }

            // Sort by masters
            SortVirtualBlackfinGroups();

            // Debug
            foreach (VirtualBlackfinGroup vbfg in AllVirtualBlackfinGroups)
            {
                vbfg.PrintDebugInfo();
            }

            // Check and return result
            if (AllVirtualBlackfinGroups.Count == 0)
            {
                return false;
            }
            else if (GetNumberOfUnitsFromGroups() != Counter.VirtualBlackfins.Count)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // Simple in-place sort by CAN ID of master.
        private void SortVirtualBlackfinGroups()
        {
            VirtualBlackfinGroup temp = null;

            for (Int32 i = 0; i < AllVirtualBlackfinGroups.Count; ++i)
            {
                for (Int32 j = 0; j < AllVirtualBlackfinGroups.Count; ++j)
                {
                    if (AllVirtualBlackfinGroups[i].Master.CanID < AllVirtualBlackfinGroups[j].Master.CanID)
                    {
                        temp = AllVirtualBlackfinGroups[i];
                        AllVirtualBlackfinGroups[i] = AllVirtualBlackfinGroups[j];
                        AllVirtualBlackfinGroups[j] = temp;
                    }

                    temp = null;
                }
            }
        }

        // Recursive extraction of VirtualBlackfinGroups
        private void ExtractGroups(BlackfinTopologyNode topology, VirtualBlackfinGroup group)
        {
            group.AddVirtualBlackfin(topology.VBF);

            // Run through side 2
            foreach (BlackfinTopologyNode btn in topology.Children[2])
            {
                if (null != btn.VBF)
                {
                    if (btn.VBF.WorldPosition.Master == true)
                    {
                        if (group.Master == null)
                        {
                            ExtractGroups(btn, group);
                        }
                        else
                        {
                            VirtualBlackfinGroup vbfg = new VirtualBlackfinGroup();

                            ExtractGroups(btn, vbfg);

                            AllVirtualBlackfinGroups.Add(vbfg);
                        }
                    }
                    else
                    {
                        ExtractGroups(btn, group);
                    }
                }
            }

            // Run through side 3
            foreach (BlackfinTopologyNode btn2 in topology.Children[3])
            {
                if (null != btn2.VBF)
                {
                    if (btn2.VBF.WorldPosition.Master == true)
                    {
                        if (group.Master == null)
                        {
                            ExtractGroups(btn2, group);
                        }
                        else
                        {
                            VirtualBlackfinGroup vbfg = new VirtualBlackfinGroup();

                            ExtractGroups(btn2, vbfg);

                            AllVirtualBlackfinGroups.Add(vbfg);
                        }
                    }
                    else
                    {
                        ExtractGroups(btn2, group);
                    }
                }
            }
        }

        /// <summary>
        /// The sum is compared with Counter.VirtualBlackfins.Count. A unit that the walk never
        /// reached, or reached twice, changes the total.
        /// </summary>
        private int GetNumberOfUnitsFromGroups()
        {
            int count = 0;

            foreach (VirtualBlackfinGroup vbfg in AllVirtualBlackfinGroups)
            {
                count += vbfg.AllVirtualBlackfins.Count;
            }

            return count;
            
        }

        // the master stream groups already has count and heartbeat turned on
        public void TurnOnGroupStreams()
        {
            CurrentVirtualBlackfinGroup.Master.ToggleStream(Commands.PEOPLE_COUNTER, true);
            CurrentVirtualBlackfinGroup.Master.ToggleStream(Commands.DIAGNOSTICS, true);

            foreach (VirtualBlackfin vbf in CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                vbf.ToggleStream(Commands.RETRACKER_TGT, true);
            }
        }

        /// <summary>
        /// The stream flags in the master's StreamList are cleared in place, then the retracker
        /// target stream is turned off on every unit.
        /// </summary>
        public void TurnOffGroupStreams()
        {
            foreach (StreamData sd in CurrentVirtualBlackfinGroup.Master.StreamList)
            {
                sd.stream = false;
            }

            foreach (VirtualBlackfin vbf in CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                vbf.ToggleStream(Commands.RETRACKER_TGT, false);
            }
        }

        /// <summary>
        /// Duplicate IDs are checked across the whole network before a group is required. A network
        /// with duplicates therefore returns FAIL_UNIQUE even when no group is selected. The group
        /// checks then run in order, and the first failure is returned.
        /// </summary>
        public VALIDATION_RESULT ValidateGroupingModel()
        {
            if (CheckDuplicateIDs() != 0)
            {
                return VALIDATION_RESULT.FAIL_UNIQUE;
            }

            if (CurrentVirtualBlackfinGroup == null)
            {
                throw new Exception("Can not continue until VirtualBlackfinGroup selected");
            }
            
            if (CurrentVirtualBlackfinGroup.CheckForUnconfiguredUnits() != 0)
            {
                return VALIDATION_RESULT.FAIL_UNCONFIGURED;
            }
            
            if (CurrentVirtualBlackfinGroup.CheckMinimumOverlap() != 0)
            {
                return VALIDATION_RESULT.FAIL_MINOVERLAP;
            }

            if (!CurrentVirtualBlackfinGroup.CheckUnitPositions())
            {
                return VALIDATION_RESULT.FAIL_POSITION;
            }

            return VALIDATION_RESULT.PASS;
        }

        // This validation is simpler than the grouping model
        // NOTE: No unconfigured check as unconfigured relay units 
        // may be used for outputting relay.
        public VALIDATION_RESULT ValidateRawModel()
        {
            if (CheckDuplicateIDs() != 0)
            {
                return VALIDATION_RESULT.FAIL_UNIQUE;
            }

            // CAN ID 127 is treated as unconfigured here, and any unit with it fails the raw
            // model.
            foreach (VirtualBlackfin unit in Counter.VirtualBlackfins)
            {
                if (127 == unit.CanID)
                {
                    return VALIDATION_RESULT.FAIL_UNCONFIGURED;
                }
            }

            return VALIDATION_RESULT.PASS;
        }

        /// <summary>
        /// Returns the number of units whose ID is shared, not the number of distinct shared IDs.
        /// IDs {4, 4, 7} give 2. It throws when the engine or counter is missing or the counter has
        /// no units.
        /// </summary>
        public int CheckDuplicateIDs()
        {
            var duplicateCount = 0;

            if (Engine == null)
            {
                throw new Exception("Engine can not be null");
            }
            if (Counter == null)
            {
                throw new Exception("Engine.Counter can not be null");
            }
            if (Counter.VirtualBlackfins.Count == 0)
            {
                throw new Exception("Engine.Counter.VirtualBlackfins can not be empty");
            }

            // Don't run the check if only 1 VBF
            if (Counter.VirtualBlackfins.Count > 1)
            {
                foreach (VirtualBlackfin vbf in Counter.VirtualBlackfins)
                {
                    if (isDuplicateID(vbf.CanID))
                    {
                        duplicateCount++;
                    }
                }
            }

            return duplicateCount;
        }

        #endregion public
    }
}
