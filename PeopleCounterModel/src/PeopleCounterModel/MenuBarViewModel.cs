/*
 * Exposes menu-bar actions on the current VirtualBlackfin group to the view: making every unit
 * permanent, resetting or flipping count lines, and running a backup. Each action checks that
 * Model is set, then hands the group or its master to MenuBarHelper or BackupHelper, whose
 * background workers do the work. The constructor wires this class's handlers to those workers
 * once. The handlers turn each worker's completion into a single pass flag and its progress into a
 * percentage or a text string, and raise them again as this class's own events for the view to
 * subscribe to.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using DorlaTia.BlackfinCore;
using Translations.Resources;
using System.Windows;
using Helpers;

namespace PeopleCounterModel
{
    public class MenuBarViewModel : ViewModelBase
    {

        #region Public Events
        /// <summary>
        /// Raised with true only when the worker finished without an exception, was not cancelled
        /// and produced a non-null result.
        /// </summary>
        public delegate void MakeAllPermCompleteDelegate(bool pass);
        public event MakeAllPermCompleteDelegate MakeAllPermCompleteEvent;
        public delegate void MakeAllPermProgressDelegate(int percent);
        public event MakeAllPermProgressDelegate MakeAllPermProgressEvent;

        public delegate void PreCheckCompleteDelegate(bool pass);
        public event PreCheckCompleteDelegate PreCheckCompleteEvent;
        public delegate void PreCheckProgressDelegate(int percent);
        public event PreCheckProgressDelegate PreCheckProgressEvent;

        public delegate void WriteCountLinesCompleteDelegate(bool pass);
        public event WriteCountLinesCompleteDelegate WriteCountLinesCompleteEvent;
        /// <summary>
        /// Progress for count-line writing carries the worker's UserState as text rather than a
        /// percentage.
        /// </summary>
        public delegate void WriteCountLinesProgressDelegate(string dataString);
        public event WriteCountLinesProgressDelegate WriteCountLinesProgressEvent;

        #endregion Public Events

        #region Helpers

        MenuBarHelper m_menuBarHelper = new MenuBarHelper();
        BackupHelper m_backupHelper = new BackupHelper();
        #endregion Helpers

        #region Public Fucntions
        /// <summary>
        /// initializes the helper
        /// </summary>
        public MenuBarViewModel()
        {
            // These handlers are attached for the life of the helpers and are not removed anywhere
            // here, so the events below fire for every run started through this instance.
            m_menuBarHelper.AddCompleteHandler(MenuBarHelper.MenuBarHelperWorkerType.MAKE_ALL_PERM, MakeAllPermComplete);
            m_menuBarHelper.AddProgressHandler(MenuBarHelper.MenuBarHelperWorkerType.MAKE_ALL_PERM, MakeAllPermProgress);

            m_menuBarHelper.AddCompleteHandler(MenuBarHelper.MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO, WriteCountLinesComplete);
            m_menuBarHelper.AddProgressHandler(MenuBarHelper.MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO, WriteCountLinesProgress);

            m_backupHelper.AddCompleteHandler(BackupHelper.BackupHelperType.PRE_CHECK, PreCheckComplete);
            m_backupHelper.AddProgressHandler(BackupHelper.BackupHelperType.PRE_CHECK, PreCheckProgress);
        }

        /// <summary>
        /// starts background worker to set unit permanent
        /// </summary>
        public void MakeAllPerm()
        {
            if (null == Model)
            {
                // Each public action throws a plain Exception when no Model is set, before any
                // worker is started.
                throw new Exception("MenuBarViewModel MakeAllPerm model null");
            }

            // The whole group is passed here, whereas ResetCountlines and FlipLineN act only on
            // the group's master unit.
            m_menuBarHelper.StartPermAllUnitsWorker(Model.CurrentVirtualBlackfinGroup);
        }

        /// <summary>
        /// starts background worker to reset countlines
        /// </summary>
        public void ResetCountlines()
        {
            if (null == Model)
            {
                throw new Exception("MenuBarViewModel ResetCountlines model null");
            }

            m_menuBarHelper.StartResetLines(Model.CurrentVirtualBlackfinGroup.Master);
        }

        /// <summary>
        /// starts background worker to flip a countlines direction
        /// </summary>
        /// <param name="n">the number to flip</param>
        public void FlipLineN(int n)
        {
            if (null == Model)
            {
                throw new Exception("MenuBarViewModel FlipLineN model null");
            }

            m_menuBarHelper.StartFlipLineN(Model.CurrentVirtualBlackfinGroup.Master, n);
        }

        /// <summary>
        /// starts backup
        /// </summary>
        public void StartBackup()
        {
            if (null == Model)
            {
                throw new Exception("MenuBarViewModel Backup model null");
            }

            // Only the pre-check starts here; its result arrives through PreCheckCompleteEvent,
            // and the backup file is written separately by EndBackup.
            m_backupHelper.StartPreCheck(Model.CurrentVirtualBlackfinGroup);
        }

        /// <summary>
        /// ends backup
        /// </summary>
        public void EndBackup()
        {
            if (null == Model)
            {
                throw new Exception("MenuBarViewModel Backup model null");
            }

            // The success message is shown only when BackupFile returns true; a false return shows
            // nothing here.
            if (Model.FileOps.BackupFile(Model.CurrentVirtualBlackfinGroup))
            {
                MessageBox.Show(Translations.Resources.Translations.BACKUP_OVERWRITE_SUCCESS);
            }
        }

        /// <summary>
        /// an enum referring to backboard types that are allowed to use this tool
        /// </summary>
        public enum BACKBOARD_TYPE
        {
            IP,
            RELAY,
            UNSUPPORTED
        };

        /// <summary>
        /// gets the backbard type of the master
        /// </summary>
        public BACKBOARD_TYPE GetBackboardType()
        {
            if (null == Model)
            {
                throw new Exception("MenuBarViewModel FlipLineN model null");
            }

            // The comparison is exact and case-sensitive, so a value such as "ip" or a null Board
            // falls through to UNSUPPORTED.
            if ("IP" == Model.CurrentVirtualBlackfinGroup.Master.Board)
            {
                return BACKBOARD_TYPE.IP;
            }
            else if ("Relay" == Model.CurrentVirtualBlackfinGroup.Master.Board)
            {
                return BACKBOARD_TYPE.RELAY;
            }
            else
            {
                return BACKBOARD_TYPE.UNSUPPORTED;
            }
        }

        #endregion Public Functions

        #region Private Functions

        void PreCheckComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null != PreCheckCompleteEvent)
            {
                // Example: a worker that returned without error but left Result null reports
                // false, the same as one that threw.
                PreCheckCompleteEvent(null == e.Error && !e.Cancelled && null != e.Result);
            }
        }

        void PreCheckProgress(object sender, ProgressChangedEventArgs e)
        {
            // Each handler raises its event only when something has subscribed, so a run with no
            // listener raises nothing.
            if (null != PreCheckProgressEvent)
            {
                PreCheckProgressEvent(e.ProgressPercentage);
            }
        }

        void MakeAllPermComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null != MakeAllPermCompleteEvent)
            {
                MakeAllPermCompleteEvent(null == e.Error && !e.Cancelled && null != e.Result);
            }
        }

        void MakeAllPermProgress(object sender, ProgressChangedEventArgs e)
        {
            if (null != MakeAllPermProgressEvent)
            {
                MakeAllPermProgressEvent(e.ProgressPercentage);
            }
        }

        void WriteCountLinesComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null != WriteCountLinesCompleteEvent)
            {
                WriteCountLinesCompleteEvent(null == e.Error && !e.Cancelled && null != e.Result);
            }
        }

        /// <summary>
        /// WriteCountLinesProgress
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        void WriteCountLinesProgress(object sender, ProgressChangedEventArgs e)
        {
            if (null != WriteCountLinesProgressEvent)
            {
                // The cast accepts a string or null UserState; any other type throws
                // InvalidCastException in this handler.
                WriteCountLinesProgressEvent((string)e.UserState);
            }
        }

        #endregion Private Functions
    }
}
