/*
 * Runs three long operations on every unit of a VirtualBlackfinGroup, each on its own
 * BackgroundWorker thread. The first reads back each unit's flash table and date-time. The second
 * sends each unit the master's time plus a fixed set of general flash entries. The third calls
 * WriteFlashWriteTable on each unit. Callers attach completion and progress handlers per
 * WorkerType, then call the matching Start method with the group. Each DoWork handler walks
 * AllVirtualBlackfins in order and stops at the first unit whose call returns false, leaving the
 * group in e.Result on success and null otherwise, so completion handlers can tell the two apart.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;

namespace Helpers
{
    public class GlobalCounterConfigWorkerHelper
    {
        /// <summary>
        /// Selects which of the three workers an Add or Remove call targets; a value outside these
        /// three matches no switch case and is ignored.
        /// </summary>
        public enum WorkerType
        {
            GET_FLASH_TABLE,
            PROGRAM_UNIT,
            PERMANENT_UNIT,
        }

        /// <summary>
        /// One BackgroundWorker per operation, created once and reused for every run, so attached
        /// handlers stay attached across runs until removed.
        /// </summary>
        private BackgroundWorker m_getFlashTable = new BackgroundWorker();
        private BackgroundWorker m_programWorker = new BackgroundWorker();
        private BackgroundWorker m_workerPermanent = new BackgroundWorker();

        /// <summary>
        /// DoWork handlers are wired here once; completion and progress handlers are left to
        /// callers.
        /// </summary>
        public GlobalCounterConfigWorkerHelper()
        {
            m_getFlashTable.DoWork += m_getFlashTable_DoWork;
            m_programWorker.DoWork += m_programWorker_DoWork;
            m_workerPermanent.DoWork += m_workerPermanent_DoWork;
        }

        /// <summary>
        /// Attaching the same handler twice makes it run twice per completion; the handler sees the
        /// Result that the matching DoWork method left behind.
        /// </summary>
        public void AddCompleteHandler(WorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    {
                        m_getFlashTable.RunWorkerCompleted += handler;
                    }
                    break;
                case WorkerType.PROGRAM_UNIT:
                    {
                        m_programWorker.RunWorkerCompleted += handler;
                    }
                    break;
                case WorkerType.PERMANENT_UNIT:
                    {
                        m_workerPermanent.RunWorkerCompleted += handler;
                    }
                    break;
            }
        }

        public void RemoveCompleteHandler(WorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    {
                        m_getFlashTable.RunWorkerCompleted -= handler;
                    }
                    break;
                case WorkerType.PROGRAM_UNIT:
                    {
                        m_programWorker.RunWorkerCompleted -= handler;
                    }
                    break;
                case WorkerType.PERMANENT_UNIT:
                    {
                        m_workerPermanent.RunWorkerCompleted -= handler;
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns on WorkerReportsProgress before attaching, because ReportProgress throws when that
        /// flag is false; the DoWork methods check the flag, so runs with no progress handler ever
        /// attached skip reporting.
        /// </summary>
        public void AddProgressHandler(WorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    {
                        m_getFlashTable.WorkerReportsProgress = true;
                        m_getFlashTable.ProgressChanged += handler;
                    }
                    break;
                case WorkerType.PROGRAM_UNIT:
                    {
                        m_programWorker.WorkerReportsProgress = true;
                        m_programWorker.ProgressChanged += handler;
                    }
                    break;
                case WorkerType.PERMANENT_UNIT:
                    {
                        m_workerPermanent.WorkerReportsProgress = true;
                        m_workerPermanent.ProgressChanged += handler;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only detaches the handler; WorkerReportsProgress stays true, so later runs still call
        /// ReportProgress with no listener.
        /// </summary>
        public void RemoveProgressHandler(WorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    {
                        m_getFlashTable.ProgressChanged -= handler;
                    }
                    break;
                case WorkerType.PROGRAM_UNIT:
                    {
                        m_programWorker.ProgressChanged -= handler;
                    }
                    break;
                case WorkerType.PERMANENT_UNIT:
                    {
                        m_workerPermanent.ProgressChanged -= handler;
                    }
                    break;
            }
        }

        /// <summary>
        /// RunWorkerAsync throws while the worker is busy, so this loops until the previous run has
        /// finished, calling an empty delegate through PeopleCounterModelMain.Invoke on each pass,
        /// and then starts with the group as the argument.
        /// </summary>
        public void StartGetFlashTableWorker(VirtualBlackfinGroup vbg)
        {
            while (m_getFlashTable.IsBusy)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate { }));
            }
            m_getFlashTable.RunWorkerAsync(vbg);
        }

        /// <summary>
        /// Same wait-then-start sequence as StartGetFlashTableWorker, for the worker that programs
        /// the settings.
        /// </summary>
        public void StartProgramWorker(VirtualBlackfinGroup vbg)
        {
            while (m_programWorker.IsBusy)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate { }));
            }
            m_programWorker.RunWorkerAsync(vbg);
        }

        public void StartPermanentWorker(VirtualBlackfinGroup vbg)
        {
            while (m_workerPermanent.IsBusy)
            {
                PeopleCounterModelMain.Invoke(new ThreadStart(delegate { }));
            }
            m_workerPermanent.RunWorkerAsync(vbg);
        }

        void m_workerPermanent_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            if (vbg != null)
            {
                e.Result = vbg;
                // Each report passes the same share rather than a running total: with 3 units, 100
                // / 3 gives 33, reported before each unit's write, then 100 at the end.
                int perc = 100 / vbg.AllVirtualBlackfins.Count;
                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    if (m_workerPermanent.WorkerReportsProgress)
                    {
                        m_workerPermanent.ReportProgress(perc);
                    }
                    // The first failing unit ends the run with a null Result; units after it are
                    // not written and the final 100 is not reported.
                    if (!vb.WriteFlashWriteTable())
                    {
                        e.Result = null;
                        return;
                    }
                }
            }
            // Also reached when the argument is not a group, so a null Result can still be
            // followed by a 100 report.
            if (m_workerPermanent.WorkerReportsProgress)
            {
                m_workerPermanent.ReportProgress(100);
            }
        }

        void m_programWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            // The same list of keys, cast to ushort, is passed to WriteSetFlashTableEntrys for
            // every unit.
            List<ushort> flashEntriesToUpdate = new List<ushort>();

            flashEntriesToUpdate.Add((ushort)Flash_Key.General_SiteName);
            flashEntriesToUpdate.Add((ushort)Flash_Key.General_SiteID);
            flashEntriesToUpdate.Add((ushort)Flash_Key.General_LocaleDescription);
            flashEntriesToUpdate.Add((ushort)Flash_Key.General_TimeZone);
            flashEntriesToUpdate.Add((ushort)Flash_Key.General_UserString);
            flashEntriesToUpdate.Add((ushort)Flash_Key.Counter_LogPeriod);
            flashEntriesToUpdate.Add(65535);

            e.Result = null;
            if (vbg != null)
            {
                e.Result = vbg;
                int perc = 100 / vbg.AllVirtualBlackfins.Count;
                if (m_programWorker.WorkerReportsProgress)
                {
                    // An initial 0 lets listeners reset before any unit is written; after that,
                    // each unit adds a report of perc once both of its writes succeed.
                    m_programWorker.ReportProgress(0);
                }

                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    // Every unit, the master included, gets vbg.Master.UnitTime, so the whole
                    // group receives one time; a failure here skips that unit's flash write.
                    if (!vb.WriteDateTime(true, vbg.Master.UnitTime))
                    {
                        e.Result = null;
                        return;
                    }
                    if (!vb.WriteSetFlashTableEntrys(flashEntriesToUpdate))
                    {
                        e.Result = null;
                        return;
                    }
                    if (m_programWorker.WorkerReportsProgress)
                    {
                        m_programWorker.ReportProgress(perc);
                    }
                }
            }
            if (m_programWorker.WorkerReportsProgress)
            {
                m_programWorker.ReportProgress(100);
            }
        }

        /// <summary>
        /// Asks each unit for its flash table and then calls WriteDateTime(false, 0), with a fixed
        /// pause between the two requests; progress is reported after both succeed.
        /// </summary>
        void m_getFlashTable_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            if (vbg != null)
            {
                e.Result = vbg;
                int perc = 100 / vbg.AllVirtualBlackfins.Count;
                foreach (VirtualBlackfin vb in vbg.AllVirtualBlackfins)
                {
                    if (!vb.WriteGetFlashTable())
                    {
                        e.Result = null;
                        return;
                    }
                    // Blocks only this worker thread, but a group of 4 units spends at least 2
                    // seconds in these pauses.
                    Thread.Sleep(500);
                    if (!vb.WriteDateTime(false, 0))
                    {
                        e.Result = null;
                        return;
                    }
                    if (m_getFlashTable.WorkerReportsProgress)
                    {
                        m_getFlashTable.ReportProgress(perc);
                    }
                }
            }
            if (m_getFlashTable.WorkerReportsProgress)
            {
                m_getFlashTable.ReportProgress(100);
            }
        }
    }
}
