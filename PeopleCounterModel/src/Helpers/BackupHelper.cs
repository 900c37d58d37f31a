namespace Helpers
{
    using DorlaTia.BlackfinCore;
    using PeopleCounterModel;
    using System;
    using System.ComponentModel;
    using System.Threading;

    public class BackupHelper
    {
        private BackgroundWorker m_preCheckWorker = new BackgroundWorker();

        public BackupHelper()
        {
            this.m_preCheckWorker.DoWork += new DoWorkEventHandler(this.m_preCheckWorker_DoWork);
        }

        public void AddCompleteHandler(BackupHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            if (workerType == BackupHelperType.PRE_CHECK)
            {
                this.m_preCheckWorker.RunWorkerCompleted += handler;
            }
        }

        public void AddProgressHandler(BackupHelperType workerType, ProgressChangedEventHandler handler)
        {
            if (workerType == BackupHelperType.PRE_CHECK)
            {
                // Progress reporting is switched on only when a progress handler is added.
                this.m_preCheckWorker.WorkerReportsProgress = true;
                this.m_preCheckWorker.ProgressChanged += handler;
            }
        }

        private void m_preCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup group = e.Argument as VirtualBlackfinGroup;
            e.Result = null;
            if (group != null)
            {
                // Each unit in the group reports 100 / count, truncated. An empty group gives
                // infinity here, whose int cast is not reliable.
                int num = (int) (100.0 / group.AllVirtualBlackfins.Count);
                e.Result = group;
                foreach (VirtualBlackfin blackfin in group.AllVirtualBlackfins)
                {
                    // One failed table read marks the whole check failed, but the remaining units
                    // are still read.
                    if (!blackfin.WriteGetFlashTable())
                    {
                        e.Result = null;
                    }
                    if (this.m_preCheckWorker.WorkerReportsProgress)
                    {
                        this.m_preCheckWorker.ReportProgress(num);
                    }
                }
            }
            // 100 is reported even when the group is null or a read failed; success is shown only
            // by a non-null result.
            if (this.m_preCheckWorker.WorkerReportsProgress)
            {
                this.m_preCheckWorker.ReportProgress(100);
            }
        }

        public bool PreCheckBusy()
        {
            return this.m_preCheckWorker.IsBusy;
        }

        public void RemoveCompleteHandler(BackupHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            if (workerType == BackupHelperType.PRE_CHECK)
            {
                this.m_preCheckWorker.RunWorkerCompleted -= handler;
            }
        }

        public void RemoveProgressHandler(BackupHelperType workerType, ProgressChangedEventHandler handler)
        {
            if (workerType == BackupHelperType.PRE_CHECK)
            {
                this.m_preCheckWorker.ProgressChanged -= handler;
            }
        }

        public void StartPreCheck(VirtualBlackfinGroup vbg)
        {
            // Waits until any earlier check has finished, invoking an empty delegate through the
            // model on each pass, because RunWorkerAsync throws while the worker is busy.
            while (this.m_preCheckWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModelMain.Invoke(method);
            }
            this.m_preCheckWorker.RunWorkerAsync(vbg);
        }

        public enum BackupHelperType
        {
            PRE_CHECK
        }
    }
}
