/*
 * Runs the get and set Coldfire network-configuration exchanges for a VirtualBlackfin on two
 * separate BackgroundWorkers, so the caller is not blocked while the device is talked to. A caller
 * picks a worker with ColdfireHelperType, attaches completion and optional progress handlers, then
 * starts the worker with the device. The DoWork handlers wired in the constructor put that same
 * device into e.Result on success, or null on any failure. Each worker is reused for every run, so
 * a start first waits for the previous run of that worker to end.
 */
using System.Linq;
using DorlaTia.BlackfinCore;
using System.ComponentModel;
using PeopleCounterModel;

namespace Helpers
{
    public class ColdfireHelper
    {
        #region Public Enums
        /// <summary>
        /// Selects which of the two workers a handler or start call applies to; a value other than
        /// GET or SET falls to the default branches and changes nothing.
        /// </summary>
        public enum ColdfireHelperType
        {
            GET,
            SET,
        }

        #endregion Public Enums

        #region Public Functions
        public ColdfireHelper()
        {
            // DoWork is attached once here, so every later RunWorkerAsync on either worker runs
            // the matching handler below on a thread-pool thread.
            m_getColdfireSettings.DoWork += new DoWorkEventHandler(m_getColdfireSettings_DoWork);
            m_setColdfireSettings.DoWork += new DoWorkEventHandler(m_setColdfireSettings_DoWork);
        }

        /// <summary>
        /// adds in a complete handler for a background work
        /// </summary>
        /// <param name="workerType">the worker to add it to</param>
        /// <param name="handler">the handler to add</param>
        public void AddCompleteHandler(ColdfireHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case ColdfireHelperType.GET:
                    // Completed handlers get the device in e.Result on success and null when the
                    // argument was not a VirtualBlackfin or the exchange failed; an exception
                    // thrown in DoWork arrives in e.Error instead.
                    m_getColdfireSettings.RunWorkerCompleted += handler;
                    break;
                case ColdfireHelperType.SET:
                    m_setColdfireSettings.RunWorkerCompleted += handler;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// removes a complete handler from worker
        /// </summary>
        /// <param name="workerType">worker to remove from</param>
        /// <param name="handler">the handler to remove</param>
        public void RemoveCompleteHandler(ColdfireHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case ColdfireHelperType.GET:
                    m_getColdfireSettings.RunWorkerCompleted -= handler;
                    break;
                case ColdfireHelperType.SET:
                    m_setColdfireSettings.RunWorkerCompleted -= handler;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// add a progress handler for a background work
        /// </summary>
        /// <param name="workerType">the worker to add it to</param>
        /// <param name="handler">the handler to add</param>
        public void AddProgressHandler(ColdfireHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case ColdfireHelperType.GET:
                    // ReportProgress throws unless this flag is set, so it is turned on with the
                    // first progress handler; the DoWork methods check it before every report.
                    m_getColdfireSettings.WorkerReportsProgress = true;
                    m_getColdfireSettings.ProgressChanged += handler;
                    break;
                case ColdfireHelperType.SET:
                    m_setColdfireSettings.WorkerReportsProgress = true;
                    m_setColdfireSettings.ProgressChanged += handler;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// removes a progress handler from worker
        /// </summary>
        /// <param name="workerType">the worker to remove from</param>
        /// <param name="handler">the handler to remove</param>
        public void RemoveProgressHandler(ColdfireHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case ColdfireHelperType.GET:
                    m_getColdfireSettings.ProgressChanged -= handler;
                    break;
                case ColdfireHelperType.SET:
                    m_setColdfireSettings.ProgressChanged -= handler;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// starts a bakground worker to get the coldfire settings
        /// </summary>
        /// <param name="vbf">the device to read</param>
        public void StartGetColdfireSettings(VirtualBlackfin vbf) 
        {

            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so this
            // loops until the previous get run ends, calling PeopleCounterModelMain.Invoke with an
            // empty action on each pass.
            while (m_getColdfireSettings.IsBusy)
            {
                PeopleCounterModelMain.Invoke(() => { });
            }
            m_getColdfireSettings.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// starts a bakground worker to set the coldfire
        /// </summary>
        /// <param name="vbf">the device to set</param>
        public void StartSetColdfireSettings(VirtualBlackfin vbf)
        {
            // Same wait as in StartGetColdfireSettings, for the set worker.
            while (m_setColdfireSettings.IsBusy)
            {
                PeopleCounterModelMain.Invoke(() => { });
            }
            m_setColdfireSettings.RunWorkerAsync(vbf);
        }

        #endregion Public Functions

        #region Private Functions

        void m_setColdfireSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null or non-VirtualBlackfin argument leaves Result null, so completion handlers
            // see a failure and only the 100 percent report is made.
            VirtualBlackfin currentVBF = e.Argument as VirtualBlackfin;

            e.Result = null;

            if (null != currentVBF)
            {
                // Result is set first and cleared by either check below: the write must return
                // true, and IPBoardData.SetPassed must then be true.
                e.Result = currentVBF;

                if (m_setColdfireSettings.WorkerReportsProgress)
                {
                    // Progress steps are fixed at 25 before the write, 75 after it and 100 at the
                    // end, whatever the outcome.
                    m_setColdfireSettings.ReportProgress(25);
                }

                if (!currentVBF.WriteSetColdfireNetConfig())
                {
                    e.Result = null;
                }
                else
                {
                    // SetPassed is read only after a successful write; a failed write has already
                    // cleared Result.
                    if (!currentVBF.IPBoardData.SetPassed)
                    {
                        e.Result = null;
                    }
                }

                if (m_setColdfireSettings.WorkerReportsProgress)
                {
                    m_setColdfireSettings.ReportProgress(75);
                }
            }

            if (m_setColdfireSettings.WorkerReportsProgress)
            {
                m_setColdfireSettings.ReportProgress(100);
            }
        }

        /// <summary>
        /// Mirrors m_setColdfireSettings_DoWork, but calls WriteGetColdfireNetConfig and checks
        /// IPBoardData.GetPassed.
        /// </summary>
        void m_getColdfireSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin currentVBF = e.Argument as VirtualBlackfin;

            e.Result = null;

            if (null != currentVBF)
            {
                e.Result = currentVBF;

                if (m_getColdfireSettings.WorkerReportsProgress)
                {
                    m_getColdfireSettings.ReportProgress(25);
                }

                if (!currentVBF.WriteGetColdfireNetConfig())
                {
                    e.Result = null;
                }
                else
                {
                    if (!currentVBF.IPBoardData.GetPassed)
                    {
                        e.Result = null;
                    }
                }

                if (m_getColdfireSettings.WorkerReportsProgress)
                {
                    m_getColdfireSettings.ReportProgress(75);
                }
            }

            if (m_getColdfireSettings.WorkerReportsProgress)
            {
                m_getColdfireSettings.ReportProgress(100);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Created with the instance and reused for every run; WorkerSupportsCancellation keeps its
        /// default of false, so these runs cannot be cancelled.
        /// </summary>
        BackgroundWorker m_getColdfireSettings = new BackgroundWorker();
        BackgroundWorker m_setColdfireSettings = new BackgroundWorker();

        #endregion Helpers
    }
}
