/*
 * Runs batches of device requests on background threads. There is one BackgroundWorker per kind of
 * operation, and the constructor binds each one to a DoWork method that loops over the
 * VirtualBlackfin units of a connection point, a group or a list. Callers choose a worker by
 * WizardWorkerHelperWorkerType to attach completion and progress handlers, then call the matching
 * Start method. That method waits while the worker is busy and then passes the target object in as
 * the worker argument. Each DoWork sets e.Result to the target object while requests succeed and
 * to null once one fails, so completion handlers test for null. Attaching a progress handler is
 * what switches WorkerReportsProgress on; without one, the DoWork methods report nothing.
 */
#pragma warning disable 1591

namespace Helpers {
    
    
    // Type: Helpers.WizardWorkerHelper
    using System;
    using System.ComponentModel;
    using System.Threading;
    using DorlaTia.BlackfinCore;
    using PeopleCounterModel;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Handlers added through the Add methods stay attached across runs until they are removed,
    /// because every Start call reuses the same worker object. The three ushort key lists are
    /// filled once in the constructor and are only read after that, by the DoWork methods.
    /// </summary>
    public class WizardWorkerHelper {
        
        // Field: m_getAllFlashTableWorker
        private BackgroundWorker m_getAllFlashTableWorker = new BackgroundWorker();
        
        // Field: m_getGroupFlashTableWorker
        private BackgroundWorker m_getGroupFlashTableWorker = new BackgroundWorker();
        
        // Field: m_getGroupWorldInfo
        private BackgroundWorker m_getGroupWorldInfo = new BackgroundWorker();
        
        // Field: m_writeSpecificFlashSettings
        private BackgroundWorker m_writeSpecificFlashSettings = new BackgroundWorker();
        
        // Field: m_makeAllPerm
        private BackgroundWorker m_makeAllPerm = new BackgroundWorker();
        
        // Field: m_resetDeviceLogs
        private BackgroundWorker m_resetDeviceLogs = new BackgroundWorker();
        
        // Field: m_getTopology
        private BackgroundWorker m_getTopology = new BackgroundWorker();
        
        // Field: m_writeIDs
        private BackgroundWorker m_writeIDs = new BackgroundWorker();
        
        // Field: m_getAllBuildVersions
        private BackgroundWorker m_getAllBuildVersions = new BackgroundWorker();
        
        // Field: m_getAllDeviceLogs
        private BackgroundWorker m_getAllDeviceLogs = new BackgroundWorker();
        
        // Field: m_saveVideoIDsWorker
        private BackgroundWorker m_saveVideoIDsWorker = new BackgroundWorker();
        
        // Field: m_permVideoIDsWorker
        private BackgroundWorker m_permVideoIDsWorker = new BackgroundWorker();
        
        // Field: m_specificFlashIDs
        private List<ushort> m_specificFlashIDs = new List<ushort>();
        
        // Field: m_commsIDs
        private List<ushort> m_commsIDs = new List<ushort>();
        
        // Field: m_diagnosticTableStreamList
        private List<ushort> m_diagnosticTableStreamList = new List<ushort>();
        
        /// <summary>
        /// Selects which worker the Add and Remove handler methods act on. Each value maps to
        /// exactly one worker field, and an integer cast to this type that matches no value falls
        /// through every switch and changes nothing.
        /// </summary>
        public enum WizardWorkerHelperWorkerType : int {
            
            GET_ALL_UNIT_FLASH_SETTINGS = 0,
            
            GET_GROUP_FLASH_SETTINGS = 1,
            
            GET_GROUP_WORLD_INFO = 2,
            
            WRITE_SPECIFIC_UNIT_FLASH_SETTINGS = 3,
            
            MAKE_ALL_PERM = 4,
            
            RESET_DEVICE_LOGS = 5,
            
            GET_TOPOLOGY = 6,
            
            WRITE_IDS = 7,
            
            GET_ALL_BUILD_VERSIONS = 8,
            
            GET_ALL_DEVICE_LOGS = 9,
            
            SAVE_VIDEO_IDS = 10,
            
            PERM_VIDEO_IDS = 11,
        }
        
