/*
 * Runs two device operations on separate BackgroundWorker threads: a pre-check that refreshes the
 * flash table and world info of every unit in a group, and a restore that copies one unit's flash
 * table entries onto another and then rewrites and re-reads it. Callers attach completion and
 * progress handlers per worker type before starting a run. Attaching a progress handler is what
 * turns on progress reporting. Each worker signals success by leaving a non-null e.Result and
 * failure by setting it to null, so completion handlers need to test Result as well as Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using DorlaTia.BlackfinCore;

namespace Helpers
{
    public class RestoreGroundPlaneDialogHelper
    {
        /// <summary>
        /// Selects which of the two workers the Add and Remove handler methods act on.
        /// </summary>
        public enum RestoreGroundPlaneDialogHelperType
        {
            PRE_CHECK,
            RESTORE
        };

        /// <summary>
        /// Each worker's DoWork is bound once in the constructor, so the same instance can be
        /// started again after a run completes.
        /// </summary>
        private BackgroundWorker m_restoreWorker = new BackgroundWorker();
        private BackgroundWorker m_preCheckWorker = new BackgroundWorker();

        public RestoreGroundPlaneDialogHelper()
        {
            m_preCheckWorker.DoWork += new DoWorkEventHandler(m_preCheckWorker_DoWork);
            m_restoreWorker.DoWork += new DoWorkEventHandler(m_restoreWorker_DoWork);
        }

        /// <summary>
        /// Values outside the two enum cases fall through the switch and attach nothing.
        /// </summary>
        public void AddCompleteHandler(RestoreGroundPlaneDialogHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case RestoreGroundPlaneDialogHelperType.PRE_CHECK:
                    m_preCheckWorker.RunWorkerCompleted += handler;
                    break;
                case RestoreGroundPlaneDialogHelperType.RESTORE:
                    m_restoreWorker.RunWorkerCompleted += handler;
                    break;
            }
        }

        public void RemoveCompleteHandler(RestoreGroundPlaneDialogHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case RestoreGroundPlaneDialogHelperType.PRE_CHECK:
                    m_preCheckWorker.RunWorkerCompleted -= handler;
                    break;
                case RestoreGroundPlaneDialogHelperType.RESTORE:
                    m_restoreWorker.RunWorkerCompleted -= handler;
                    break;
            }
        }

        /// <summary>
        /// WorkerReportsProgress is switched on here because ReportProgress throws
        /// InvalidOperationException when it is false; the DoWork methods check the flag, so a
        /// worker with no progress handler runs without reporting.
        /// </summary>
        public void AddProgressHandler(RestoreGroundPlaneDialogHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case RestoreGroundPlaneDialogHelperType.PRE_CHECK:
                    m_preCheckWorker.WorkerReportsProgress = true;
                    m_preCheckWorker.ProgressChanged += handler;
                    break;
                case RestoreGroundPlaneDialogHelperType.RESTORE:
                    m_restoreWorker.WorkerReportsProgress = true;
                    m_restoreWorker.ProgressChanged += handler;
                    break;
            }
        }

        /// <summary>
        /// Removing the handler leaves WorkerReportsProgress true, so the worker keeps raising
        /// ProgressChanged with no listener.
        /// </summary>
        public void RemoveProgressHandler(RestoreGroundPlaneDialogHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case RestoreGroundPlaneDialogHelperType.PRE_CHECK:
                    m_preCheckWorker.ProgressChanged -= handler;
                    break;
                case RestoreGroundPlaneDialogHelperType.RESTORE:
                    m_restoreWorker.ProgressChanged -= handler;
                    break;
            }
        }

        public void StartPreCheck(PeopleCounterModel.VirtualBlackfinGroup vbg)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so this
            // loops until the previous run has ended, calling PeopleCounterModelMain.Invoke with
            // an empty delegate on each pass.
            while (m_preCheckWorker.IsBusy)
            {
                PeopleCounterModel.PeopleCounterModelMain.Invoke(new System.Threading.ThreadStart(() => { }));
            }
            m_preCheckWorker.RunWorkerAsync(vbg);
        }

        public void StartRestore(KeyValuePair<VirtualBlackfin, VirtualBlackfin> vbfPair)
        {
            // Same wait as in StartPreCheck, for the restore worker.
            while (m_restoreWorker.IsBusy)
            {
                PeopleCounterModel.PeopleCounterModelMain.Invoke(new System.Threading.ThreadStart(() => { }));
            }
            m_restoreWorker.RunWorkerAsync(vbfPair);
        }

        private void m_preCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // An argument of any other type leaves vbg null, so the run completes with a null
            // Result after reporting 100.
            PeopleCounterModel.VirtualBlackfinGroup vbg = e.Argument as PeopleCounterModel.VirtualBlackfinGroup;

            e.Result = null;
            if (vbg != null)
            {
                // Each unit's share of the progress, truncated: with 3 units it is 33, and every
                // report in the loop carries that same value rather than a running total.
                int percent = (int)(100d / vbg.AllVirtualBlackfins.Count);
                e.Result = vbg;

                // A failure on one unit nulls the result, but the loop still processes the
                // remaining units.
                foreach (VirtualBlackfin vbf in vbg.AllVirtualBlackfins)
                {
                    if (!vbf.WriteGetFlashTable())
                    {
                        e.Result = null;
                    }
                    if (m_preCheckWorker.WorkerReportsProgress)
                    {
                        m_preCheckWorker.ReportProgress(percent);
                    }
                    if (!vbf.WriteWorldInfo())
                    {
                        e.Result = null;
                    }
                }
            }
            // Sent even when the group is null, so listeners always receive a final 100.
            if (m_preCheckWorker.WorkerReportsProgress)
            {
                m_preCheckWorker.ReportProgress(100);
            }
        }

        private void m_restoreWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Key is the unit being written and Value the unit whose FlashTable supplies the
            // entries; an argument that is not such a pair throws here, and the exception reaches
            // the completion handler through Error.
            KeyValuePair<VirtualBlackfin, VirtualBlackfin> vbfPair = (KeyValuePair<VirtualBlackfin, VirtualBlackfin>)e.Argument;

            if ((vbfPair.Key != null) && (vbfPair.Value != null))
            {
                // Per-step share of progress: with 4 source entries each report is 25, and a full
                // run sends one report per entry plus up to four more before the final 100.
                int percent = (int)(100d / vbfPair.Value.FlashTable.FlashEntries.Count);
                e.Result = vbfPair;

                // Every entry is attempted even after a failed write; only the stages after this
                // loop are skipped once Result is null.
                foreach (BlackfinFlashEntry bfe in vbfPair.Value.FlashTable.FlashEntries)
                {
                    if (!vbfPair.Key.WriteSetFlashTableEntry(bfe))
                    {
                        e.Result = null;
                    }
                    if (m_restoreWorker.WorkerReportsProgress)
                    {
                        m_restoreWorker.ReportProgress(percent);
                    }
                }

                // An extra entry with KeyID 0xffff is written after the copied entries, but only
                // if all of them succeeded.
                if (e.Result != null)
                {
                    BlackfinFlashEntry terminator = new BlackfinFlashEntry();
                    terminator.KeyID = 0xffff;
                    if (!vbfPair.Key.WriteSetFlashTableEntry(terminator))
                    {
                        e.Result = null;
                    }
                    if (m_restoreWorker.WorkerReportsProgress)
                    {
                        m_restoreWorker.ReportProgress(percent);
                    }
                }

                // Each following stage runs only if every earlier write succeeded, calling
                // WriteFlashWriteTable, then WriteGetFlashTable, then WriteWorldInfo on the target
                // in that order.
                if (e.Result != null)
                {
                    if (!vbfPair.Key.WriteFlashWriteTable())
                    {
                        e.Result = null;
                    }
                    if (m_restoreWorker.WorkerReportsProgress)
                    {
                        m_restoreWorker.ReportProgress(percent);
                    }
                }

                if (e.Result != null)
                {
                    if (!vbfPair.Key.WriteGetFlashTable())
                    {
                        e.Result = null;
                    }
                    if (m_restoreWorker.WorkerReportsProgress)
                    {
                        m_restoreWorker.ReportProgress(percent);
                    }
                }

                if (e.Result != null)
                {
                    if (!vbfPair.Key.WriteWorldInfo())
                    {
                        e.Result = null;
                    }
                    if (m_restoreWorker.WorkerReportsProgress)
                    {
                        m_restoreWorker.ReportProgress(percent);
                    }
                }
            }
            // Sent for every argument, including a pair with a null side where nothing is written.
            if (m_restoreWorker.WorkerReportsProgress)
            {
                m_restoreWorker.ReportProgress(100);
            }
        }
    }
}
