/*
 * Runs four kinds of flash-table jobs against VirtualBlackfin devices on background threads. The
 * jobs are: reading two fixed key lists from one device; writing both lists to several devices; a
 * WriteFlashWriteTable pass over several devices; and a combined pass that writes, commits, reads
 * back and then clears diagnostics logs. Callers attach completion and progress handlers for a job
 * type, then call the matching Start method. Each DoWork puts its argument back into Result on
 * success, or null if any checked device call returned false. The two key lists are static, built
 * once and shared by every instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using System.Threading;

namespace Helpers
{
    /// <summary>
    /// Each instance owns one BackgroundWorker per job type, so different job types can run at the
    /// same time while runs of the same type are serialized by its Start method.
    /// </summary>
    public class RelayWorkerHelper
    {
        /// <summary>
        /// Selects which worker the Add and Remove handler methods act on; a value outside these
        /// four matches no case and nothing is attached or removed.
        /// </summary>
        public enum RelayWorkerHelperWorkerType
        {
            GET_FLASH_SETTINGS,
            WRITE_FLASH_SETTINGS,
            MAKE_PERMENANT,
            NODE_CONFIG
        }

        /// <summary>
        /// Keys sent to every device, in this order: 17 entries mixing Flash_Key casts with literal
        /// key numbers that are passed through unchanged. Being a public List, it can be altered by
        /// any caller, and a change affects every instance and every later job.
        /// </summary>
        public static readonly List<UInt16> FlashSettings;
        /// <summary>
        /// Second key list of 11 entries, sent alongside FlashSettings in the get, write and
        /// node-config jobs; it shares Counter_Linedef0 and the literal 7169 with FlashSettings, so
        /// those keys are sent twice per device.
        /// </summary>
        private static readonly List<UInt16> m_specificFlashSettings;

        /// <summary>
        /// Runs once before the class is first used, so both lists are filled before any worker can
        /// read them.
        /// </summary>
        static RelayWorkerHelper()
        {
            FlashSettings = new List<UInt16>();
            m_specificFlashSettings = new List<UInt16>();

            FlashSettings.Add((ushort)Flash_Key.ReTracker_DetectFlag);
            FlashSettings.Add((ushort)Flash_Key.ReTracker_DiscPresent);
            FlashSettings.Add((ushort)Flash_Key.ReTracker_CoupleDetect);
            FlashSettings.Add((ushort)Flash_Key.ReTracker_Spread);
            FlashSettings.Add((ushort)Flash_Key.Counter_Linedef0);
            FlashSettings.Add(7169);
            FlashSettings.Add(7170);
            FlashSettings.Add(7171);
            FlashSettings.Add(7172);
            FlashSettings.Add(7173);
            FlashSettings.Add(7174);
            FlashSettings.Add((ushort)Flash_Key.Counter_Linedef7);
            FlashSettings.Add((ushort)Flash_Key.Tracker_MotionVal);
            FlashSettings.Add((ushort)Flash_Key.Counter_LogPeriod);
            FlashSettings.Add((ushort)Flash_Key.Counter_OpMode);
            FlashSettings.Add((ushort)Flash_Key.ReTracker_NodeList);
            FlashSettings.Add(65535);

            m_specificFlashSettings.Add((ushort)Flash_Key.Relay1_CountlinePulseWidths);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay1_HeartbeatPeriod);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay1_HeartbeatPulsewidth);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay1_Polarity);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay2_CountlinePulseWidths);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay2_HeartbeatPeriod);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay2_HeartbeatPulsewidth);
            m_specificFlashSettings.Add((ushort)Flash_Key.Relay2_Polarity);
            m_specificFlashSettings.Add((ushort)Flash_Key.Counter_Linedef0);
            m_specificFlashSettings.Add(7169);
            m_specificFlashSettings.Add(65535);

        }

        /// <summary>
        /// Workers are created with the instance and never replaced, so handlers attached once stay
        /// attached across repeated runs.
        /// </summary>
        private BackgroundWorker m_getFlashTableWorker = new BackgroundWorker();
        private BackgroundWorker m_writeFlashSettings = new BackgroundWorker();
        private BackgroundWorker m_makePermanent = new BackgroundWorker();
        private BackgroundWorker m_nodeConfig = new BackgroundWorker();

        public RelayWorkerHelper()
        {
            // Only DoWork is wired here; completion and progress handlers come later through the
            // Add methods, so a job started before they are attached finishes without notifying
            // anyone.
            m_getFlashTableWorker.DoWork += new DoWorkEventHandler(m_getFlashTableWorker_DoWork);
            m_writeFlashSettings.DoWork += new DoWorkEventHandler(m_writeFlashSettings_DoWork);
            m_makePermanent.DoWork += new DoWorkEventHandler(m_makePermanent_DoWork);
            m_nodeConfig.DoWork += new DoWorkEventHandler(m_NodeConfigWorker_DoWork);
        }

        /// <summary>
        /// Adding the same delegate twice makes it run twice on completion; RemoveCompleteHandler
        /// removes one occurrence per call.
        /// </summary>
        public void AddCompleteHandler(RelayWorkerHelperWorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS:
                    m_getFlashTableWorker.RunWorkerCompleted += handler;
                    break;
                case RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS:
                    m_writeFlashSettings.RunWorkerCompleted += handler;
                    break;
                case RelayWorkerHelperWorkerType.MAKE_PERMENANT:
                    m_makePermanent.RunWorkerCompleted += handler;
                    break;
                case RelayWorkerHelperWorkerType.NODE_CONFIG:
                    m_nodeConfig.RunWorkerCompleted += handler;
                    break;
            }
        }

        public void RemoveCompleteHandler(RelayWorkerHelperWorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS:
                    m_getFlashTableWorker.RunWorkerCompleted -= handler;
                    break;
                case RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS:
                    m_writeFlashSettings.RunWorkerCompleted -= handler;
                    break;
                case RelayWorkerHelperWorkerType.MAKE_PERMENANT:
                    m_makePermanent.RunWorkerCompleted -= handler;
                    break;
                case RelayWorkerHelperWorkerType.NODE_CONFIG:
                    m_nodeConfig.RunWorkerCompleted -= handler;
                    break;
            }
        }


        /// <summary>
        /// Besides subscribing, turns on WorkerReportsProgress, which every DoWork checks before
        /// calling ReportProgress; ReportProgress throws InvalidOperationException when that flag
        /// is false, so a worker with no progress handler skips reporting.
        /// </summary>
        public void AddProgressHandler(RelayWorkerHelperWorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS:
                    m_getFlashTableWorker.WorkerReportsProgress = true;
                    m_getFlashTableWorker.ProgressChanged += handler;
                    break;
                case RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS:
                    m_writeFlashSettings.WorkerReportsProgress = true;
                    m_writeFlashSettings.ProgressChanged += handler;
                    break;
                case RelayWorkerHelperWorkerType.MAKE_PERMENANT:
                    m_makePermanent.WorkerReportsProgress = true;
                    m_makePermanent.ProgressChanged += handler;
                    break;
                case RelayWorkerHelperWorkerType.NODE_CONFIG:
                    m_nodeConfig.WorkerReportsProgress = true;
                    m_nodeConfig.ProgressChanged += handler;
                    break;
            }
        }

        /// <summary>
        /// Only unsubscribes; WorkerReportsProgress stays true, so the worker keeps raising
        /// ProgressChanged even with no listeners.
        /// </summary>
        public void RemoveProgressHandler(RelayWorkerHelperWorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS:
                    m_getFlashTableWorker.ProgressChanged -= handler;
                    break;
                case RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS:
                    m_writeFlashSettings.ProgressChanged -= handler;
                    break;
                case RelayWorkerHelperWorkerType.MAKE_PERMENANT:
                    m_makePermanent.ProgressChanged -= handler;
                    break;
                case RelayWorkerHelperWorkerType.NODE_CONFIG:
                    m_nodeConfig.ProgressChanged -= handler;
                    break;
            }
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException on a busy worker, so the loop waits for
        /// the previous run to end, calling PeopleCounterModelMain.Invoke with an empty delegate on
        /// each pass. The argument is a single device, unlike the other three Start methods, which
        /// take a list.
        /// </summary>
        public void StartGetFlashTableWorker(VirtualBlackfin vbf)
        {
            while (m_getFlashTableWorker.IsBusy == true)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate () { }));
            }
            m_getFlashTableWorker.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// Same wait-then-start pattern, passing the device list to the write job.
        /// </summary>
        public void StartWriteFlashTableWorker(List<VirtualBlackfin> vbf)
        {
            while (m_writeFlashSettings.IsBusy == true)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate () { }));
            }
            m_writeFlashSettings.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// Same wait-then-start pattern, passing the device list to the WriteFlashWriteTable job.
        /// </summary>
        public void StartMakePermanentWorker(List<VirtualBlackfin> vbf)
        {
            while (m_makePermanent.IsBusy == true)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate () { }));
            }
            m_makePermanent.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// Same wait-then-start pattern, passing the device list to the combined node-config job.
        /// </summary>
        public void StartNodeConfigWorker(List<VirtualBlackfin> vbf)
        {
            while (m_nodeConfig.IsBusy == true)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate () { }));
            }
            m_nodeConfig.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// Reads both key lists from one device: m_specificFlashSettings first (after reporting
        /// 50), then FlashSettings (after reporting 75), then reports 100. Result becomes null if
        /// either read returns false, but the second read still runs after a failed first one.
        /// </summary>
        private void m_getFlashTableWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null or non-VirtualBlackfin argument gives null here; the job then reports only
            // 100 and completes with a null Result.
            VirtualBlackfin vbf = e.Argument as VirtualBlackfin;

            e.Result = null;
            if (vbf != null)
            {
                e.Result = vbf;

                if (m_getFlashTableWorker.WorkerReportsProgress == true)
                {
                    m_getFlashTableWorker.ReportProgress(50);
                }

                if (vbf.WriteGetFlashTableEntrys(m_specificFlashSettings) == false)
                {
                    e.Result = null;
                }
                if (m_getFlashTableWorker.WorkerReportsProgress == true)
                {
                    m_getFlashTableWorker.ReportProgress(75);
                }

                if (vbf.WriteGetFlashTableEntrys(FlashSettings) == false)
                {
                    e.Result = null;
                }
            }
          
            if (m_getFlashTableWorker.WorkerReportsProgress == true)
            {
                m_getFlashTableWorker.ReportProgress(100);
            }
        }

        /// <summary>
        /// Writes FlashSettings then m_specificFlashSettings to each device in list order; any
        /// false return nulls Result, but the loop carries on with the remaining devices.
        /// </summary>
        private void m_writeFlashSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VirtualBlackfin> vbflist = e.Argument as List<VirtualBlackfin>;

            e.Result = null;

            if (vbflist != null && vbflist.Count > 0)
            {
                // Progress step per device, truncated: 3 devices give (int)33.33 = 33.
                int increment = (int)(100.0/vbflist.Count);

                e.Result = vbflist;
                // Trace for 3 devices: reports 33 up front, then 0, 33 and 66 after each device,
                // then 100. For one device: 50, then 0, then 100.
                if (vbflist.Count == 1)
                {
                    if (m_writeFlashSettings.WorkerReportsProgress == true)
                    {
                        m_writeFlashSettings.ReportProgress(50);
                    }
                }
                else
                {
                    if (m_writeFlashSettings.WorkerReportsProgress == true)
                    {
                        m_writeFlashSettings.ReportProgress(increment);// start this off right away
                    }
                }

                int count = 0;
                foreach (VirtualBlackfin vbf in vbflist)
                {
                    if (vbf.WriteSetFlashTableEntrys(FlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (vbf.WriteSetFlashTableEntrys(m_specificFlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (m_writeFlashSettings.WorkerReportsProgress == true)
                    {
                        m_writeFlashSettings.ReportProgress(increment * count++);
                    }
                }
            }
          
            // Also reached for a null or empty list, so such a run reports 100 and completes with
            // a null Result.
            if (m_writeFlashSettings.WorkerReportsProgress == true)
            {
                m_writeFlashSettings.ReportProgress(100);
            }
        }

        /// <summary>
        /// Same shape as the write job, but each device gets one WriteFlashWriteTable call instead
        /// of the two key-list writes; Result is null if any device returns false.
        /// </summary>
        private void m_makePermanent_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VirtualBlackfin> vbflist = e.Argument as List<VirtualBlackfin>;
            
            e.Result = null;

            if (vbflist != null && vbflist.Count > 0)
            {
                // For 4 devices the step is 25, reported as 25, then 0, 25, 50 and 75 after each
                // device, then 100.
                int increment = (int)(100.0 / vbflist.Count);

                e.Result = vbflist;
                if (vbflist.Count == 1)
                {
                    if (m_makePermanent.WorkerReportsProgress == true)
                    {
                        m_makePermanent.ReportProgress(50);
                    }
                }
                else
                {
                    if (m_makePermanent.WorkerReportsProgress == true)
                    {
                        m_makePermanent.ReportProgress(increment);
                    }
                }

                int count = 0;
                foreach (VirtualBlackfin vbf in vbflist)
                {
                    if (vbf.WriteFlashWriteTable() == false)
                    {
                        e.Result = null;
                    }
                    if (m_makePermanent.WorkerReportsProgress == true)
                    {
                        m_makePermanent.ReportProgress(increment * count++);
                    }
                }
            }
       
            if (m_makePermanent.WorkerReportsProgress == true)
            {
                m_makePermanent.ReportProgress(100);
            }
        }

        /// <summary>
        /// For each device: writes both lists, calls WriteFlashWriteTable, then reads both lists
        /// back, reporting progress after each of these three stages. Then comes a fixed progress
        /// sweep, then WriteGetDiagnosticsLogClear on every device. A false from any of the five
        /// calls per device nulls Result; the log-clear call's return is not checked.
        /// </summary>
        private void m_NodeConfigWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VirtualBlackfin> vbflist = e.Argument as List<VirtualBlackfin>;

            e.Result = null;

            int count = 0;

            if (vbflist != null && vbflist.Count > 0)
            {
                // Three progress steps per device: 2 devices give (int)(100 / 6.0) = 16, so the
                // reports run 0, 16, 32, 48, 64, 80.
                int increment = (int)(100.0 / (vbflist.Count * 3.0));

                e.Result = vbflist;

                foreach (VirtualBlackfin vbf in vbflist)
                {
                    if (vbf.WriteSetFlashTableEntrys(FlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (vbf.WriteSetFlashTableEntrys(m_specificFlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (m_nodeConfig.WorkerReportsProgress == true)
                    {
                        m_nodeConfig.ReportProgress(increment * count++);
                    }

                    if (vbf.WriteFlashWriteTable() == false)
                    {
                        e.Result = null;
                    }
                    if (m_nodeConfig.WorkerReportsProgress == true)
                    {
                        m_nodeConfig.ReportProgress(increment * count++);
                    }

                    if (vbf.WriteGetFlashTableEntrys(FlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (vbf.WriteGetFlashTableEntrys(m_specificFlashSettings) == false)
                    {
                        e.Result = null;
                    }
                    if (m_nodeConfig.WorkerReportsProgress == true)
                    {
                        m_nodeConfig.ReportProgress(increment * count++);
                    }
                }

                // Resets the bar to 0, then advances it from 0 to 99 with a 50 ms sleep before
                // each step. This stage takes at least five seconds of worker-thread sleep
                // whatever the device count.
                if (m_nodeConfig.WorkerReportsProgress == true)
                {
                    m_nodeConfig.ReportProgress(0);
                }

                for (int i = 0; i < 100; ++i)
                {
                    Thread.Sleep(50);
                    if (m_nodeConfig.WorkerReportsProgress == true)
                    {
                        m_nodeConfig.ReportProgress(i);
                    }
                }

                if (m_nodeConfig.WorkerReportsProgress == true)
                {
                    m_nodeConfig.ReportProgress(0);
                }

                // Reuses count, stepping by 3 so the log-clear pass keeps the per-device spacing
                // of the first pass: for 2 devices it reports 0 then 48. count advances only while
                // progress reporting is on, which affects only the reported values.
                count = 0;
                //finally clean up the diag logs..
                foreach (VirtualBlackfin vbf in vbflist)
                {
                    vbf.WriteGetDiagnosticsLogClear();
                    if (m_nodeConfig.WorkerReportsProgress == true)
                    {
                        m_nodeConfig.ReportProgress(count * increment);
                        count += 3;
                    }
                }
                // Inside the list check, so a null or empty list reports no progress at all and
                // completes with a null Result.
                if (m_nodeConfig.WorkerReportsProgress == true)
                {
                    m_nodeConfig.ReportProgress(100);
                }
            }
        }
    }
}