        // Constructor: WizardWorkerHelper()
        public WizardWorkerHelper() {
            // Each worker gets exactly one DoWork method, wired once for the object's lifetime, so
            // every run of a given worker executes the same method.
            m_getAllFlashTableWorker.DoWork += new DoWorkEventHandler(m_getAllFlashTableWorker_DoWork);
            m_getGroupWorldInfo.DoWork += new DoWorkEventHandler(m_getGroupWorldInfo_DoWork);
            m_writeSpecificFlashSettings.DoWork += new DoWorkEventHandler(m_writeSpecificFlashSettings_DoWork);
            m_makeAllPerm.DoWork += new DoWorkEventHandler(m_makeAllPerm_DoWork);
            m_resetDeviceLogs.DoWork += new DoWorkEventHandler(m_resetDeviceLogs_DoWork);
            m_getTopology.DoWork += new DoWorkEventHandler(m_getTopology_DoWork);
            m_writeIDs.DoWork += new DoWorkEventHandler(m_writeIDs_DoWork);
            m_getGroupFlashTableWorker.DoWork += new DoWorkEventHandler(m_getGroupFlashTableWorker_DoWork);
            m_getAllBuildVersions.DoWork += new DoWorkEventHandler(m_getAllBuildVersions_DoWork);
            m_getAllDeviceLogs.DoWork += new DoWorkEventHandler(m_getAllDeviceLogs_DoWork);
            m_saveVideoIDsWorker.DoWork += new DoWorkEventHandler(m_saveVideoIDsWorker_DoWork);
            m_permVideoIDsWorker.DoWork += new DoWorkEventHandler(m_permVideoIDsWorker_DoWork);
            // Keys used by the specific-settings worker, both to write the entries and afterwards
            // to clear their updated flags on success. WriteSetFlashTableEntrys receives them in
            // the order they are added here.
            m_specificFlashIDs.Add((ushort)Flash_Key.ReTracker_Height);
            m_specificFlashIDs.Add((ushort)Flash_Key.ReTracker_X);
            m_specificFlashIDs.Add((ushort)Flash_Key.ReTracker_Y);
            m_specificFlashIDs.Add((ushort)Flash_Key.ReTracker_NodeList);
            m_specificFlashIDs.Add((ushort)Flash_Key.Counter_Linedef0);
            // Six keys are given as raw numbers rather than Flash_Key members. They are written
            // and have their flags cleared exactly like the named keys.
            m_specificFlashIDs.Add(7169);
            m_specificFlashIDs.Add(7170);
            m_specificFlashIDs.Add(7171);
            m_specificFlashIDs.Add(7172);
            m_specificFlashIDs.Add(7173);
            m_specificFlashIDs.Add(7174);
            m_specificFlashIDs.Add((ushort)Flash_Key.Counter_Linedef7);
            // The elements of RelayWorkerHelper.FlashSettings are enumerated once, here, and
            // appended after the fixed keys. Later changes to that source therefore do not reach
            // this list.
            m_specificFlashIDs.AddRange(RelayWorkerHelper.FlashSettings);
            // m_commsIDs is the two-key set that the ID worker sends to every unit: the comms ID
            // key first, then key 65535.
            m_commsIDs.Add((ushort)Flash_Key.General_CommsID);
            m_commsIDs.Add(65535);
            // This single entry is the list passed to WriteDiagnosticsTableSetActiveEntries for
            // every unit by the world-info worker.
            m_diagnosticTableStreamList.Add(288);
        }
        
        // Method: AddCompleteHandler
        public void AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType workerType, RunWorkerCompletedEventHandler handler) {
            // Adds the handler to the chosen worker's RunWorkerCompleted event. The handler
            // receives e.Result as DoWork left it, where null means a failed, empty or wrong-typed
            // run. Adding the same handler twice makes it run twice per completion, as with any
            // multicast event.
            switch (workerType) {
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS:
                    m_getAllFlashTableWorker.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO:
                    m_getGroupWorldInfo.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS:
                    m_writeSpecificFlashSettings.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM:
                    m_makeAllPerm.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS:
                    m_resetDeviceLogs.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY:
                    m_getTopology.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS:
                    m_writeIDs.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS:
                    m_getGroupFlashTableWorker.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS:
                    m_getAllBuildVersions.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS:
                    m_getAllDeviceLogs.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS:
                    m_saveVideoIDsWorker.RunWorkerCompleted += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS:
                    m_permVideoIDsWorker.RunWorkerCompleted += handler;
                    break;
            }
        }
        
