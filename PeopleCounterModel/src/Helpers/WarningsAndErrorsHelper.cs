/*
 * Runs three diagnostic-log operations over the units of a VirtualBlackfinGroup on
 * BackgroundWorker threads: reading each log from FirstEntry, reading it from OldestEntry, and
 * clearing it. Callers attach completion and progress handlers per operation through the
 * enum-keyed Add and Remove methods, then call a Start method. Each worker's DoWork handler is
 * bound once in the constructor. Each DoWork sets e.Result to the group and sets it to null when a
 * device call fails, so completion handlers can tell success from failure by Result. Progress
 * reports carry a per-step share, not a running total.
 */
using System;
using System.Linq;
using PeopleCounterModel;
using System.ComponentModel;
using DorlaTia.BlackfinCore;

namespace Helpers
{
    public class WarningsAndErrorsHelper
    {
        public WarningsAndErrorsHelper()
        {
            m_resetAllUnitsDiagnosticLog.DoWork += m_resetAllUnitsDiagnosticLog_DoWork;
            m_getAllUnitsDiagnosticsLog.DoWork += m_getAllUnitsDiagnosticsLog_DoWork;
            m_getAllUnitsFullDiagnosticsLog.DoWork += m_getAllUnitsFullDiagnosticsLog_DoWork;
        }
        /// <summary>
        /// Selects which of the three workers a handler registration applies to.
        /// </summary>
        public enum WarningsAndErrorsHelperWorkerType
        {
            RESET_ALL_DIAGNOSTICS,
            GET_ALL_DIAGNOSTICS,
            GET_ALL_FULL_DIAGNOSTICS
        }

