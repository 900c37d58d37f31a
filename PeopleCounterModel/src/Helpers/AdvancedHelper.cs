/*
 * Writes a fixed set of flash-table settings to every unit of a VirtualBlackfinGroup on one
 * BackgroundWorker, off the caller's thread. Callers attach completion and progress handlers by
 * worker type, then call StartSetSettings. The group goes to DoWork as the worker argument and
 * comes back as the completion result. Progress is reported at 25, then 75, then rises to 99
 * during a closing delay.
 */
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;

namespace Helpers
{
    public class AdvancedHelper
    {
        /// <summary>
        /// Selects which worker a handler call targets; SET_SETTINGS is the only member, so any
        /// other value changes nothing.
        /// </summary>
        public enum AdvancedHelperType
        {
            SET_SETTINGS = 0
        }

        /// <summary>
        /// Shared by every StartSetSettings call, so only one run can be in flight; attached
        /// handlers stay attached across runs until removed.
        /// </summary>
        private BackgroundWorker m_setSettingsWorker = new BackgroundWorker();

        public AdvancedHelper()
        {
            m_setSettingsWorker.DoWork += new DoWorkEventHandler(m_setSettingsWorker_DoWork);
        }

        public void AddCompleteHandler( AdvancedHelperType workerType, RunWorkerCompletedEventHandler handler )
        {
            switch ( workerType )
            {
                case AdvancedHelperType.SET_SETTINGS:
                    m_setSettingsWorker.RunWorkerCompleted += handler;
                    break;
            }
        }

        public void RemoveCompleteHandler( AdvancedHelperType workerType, RunWorkerCompletedEventHandler handler )
        {
            switch ( workerType )
            {
                case AdvancedHelperType.SET_SETTINGS:
                    m_setSettingsWorker.RunWorkerCompleted -= handler;
                    break;
            }
        }

        /// <summary>
        /// Also turns on WorkerReportsProgress, which DoWork checks before each ReportProgress
        /// call; removing the handler does not turn it back off.
        /// </summary>
        public void AddProgressHandler( AdvancedHelperType workerType, ProgressChangedEventHandler handler )
        {
            switch ( workerType )
            {
                case AdvancedHelperType.SET_SETTINGS:
                    m_setSettingsWorker.WorkerReportsProgress = true;
                    m_setSettingsWorker.ProgressChanged += handler;
                    break;
            }
        }

        public void RemoveProgressHandler( AdvancedHelperType workerType, ProgressChangedEventHandler handler )
        {
            switch ( workerType )
            {
                case AdvancedHelperType.SET_SETTINGS:
                    m_setSettingsWorker.ProgressChanged -= handler;
                    break;
            }
        }

        /// <summary>
        /// RunWorkerAsync throws while the worker is busy, so this loops until any previous run
        /// finishes, calling PeopleCounterModelMain.Invoke with an empty delegate on each pass.
        /// </summary>
        public void StartSetSettings( VirtualBlackfinGroup vbg )
        {
            while ( m_setSettingsWorker.IsBusy )
            {
                PeopleCounterModelMain.Invoke( new ThreadStart( delegate { } ) );
            }

            m_setSettingsWorker.RunWorkerAsync( vbg );
        }

        /// <summary>
        /// Runs on the worker thread. A null or non-group argument skips the writes and leaves the
        /// result null. Otherwise the result starts as the group and becomes null if any unit's
        /// WriteSetFlashTableEntrys returns false. The remaining units are still written after a
        /// failure.
        /// </summary>
        void m_setSettingsWorker_DoWork( object sender, DoWorkEventArgs e )
        {
            VirtualBlackfinGroup vbfg = e.Argument as VirtualBlackfinGroup;
            List<ushort> flashKeys = new List<ushort>();
            flashKeys.Add( (ushort)Flash_Key.ReTracker_Spread );
            flashKeys.Add( (ushort)Flash_Key.ReTracker_CoupleDetect );
            flashKeys.Add( (ushort)Flash_Key.Tracker_MotionVal );
            flashKeys.Add( (ushort)Flash_Key.Counter_OpMode );
            flashKeys.Add( (ushort)Flash_Key.ReTracker_DiscPresent );
            flashKeys.Add( 0xFFFF );

            e.Result = null;

            if ( vbfg != null )
            {
                e.Result = vbfg;

                if ( m_setSettingsWorker.WorkerReportsProgress )
                {
                    m_setSettingsWorker.ReportProgress( 25 );
                }

                foreach ( VirtualBlackfin vbf in vbfg.AllVirtualBlackfins )
                {
                    if ( vbf.WriteSetFlashTableEntrys( flashKeys ) == false )
                    {
                        e.Result = null;
                    }
                }

                if ( m_setSettingsWorker.WorkerReportsProgress )
                {
                    m_setSettingsWorker.ReportProgress( 75 );
                }
            }

            // Runs even when no group was given: 25 passes of 40 ms, about one second, reporting
            // 75 through 99.
            for ( int i = 0; i < 25; ++i )
            {
                Thread.Sleep( 40 );

                if ( m_setSettingsWorker.WorkerReportsProgress )
                {
                    m_setSettingsWorker.ReportProgress( 75 + i );
                }
            }
        }
    }
}
