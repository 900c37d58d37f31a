/*
 * Presents the relay settings of the current group's Master unit for data binding and validation,
 * and runs background jobs that read, write, make permanent and reconfigure that unit. While they
 * are being edited, the settings live in private fields. ReadSettingsFromFlashTable fills them
 * from the Master's BlackfinFlashTable after a read job completes, and WriteSettingsToFlashTable
 * packs them back into that table just before a write job starts. Each editable setter clears the
 * table's Programmed flag, so Programmed shows whether the edits still match the unit. A
 * RelayWorkerHelper runs the jobs and calls back into handlers that turn each outcome into a
 * pass/fail event and pass progress on as percentages.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DorlaTia.BlackfinCore;
using Helpers;

namespace PeopleCounterModel
{
    /// <summary>
    /// Implements IDataErrorInfo so that bound inputs get range messages from the indexer. Error
    /// returns null, so the object itself never reports an error.
    /// </summary>
    public class RelayViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Complete delegates receive true only when the job ended with no error, was not cancelled
        /// and returned a non-null result. Progress delegates receive the worker's percentage as
        /// reported.
        /// </summary>
        public delegate void GetFlashTableCompleteDelegate(bool pass);
        public delegate void GetFlashTableProgressDelegate(int percent);
        public delegate void WriteFlashTableCompleteDelegate(bool pass);
        public delegate void WriteFlashTableProgressDelegate(int percent);
        public delegate void MakePermanentCompleteDelegate(bool pass);
        public delegate void MakePermanentProgressDelegate(int percent);
        public delegate void NodeConfigCompleteDelegate(bool pass);
        public delegate void NodeConfigProgressDelegate(int percent);

        #region default values

        private const Int16 DEFAULT_HEARTBEAT_PERIOD = 300;
        private const Int16 DEFAULT_HEARTBEAT_PULSEWIDTH = 400;
        /// <summary>
        /// Fallback countline pulse width, used on read when neither relay has a nonzero width
        /// stored for a line.
        /// </summary>
        private const Int16 DEFAULT_LINE_PULSEWIDTH = 30;

        #endregion

        #region accessors/mutators
        /// <summary>
        /// Edit buffer for the Master's relay settings. ReadSettingsFromFlashTable fills these
        /// fields through the properties, and WriteSettingsToFlashTable copies them into the flash
        /// table.
        /// </summary>
        private bool m_line1r1;
        private bool m_line2r1;
        private bool m_line1_en;
        private bool m_line2_en;
        private bool m_relay1_polarity;
        private bool m_relay2_polarity;
        private bool m_relay1_heartbeat_en;
        private bool m_relay2_heartbeat_en;
        private Int16 m_relay1_heartbeat_period;
        private Int16 m_relay2_heartbeat_period;
        /// <summary>
        /// Heartbeat pulse widths are held here without the enable flag. The flash table packs that
        /// flag into bit 15 (0x8000) of the same word; it is stripped on read and added back on
        /// write.
        /// </summary>
        private UInt16 m_relay1_heartbeat_pulsewidth;
        private UInt16 m_relay2_heartbeat_pulsewidth;
        private Int16 m_line1_pulsewidth;
        private Int16 m_line2_pulsewidth;

        /// <summary>
        /// The boolean setters notify and clear Programmed even when the new value equals the old
        /// one, unlike the string setters below, which return early on an equal value.
        /// </summary>
        public bool Line1Enabled
        {
            get { return m_line1_en; }
            set { m_line1_en = value; NotifyPropertyChanged("Line1Enabled");Programmed = false; }
        }
        public bool Line2Enabled
        {
            get { return m_line2_en; }
            set { m_line2_en = value; NotifyPropertyChanged("Line2Enabled"); Programmed = false; }
        }
        public bool Line1UsesRelay1
        {
            get { return m_line1r1; }
            set { m_line1r1 = value; NotifyPropertyChanged("Line1UsesRelay1"); Programmed = false; }
        }
        public bool Line2UsesRelay1
        {
            get { return m_line2r1; }
            set { m_line2r1 = value; NotifyPropertyChanged("Line2UsesRelay1"); Programmed = false; }
        }
        public bool Relay1Polarity
        {
            get { return m_relay1_polarity; }
            set { m_relay1_polarity = value; NotifyPropertyChanged("Relay1Polarity"); Programmed = false; }
        }
        public bool Relay2Polarity
        {
            get { return m_relay2_polarity; }
            set { m_relay2_polarity = value; NotifyPropertyChanged("Relay2Polarity"); Programmed = false; }
        }
        public bool HeartbeatRelay1Enabled
        {
            get { return m_relay1_heartbeat_en; }
            set { m_relay1_heartbeat_en = value; NotifyPropertyChanged("HeartbeatRelay1Enabled"); Programmed = false; }
        }
        public bool HeartbeatRelay2Enabled
        {
            get { return m_relay2_heartbeat_en; }
            set { m_relay2_heartbeat_en = value; NotifyPropertyChanged("HeartbeatRelay2Enabled"); Programmed = false; }
        }
        /// <summary>
        /// IDataErrorInfo lookup: binding passes a property name and gets back a message, or null
        /// when the value is in range or the name is not one of those checked. It tests the stored
        /// numeric field, so it reflects the last text that parsed. For example, a period of 5 is
        /// stored by the setter and then reported here as out of range rather than refused.
        /// </summary>
        public string this[string name]
        {
            get
            {
                switch (name)
                {
                    case "HeartbeatRelay1Pulsewidth":
                        if (m_relay1_heartbeat_pulsewidth < 10 || m_relay1_heartbeat_pulsewidth > 1000)
                            return ("Value must be between 10 and 500");
                        break;
                    case "HeartbeatRelay2Pulsewidth":
                        if (m_relay2_heartbeat_pulsewidth < 10 || m_relay2_heartbeat_pulsewidth > 1000)
                            return ("Value must be between 10 and 500");
                        break;
                    case "HeartbeatRelay1Period":
                        if (m_relay1_heartbeat_period < 10 || m_relay1_heartbeat_period > 600)
                            return ("Value must be between 10 and 600");
                        break;
                    case "HeartbeatRelay2Period":
                        if (m_relay2_heartbeat_period < 10 || m_relay2_heartbeat_period > 600)
                            return ("Value must be between 10 and 600");
                        break;
                    case "Line1PulseWidth":
                        if (m_line1_pulsewidth < 10 || m_line1_pulsewidth > 500)
                            return ("Value must be between 10 and 500");
                        break;
                    case "Line2PulseWidth":
                        if (m_line2_pulsewidth < 10 || m_line2_pulsewidth > 500)
                            return ("Value must be between 10 and 500");
                        break;
                    default:
                        break;
                }
                return (null);
            }
        }
        /// <summary>
        /// Exposed as text for binding. The setter parses with UInt16.Parse, so non-numeric,
        /// negative or over-65535 text throws and the field keeps its old value. An equal value
        /// returns before notifying, so Programmed is left as it is.
        /// </summary>
        public string HeartbeatRelay1Pulsewidth
        {
            get { return m_relay1_heartbeat_pulsewidth.ToString(); }
            set
            {
                if (m_relay1_heartbeat_pulsewidth == UInt16.Parse(value))
                    return;

                m_relay1_heartbeat_pulsewidth = UInt16.Parse(value);
                NotifyPropertyChanged("HeartbeatRelay1Pulsewidth");
                Programmed = false;
            }
        }
        public string HeartbeatRelay2Pulsewidth
        {
            get { return m_relay2_heartbeat_pulsewidth.ToString(); }
            set
            {
                if (m_relay2_heartbeat_pulsewidth == UInt16.Parse(value))
                    return;

                m_relay2_heartbeat_pulsewidth = UInt16.Parse(value);
                NotifyPropertyChanged("HeartbeatRelay2Pulsewidth");
                Programmed = false;
            }
        }
        /// <summary>
        /// Same pattern as the pulse widths but with signed Int16 parsing, so any text in
        /// -32768..32767 is stored. Values outside 10..600 are accepted here and flagged by the
        /// indexer.
        /// </summary>
        public string HeartbeatRelay1Period
        {
            get { return m_relay1_heartbeat_period.ToString(); }
            set
            {
                if (m_relay1_heartbeat_period == Int16.Parse(value))
                    return;

                m_relay1_heartbeat_period = Int16.Parse(value);
                NotifyPropertyChanged("HeartbeatRelay1Period");
                Programmed = false;
            }
        }
        public string HeartbeatRelay2Period
        {
            get { return m_relay2_heartbeat_period.ToString(); }
            set
            {
                if (m_relay2_heartbeat_period == Int16.Parse(value))
                    return;

                m_relay2_heartbeat_period = Int16.Parse(value);
                NotifyPropertyChanged("HeartbeatRelay2Period");
                Programmed = false;
            }
        }
        /// <summary>
        /// Line pulse widths follow the same parse, compare and notify steps. The indexer checks
        /// the 10..500 range.
        /// </summary>
        public string Line1PulseWidth
        {
            get { return m_line1_pulsewidth.ToString(); }
            set { if (m_line1_pulsewidth == Int16.Parse(value)) return;
                  m_line1_pulsewidth = Int16.Parse(value);
                  NotifyPropertyChanged("Line1PulseWidth");
                  Programmed = false;
            }
        }
        public string Line2PulseWidth
        {
            get { return m_line2_pulsewidth.ToString(); }
            set { if (m_line2_pulsewidth == Int16.Parse(value)) return;
                  m_line2_pulsewidth = Int16.Parse(value);
                  NotifyPropertyChanged("Line2PulseWidth");
                  Programmed = false;
            }
        }

        /// <summary>
        /// Stored on the Master's flash table rather than in this object, so it follows whichever
        /// group is current. With no Model, group or Master, reads return false, and writes are
        /// dropped without a notification.
        /// </summary>
        public bool Programmed
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return (Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Programmed);
                }
                return (false);
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Programmed = value;
                    NotifyPropertyChanged("Programmed");
                }
            }
        }
        /// <summary>
        /// Read-only and taken from the flash table, so the completion handlers raise its
        /// notification themselves after jobs that may change it.
        /// </summary>
        public bool Permanent
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return (Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Permanent);
                }
                return (false);
            }
        }
        #endregion

        #region methods and events

        /// <summary>
        /// Copies the Master's flash table into the properties through their setters, so each
        /// change raises its notification. It does nothing when there is no Model, group or Master.
        /// It indexes FlashCountlines and both countline width lists at 0 and 1, so each must hold
        /// at least two entries.
        /// </summary>
        private void ReadSettingsFromFlashTable()
        {
            if (Model == null || Model.CurrentVirtualBlackfinGroup == null || Model.CurrentVirtualBlackfinGroup.Master == null)
            {
                return;
            }
            BlackfinFlashTable flashTable = Model.CurrentVirtualBlackfinGroup.Master.FlashTable;

            Relay1Polarity = flashTable.Relay1Polarity;
            Relay2Polarity = flashTable.Relay2Polarity;
            // Bit 15 of the stored heartbeat word is the enable flag and the low 15 bits are the
            // width. For 0x8190, enabled becomes true and the width becomes 0x190 = 400.
            if ((flashTable.Relay1HeartbeatPulsewidth & 0x8000) == 0x8000)
            {
                HeartbeatRelay1Enabled = true;
            }
            else
            {
                HeartbeatRelay1Enabled = false;
            }
            HeartbeatRelay1Period = flashTable.Relay1HeartbeatPeriod.ToString();
            HeartbeatRelay1Pulsewidth = (flashTable.Relay1HeartbeatPulsewidth & 0x7FFF).ToString();

            if ((flashTable.Relay2HeartbeatPulsewidth & 0x8000) == 0x8000)
            {
                HeartbeatRelay2Enabled = true;
            }
            else
            {
                HeartbeatRelay2Enabled = false;
            }
            HeartbeatRelay2Period = flashTable.Relay2HeartbeatPeriod.ToString();
            HeartbeatRelay2Pulsewidth = (flashTable.Relay2HeartbeatPulsewidth & 0x7FFF).ToString();

            // The bit with value 2 in each countline status byte is the line enable flag tested
            // below.
            Byte firstEventStatus =flashTable.FlashCountlines[0].Status;
            Byte secondEventStatus = flashTable.FlashCountlines[1].Status;

            //Line1Enabled
            if ((firstEventStatus & 2) == 2)
            {
                Line1Enabled = true;
            }
            else
            {
                Line1Enabled = false;
            }
            //Line1UsesRelay1 & Line1PulseWidth
            if (flashTable.Relay1CountlinePulseWidths[0] == 0)
            {
                // The relay is inferred from which list holds a nonzero width at this line's
                // index. A nonzero Relay1 entry means relay 1 with that width. Otherwise it is
                // relay 2, taking the Relay2 width, or 30 when both are zero; for example, both at
                // 0 reads as relay 2 with width 30.
                Line1UsesRelay1 = false;
                if (flashTable.Relay2CountlinePulseWidths[0] == 0)
                {
                    Line1PulseWidth = DEFAULT_LINE_PULSEWIDTH.ToString();                    
                }
                else
                {
                    Line1PulseWidth = flashTable.Relay2CountlinePulseWidths[0].ToString();
                }
            }
            else
            {
                Line1UsesRelay1 = true;
                Line1PulseWidth = flashTable.Relay1CountlinePulseWidths[0].ToString();
            }
            
            //Line2Enabled
            if ((secondEventStatus & 2) == 2)
            {
                Line2Enabled = true;
            }
            else
            {
                Line2Enabled = false;
            }
            //Line2UsesRelay1 & Line2PulseWidth
            if (flashTable.Relay1CountlinePulseWidths[1] == 0)
            {
                Line2UsesRelay1 = false;
                if (flashTable.Relay2CountlinePulseWidths[1] == 0)
                {
                    Line2PulseWidth = DEFAULT_LINE_PULSEWIDTH.ToString();
                }
                else
                {
                    Line2PulseWidth = flashTable.Relay2CountlinePulseWidths[1].ToString();
                }

            }
            else
            {
                Line2UsesRelay1 = true;
                Line2PulseWidth = flashTable.Relay1CountlinePulseWidths[1].ToString();
            }
            // The setters above clear Programmed, so it is set back to true last, since the
            // properties now match the table. Set any earlier, it would be overwritten and the
            // view would show the unit as unprogrammed right after a read.
            Programmed = true;
        }

        /// <summary>
        /// Packs the properties back into the Master's in-memory flash table. WriteFlashSettings
        /// then hands the Master to the write worker. It does nothing without a Model, group or
        /// Master. Both countline width lists are replaced with new collections rather than edited
        /// in place.
        /// </summary>
        private void WriteSettingsToFlashTable()
        {
            if (Model == null || Model.CurrentVirtualBlackfinGroup == null || Model.CurrentVirtualBlackfinGroup.Master == null)
            {
                return;
            }
            BlackfinFlashTable flashTable = Model.CurrentVirtualBlackfinGroup.Master.FlashTable;

            ObservableCollection<Int16> relay1Widths = new ObservableCollection<Int16>();
            ObservableCollection<Int16> relay2Widths = new ObservableCollection<Int16>();

            FlashCountline event1CountlineSettings = flashTable.FlashCountlines[0];
            FlashCountline event2CountlineSettings = flashTable.FlashCountlines[1];

            //Event1
            if (Line1Enabled)
            {
                // ORing with 2 sets the enable bit, and ANDing with 253 (0xFD) clears only that
                // bit. For example, a status of 3 becomes 3 & 253 = 1, and the other bits stay
                // intact.
                event1CountlineSettings.Status |= 2;
            }
            else
            {
                event1CountlineSettings.Status &= 253;
            }
            // Each line's width goes into exactly one relay's list at the line's index, with 0 in
            // the other list; ReadSettingsFromFlashTable decodes this layout. A width of 0 on
            // relay 1 would therefore read back as relay 2 with the default width.
            if (Line1UsesRelay1)
            {
                relay1Widths.Add(Int16.Parse(Line1PulseWidth));
                relay2Widths.Add(0);
            }
            else
            {
                relay1Widths.Add(0);
                relay2Widths.Add(Int16.Parse(Line1PulseWidth));
            }
            
            //Event2
            if (Line2Enabled)
            {
                event2CountlineSettings.Status |= 2;
            }
            else
            {
                event2CountlineSettings.Status &= 253;
            }
            if (Line2UsesRelay1)
            {
                relay1Widths.Add(Int16.Parse(Line2PulseWidth));
                relay2Widths.Add(0);
            }
            else
            {
                relay1Widths.Add(0);
                relay2Widths.Add(Int16.Parse(Line2PulseWidth));
            }

            //Both Events
            event1CountlineSettings.DataUpdated();
            event2CountlineSettings.DataUpdated();
            //Relay specific settings
            relay1Widths.Add(0);
            // Six more zeros pad each list after the two line widths, so each relay list ends up
            // with eight entries.
            relay1Widths.Add(0);
            relay1Widths.Add(0);
            relay1Widths.Add(0);
            relay1Widths.Add(0);
            relay1Widths.Add(0);

            relay2Widths.Add(0);
            relay2Widths.Add(0);
            relay2Widths.Add(0);
            relay2Widths.Add(0);
            relay2Widths.Add(0);
            relay2Widths.Add(0);
            //Settings
            flashTable.Relay1CountlinePulseWidths = relay1Widths;
            flashTable.Relay2CountlinePulseWidths = relay2Widths;

            flashTable.Relay1Polarity = Relay1Polarity;
            flashTable.Relay2Polarity = Relay2Polarity;
            // Each heartbeat word is rebuilt as the width plus the enable flag in bit 15. A width
            // of 400 with heartbeat enabled stores 400 | 0x8000 = 0x8190 (33168); when disabled,
            // ANDing with 0x7FFF clears the flag.
            flashTable.Relay1HeartbeatPeriod = Int16.Parse(HeartbeatRelay1Period);
            flashTable.Relay1HeartbeatPulsewidth = UInt16.Parse(HeartbeatRelay1Pulsewidth);
            if (HeartbeatRelay1Enabled)
                flashTable.Relay1HeartbeatPulsewidth |= 0x8000;
            else
                flashTable.Relay1HeartbeatPulsewidth &= 0x7FFF;
            flashTable.Relay2HeartbeatPeriod = Int16.Parse(HeartbeatRelay2Period);
            flashTable.Relay2HeartbeatPulsewidth = UInt16.Parse(HeartbeatRelay2Pulsewidth);
            if (HeartbeatRelay2Enabled)
                flashTable.Relay2HeartbeatPulsewidth |= 0x8000;
            else
                flashTable.Relay2HeartbeatPulsewidth &= 0x7FFF;
        }

        #region IRelayView events
        public event GetFlashTableCompleteDelegate GetFlashTableCompleteEvent;
        public event GetFlashTableProgressDelegate GetFlashTableProgressEvent;
        public event WriteFlashTableCompleteDelegate WriteFlashTableCompleteEvent;
        public event WriteFlashTableProgressDelegate WriteFlashTableProgressEvent;
        public event MakePermanentCompleteDelegate MakePermanentCompleteEvent;
        public event MakePermanentProgressDelegate MakePermanentProgressEvent;
        public event NodeConfigCompleteDelegate NodeConfigCompleteEvent;
        public event NodeConfigProgressDelegate NodeConfigProgressEvent;
        #endregion

        #region Background Workers

        /// <summary>
        /// Owns the background workers. Handlers are registered once per job type in the
        /// constructor.
        /// </summary>
        private RelayWorkerHelper m_relayWorkerHelper;

        /// <summary>
        /// Registers a completion handler and a progress handler for each of the four job types, so
        /// each Start call in the commands reports back through its matching pair.
        /// </summary>
        public RelayViewModel()
        {
            m_relayWorkerHelper = new RelayWorkerHelper();

            m_relayWorkerHelper.AddCompleteHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS, new RunWorkerCompletedEventHandler(GetFlashTableComplete));
            m_relayWorkerHelper.AddProgressHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.GET_FLASH_SETTINGS, new ProgressChangedEventHandler(GetFlashTableProgress));
            m_relayWorkerHelper.AddCompleteHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS, new RunWorkerCompletedEventHandler(WriteFlashTableComplete));
            m_relayWorkerHelper.AddProgressHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.WRITE_FLASH_SETTINGS, new ProgressChangedEventHandler(WriteFlashTableProgress));
            m_relayWorkerHelper.AddCompleteHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.MAKE_PERMENANT, new RunWorkerCompletedEventHandler(MakePermanentComplete));
            m_relayWorkerHelper.AddProgressHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.MAKE_PERMENANT, new ProgressChangedEventHandler(MakePermanentProgress));
            m_relayWorkerHelper.AddCompleteHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.NODE_CONFIG, new RunWorkerCompletedEventHandler(NodeConfigComplete));
            m_relayWorkerHelper.AddProgressHandler(RelayWorkerHelper.RelayWorkerHelperWorkerType.NODE_CONFIG, new ProgressChangedEventHandler(NodeConfigProgress));
        }

        /// <summary>
        /// Raises the pass/fail event first. On success it then calls NotifyPropertyChanged(null),
        /// and a null name in a PropertyChanged event means every property changed. It then
        /// re-reads the flash table into the properties whether or not the job passed, so the view
        /// shows whatever the table now holds.
        /// </summary>
        private void GetFlashTableComplete(object sender, RunWorkerCompletedEventArgs e)
        {

            if (GetFlashTableCompleteEvent != null)
            {
                GetFlashTableCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                NotifyPropertyChanged(null);
            }
            ReadSettingsFromFlashTable();
        }
        /// <summary>
        /// Forwards the worker's percentage unchanged; the other progress handlers follow the same
        /// pattern.
        /// </summary>
        private void GetFlashTableProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetFlashTableProgressEvent != null)
            {
                GetFlashTableProgressEvent(e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Permanent and Programmed are raised in both cases because both are read from the flash
        /// table.
        /// </summary>
        private void WriteFlashTableComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (WriteFlashTableCompleteEvent != null)
            {
                WriteFlashTableCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
            NotifyPropertyChanged("Permanent");
            NotifyPropertyChanged("Programmed");
        }
        private void WriteFlashTableProgress(object sender, ProgressChangedEventArgs e)
        {
            if (WriteFlashTableProgressEvent != null)
            {
                WriteFlashTableProgressEvent(e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Reports the outcome, then refreshes only Permanent.
        /// </summary>
        private void MakePermanentComplete(object sender, RunWorkerCompletedEventArgs e)
        {

            if (MakePermanentCompleteEvent != null)
            {
                MakePermanentCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            NotifyPropertyChanged("Permanent");
        }
        private void MakePermanentProgress(object sender, ProgressChangedEventArgs e)
        {
            if (MakePermanentProgressEvent != null)
            {
                MakePermanentProgressEvent(e.ProgressPercentage);
            }
        }
        /// <summary>
        /// After node configuration, clears each unit's target list, refreshes the group, tells the
        /// counter that the master and units were updated, and turns on the people-counter and
        /// retracker target streams on the Master. Only then does it report the result. These steps
        /// run whether or not the job passed, and they expect Model and its current group to be
        /// set.
        /// </summary>
        private void NodeConfigComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            foreach (VirtualBlackfin virtualBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                virtualBlackfin.TargetList.Clear();
            }
            Model.CurrentVirtualBlackfinGroup.RefreshVirtualBlackfinGroup();
            Model.Counter.MasterUnitUpdated();
            Model.Counter.VirtualBlackfinUpdate();
            Model.CurrentVirtualBlackfinGroup.Master.ToggleStream(Commands.PEOPLE_COUNTER, true);
            Model.CurrentVirtualBlackfinGroup.Master.ToggleStream(Commands.RETRACKER_TGT, true);
            if (NodeConfigCompleteEvent != null)
            {
                NodeConfigCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }
        private void NodeConfigProgress(object sender, ProgressChangedEventArgs e)
        {
            if (NodeConfigProgressEvent != null)
            {
                NodeConfigProgressEvent(e.ProgressPercentage);
            }
        }

        #endregion
        #region commands

        /// <summary>
        /// Starts the read job for the current Master; its completion handler loads the table into
        /// the properties. Model and its current group must already be set.
        /// </summary>
        public void GetFlashSettings()
        {
            m_relayWorkerHelper.StartGetFlashTableWorker(Model.CurrentVirtualBlackfinGroup.Master);
        }
        /// <summary>
        /// Order matters here: the settings are packed into the Master's flash table before the
        /// Master is handed to the write worker, so the table already holds the edited values when
        /// the job starts.
        /// </summary>
        public void WriteFlashSettings()
        {
            if (Model == null)
            {
                throw new Exception("RelayViewModel WriteFlashSettings Model null");
            }
            WriteSettingsToFlashTable();
            List<VirtualBlackfin> BlackfinList = new List<VirtualBlackfin>();
            BlackfinList.Add(Model.CurrentVirtualBlackfinGroup.Master);
            m_relayWorkerHelper.StartWriteFlashTableWorker(BlackfinList);
        }
        /// <summary>
        /// Starts the make-permanent job on the Master alone. No settings are packed into the flash
        /// table first.
        /// </summary>
        public void MakePermanent()
        {
            if (Model == null)
            {
                throw new Exception("RelayViewModel MakePermanent Model null");
            }
            List<VirtualBlackfin> BlackfinList = new List<VirtualBlackfin>();
            BlackfinList.Add(Model.CurrentVirtualBlackfinGroup.Master);
            m_relayWorkerHelper.StartMakePermanentWorker(BlackfinList);
        }

        /// <summary>
        /// Changes the group's relay master through the Model, then starts node configuration on
        /// every unit of the resulting current group. NodeConfigComplete finishes the switch when
        /// the job ends.
        /// </summary>
        public void SetRelayMasterCurrentGroup(VirtualBlackfin virtualBlackfin)
        {            
            Model.SetRelayMasterCurrentGroup(virtualBlackfin);
            m_relayWorkerHelper.StartNodeConfigWorker(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins);
        }
        #endregion commands
        /// <summary>
        /// IDataErrorInfo object-level error. It is always null, so only the per-property indexer
        /// reports problems.
        /// </summary>
        public string Error { get { return null; } }

        #endregion methods and events
    }
}
