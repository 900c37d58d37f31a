/*
 * Turns each device's event log in the current group into a per-unit list of timestamped error and
 * warning lines with counts, for display. It also forwards the helper's background diagnostic runs
 * to its own events. The constructor subscribes to the helper's workers, and the three start
 * methods hand the current group to the helper. When a get or reset run completes, the callbacks
 * raise the matching event and announce that the lists and totals have changed. PerUnitInfo is
 * rebuilt from the logs on every read, and both totals read it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using Helpers;

namespace PeopleCounterModel
{
    public class WarningsAndErrorsViewModel : ViewModelBase
    {
        /// <summary>
        /// These translated labels are read into statics once, when the class is first used, so
        /// every instance shares them.
        /// </summary>
        private static string fatalError = Translations.Resources.Translations.FATAL_ERROR;
        private static string set = Translations.Resources.Translations.SET;
        private static string clear = Translations.Resources.Translations.CLEAR;
        private static string stillAt = Translations.Resources.Translations.STILL_AT;

        private static string idNotConfigured = Translations.Resources.Translations.ID_NOT_CONFIGURED;
        private static string nodeNotResponding = Translations.Resources.Translations.NODE_NOT_RESPONDING;
        private static string nodeNotPolled = Translations.Resources.Translations.NODE_NOT_POLLED;
        private static string idClash = Translations.Resources.Translations.ID_CLASH;
        private static string overlappingUnits = Translations.Resources.Translations.OVERLAPPING_UNITS;
        private static string excessVoltage = Translations.Resources.Translations.EXCESS_VOLTAGE;
        private static string stringWarningLevel = Translations.Resources.Translations.WARNING_LEVEL;

        public enum ErrorAndWarningFileSaveResult
        {
            PASS,
            CANCELED,
            FAIL_SAVE_ERROR
        }

        /// <summary>
        /// Each get builds a new list with no caching, so every read walks every device log again.
        /// </summary>
        public List<WarningsAndErrorsPerUnitInfo> PerUnitInfo
        {
            get
            {
                //Create listing to populate datagrid
                List<WarningsAndErrorsPerUnitInfo> retVal = new List<WarningsAndErrorsPerUnitInfo>();

                //Ensure data is available
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    //for every known device, create an entry to display in the FullLogFrame_DataGrid              
                    foreach (DorlaTia.BlackfinCore.VirtualBlackfin aVbf in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        WarningsAndErrorsPerUnitInfo aPerUnitInfo = new WarningsAndErrorsPerUnitInfo();
                        int TotalErrors = 0;
                        int TotalWarnings = 0;
                        aPerUnitInfo.CanID = aVbf.FlashTable.ID;
                        aPerUnitInfo.AssociatedVbf = aVbf;
                        // A unit whose DeviceLog.Entries is null gets no row at all, because the
                        // Add sits inside this check. An empty log still yields a row with zero
                        // counts.
                        if (aVbf.DeviceLog.Entries != null)
                        {
                            foreach (DorlaTia.BlackfinCore.LogEntry aLogEntry in aVbf.DeviceLog.Entries.Values)
                            {
                                // The time is kept as UTC and formatted with the current culture;
                                // it is not converted to local time.
                                DateTime tm = IxtaRiaToDateTime(aLogEntry.TimeStamp);

                                //if device entry is an error
                                if ((aLogEntry.Type & (0x0080 << 16)) == (0x0080 << 16))
                                {
                                    //put in warnings and errors string with msg type, time stamp
                                    TotalErrors++;
                                    // The error test runs first, so a Type with both the 0x800000
                                    // and 0x400000 bits set counts as an error. The line shows
                                    // Type in hex: for example, 0x800012 is shown as [0x800012].
                                    aPerUnitInfo.WarningsAndErrorsList.Add("[" + tm.ToShortDateString() + " " + tm.ToShortTimeString() + "]" + fatalError + " [0x" + aLogEntry.Type.ToString("X") + "]");
                                }
                                else if ((aLogEntry.Type & (0x0040 << 16)) == (0x0040 << 16))
                                {
                                    // Only these three warning types are shown and counted. Any
                                    // other Type with the 0x400000 bit set is skipped entirely.
                                    if (aLogEntry.Type == 0x400003 || aLogEntry.Type == 0x400004 || aLogEntry.Type == 0x400009)
                                    {
                                        string onscreenEntry = "[" + tm.ToShortDateString() + " " + tm.ToShortTimeString() + "] ";
                                        if (aLogEntry.Type == 0x400003)
                                        {
                                            onscreenEntry += set + ": ";
                                        }
                                        if (aLogEntry.Type == 0x400004)
                                        {
                                            onscreenEntry += clear + ": ";
                                        }
                                        if (aLogEntry.Type == 0x400009)
                                        {
                                            onscreenEntry += stillAt + ": ";
                                        }

                                        int warningCode = 0;
                                        // Data must hold at least four bytes, and ReadInt32 reads
                                        // them little-endian: bytes 02 00 00 00 give code 2. A
                                        // shorter array makes ReadInt32 throw
                                        // EndOfStreamException.
                                        MemoryStream ms = new MemoryStream(aLogEntry.Data);
                                        BinaryReader br = new BinaryReader(ms);

                                        //Ensure we can find the warning content key
                                        warningCode = br.ReadInt32();

                                        switch(warningCode)
                                        {
                                            case 1:
                                                onscreenEntry += idNotConfigured;
                                                break;
                                            case 2:
                                                onscreenEntry += nodeNotResponding;
                                                break;
                                            case 3:
                                                onscreenEntry += nodeNotPolled;
                                                break;
                                            case 4:
                                                onscreenEntry += idClash;
                                                break;
                                            case 5:
                                                onscreenEntry += overlappingUnits;
                                                break;
                                            case 6:
                                                onscreenEntry += excessVoltage;
                                                break;
                                            default:
                                                // Codes of 7 and up are shown with their number, so
                                                // 9 appends the warning-level label and then [9]. A
                                                // zero or negative code leaves only the prefix, but
                                                // the entry is still counted.
                                                if(warningCode >= 7)
                                                {
                                                    onscreenEntry += stringWarningLevel + "[" + warningCode.ToString() + "]";
                                                }
                                                break;

                                        }
                                        TotalWarnings++;
                                        aPerUnitInfo.WarningsAndErrorsList.Add(onscreenEntry);
                                    }
                                }
                            }
                            // The counts are stored per unit so that the totals below can sum
                            // them.
                            aPerUnitInfo.TotalErrors = TotalErrors;
                            aPerUnitInfo.TotalWarnings = TotalWarnings;
                            retVal.Add(aPerUnitInfo);
                        }
                    }
                }
                return retVal;
            }
        }

        public int TotalWarnings
        {
            get
            {
                int retVal = 0;
                // Each total re-reads PerUnitInfo, so it rebuilds every row and re-parses every
                // log just to sum one field.
                foreach (WarningsAndErrorsPerUnitInfo unitInfo in PerUnitInfo)
                {
                    retVal += unitInfo.TotalWarnings;
                }
                return retVal;
            }            
        }

        public int TotalErrors
        {
            get
            {
                int retVal = 0;
                foreach (WarningsAndErrorsPerUnitInfo unitInfo in PerUnitInfo)
                {
                    retVal += unitInfo.TotalErrors;
                }
                return retVal;
            }
        }


        public delegate void GetAllUnitsDiagnosticsProgressDelegate(int percent);
        /// <summary>
        /// The progress events carry only the percentage. The full variant adds a flag that tells
        /// whether the reset phase is being reported.
        /// </summary>
        public event GetAllUnitsDiagnosticsProgressDelegate GetAllUnitsDiagnosticsProgressEvent;
        public delegate void GetAllUnitsDiagnosticsCompletedDelegate(bool pass);
        public event GetAllUnitsDiagnosticsCompletedDelegate GetAllUnitsDiagnosticsCompletedEvent;

        public delegate void GetAllUnitsFullDiagnosticsProgressDelegate(int percent, bool reset);
        public event GetAllUnitsFullDiagnosticsProgressDelegate GetAllUnitsFullDiagnosticsProgressEvent;
        public delegate void GetAllUnitsFullDiagnosticsCompletedDelegate(bool pass);
        public event GetAllUnitsFullDiagnosticsCompletedDelegate GetAllUnitsFullDiagnosticsCompletedEvent;

        public delegate void ResetAllUnitsDiagnosticsCompletedDelegate(bool pass);
        public event ResetAllUnitsDiagnosticsCompletedDelegate ResetAllUnitsDiagnosticsCompletedEvent;

        /// <summary>
        /// One helper owns the three diagnostic workers. Its handlers are attached once, in the
        /// constructor, and never removed.
        /// </summary>
        Helpers.WarningsAndErrorsHelper m_warningsAndErrorsHelper = new Helpers.WarningsAndErrorsHelper();

        public WarningsAndErrorsViewModel()
        {
            // The reset run gets only a completion handler, so this class raises no progress event
            // for it.
            m_warningsAndErrorsHelper.AddCompleteHandler(WarningsAndErrorsHelper.WarningsAndErrorsHelperWorkerType.RESET_ALL_DIAGNOSTICS, ResetAllUnitsDiagnosticsCompleted);
            m_warningsAndErrorsHelper.AddProgressHandler(WarningsAndErrorsHelper.WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS, GetAllUnitsDiagnosticsProgress);
            m_warningsAndErrorsHelper.AddCompleteHandler(WarningsAndErrorsHelper.WarningsAndErrorsHelperWorkerType.GET_ALL_DIAGNOSTICS, GetAllUnitsDiagnosticsCompleted);
            m_warningsAndErrorsHelper.AddProgressHandler(WarningsAndErrorsHelper.WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS, GetAllUnitsFullDiagnosticsProgress);
            m_warningsAndErrorsHelper.AddCompleteHandler(WarningsAndErrorsHelper.WarningsAndErrorsHelperWorkerType.GET_ALL_FULL_DIAGNOSTICS, GetAllUnitsFullDiagnosticsCompleted);
        }

        public void GetAllUnitsDiagnostics()
        {
            // Throws a plain Exception when Model is null. Otherwise the current group is passed
            // on without a check, even if it is null.
            if(Model == null)
            {
                throw new Exception("WarningsAndErrorsViewModel GetAllUnitsDiagnostics model null");
            }
            m_warningsAndErrorsHelper.StartGetAllUnitsDiagnostics(Model.CurrentVirtualBlackfinGroup);
        }

        public void ResetAllUnitsDiagnotics()
        {
            if(Model == null)
            {
                throw new Exception("WarningsAndErrorsViewModel ResetAllUnitsDiagnotics model null");
            }

            m_warningsAndErrorsHelper.StartResetAllUnitsDiagnostics(Model.CurrentVirtualBlackfinGroup);
        }

        public void GetAllUnitsFullDiagnostics()
        {
            if(Model == null)
            {
                throw new Exception("WarningsAndErrorsViewModel GetAllUnitsFullDiagnostics model null");
            }

            m_warningsAndErrorsHelper.StartGetAllUnitsFullDiagnostics(Model.CurrentVirtualBlackfinGroup);
        }


        /// <summary>
        /// Warnings and Errors log save. 
        /// </summary>
        public ErrorAndWarningFileSaveResult SaveErrorAndWarningLog()
        {
            // This check sits outside the try, so a null model propagates as an exception rather
            // than becoming FAIL_SAVE_ERROR.
            if(Model == null)
            {
                throw new Exception("WarningsAndErrorsViewModel SaveErrorAndWarningLog model null");
            }
            
            //file operation to save error log, return false if save failed somewhere, or user canceled
            try
            {
                // A false return maps to CANCELED and any exception from the backup maps to
                // FAIL_SAVE_ERROR; only a true return gives PASS.
                if (Model.FileOps.BackupErrorAndWarningFile(Model.CurrentVirtualBlackfinGroup) == false)
                {
                    return ErrorAndWarningFileSaveResult.CANCELED;
                }
            }
            catch (Exception)
            {
                return ErrorAndWarningFileSaveResult.FAIL_SAVE_ERROR;
            }
            return ErrorAndWarningFileSaveResult.PASS;
          }

        #region Callbacks
        private void GetAllUnitsDiagnosticsProgress(object sender, ProgressChangedEventArgs e)
        {
            // Each event is checked for null because raising an event that has no subscribers
            // would throw NullReferenceException.
            if (GetAllUnitsDiagnosticsProgressEvent != null)
            {
                GetAllUnitsDiagnosticsProgressEvent(e.ProgressPercentage);
            }
        }
        private void GetAllUnitsDiagnosticsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (GetAllUnitsDiagnosticsCompletedEvent != null)
            {
                // A pass needs no error, no cancel and a non-null Result. The short-circuit order
                // matters, because reading Result throws when Error is set or the run was
                // cancelled.
                GetAllUnitsDiagnosticsCompletedEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
            // The notifications are sent whether the run passed or not, so bound views re-read
            // PerUnitInfo and both totals after every get run.
            NotifyPropertyChanged("PerUnitInfo");
            NotifyPropertyChanged("TotalWarnings");
            NotifyPropertyChanged("TotalErrors");
        }
        private void GetAllUnitsFullDiagnosticsProgress(object sender, ProgressChangedEventArgs e)
        {
            // UserState is cast to string, and only the literal "reset" sets the flag. Null or any
            // other string gives false, and a UserState that is not a string would throw
            // InvalidCastException.
            if (GetAllUnitsFullDiagnosticsProgressEvent != null)
            {
                //Handle displaying various strings
                if ((string)e.UserState == "reset")
                {
                    GetAllUnitsFullDiagnosticsProgressEvent(e.ProgressPercentage, true);
                }
                else
                {
                    GetAllUnitsFullDiagnosticsProgressEvent(e.ProgressPercentage, false);
                }

            }
        }
        private void GetAllUnitsFullDiagnosticsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Unlike the other two completions, this one sends no property-change notifications.
            if (GetAllUnitsFullDiagnosticsCompletedEvent != null)
            {
                GetAllUnitsFullDiagnosticsCompletedEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }
        private void ResetAllUnitsDiagnosticsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ResetAllUnitsDiagnosticsCompletedEvent != null)
            {
                ResetAllUnitsDiagnosticsCompletedEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
            // After a reset, the lists and totals are rebuilt from whatever the device logs now
            // hold.
            NotifyPropertyChanged("PerUnitInfo");
            NotifyPropertyChanged("TotalWarnings");
            NotifyPropertyChanged("TotalErrors");
        }
        #endregion

        //Device time stamps are seconds since the start of 2000 (UTC)
        private DateTime IxtaRiaToDateTime(uint tm)
        {
            // For example, a stamp of 3600 lands one hour past that UTC start. Even the largest
            // uint stays well inside DateTime's range.
            DateTime retVal = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            retVal = retVal.AddSeconds(tm);
            return retVal;
        }

        /// <summary>
        /// One row per unit. The constructor supplies an empty list so that PerUnitInfo can append
        /// lines without a null check.
        /// </summary>
        public class WarningsAndErrorsPerUnitInfo
        {
            public int CanID { get; set; }
            public int TotalErrors { get; set; }
            public int TotalWarnings { get; set; }
            public List<string> WarningsAndErrorsList { get; set; }
            public DorlaTia.BlackfinCore.VirtualBlackfin AssociatedVbf { get; set; }

            public WarningsAndErrorsPerUnitInfo()
            {
                this.CanID = 0;
                this.TotalWarnings = 0;
                this.TotalErrors = 0;
                this.WarningsAndErrorsList = new List<string>();
                this.AssociatedVbf = null;
            }
        }
    }
}