        #region Public API
        /// <summary>
        /// Handlers stay attached to RunWorkerCompleted for every later run until removed; an enum
        /// value with no case is ignored.
        /// </summary>
        public void AddCompleteHandler(WarningsAndErrorsHelperWorkerType workerType, 
            RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS:
                    m_getAllUnitsDiagnosticsLog.RunWorkerCompleted += handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.RESET_ALL_DIAGNOSTICS:
                    m_resetAllUnitsDiagnosticLog.RunWorkerCompleted += handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS:
                    m_getAllUnitsFullDiagnosticsLog.RunWorkerCompleted += handler;
                    break;
            }
        }
        public void RemoveCompleteHandler(WarningsAndErrorsHelperWorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS:
                    m_getAllUnitsDiagnosticsLog.RunWorkerCompleted -= handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.RESET_ALL_DIAGNOSTICS:
                    m_resetAllUnitsDiagnosticLog.RunWorkerCompleted -= handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS:
                    m_getAllUnitsFullDiagnosticsLog.RunWorkerCompleted -= handler;
                    break;
            }
        }
        /// <summary>
        /// Turns on WorkerReportsProgress for the chosen worker. The DoWork handlers check that
        /// flag before every ReportProgress call, because ReportProgress throws while it is off.
        /// </summary>
        public void AddProgressHandler(WarningsAndErrorsHelperWorkerType workerType, 
            ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS:
                    m_getAllUnitsDiagnosticsLog.WorkerReportsProgress = true;
                    m_getAllUnitsDiagnosticsLog.ProgressChanged += handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.RESET_ALL_DIAGNOSTICS:
                    m_resetAllUnitsDiagnosticLog.WorkerReportsProgress = true;
                    m_resetAllUnitsDiagnosticLog.ProgressChanged += handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS:
                    m_getAllUnitsFullDiagnosticsLog.WorkerReportsProgress = true;
                    m_getAllUnitsFullDiagnosticsLog.ProgressChanged += handler;
                    break;
            }
        }
        /// <summary>
        /// Only detaches the handler; WorkerReportsProgress stays on, so later runs still report to
        /// any remaining handlers.
        /// </summary>
        public void RemoveProgressHandler(WarningsAndErrorsHelperWorkerType workerType,
    ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS:
                    m_getAllUnitsDiagnosticsLog.ProgressChanged -= handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.RESET_ALL_DIAGNOSTICS:
                    m_resetAllUnitsDiagnosticLog.ProgressChanged -= handler;
                    break;
                case WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS:
                    m_getAllUnitsFullDiagnosticsLog.ProgressChanged -= handler;
                    break;
            }
        }
        /// <summary>
        /// RunWorkerAsync throws while a run is still in progress. This loops, calling
        /// PeopleCounterModelMain.Invoke with an empty action on each pass, until the previous run
        /// ends, then starts the worker with the group as its argument.
        /// </summary>
        public void StartGetAllUnitsDiagnostics(VirtualBlackfinGroup vbg)
        {
            while (m_getAllUnitsDiagnosticsLog.IsBusy)
            {
                PeopleCounterModelMain.Invoke(() =>
                    {
                    });
            }
            m_getAllUnitsDiagnosticsLog.RunWorkerAsync(vbg);
        }
        /// <summary>
        /// Same wait-then-start sequence as StartGetAllUnitsDiagnostics, for the worker that reads
        /// from OldestEntry.
        /// </summary>
        public void StartGetAllUnitsFullDiagnostics(VirtualBlackfinGroup vbg)
        {
            while (m_getAllUnitsFullDiagnosticsLog.IsBusy)
            {
                PeopleCounterModelMain.Invoke(() =>
                               {
                               });
            }
            m_getAllUnitsFullDiagnosticsLog.RunWorkerAsync(vbg);
        }
        /// <summary>
        /// Same wait-then-start sequence, for the clearing worker.
        /// </summary>
        public void StartResetAllUnitsDiagnostics(VirtualBlackfinGroup vbg)
        {
            while (m_resetAllUnitsDiagnosticLog.IsBusy)
            {
                PeopleCounterModelMain.Invoke(() =>
                {
                });
            }
            m_resetAllUnitsDiagnosticLog.RunWorkerAsync(vbg);
        }
        #endregion Public API

        #region Implementation
        /// <summary>
        /// Reads each unit's log from OldestEntry up to NextEntry in requests of 100 entries. A
        /// failure on one unit nulls the result, but the loop still goes on to the next unit.
        /// </summary>
        private void m_getAllUnitsFullDiagnosticsLog_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            if (vbg != null)
            {
                e.Result = vbg;
                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    if (m_getAllUnitsFullDiagnosticsLog.WorkerReportsProgress)
                    {
                        // Percent 0 with the user state "reset" marks the start of each unit for
                        // progress handlers.
                        m_getAllUnitsFullDiagnosticsLog.ReportProgress(0, "reset");
                    }
                    // A unit whose info request fails gets a null result and no reads. Otherwise
                    // its local entries are cleared before the range is fetched.
                    if (vb.WriteGetDiagnosticsLogInfo())
                    {
                        vb.DeviceLog.Entries.Clear();
                        uint firstEntry = vb.DeviceLog.OldestEntry;
                        // Entry numbers are unsigned; if NextEntry is smaller than the start
                        // entry, the subtraction wraps around to a huge count.
                        uint lastEntry = vb.DeviceLog.NextEntry;
                        // Example: OldestEntry 10 and NextEntry 260 give 250 entries, so 2 full
                        // requests (10-109, 110-209) and a remainder of 50.
                        uint nbCmdsExpected = (lastEntry - firstEntry) / 100;
                        uint reminder = (lastEntry - firstEntry) % 100;

                        uint entry = firstEntry;
                        uint to = 0;
                        // Each full request reports the same share: 2 requests give 50 each and 3
                        // give 33. With more than 100 requests the share is raised to 1 instead of
                        // truncating to 0.
                        int progressPercent = (int)(100.0 / nbCmdsExpected);
                        if (progressPercent < 1)
                        {
                            progressPercent = 1;
                        }

                        while (nbCmdsExpected > 0)
                        {
                            to = entry + 99;
                            // A failed request stops this unit's remaining full requests, but the
                            // remainder request below still runs.
                            if (vb.WriteGetDiagnosticsLog(entry, to) == false)
                            {
                                e.Result = null;
                                break;
                            }
                            else
                            {
                                if (m_getAllUnitsFullDiagnosticsLog.WorkerReportsProgress)
                                {
                                    m_getAllUnitsFullDiagnosticsLog.ReportProgress(progressPercent);
                                }
                            }

                            entry = to + 1;
                            nbCmdsExpected--;
                        }
                        // The last request covers the remaining entries, 210-259 in the example,
                        // ending just before NextEntry.
                        if ((reminder != 0) && (vb.WriteGetDiagnosticsLog(entry, entry + reminder - 1) == false))
                        {
                            e.Result = null;
                        }
                        if (m_getAllUnitsFullDiagnosticsLog.WorkerReportsProgress)
                        {
                            m_getAllUnitsFullDiagnosticsLog.ReportProgress(100);
                        }

                    }
                    else
                    {
                        e.Result = null;
                    }

                }

            }
        }
        /// <summary>
        /// Same flow as the read from OldestEntry, but it starts at FirstEntry and fetches 50
        /// entries per request. Example: FirstEntry 0 and NextEntry 120 give 2 requests (0-49,
        /// 50-99) and a remainder of 20, fetched by one more request starting at 100.
        /// </summary>
        private void m_getAllUnitsDiagnosticsLog_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            if (vbg != null)
            {
                e.Result = vbg;
                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    if (m_getAllUnitsDiagnosticsLog.WorkerReportsProgress)
                    {
                        m_getAllUnitsDiagnosticsLog.ReportProgress(0, "reset");
                    }
                    if (vb.WriteGetDiagnosticsLogInfo())
                    {
                        vb.DeviceLog.Entries.Clear();
                        uint firstEntry = vb.DeviceLog.FirstEntry;
                        uint lastEntry = vb.DeviceLog.NextEntry;
                        uint nbTimes = (lastEntry - firstEntry) / 50;
                        uint reminder = (lastEntry - firstEntry) % 50;

                        uint entry = firstEntry;
                        uint to = 0;
                        // Share per request, truncated; unlike the 100-entry read it is not raised
                        // to at least 1.
                        int progressPercent = (int)(100.0 / nbTimes);
                        while (nbTimes > 0)
                        {
                            to = entry + 49;
                            if (vb.WriteGetDiagnosticsLog(entry, to) == false)
                            {
                                e.Result = null;
                                break;
                            }
                            else if (m_getAllUnitsDiagnosticsLog.WorkerReportsProgress)
                            {
                                m_getAllUnitsDiagnosticsLog.ReportProgress(progressPercent);
                            }
                            entry = to + 1;
                            nbTimes--;
                        }
                        if ((reminder != 0) && (vb.WriteGetDiagnosticsLog(entry, entry + reminder) == false))
                        {
                            e.Result = null;
                        }
                        if (m_getAllUnitsDiagnosticsLog.WorkerReportsProgress)
                        {
                            m_getAllUnitsDiagnosticsLog.ReportProgress(100);
                        }
                    }
                    else
                    {
                        e.Result = null;
                    }

                }

            }
        }
        /// <summary>
        /// Clears the device log on each unit and stops at the first unit that fails. Local
        /// DeviceLog entries are cleared on all units only when every device clear succeeded, so a
        /// failure leaves every local copy as it was.
        /// </summary>
        private void m_resetAllUnitsDiagnosticLog_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg;
            vbg = e.Argument as VirtualBlackfinGroup;
            if (vbg != null)
            {
                e.Result = vbg;
                // Each unit reports 100 divided by the unit count, truncated: 4 units report 25
                // each, 3 report 33.
                int progressPercent = (int)(100.0 / vbg.AllVirtualBlackfins.Count);
                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    if (vb.WriteGetDiagnosticsLogClear() == false)
                    {
                        e.Result = null;
                        break;
                    }
                    if (m_resetAllUnitsDiagnosticLog.WorkerReportsProgress)
                    {
                        m_resetAllUnitsDiagnosticLog.ReportProgress(progressPercent);
                    }
                }
                if (e.Result != null)
                {
                    foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                    {
                        vb.DeviceLog.Entries.Clear();
                    }
                }
            }
            // Runs even when the argument is not a group, so progress handlers always receive a
            // final 100.
            if (m_resetAllUnitsDiagnosticLog.WorkerReportsProgress)
            {
                m_resetAllUnitsDiagnosticLog.ReportProgress(100);
            }

        }
        #endregion Implementation

        #region Data
        /// <summary>
        /// One worker per operation, so different operations can run at the same time while each
        /// Start method waits only for its own worker.
        /// </summary>
        BackgroundWorker m_resetAllUnitsDiagnosticLog = new BackgroundWorker();
        BackgroundWorker m_getAllUnitsDiagnosticsLog = new BackgroundWorker();
        BackgroundWorker m_getAllUnitsFullDiagnosticsLog = new BackgroundWorker();
        #endregion Data
    }

}
