/*
 * Writes a fixed set of flash table entries to one device on a background worker and reports each
 * stage as a translated message. The constructor wires DoWork, reads the three messages and builds
 * the id list once. Callers add handlers and then call StartUpdateCountlines. The completion
 * handler gets the device as Result on success, or null on failure.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Helpers
{
    public class GroundPlaneHelper
    {
        public enum GroundPlaneHelperType
        {
            COUNTLINE_UPDATE
        }

        private BackgroundWorker m_countlineUpdate = new BackgroundWorker();
        /// <summary>
        /// The constructor builds this id list once, nothing changes it afterwards, and every run
        /// passes it to WriteSetFlashTableEntrys.
        /// </summary>
        private List<ushort> m_flashIds = new List<ushort>();

        /// <summary>
        /// These messages reach progress handlers as UserState. The percentage is always 0, so the
        /// string is the only thing that tells the stages apart.
        /// </summary>
        private string m_messageboxUpdatingCountlines = "";
        private string m_messageboxUpdateFailed = "";
        private string m_messageboxApplied = "";

        public GroundPlaneHelper()
        {
            m_countlineUpdate.DoWork += new DoWorkEventHandler(m_countlineUpdate_DoWork);

            m_messageboxUpdatingCountlines = Translations.Resources.Translations.UPDATING_COUNTLINES;
            m_messageboxUpdateFailed = Translations.Resources.Translations.UPDATE_FAILED;
            m_messageboxApplied = Translations.Resources.Translations.APPLIED;

            //Build up our list of ReservedGroundPlaneData to cross our available devices with
            for (ushort i = (ushort)DorlaTia.BlackfinCore.Flash_Key.Counter_Linedef0; i < 7176; i++)
            {
                // The loop adds every id from Counter_Linedef0 up to 7175 inclusive. It adds
                // nothing if Counter_Linedef0 is already 7176 or above.
                m_flashIds.Add(i);
            }
            //need to add the configured ground plane id to the list or the BlackfinCore will not know which ID to set
            m_flashIds.Add(65535);
        }

        public void AddCompleteHandler(GroundPlaneHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case GroundPlaneHelperType.COUNTLINE_UPDATE:
                    m_countlineUpdate.RunWorkerCompleted += handler;
                    break;
                default:
                    break;
            }
        }
        public void RemoveCompleteHandler(GroundPlaneHelperType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case GroundPlaneHelperType.COUNTLINE_UPDATE:
                    m_countlineUpdate.RunWorkerCompleted -= handler;
                    break;
                default:
                    break;
            }
        }

        public void AddProgressHandler(GroundPlaneHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case GroundPlaneHelperType.COUNTLINE_UPDATE:
                    // Progress reporting is turned on only when a progress handler is added, and
                    // removing that handler does not turn it off.
                    m_countlineUpdate.WorkerReportsProgress = true;
                    m_countlineUpdate.ProgressChanged += handler;
                    break;
                default:
                    break;
            }
        }
        public void RemoveProgressHandler(GroundPlaneHelperType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case GroundPlaneHelperType.COUNTLINE_UPDATE:
                    m_countlineUpdate.ProgressChanged -= handler;
                    break;
                default:
                    break;
            }
        }

        public void StartUpdateCountlines(DorlaTia.BlackfinCore.VirtualBlackfin vbf)
        {
            // RunWorkerAsync throws while a run is in flight, so this loop waits, calling Invoke
            // with an empty delegate on each pass, until the worker is free.
            while (m_countlineUpdate.IsBusy)
            {
                PeopleCounterModel.PeopleCounterModelMain.Invoke(new ThreadStart(delegate { }));
            }
            m_countlineUpdate.RunWorkerAsync(vbf);
        }

        private void m_countlineUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            DorlaTia.BlackfinCore.VirtualBlackfin vbf = e.Argument as DorlaTia.BlackfinCore.VirtualBlackfin;
            // Result stays null when the argument is not a device, and then no progress is sent.
            // Every ReportProgress call is guarded because it throws when WorkerReportsProgress is
            // false.
            e.Result = null;

            if (vbf != null)
            {
                //Show user something is happening while writing countline information
                e.Result = vbf;
                if (m_countlineUpdate.WorkerReportsProgress)
                {
                    m_countlineUpdate.ReportProgress(0, m_messageboxUpdatingCountlines);
                }

                // One call writes the whole id list. A false return clears the result, so the
                // completion handler sees null after the failure message has been reported.
                if (vbf.WriteSetFlashTableEntrys(m_flashIds) == false)
                {
                    e.Result = null;
                    if (m_countlineUpdate.WorkerReportsProgress)
                    {
                        m_countlineUpdate.ReportProgress(0, m_messageboxUpdateFailed);
                    }
                }
                else
                {
                    if (m_countlineUpdate.WorkerReportsProgress)
                    {
                        m_countlineUpdate.ReportProgress(0, m_messageboxApplied);
                    }
                }
            }
            return;
        }
    }
}