        // Method: RemoveCompleteHandler
        public void RemoveCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType workerType, RunWorkerCompletedEventHandler handler) {
            // Removes one registration of the handler from the chosen worker. Removing a handler
            // that was never added leaves the event unchanged.
            switch (workerType) {
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS:
                    m_getAllFlashTableWorker.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO:
                    m_getGroupWorldInfo.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS:
                    m_writeSpecificFlashSettings.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM:
                    m_makeAllPerm.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS:
                    m_resetDeviceLogs.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY:
                    m_getTopology.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS:
                    m_writeIDs.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS:
                    m_getGroupFlashTableWorker.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS:
                    m_getAllBuildVersions.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS:
                    m_getAllDeviceLogs.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS:
                    m_saveVideoIDsWorker.RunWorkerCompleted -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS:
                    m_permVideoIDsWorker.RunWorkerCompleted -= handler;
                    break;
            }
        }
        
        // Method: AddProgressHandler
        public void AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType workerType, ProgressChangedEventHandler handler) {
            // WorkerReportsProgress is set together with the subscription because
            // BackgroundWorker.ReportProgress throws InvalidOperationException while the flag is
            // false. The DoWork methods check the flag before each report.
            switch (workerType) {
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS:
                    m_getAllFlashTableWorker.WorkerReportsProgress = true;
                    m_getAllFlashTableWorker.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO:
                    m_getGroupWorldInfo.WorkerReportsProgress = true;
                    m_getGroupWorldInfo.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS:
                    m_writeSpecificFlashSettings.WorkerReportsProgress = true;
                    m_writeSpecificFlashSettings.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM:
                    m_makeAllPerm.WorkerReportsProgress = true;
                    m_makeAllPerm.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS:
                    m_resetDeviceLogs.WorkerReportsProgress = true;
                    m_resetDeviceLogs.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY:
                    m_getTopology.WorkerReportsProgress = true;
                    m_getTopology.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS:
                    m_writeIDs.WorkerReportsProgress = true;
                    m_writeIDs.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS:
                    m_getGroupFlashTableWorker.WorkerReportsProgress = true;
                    m_getGroupFlashTableWorker.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS:
                    m_getAllBuildVersions.WorkerReportsProgress = true;
                    m_getAllBuildVersions.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS:
                    m_getAllDeviceLogs.WorkerReportsProgress = true;
                    m_getAllDeviceLogs.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS:
                    m_saveVideoIDsWorker.WorkerReportsProgress = true;
                    m_saveVideoIDsWorker.ProgressChanged += handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS:
                    m_permVideoIDsWorker.WorkerReportsProgress = true;
                    m_permVideoIDsWorker.ProgressChanged += handler;
                    break;
            }
        }
        
        // Method: RemoveProgressHandler
        public void RemoveProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType workerType, ProgressChangedEventHandler handler) {
            // Only unsubscribes. WorkerReportsProgress stays true, so later runs keep calling
            // ReportProgress even when no handler is attached.
            switch (workerType) {
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS:
                    m_getAllFlashTableWorker.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO:
                    m_getGroupWorldInfo.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS:
                    m_writeSpecificFlashSettings.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM:
                    m_makeAllPerm.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS:
                    m_resetDeviceLogs.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY:
                    m_getTopology.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS:
                    m_writeIDs.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS:
                    m_getGroupFlashTableWorker.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS:
                    m_getAllBuildVersions.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS:
                    m_getAllDeviceLogs.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS:
                    m_saveVideoIDsWorker.ProgressChanged -= handler;
                    break;
                case WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS:
                    m_permVideoIDsWorker.ProgressChanged -= handler;
                    break;
            }
        }
        
        // Method: StartGetAllFlashTableWorker
        public void StartGetAllFlashTableWorker(BlackfinConnectionPoint bcp) {
            // While the worker is still running, this loop holds the calling thread and passes an
            // empty delegate to PeopleCounterModelMain.Invoke on each pass. The wait is needed
            // because RunWorkerAsync throws InvalidOperationException while IsBusy is true.
            while (m_getAllFlashTableWorker.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            // The connection point becomes e.Argument in m_getAllFlashTableWorker_DoWork, which
            // reads it with an as cast.
            m_getAllFlashTableWorker.RunWorkerAsync(bcp);
        }
        
        // Method: StartGetGroupFlashTableWorker
        public void StartGetGroupFlashTableWorker(VirtualBlackfinGroup vbg) {
            // Same wait-then-start pattern. Here the group is handed on as e.Argument.
            while (m_getGroupFlashTableWorker.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_getGroupFlashTableWorker.RunWorkerAsync(vbg);
        }
        
        // Method: StartGetGroupWorldInfoWorker
        public void StartGetGroupWorldInfoWorker(VirtualBlackfinGroup vbg) {
            // Same wait-then-start pattern, with the group handed on to
            // m_getGroupWorldInfo_DoWork.
            while (m_getGroupWorldInfo.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_getGroupWorldInfo.RunWorkerAsync(vbg);
        }
        
        // Method: StartWriteSpecificFlashEntriesWorker
        public void StartWriteSpecificFlashEntriesWorker(List<VirtualBlackfin> vbg) {
            // The list is not copied, so the worker enumerates the caller's own list. Adding or
            // removing items during the run makes List's enumerator throw in the worker.
            while (m_writeSpecificFlashSettings.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_writeSpecificFlashSettings.RunWorkerAsync(vbg);
        }
        
        // Method: StartMakeAllPermWorker
        public void StartMakeAllPermWorker(List<VirtualBlackfin> vbg) {
            // Same pattern as above, for the worker that calls WriteFlashWriteTable on each unit
            // in the list.
            while (m_makeAllPerm.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_makeAllPerm.RunWorkerAsync(vbg);
        }
        
        // Method: StartResetDeviceLogs
        public void StartResetDeviceLogs(VirtualBlackfinGroup vbg) {
            // Same pattern. The group handed on here is checked only for null on the worker side,
            // not for being empty.
            while (m_resetDeviceLogs.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_resetDeviceLogs.RunWorkerAsync(vbg);
        }
        
        // Method: StartGetTopology
        public void StartGetTopology(BlackfinConnectionPoint bcp) {
            // Same pattern, starting the topology worker on the connection point.
            while (m_getTopology.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_getTopology.RunWorkerAsync(bcp);
        }
        
        // Method: StartWriteIDs
        public void StartWriteIDs(BlackfinConnectionPoint bcp) {
            // Same pattern, starting the two-pass ID write on the connection point.
            while (m_writeIDs.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_writeIDs.RunWorkerAsync(bcp);
        }
        
        // Method: StartGetAllBuildVersions
        public void StartGetAllBuildVersions(BlackfinConnectionPoint bcp) {
            // Same pattern, starting the build-version reads.
            while (m_getAllBuildVersions.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_getAllBuildVersions.RunWorkerAsync(bcp);
        }
        
        // Method: StartGetAllDeviceLogs
        public void StartGetAllDeviceLogs(BlackfinConnectionPoint bcp) {
            // Same pattern, starting the device log reads.
            while (m_getAllDeviceLogs.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_getAllDeviceLogs.RunWorkerAsync(bcp);
        }
        
        // Method: StartSaveVideoIDs
        public void StartSaveVideoIDs(List<VirtualBlackfin> videoUnits) {
            // Same pattern. The unit list is shared with the running worker, as in
            // StartWriteSpecificFlashEntriesWorker.
            while (m_saveVideoIDsWorker.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_saveVideoIDsWorker.RunWorkerAsync(videoUnits);
        }
        
        // Method: StartPermVideoIDs
        public void StartPermVideoIDs(List<VirtualBlackfin> videoUnits) {
            // Same pattern, starting WriteFlashWriteTable for each unit in the list.
            while (m_permVideoIDsWorker.IsBusy) {
                PeopleCounterModelMain.Invoke(new ThreadStart(() => {
                            return ;
                        }));
            }
            m_permVideoIDsWorker.RunWorkerAsync(videoUnits);
        }
        
        // Method: m_saveVideoIDsWorker_DoWork
        private void m_saveVideoIDsWorker_DoWork(object sender, DoWorkEventArgs e) {
            // A null or wrong-typed argument becomes null through the as cast. Result is set to
            // the list before any work, so an empty list completes with the list itself; Result
            // becomes null only when a write fails.
            List<VirtualBlackfin> workList = e.Argument as List<VirtualBlackfin>;
            e.Result = workList;
            // Each unit's share of 100 is computed in double and then truncated: 3 units give 33,
            // and 150 units give 0, which is raised to 1 below. A null list takes 1 directly.
            int workerReportStep = ((workList != null) ? ((int)((100d / workList.Count))) : 1);
            if ((workerReportStep <= 0)) {
                workerReportStep = 1;
            }
            if (((workList != null) 
                        && (workList.Count > 0))) {
                foreach (VirtualBlackfin virtualBF in workList) {
                    // Only entries whose updated flag is set are sent, one WriteSetFlashTableEntry
                    // call each. The first failed write returns at once, so the remaining entries
                    // and units are not sent.
                    foreach (BlackfinFlashEntry flashEntry in virtualBF.FlashTable.FlashEntries) {
                        if (flashEntry.updated) {
                            if ((virtualBF.WriteSetFlashTableEntry(flashEntry) == false)) {
                                e.Result = null;
                                return;
                            }
                            // The updated flag is cleared after a successful write and left set
                            // on the failing entry.
                            flashEntry.updated = false;
                        }
                    }
                    // After a unit's updated entries, one more entry with only KeyID set to 65535
                    // is written to that unit. It is sent even when none of the unit's entries was
                    // updated, and a failure here also ends the run.
                    BlackfinFlashEntry endFlashEntry = new BlackfinFlashEntry();
                    endFlashEntry.KeyID = 65535;
                    if ((virtualBF.WriteSetFlashTableEntry(endFlashEntry) == false)) {
                        e.Result = null;
                        return;
                    }
                    // Reports one unit's share after each unit. This worker sends no closing 100.
                    if (m_saveVideoIDsWorker.WorkerReportsProgress) {
                        m_saveVideoIDsWorker.ReportProgress(workerReportStep);
                    }
                }
            }
        }
        
        // Method: m_permVideoIDsWorker_DoWork
        private void m_permVideoIDsWorker_DoWork(object sender, DoWorkEventArgs e) {
            // Follows the same result rule as the save worker: Result is the list until a
            // WriteFlashWriteTable call fails, after which it is null and the loop stops. Unlike
            // the save worker, a closing 100 is reported even after a failure.
            List<VirtualBlackfin> workList = e.Argument as List<VirtualBlackfin>;
            e.Result = workList;
            int workerReportStep = ((workList != null) ? ((int)((100d / workList.Count))) : 1);
            if ((workerReportStep <= 0)) {
                workerReportStep = 1;
            }
            if (((workList != null) 
                        && (workList.Count > 0))) {
                foreach (VirtualBlackfin virtualBF in workList) {
                    if ((virtualBF.WriteFlashWriteTable() == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_permVideoIDsWorker.WorkerReportsProgress) {
                        m_permVideoIDsWorker.ReportProgress(workerReportStep);
                    }
                }
            }
            if (m_permVideoIDsWorker.WorkerReportsProgress) {
                m_permVideoIDsWorker.ReportProgress(100);
            }
        }
        
        // Method: m_getAllDeviceLogs_DoWork
        private void m_getAllDeviceLogs_DoWork(object sender, DoWorkEventArgs e) {
            // Result stays null unless the connection point exists and has at least one unit.
            BlackfinConnectionPoint bcp = e.Argument as BlackfinConnectionPoint;
            e.Result = null;
            if (((bcp != null) 
                        && (bcp.VirtualBlackfins.Count > 0))) {
                // Integer division gives each unit's share: 4 units give 25, and more than 100
                // units give 0, which is raised to 1.
                int workerReportStep = (100 / bcp.VirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                e.Result = bcp;
                foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                    uint firstDlLogPos;
                    uint nextDlLogPos;
                    uint numFullChunks;
                    uint numRemainingEntries;
                    uint rangeStart;
                    uint rangeEnd;
                    // The log info request is sent before any range reads. If it fails, Result
                    // becomes null and neither this unit nor any later unit is read.
                    if ((virtualBF.WriteGetDiagnosticsLogInfo() == false)) {
                        e.Result = null;
                        break;
                    }
                    // Entries is emptied before this run's range requests, so entries from an
                    // earlier run do not remain in it.
                    virtualBF.DeviceLog.Entries.Clear();
                    firstDlLogPos = virtualBF.DeviceLog.FirstEntry;
                    nextDlLogPos = virtualBF.DeviceLog.NextEntry;
                    // The span from FirstEntry to NextEntry is split into blocks of 100. For
                    // example, FirstEntry 1000 and NextEntry 1250 give 2 full blocks and 50 left
                    // over. Both values are uint, so a NextEntry below FirstEntry wraps to a very
                    // large span in an unchecked context instead of going negative.
                    numFullChunks = ((nextDlLogPos - firstDlLogPos) 
                                / 100);
                    numRemainingEntries = ((nextDlLogPos - firstDlLogPos) 
                                % 100);
                    rangeStart = firstDlLogPos;
                    // Each pass requests rangeStart to rangeStart + 99 and then moves rangeStart
                    // past that range. With the numbers above, the requests are 1000–1099 and then
                    // 1100–1199, leaving rangeStart at 1200.
                    while ((numFullChunks != 0)) {
                        rangeEnd = (rangeStart + 99);
                        if ((virtualBF.WriteGetDiagnosticsLog(rangeStart, rangeEnd) == false)) {
                            e.Result = null;
                            // This break leaves only the block loop. The leftover request and the
                            // progress report below still run for this unit, and the outer loop
                            // moves on to the next unit with Result already null.
                            break;
                        }
                        rangeStart = (rangeEnd + 1);
                        numFullChunks = (numFullChunks - 1);
                    }
                    // The leftover entries are requested as rangeStart to rangeStart +
                    // numRemainingEntries, which is 1200 to 1250 in the example. This request is
                    // skipped when the span is an exact multiple of 100, and a failure here stops
                    // the outer loop.
                    if (((numRemainingEntries != 0) 
                                && (virtualBF.WriteGetDiagnosticsLog(rangeStart, (rangeStart + numRemainingEntries)) == false))) {
                        e.Result = null;
                        break;
                    }
                    if (m_getAllDeviceLogs.WorkerReportsProgress) {
                        m_getAllDeviceLogs.ReportProgress(workerReportStep);
                    }
                }
            }
            // The closing 100 is sent whether the run succeeded, failed or had nothing to do.
            if (m_getAllDeviceLogs.WorkerReportsProgress) {
                m_getAllDeviceLogs.ReportProgress(100);
            }
        }
        
        // Method: m_getAllBuildVersions_DoWork
        private void m_getAllBuildVersions_DoWork(object sender, DoWorkEventArgs e) {
            // Result becomes the connection point once there is at least one unit. A null,
            // wrong-typed or empty argument leaves it null.
            BlackfinConnectionPoint bcp = e.Argument as BlackfinConnectionPoint;
            e.Result = null;
            if (((bcp != null) 
                        && (bcp.VirtualBlackfins.Count > 0))) {
                int workerReportStep = (100 / bcp.VirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                e.Result = bcp;
                // The opening report is 50 for a single unit and one unit's share otherwise. With
                // 4 units the handler sees 25, then 25 after each unit, then 100. Each report
                // carries the share itself, not a running total.
                if ((bcp.VirtualBlackfins.Count == 1)) {
                    if (m_getAllBuildVersions.WorkerReportsProgress) {
                        m_getAllBuildVersions.ReportProgress(50);
                    }
                }
                else {
                    if (m_getAllBuildVersions.WorkerReportsProgress) {
                        m_getAllBuildVersions.ReportProgress(workerReportStep);
                    }
                }
                foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                    // The first unit whose build-version request fails ends the loop and sets
                    // Result to null, so units after it are not queried.
                    if ((virtualBF.WriteGetBuildVersion() == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_getAllBuildVersions.WorkerReportsProgress) {
                        m_getAllBuildVersions.ReportProgress(workerReportStep);
                    }
                }
            }
            if (m_getAllBuildVersions.WorkerReportsProgress) {
                m_getAllBuildVersions.ReportProgress(100);
            }
        }
        
        // Method: m_getGroupFlashTableWorker_DoWork
        private void m_getGroupFlashTableWorker_DoWork(object sender, DoWorkEventArgs e) {
            // Works over the group's AllVirtualBlackfins rather than a connection point's
            // VirtualBlackfins. A null, wrong-typed or empty group leaves Result null.
            VirtualBlackfinGroup workGroup = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            if (((workGroup != null) 
                        && (workGroup.AllVirtualBlackfins.Count > 0))) {
                int workerReportStep = (100 / workGroup.AllVirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                e.Result = workGroup;
                // Both branches report 50, so a group of any size opens at 50 before its per-unit
                // reports.
                if ((workGroup.AllVirtualBlackfins.Count == 1)) {
                    if (m_getGroupFlashTableWorker.WorkerReportsProgress) {
                        m_getGroupFlashTableWorker.ReportProgress(50);
                    }
                }
                else {
                    if (m_getGroupFlashTableWorker.WorkerReportsProgress) {
                        m_getGroupFlashTableWorker.ReportProgress(50);
                    }
                }
                foreach (VirtualBlackfin virtualBF in workGroup.AllVirtualBlackfins) {
                    // The loop stops at the first unit whose WriteGetFlashTable fails, and Result
                    // becomes null.
                    if ((virtualBF.WriteGetFlashTable() == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_getGroupFlashTableWorker.WorkerReportsProgress) {
                        m_getGroupFlashTableWorker.ReportProgress(workerReportStep);
                    }
                }
            }
            if (m_getGroupFlashTableWorker.WorkerReportsProgress) {
                m_getGroupFlashTableWorker.ReportProgress(100);
            }
        }
        
        // Method: m_getAllFlashTableWorker_DoWork
        private void m_getAllFlashTableWorker_DoWork(object sender, DoWorkEventArgs e) {
            // Same argument and result rules as the build-version worker, applied to the
            // connection point's units.
            BlackfinConnectionPoint bcp = e.Argument as BlackfinConnectionPoint;
            e.Result = null;
            if (((bcp != null) 
                        && (bcp.VirtualBlackfins.Count > 0))) {
                int workerReportStep = (100 / bcp.VirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                e.Result = bcp;
                if ((bcp.VirtualBlackfins.Count == 1)) {
                    if (m_getAllFlashTableWorker.WorkerReportsProgress) {
                        m_getAllFlashTableWorker.ReportProgress(50);
                    }
                }
                else {
                    if (m_getAllFlashTableWorker.WorkerReportsProgress) {
                        m_getAllFlashTableWorker.ReportProgress(workerReportStep);
                    }
                }
                // A failing unit sets Result to null but does not stop the loop. Every unit is
                // still asked for its flash table and still counted in progress.
                foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                    if ((virtualBF.WriteGetFlashTable() == false)) {
                        e.Result = null;
                    }
                    if (m_getAllFlashTableWorker.WorkerReportsProgress) {
                        m_getAllFlashTableWorker.ReportProgress(workerReportStep);
                    }
                }
            }
            if (m_getAllFlashTableWorker.WorkerReportsProgress) {
                m_getAllFlashTableWorker.ReportProgress(100);
            }
        }
        
        // Method: m_getGroupWorldInfo_DoWork
        private void m_getGroupWorldInfo_DoWork(object sender, DoWorkEventArgs e) {
            // A null, wrong-typed or empty group leaves Result null. Otherwise Result is set to
            // the group after the opening report.
            VirtualBlackfinGroup workGroup = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            if (((workGroup != null) 
                        && (workGroup.AllVirtualBlackfins.Count > 0))) {
                int workerReportStep = (100 / workGroup.AllVirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                if ((workGroup.AllVirtualBlackfins.Count == 1)) {
                    if (m_getGroupWorldInfo.WorkerReportsProgress) {
                        m_getGroupWorldInfo.ReportProgress(50);
                    }
                }
                else {
                    if (m_getGroupWorldInfo.WorkerReportsProgress) {
                        m_getGroupWorldInfo.ReportProgress(workerReportStep);
                    }
                }
                e.Result = workGroup;
                foreach (VirtualBlackfin virtualBF in workGroup.AllVirtualBlackfins) {
                    // A failed WriteWorldInfoExtended sets Result to null without stopping, so the
                    // same unit's diagnostics request is still sent.
                    if ((virtualBF.WriteWorldInfoExtended() == false)) {
                        e.Result = null;
                    }
                    // Every unit receives the same one-entry list from
                    // m_diagnosticTableStreamList. A failure here stops the loop for all later
                    // units.
                    if ((virtualBF.WriteDiagnosticsTableSetActiveEntries(m_diagnosticTableStreamList) == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_getGroupWorldInfo.WorkerReportsProgress) {
                        m_getGroupWorldInfo.ReportProgress(workerReportStep);
                    }
                }
            }
            if (m_getGroupWorldInfo.WorkerReportsProgress) {
                m_getGroupWorldInfo.ReportProgress(100);
            }
        }
        
        // Method: m_writeSpecificFlashSettings_DoWork
        private void m_writeSpecificFlashSettings_DoWork(object sender, DoWorkEventArgs e) {
            List<VirtualBlackfin> workList = e.Argument as List<VirtualBlackfin>;
            e.Result = null;
            if (((workList != null) 
                        && (workList.Count > 0))) {
                int workerReportStep = (100 / workList.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                // progessUpdate counts the reports made inside the loop and is read before it is
                // incremented, so the values run 0, step, 2×step and so on. With 3 units (step 33)
                // the handler sees 33, then 0, 33 and 66, then 100.
                int progessUpdate = 0;
                if ((workList.Count == 1)) {
                    if (m_writeSpecificFlashSettings.WorkerReportsProgress) {
                        m_writeSpecificFlashSettings.ReportProgress(50);
                    }
                }
                else {
                    if (m_writeSpecificFlashSettings.WorkerReportsProgress) {
                        m_writeSpecificFlashSettings.ReportProgress(workerReportStep);
                    }
                }
                e.Result = workList;
                foreach (VirtualBlackfin virtualBF in workList) {
                    // All keys in m_specificFlashIDs go to a unit in one call. The first unit that
                    // fails ends the loop and sets Result to null, which also skips the flag
                    // clearing below.
                    if ((virtualBF.WriteSetFlashTableEntrys(m_specificFlashIDs) == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_writeSpecificFlashSettings.WorkerReportsProgress) {
                        m_writeSpecificFlashSettings.ReportProgress((workerReportStep * progessUpdate++));
                    }
                }
                // Updated flags are cleared only when every unit accepted the write. After a
                // failure, all flags keep their values, including those on units that did accept
                // it.
                if ((e.Result != null)) {
                    foreach (VirtualBlackfin virtualBF in workList) {
                        foreach (ushort flashEntryID in m_specificFlashIDs) {
                            // A null lookup result is skipped rather than dereferenced, so a key
                            // that does not resolve on a unit leaves that unit's other entries
                            // unaffected.
                            BlackfinFlashEntry flashEntry = virtualBF.FlashTable.FindFlashEntry(flashEntryID);
                            if ((flashEntry != null)) {
                                flashEntry.updated = false;
                            }
                        }
                    }
                }
            }
            if (m_writeSpecificFlashSettings.WorkerReportsProgress) {
                m_writeSpecificFlashSettings.ReportProgress(100);
            }
        }
        
        // Method: m_makeAllPerm_DoWork
        private void m_makeAllPerm_DoWork(object sender, DoWorkEventArgs e) {
            List<VirtualBlackfin> workList = e.Argument as List<VirtualBlackfin>;
            e.Result = null;
            if (((workList != null) 
                        && (workList.Count > 0))) {
                // The step is not raised to 1 here. More than 100 units give 0, so the per-unit
                // reports send 0.
                int workerReportStep = (100 / workList.Count);
                e.Result = workList;
                if ((workList.Count == 1)) {
                    if (m_makeAllPerm.WorkerReportsProgress) {
                        m_makeAllPerm.ReportProgress(50);
                    }
                }
                else {
                    if (m_makeAllPerm.WorkerReportsProgress) {
                        m_makeAllPerm.ReportProgress(workerReportStep);
                    }
                }
                foreach (VirtualBlackfin virtualBF in workList) {
                    // Units whose Board equals "ValCam" are passed over entirely, with no write
                    // and no progress report. The != comparison is ordinal and case-sensitive.
                    if ((virtualBF.Board != "ValCam")) {
                        // The first failing WriteFlashWriteTable stops the loop and sets Result to
                        // null. Units already written stay written.
                        if ((virtualBF.WriteFlashWriteTable() == false)) {
                            e.Result = null;
                            break;
                        }
                        if (m_makeAllPerm.WorkerReportsProgress) {
                            m_makeAllPerm.ReportProgress(workerReportStep);
                        }
                    }
                }
            }
            if (m_makeAllPerm.WorkerReportsProgress) {
                m_makeAllPerm.ReportProgress(100);
            }
        }
        
        // Method: m_resetDeviceLogs_DoWork
        private void m_resetDeviceLogs_DoWork(object sender, DoWorkEventArgs e) {
            VirtualBlackfinGroup workGroup = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            // Only null is checked here, not the unit count. With an empty group the loop does
            // nothing, and the opening report goes through the else branch.
            if ((workGroup != null)) {
                // Double division, then truncation: 3 units give 33.
                int workerReportStep = ((int)((100d / workGroup.AllVirtualBlackfins.Count)));
                e.Result = workGroup;
                if ((workGroup.AllVirtualBlackfins.Count == 1)) {
                    if (m_resetDeviceLogs.WorkerReportsProgress) {
                        m_resetDeviceLogs.ReportProgress(50);
                    }
                }
                else {
                    if (m_resetDeviceLogs.WorkerReportsProgress) {
                        m_resetDeviceLogs.ReportProgress(workerReportStep);
                    }
                }
                foreach (VirtualBlackfin virtualBF in workGroup.AllVirtualBlackfins) {
                    // ValCam boards are skipped with no request and no report. A failed clear sets
                    // Result to null, but the loop continues to the remaining units.
                    if ((virtualBF.Board != "ValCam")) {
                        if ((virtualBF.WriteGetDiagnosticsLogClear() == false)) {
                            e.Result = null;
                        }
                        if (m_resetDeviceLogs.WorkerReportsProgress) {
                            m_resetDeviceLogs.ReportProgress(workerReportStep);
                        }
                    }
                }
            }
            if (m_resetDeviceLogs.WorkerReportsProgress) {
                m_resetDeviceLogs.ReportProgress(100);
            }
        }
        
        // Method: m_getTopology_DoWork
        private void m_getTopology_DoWork(object sender, DoWorkEventArgs e) {
            BlackfinConnectionPoint bcp = e.Argument as BlackfinConnectionPoint;
            e.Result = null;
            if (((bcp != null) 
                        && (bcp.VirtualBlackfins.Count > 0))) {
                // One unit's share plus 2, truncated. For example, 3 units give 100/3 + 2 = 35.33,
                // so 35. A single unit gives 102, which the later reports pass on unchanged.
                int workerReportStep = ((int)(((100d / bcp.VirtualBlackfins.Count) 
                                + 2d)));
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                e.Result = bcp;
                if ((bcp.VirtualBlackfins.Count == 1)) {
                    if (m_getTopology.WorkerReportsProgress) {
                        m_getTopology.ReportProgress(50);
                    }
                }
                else {
                    if (m_getTopology.WorkerReportsProgress) {
                        m_getTopology.ReportProgress(workerReportStep);
                    }
                }
                // WriteGetTopology is a single request on the connection point, not one per unit.
                // If it fails, no unit is queried and only the closing 100 follows.
                if ((bcp.WriteGetTopology() == false)) {
                    e.Result = null;
                }
                else {
                    if (m_getTopology.WorkerReportsProgress) {
                        m_getTopology.ReportProgress(workerReportStep);
                    }
                    // The two reports of the step around this line bracket a fixed two-second
                    // pause on the worker thread before the per-unit requests start.
                    Thread.Sleep(2000);
                    if (m_getTopology.WorkerReportsProgress) {
                        m_getTopology.ReportProgress(workerReportStep);
                    }
                    foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                        // The branch below reads virtualBF.Build only after this request has
                        // succeeded. A failed request stops the loop with Result set to null.
                        if ((virtualBF.WriteGetBuildVersion() == false)) {
                            e.Result = null;
                            break;
                        }
                        // A build string starting with "46." marks the unit's WorldPosition as
                        // master directly and skips WriteWorldInfo. Any other build is asked for
                        // world info, and a failure there stops the loop.
                        if (virtualBF.Build.StartsWith("46.")) {
                            virtualBF.WorldPosition.Master = true;
                        }
                        else {
                            if ((virtualBF.WriteWorldInfo() == false)) {
                                e.Result = null;
                                break;
                            }
                        }
                        if (m_getTopology.WorkerReportsProgress) {
                            m_getTopology.ReportProgress(workerReportStep);
                        }
                    }
                }
            }
            if (m_getTopology.WorkerReportsProgress) {
                m_getTopology.ReportProgress(100);
            }
        }
        
        // Method: m_writeIDs_DoWork
        private void m_writeIDs_DoWork(object sender, DoWorkEventArgs e) {
            BlackfinConnectionPoint bcp = e.Argument as BlackfinConnectionPoint;
            e.Result = null;
            if (((bcp != null) 
                        && (bcp.VirtualBlackfins.Count > 0))) {
                // Integer share per unit, raised to 1 when more than 100 units make it 0.
                int workerReportStep = (100 / bcp.VirtualBlackfins.Count);
                if ((workerReportStep <= 0)) {
                    workerReportStep = 1;
                }
                if ((bcp.VirtualBlackfins.Count == 1)) {
                    if (m_writeIDs.WorkerReportsProgress) {
                        m_writeIDs.ReportProgress(50);
                    }
                }
                else {
                    if (m_writeIDs.WorkerReportsProgress) {
                        m_writeIDs.ReportProgress(workerReportStep);
                    }
                }
                e.Result = bcp;
                // The first pass sends both m_commsIDs keys to each unit in one call. The first
                // failure stops the pass and sets Result to null.
                foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                    if ((virtualBF.WriteSetFlashTableEntrys(m_commsIDs) == false)) {
                        e.Result = null;
                        break;
                    }
                    if (m_writeIDs.WorkerReportsProgress) {
                        m_writeIDs.ReportProgress(workerReportStep);
                    }
                }
                // IDs are made permanent only in a second pass, after every unit has accepted
                // them. A failure in the first pass skips it.
                if ((e.Result != null)) {
                    // Units are made permanent in the same order as the first pass. A failure
                    // partway through leaves the earlier units written permanently and the later
                    // ones untouched.
                    foreach (VirtualBlackfin virtualBF in bcp.VirtualBlackfins) {
                        if ((virtualBF.WriteFlashWriteTable() == false)) {
                            e.Result = null;
                            break;
                        }
                        // Each unit reports once per pass. With 4 units the handler sees 25 nine
                        // times (opening, four per pass), then the closing 100.
                        if (m_writeIDs.WorkerReportsProgress) {
                            m_writeIDs.ReportProgress(workerReportStep);
                        }
                    }
                }
            }
            // The closing 100 is sent after success, failure or an empty connection point alike.
            if (m_writeIDs.WorkerReportsProgress) {
                m_writeIDs.ReportProgress(100);
            }
        }
    }
}
