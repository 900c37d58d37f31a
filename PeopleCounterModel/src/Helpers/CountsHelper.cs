/*
 * Runs a stream-count reset for one VirtualBlackfin on a single BackgroundWorker, away from the
 * calling thread. Callers attach completion and progress handlers by enum value, then call
 * StartResetCounts. DoWork receives the unit as the worker argument and returns it as Result only
 * when WriteResetStreamCounts reports success.
 */
using System.ComponentModel;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;

namespace Helpers
{
    /// <summary>
    /// Runs the count reset on a background worker. A completion handler gets the unit as Result,
    /// or null if none was passed.
    /// </summary>
    public class CountsHelper
    {
        /// <summary>
        /// RESET_COUNTS is the only value, so every switch below has one working branch, and any
        /// other value, such as a cast integer, returns without doing anything.
        /// </summary>
        public enum CountsHelperType
        {
            RESET_COUNTS
        }
       
        public void AddCompleteHandler(CountsHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case CountsHelperType.RESET_COUNTS:
                    m_resetCounts.RunWorkerCompleted += handler;
                    break;
                default:
                    return;
            }
        }

        public void RemoveCompleteHandler(CountsHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case CountsHelperType.RESET_COUNTS:
                    m_resetCounts.RunWorkerCompleted -= handler;
                    break;
                default:
                    return;
            }
        }

        public void AddProgressHandler(CountsHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case CountsHelperType.RESET_COUNTS:
                    // Progress reporting stays on after RemoveProgressHandler, which only detaches
                    // the handler.
                    m_resetCounts.WorkerReportsProgress = true;
                    m_resetCounts.ProgressChanged += handler;
                    break;
                default:
                    return;
            }
        }

        public void RemoveProgressHandler(CountsHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case CountsHelperType.RESET_COUNTS:
                    m_resetCounts.ProgressChanged -= handler;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Waits for any earlier reset to finish before starting, because RunWorkerAsync throws
        /// while the worker is busy.
        /// </summary>
        public void StartResetCounts(VirtualBlackfin vbf)
        {
            while (m_resetCounts.IsBusy)
            {
                // Each pass makes an empty Invoke call and then checks IsBusy again, so the loop
                // ends only after the earlier run has finished.
                PeopleCounterModelMain.Invoke(delegate() { return; });
            }

            m_resetCounts.RunWorkerAsync(vbf);
        }

        private void m_resetCounts_DoWork(object sender, DoWorkEventArgs e)
        {
            var vbf = e.Argument as VirtualBlackfin;
            e.Result = null;

            if (vbf != null)
            {
                // Result stays null when the unit does not confirm the reset.
                e.Result = vbf.WriteResetStreamCounts() ? vbf : null;
            }
        }

        /// <summary>
        /// One worker is created with the helper and reused for every reset, so handlers added once
        /// stay attached across runs.
        /// </summary>
        private BackgroundWorker m_resetCounts = new BackgroundWorker();

        public CountsHelper()
        {
            // DoWork is wired here, so it is attached before any handler can be added or a reset
            // started.
            m_resetCounts.DoWork += new DoWorkEventHandler(m_resetCounts_DoWork);
        }
    }
}
