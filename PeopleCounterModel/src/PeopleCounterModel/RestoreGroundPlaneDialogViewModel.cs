/*
 * Backs a dialog that restores ground-plane settings from a backup file onto a unit in the live
 * ceiling group. OpenRestoreFile loads the file's units into m_unitsInFile and rejects files whose
 * board types mix network kinds or don't match the live network. SortBlackfinLists then splits the
 * file units and the ceiling units into configured and unconfigured collections. The user picks
 * one unit on each side through CanSelect, Select and UnSelect, and RestoreEnable turns true once
 * both are picked. StartPreCheck and StartUnitRestore start background work on
 * RestoreGroundPlaneDialogHelper, whose progress and completion callbacks, wired in the
 * constructor, are raised again as this class's events.
 */
using DorlaTia.BlackfinCore;
using Helpers;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;

namespace PeopleCounterModel
{
    public class RestoreGroundPlaneDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Gives the same answer as AreCountersSelected. Select, UnSelect, StartPreCheck and
        /// RestoreCompleted raise its change notice.
        /// </summary>
        public bool RestoreEnable
        {
            get
            {
                if(m_currentCeilingVbf != null && m_currentFileVbf != null)
                {
                    return true;
                }
                return false;
            }
        }
        //==============================================================================
        public ObservableCollection<VirtualBlackfin> FileConfiguredUnits { get; protected set; }
        /// <summary>
        /// Filled by SortBlackfinLists. Units whose FlashTable.ID is 127 go to the UnConfigured
        /// lists, and the others go to the Configured lists unless their board is ValCam.
        /// </summary>
        public ObservableCollection<VirtualBlackfin> FileUnConfiguredUnits { get; protected set; }
        public ObservableCollection<VirtualBlackfin> CeilingConfiguredUnits { get; protected set; }
        public ObservableCollection<VirtualBlackfin> CeilingUnConfiguredUnits { get; protected set; }
        //==============================================================================
        private RestoreGroundPlaneDialogHelper m_restoreHelper = new RestoreGroundPlaneDialogHelper();
        /// <summary>
        /// The current selection on each side. Null means nothing is chosen there.
        /// </summary>
        private VirtualBlackfin m_currentFileVbf = null;
        private VirtualBlackfin m_currentCeilingVbf = null;
        /// <summary>
        /// Units read by OpenRestoreFile. It is emptied whenever a file fails validation, and is
        /// otherwise kept until the next open or ClearUnitsInFile.
        /// </summary>
        private List<VirtualBlackfin> m_unitsInFile = null;
        //==============================================================================
        public RestoreGroundPlaneDialogViewModel()
        {
            // Each helper operation type, pre-check and restore, gets its own completion and
            // progress handler.
            m_restoreHelper.AddCompleteHandler(RestoreGroundPlaneDialogHelper.RestoreGroundPlaneDialogHelperType.PRE_CHECK, new RunWorkerCompletedEventHandler(PreCheckCompleted));
            m_restoreHelper.AddProgressHandler(RestoreGroundPlaneDialogHelper.RestoreGroundPlaneDialogHelperType.PRE_CHECK, new ProgressChangedEventHandler(PreCheckProgressChanged));
            m_restoreHelper.AddCompleteHandler(RestoreGroundPlaneDialogHelper.RestoreGroundPlaneDialogHelperType.RESTORE, new RunWorkerCompletedEventHandler(RestoreCompleted));
            m_restoreHelper.AddProgressHandler(RestoreGroundPlaneDialogHelper.RestoreGroundPlaneDialogHelperType.RESTORE, new ProgressChangedEventHandler(RestoreProgressChanged));
            FileConfiguredUnits = new ObservableCollection<VirtualBlackfin>();
            FileUnConfiguredUnits = new ObservableCollection<VirtualBlackfin>();
            CeilingConfiguredUnits = new ObservableCollection<VirtualBlackfin>();
            CeilingUnConfiguredUnits = new ObservableCollection<VirtualBlackfin>();
            // Created here and only cleared afterwards, so it stays non-null for the life of the
            // object.
            m_unitsInFile = new List<VirtualBlackfin>();
        }
        //==============================================================================
        public void InitViewModel()
        {
            // Empties the four display collections and both selections. m_unitsInFile is kept.
            FileConfiguredUnits.Clear(); 
            FileUnConfiguredUnits.Clear();
            CeilingConfiguredUnits.Clear();
            CeilingUnConfiguredUnits.Clear();
            m_currentCeilingVbf = null;
            m_currentFileVbf = null;
            NotifyPropertyChanged("FileConfiguredUnits");
            NotifyPropertyChanged("FileUnConfiguredUnits");
            NotifyPropertyChanged("CeilingConfiguredUnits");
            NotifyPropertyChanged("CeilingUnConfiguredUnits");
        }
        //==============================================================================
        public bool CanSelect(RestorePlaneType c, VirtualBlackfin b)
        {
            // v1 is the selection on the side being asked about, and v2 is the selection on the
            // other side.
            VirtualBlackfin v1 = null, v2 = null;
            if (c == RestorePlaneType.FILE)
            {
                v1 = m_currentFileVbf;
                v2 = m_currentCeilingVbf;
            }
            else
            {
                v1 = m_currentCeilingVbf;
                v2 = m_currentFileVbf;
            }
            // A side that already has a selection refuses another until UnSelect clears it.
            if (v1 != null)
            {
                return false;
            }
            if(v2 == null)
            {
                return true;
            }
            // When the other side is chosen, the candidate must match its lens and its master
            // flag. For example, if a master unit is picked on the file side, a non-master ceiling
            // unit is refused.
            if(b.FlashTable.Lens == v2.FlashTable.Lens && b.WorldPosition.Master == v2.WorldPosition.Master)
            {
                return true;
            }
            return false;
        }
        //==============================================================================
        public void Select(RestorePlaneType c, VirtualBlackfin b)
        {
            // Any value other than CEILING is treated as FILE.
            if (c == RestorePlaneType.CEILING)
            {
                m_currentCeilingVbf = b;
            }
            else
            {
                m_currentFileVbf = b;
            }
            NotifyPropertyChanged("RestoreEnable");
        }
        //==============================================================================
        public void UnSelect(RestorePlaneType c, VirtualBlackfin b)
        {
            // The unit argument is not used, and the whole side is cleared.
            if (c == RestorePlaneType.CEILING)
            {
                m_currentCeilingVbf = null;
            }
            else
            {
                m_currentFileVbf = null;
            }
            NotifyPropertyChanged("RestoreEnable");
        }
        //==============================================================================
        public delegate void PreCheckCompleteDelegate(bool pass, int total, int unconfigured);
        public event PreCheckCompleteDelegate PreCheckCompleteEvent;
        //==============================================================================
        public void StartPreCheck()
        {
            if (Model == null) throw new System.Exception("RestoreGroundPlaneDialogViewModel StartPreCheck Model null");
            // Selections are dropped before the pre-check so that no stale pair survives it.
            m_currentCeilingVbf = null;
            m_currentFileVbf = null;
            NotifyPropertyChanged("RestoreEnable");
            m_restoreHelper.StartPreCheck(Model.CurrentVirtualBlackfinGroup);
        }
        //==============================================================================
        public delegate void RestoreUnitCompleteDelegate(bool pass);
        public event RestoreUnitCompleteDelegate RestoreUnitCompleteEvent;
        //==============================================================================
        public void StartUnitRestore()
        {
            if (Model == null) throw new System.Exception("RestoreGroundPlaneDialogViewModel StartUnitRestore Model null");
            // The key is the ceiling unit and the value is the file unit, which is the order
            // StartRestore receives them in.
            KeyValuePair<VirtualBlackfin, VirtualBlackfin> pair = 
                new KeyValuePair<VirtualBlackfin,VirtualBlackfin>(m_currentCeilingVbf, m_currentFileVbf);
            m_restoreHelper.StartRestore(pair);
        }
        //==============================================================================
        public void ClearUnitsInFile()
        {
            m_unitsInFile.Clear();
        }
        //==============================================================================
        public bool AreCountersSelected()
        {
            if(m_currentCeilingVbf != null && m_currentFileVbf != null)
            {
                return true;
            }
            return false;
        }
        //==============================================================================
        public bool AreCountersTheSame()
        {
            // Both selections must be set, as AreCountersSelected checks, because both are
            // dereferenced here.
            if(m_currentCeilingVbf.FlashTable.ID == m_currentFileVbf.FlashTable.ID)
            {
                return true;
            }
            return false;
        }
        //==============================================================================
        public void DoesCounterAlreadyExits(out bool commsId, out bool randomID)
        {
            commsId = false;
            randomID = false;
            if (Model == null) throw new System.Exception("RestoreGroundPlaneDialogViewModel DoesCounterAlreadyExits Model null");
            // Scans the live units other than the selected ceiling unit. commsId is set if any of
            // them uses the file unit's ID, and randomID is set if such a unit also has the
            // ceiling unit's RandomID. Both selections must be set.
            foreach (VirtualBlackfin v in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                if (v != m_currentCeilingVbf)
                {
                    if(v.FlashTable.ID == m_currentFileVbf.FlashTable.ID)
                    {
                        commsId = true;
                        if(v.RandomID == m_currentCeilingVbf.RandomID)
                        {
                            randomID = true;
                        }
                    }
                }
            }
        }
        //==============================================================================
        public bool OpenRestoreFile(out int numInFile, out int numOnCeiling)
        {
            numInFile = 0;
            numOnCeiling = 0;
            if (Model == null) throw new System.Exception("RestoreGroundPlaneDialogViewModel OpenRestoreFile Model null");
            // Cleared so that units from an earlier file never mix with this one.
            m_unitsInFile.Clear();
            bool relayNetwork = false;
            bool canNetwork = false;
            bool ipNetwork = false;
            bool valnetNetwork = false;
            // Only PASS goes on. Any other result returns false with both counts left at zero.
            var result = Model.FileOps.RestoreFile(m_unitsInFile);
            if (result == FileOperations.RestoreResult.PASS)
            {
                foreach (VirtualBlackfin v in m_unitsInFile)
                {
                    // Every unit needs a known board type, because the network checks below depend
                    // on it.
                    if (v.Board == null || v.Board == "" || v.Board == "Unknown")
                    {
                        m_unitsInFile.Clear();
                        throw new Exception("Board type information not found, cannot use restore file");
                    }
                    // A master unit in the file must have the same board type as the live group's
                    // master.
                    if (v.WorldPosition.Master)
                    {
                        if (v.Board != Model.CurrentVirtualBlackfinGroup.Master.Board)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file from different type of network");
                        }
                    }
                    // Relay excludes all other kinds. CAN Node excludes Relay, IP excludes Relay
                    // and CAN Master, and CAN Master excludes Relay and IP. The checks only fire
                    // when a later unit meets a flag already set: for [IP, Relay], IP sets
                    // ipNetwork and then Relay throws. CAN Node together with IP passes.
                    if (v.Board == "Relay")
                    {
                        relayNetwork = true;
                        if (canNetwork || ipNetwork || valnetNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from mixed type network (illegal)");
                        }
                    }
                    if (v.Board == "CAN Node")
                    {
                        canNetwork = true;
                        if (relayNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from mixed type network (illegal)");
                        }
                    }
                    if (v.Board == "IP")
                    {
                        ipNetwork = true;
                        if (relayNetwork || valnetNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from mixed type network (illegal)");
                        }
                    }
                    if (v.Board == "CAN Master")
                    {
                        valnetNetwork = true;
                        if (relayNetwork || ipNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from mixed type network (illegal)");
                        }
                    }
                }          
                // Checks the live units against the kinds seen in the file. A live Relay needs a
                // relay-only file. Live CAN Node units are not checked.
                foreach (VirtualBlackfin v in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                {
                    if (v.Board == "Relay")
                    {
                        if (valnetNetwork || ipNetwork || canNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from different type of network");
                        }
                    }
                    else if (v.Board == "IP")
                    {
                        if (relayNetwork || valnetNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from different type of network");
                        }
                    }
                    else if (v.Board == "CAN Master")
                    {
                        if (relayNetwork || ipNetwork)
                        {
                            m_unitsInFile.Clear();
                            throw new Exception("Backup file was from different type of network");
                        }
                    }
                }
                // Rebuilds both sides' lists from the units that passed the checks.
                SortBlackfinLists();
                numInFile = m_unitsInFile.Count;
                // The ceiling count is the node count plus one for the master.
                numOnCeiling = Model.CurrentVirtualBlackfinGroup.Nodes.Count + 1;
                return true;
            }
            return false;
        }
        //==============================================================================
        private void PreCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Same pass rule as a reset: no error, no cancellation and a non-null result.
            if(e.Error == null && !e.Cancelled && e.Result != null)
            {
                int numUnconfigured = 0;
                foreach(VirtualBlackfin v in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                {
                    // The unconfigured count uses the same ID-127 rule as SortBlackfinLists.
                    if(v.FlashTable.ID == 127)
                    {
                        numUnconfigured += 1;
                    }
                }
                if (PreCheckCompleteEvent != null)
                {
                    // Reports the live group's total and how many of those units are unconfigured.
                    PreCheckCompleteEvent(true, Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Count, numUnconfigured);
                }
            }
            else
            {
                if (PreCheckCompleteEvent != null)
                {
                    // On failure both counts are reported as zero.
                    PreCheckCompleteEvent(false, 0, 0);
                }
            }
        }
        //==============================================================================
        public delegate void PreCheckProgressDelegate(int percent);
        public event PreCheckProgressDelegate PreCheckProgressEvent;
        private void PreCheckProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (PreCheckProgressEvent != null)
            {
                PreCheckProgressEvent(e.ProgressPercentage);
            }
        }
        //==============================================================================
        private void RestoreCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both selections are cleared whether the restore passed or failed, and the lists are
            // rebuilt to show any changed IDs.
            m_currentFileVbf = null;
            m_currentCeilingVbf = null;
            SortBlackfinLists();
            NotifyPropertyChanged("RestoreEnable");
            foreach (VirtualBlackfin v in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                // Every live unit has its LEDs turned off and its path maps cleared, even after a
                // failed restore.
                v.WriteTurnOffLEDs();
                v.WorldPosition.PathMaps.Clear();
            }
            if (RestoreUnitCompleteEvent != null)
            {
                RestoreUnitCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }
        //==============================================================================
        public enum RestorePlaneType
        {
            FILE,
            CEILING,
        }
        //==============================================================================
        public void SortBlackfinLists()
        {
            // Throws before touching any collection if there is no model.
            if (Model == null) throw new System.Exception("RestoreGroundPlaneDialogViewModel SortBlackfinLists Model null");
            CeilingConfiguredUnits.Clear();
            CeilingUnConfiguredUnits.Clear();
            foreach (VirtualBlackfin v in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                if(v.FlashTable.ID == 127)
                {
                    CeilingUnConfiguredUnits.Add(v);
                }
                else
                {
                    // Configured ValCam units are left out of both lists, but a ValCam with ID 127
                    // still appears in the unconfigured list.
                    if (v.Board != "ValCam")
                    {
                        CeilingConfiguredUnits.Add(v);
                    }
                }
            }
            // The file lists are rebuilt only while m_unitsInFile exists. An empty list leaves
            // both file collections empty.
            if(m_unitsInFile != null)
            {
                FileConfiguredUnits.Clear();
                FileUnConfiguredUnits.Clear();
                foreach (VirtualBlackfin v in m_unitsInFile)
                {
                    if (v.FlashTable.ID == 127)
                    {
                        FileUnConfiguredUnits.Add(v);
                    }
                    else
                    {
                        if (v.Board != "ValCam")
                        {
                            FileConfiguredUnits.Add(v);
                        }
                    }
                }
            }
            // Notices are raised after both sides are rebuilt, so the dialog refreshes all four
            // lists together.
            NotifyPropertyChanged("FileConfiguredUnits");
            NotifyPropertyChanged("FileUnConfiguredUnits");
            NotifyPropertyChanged("CeilingConfiguredUnits");
            NotifyPropertyChanged("CeilingUnConfiguredUnits");
        }
        //==============================================================================
        public delegate void RestoreUnitProgressDelegate(int percent);
        public event RestoreUnitProgressDelegate RestoreUnitProgressEvent;
        private void RestoreProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (RestoreUnitProgressEvent != null)
            {
                // Passes on the restore worker's percentage without changing it.
                RestoreUnitProgressEvent(e.ProgressPercentage);
            }
        }
        //==============================================================================
    }
}
