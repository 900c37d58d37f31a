/*
 * Reads the flash table of every device in a group on a background worker, and reports progress
 * and the outcome to handlers the caller supplies. Callers attach handlers by worker type and then
 * call StartPreCheck, which passes the group to DoWork. The completion handler gets the group as
 * Result only if every WriteGetFlashTable call returned true, and null otherwise.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;

namespace Helpers
{
    public class CompareHelper
    {
        //Handle all compare workers of differing types
        public enum CompareHelperType
        {
            PRE_CHECK
        }

        private BackgroundWorker m_preCheckWorker = new BackgroundWorker();

        public CompareHelper()
        {
            m_preCheckWorker.DoWork += new DoWorkEventHandler(m_preCheckWorker_DoWork);
        }

        public void AddCompleteHandler(CompareHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case CompareHelperType.PRE_CHECK:
                    m_preCheckWorker.RunWorkerCompleted += handler;
                    break;
                default:
                    break;
            }
        }
        public void RemoveCompleteHandler(CompareHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case CompareHelperType.PRE_CHECK:
                    m_preCheckWorker.RunWorkerCompleted -= handler;
                    break;
                default:
                    break;
            }
        }

        public void AddProgressHandler(CompareHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case CompareHelperType.PRE_CHECK:
                    m_preCheckWorker.WorkerReportsProgress = true;
                    m_preCheckWorker.ProgressChanged += handler;
                    break;
                default:
                    break;
            }
        }
        public void RemoveProgressHandler(CompareHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case CompareHelperType.PRE_CHECK:
                    m_preCheckWorker.ProgressChanged -= handler;
                    break;
                default:
                    break;
            }
        }

        public void StartPreCheck(PeopleCounterModel.VirtualBlackfinGroup vbg)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy. The loop
            // therefore calls Invoke with an empty delegate on each pass until the previous run
            // has finished.
            while (m_preCheckWorker.IsBusy)
            {
                PeopleCounterModel.PeopleCounterModelMain.Invoke(new ThreadStart(delegate { }));
            }
            m_preCheckWorker.RunWorkerAsync(vbg);
        }

        public bool PreCheckBusy()
        {
            return m_preCheckWorker.IsBusy;
        }

        private void m_preCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            PeopleCounterModel.VirtualBlackfinGroup vbfg = e.Argument as PeopleCounterModel.VirtualBlackfinGroup;
            e.Result = null;

            if (vbfg != null)
            {
                // Each device gets an equal, truncated share: three devices give (int)33.33 = 33.
                // That same 33 goes with every per-device report; it is not a running total.
                int incrementPercentage = (int)(100.0 / vbfg.AllVirtualBlackfins.Count);
                e.Result = vbfg;
                foreach (DorlaTia.BlackfinCore.VirtualBlackfin vbf in vbfg.AllVirtualBlackfins)
                {
                    // A failed read clears the result but the loop carries on, so later devices
                    // are still read and a later success does not restore the group.
                    if (!vbf.WriteGetFlashTable())
                    {
                        e.Result = null;
                    }
                    if (m_preCheckWorker.WorkerReportsProgress)
                    {
                        m_preCheckWorker.ReportProgress(incrementPercentage);
                    }
                }
            }
            // The final 100 is sent even when the argument was not a group. Each report is guarded
            // because ReportProgress throws when WorkerReportsProgress is false.
            if (m_preCheckWorker.WorkerReportsProgress)
            {
                m_preCheckWorker.ReportProgress(100);
            }
            return;
        }
    }
}
