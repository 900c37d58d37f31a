/*
 * Saves a counting group's per-unit flash settings to an XML backup file, saves each unit's device
 * log to a separate XML file, and reads a backup file back into unit objects, each through a
 * standard save or open dialog. Comparing a group with a file chains these steps: RestoreFile
 * fills a list of file units, FilterCompareFileFlashSettings trims each unit's flash entries to
 * the key list for its board type, and CompareUnitsToFile then pairs units by flash table ID and
 * grades each remaining file entry against the live unit. The key lists and the key-to-label map
 * are built once in the constructor and are only read afterwards. Flash data is stored as
 * hyphenated hex text written by BitConverter.ToString and parsed back by ExtractHexBytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaTia.BlackfinCore;
using System.Xml;
using System.Windows;
using Microsoft.Win32;
using Translations.Resources;

namespace Helpers
{
    /// <summary>
    /// Its only state is the lookup tables filled in the constructor. Each public method opens its
    /// own dialog, stream and XML reader or writer and releases them before returning.
    /// </summary>
    public class FileOperations
    {
        /// <summary>
        /// One row of a file-to-unit comparison: the translated label of a flash key and how the
        /// file's value for that key relates to the live unit's value.
        /// </summary>
        public class FileCompareResultEntry
        {
            public string DisplayString { get; set; }
            public MatchStatus EntriesMatchStatus { get; set; }
            /// <summary>
            /// MATCH and NO_MATCH are used when the key exists in both the file and the unit, split
            /// by AreEntriesTheSame. FILE_ONLY is used when the unit has no entry with that key.
            /// Keys that exist only on the unit produce no row at all.
            /// </summary>
            public enum MatchStatus
            {
                MATCH,
                NO_MATCH,
                FILE_ONLY
            }
        }

        /// <summary>
        /// Comparison rows for one unit from the file. CanID is filled from that file unit's
        /// FlashTable.ID, not from a VirtualBlackfin.CanID property.
        /// </summary>
        public class FileCompareIndividualUnit
        {
            public int CanID { get; set; }
            public List<FileCompareResultEntry> IndividualResults { get; set; }

            public FileCompareIndividualUnit()
            {
                IndividualResults = new List<FileCompareResultEntry>();
                CanID = 0;
            }
        }

        /// <summary>
        /// Outcome of CompareUnitsToFile. Units is filled only when Result ends as PASS; on every
        /// other outcome it stays empty.
        /// </summary>
        public class FileCompareCountingGroupWideResult
        {
            public List<FileCompareIndividualUnit> Units { get; set; }
            public GeneralResult Result {get;set;}
            /// <summary>
            /// INIT is the state before CompareUnitsToFile assigns a value. The FAIL and
            /// USER_CANCEL values mirror how RestoreFile ended or how the unit checks failed.
            /// </summary>
            public enum GeneralResult
            {
                INIT,
                PASS,
                FAIL_UNIT_MIS_MATCH,
                FAIL_FILE_LOAD,
                USER_CANCEL
            }

            public FileCompareCountingGroupWideResult()
            {
                Units = new List<FileCompareIndividualUnit>();
                Result = GeneralResult.INIT;
            }
        }

        /// <summary>
        /// PASS means a file was chosen and read to the end. FAIL means an exception occurred and
        /// the user has already been shown a message. USER_CANCEL means the open dialog was not
        /// confirmed.
        /// </summary>
        public enum RestoreResult
        {
            PASS,
            FAIL,
            USER_CANCEL
        };

        /// <summary>
        /// Maps a flash key ID to the translated label shown in comparison results.
        /// FlashSettingToDisplayName returns an empty string for any key that is not in this map.
        /// </summary>
        protected Dictionary<UInt16, String> m_flashCompareIDToStringMapping;
        /// <summary>
        /// Each filter list holds the flash key IDs worth comparing for one board type; entries
        /// with any other key are removed from file units before comparing.
        /// </summary>
        protected List<UInt16> m_canNodeFilterList;
        protected List<UInt16> m_ipMasterFilterList;
        protected List<UInt16> m_relayMasterFilterList;
        protected List<UInt16> m_relayNodeFilterList;
        protected List<UInt16> m_canMasterFilterList;

        /// <summary>
        /// The collections must exist before the two Setup calls run, because those calls only add
        /// to them.
        /// </summary>
        public FileOperations()
        {
            m_flashCompareIDToStringMapping = new Dictionary<ushort, string>();
            m_canNodeFilterList = new List<UInt16>();
            m_ipMasterFilterList = new List<UInt16>();
            m_relayMasterFilterList = new List<UInt16>();
            m_relayNodeFilterList = new List<ushort>();
            m_canMasterFilterList = new List<ushort>();
            // Dictionary.Add throws ArgumentException on a repeated key, so two enum values that
            // share a number, or one that equals the literal key below, would make this
            // constructor throw.
            this.SetupMappings();
            this.SetupFilterLists();
        }

        /// <summary>
        /// Gives every key used by the filter lists a label. The same key set is kept here so that
        /// every filtered entry gets a non-empty display name.
        /// </summary>
        protected void SetupMappings()
        {
            m_flashCompareIDToStringMapping.Add( (ushort)Flash_Key.ReTracker_Height, Translations.Resources.Translations.MOUNTING_HEIGHT );
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.ReTracker_X, Translations.Resources.Translations.X);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.ReTracker_Y, Translations.Resources.Translations.Y);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.ReTracker_CoupleDetect, Translations.Resources.Translations.ADVANCED_COUPLE_COUNTING);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.ReTracker_DiscPresent, Translations.Resources.Translations.ADVANCED_DISCRIMINATION_SENSITIVITY);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.ReTracker_NodeList, Translations.Resources.Translations.NODE_LIST);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Tracker_MotionVal, Translations.Resources.Translations.ADVANCED_ANTI_GHOST);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Counter_OpMode, Translations.Resources.Translations.COUNT_MODE);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Counter_LogPeriod, Translations.Resources.Translations.LOG_INTERVAL);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Counter_Linedef0, Translations.Resources.Translations.COUNT_LINE_1);
            // Added as a raw number rather than a Flash_Key member; the same literal appears in
            // the master filter lists, so any change must be made in all of those places.
            m_flashCompareIDToStringMapping.Add(0x1C01, Translations.Resources.Translations.COUNT_LINE_2);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_Name, Translations.Resources.Translations.UNIT_DESCRIPTOR);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_CommsID, Translations.Resources.Translations.COMMS_ID);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_DeviceID, Translations.Resources.Translations.DEVICE_ID);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_SiteName, Translations.Resources.Translations.SITE_NAME);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_SiteID, Translations.Resources.Translations.SITE_ID);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_LocaleDescription, Translations.Resources.Translations.LOCALE);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_TimeZone, Translations.Resources.Translations.TIME_ZONE);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.General_UserString, Translations.Resources.Translations.USER_STRING);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay1_CountlinePulseWidths, Translations.Resources.Translations.RELAY1_COUNTLINE_PW);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay1_HeartbeatPeriod, Translations.Resources.Translations.RELAY1_HEARTBEAT_PERIOD);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay1_HeartbeatPulsewidth, Translations.Resources.Translations.RELAY1_HEARTBEAT_PW);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay1_Polarity, Translations.Resources.Translations.RELAY1_POLARITY);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay2_CountlinePulseWidths, Translations.Resources.Translations.RELAY2_COUNTLINE_PW);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay2_HeartbeatPeriod, Translations.Resources.Translations.RELAY2_HEARTBEAT_PERIOD);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay2_HeartbeatPulsewidth, Translations.Resources.Translations.RELAY2_HEARTBEAT_PW);
            m_flashCompareIDToStringMapping.Add((ushort)Flash_Key.Relay2_Polarity, Translations.Resources.Translations.RELAY2_POLARITY);
        }

        /// <summary>
        /// Order matters here. The IP master, relay node and CAN master lists copy the CAN node
        /// list, and the relay master list copies the relay node list. AddRange copies the contents
        /// at that moment, so the base list must be complete before it is copied, and later edits
        /// to a base list do not reach the copies.
        /// </summary>
        protected void SetupFilterLists()
        {
            // CAN node set: 14 tracker and general keys, used as the base for every other board
            // type.
            m_canNodeFilterList.Add( (ushort)Flash_Key.ReTracker_Height );
            m_canNodeFilterList.Add( (ushort)Flash_Key.ReTracker_X );
            m_canNodeFilterList.Add((ushort)Flash_Key.ReTracker_Y);
            m_canNodeFilterList.Add((ushort)Flash_Key.ReTracker_CoupleDetect);
            m_canNodeFilterList.Add((ushort)Flash_Key.ReTracker_DiscPresent);
            m_canNodeFilterList.Add((ushort)Flash_Key.Tracker_MotionVal);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_Name);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_CommsID);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_DeviceID);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_SiteName);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_SiteID);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_LocaleDescription);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_TimeZone);
            m_canNodeFilterList.Add((ushort)Flash_Key.General_UserString);

            // IP master = the 14 node keys + 5 counting and node-list keys = 19 keys.
            m_ipMasterFilterList.AddRange( m_canNodeFilterList );
            m_ipMasterFilterList.Add( (ushort)Flash_Key.Counter_OpMode );
            m_ipMasterFilterList.Add( (ushort)Flash_Key.Counter_LogPeriod );
            m_ipMasterFilterList.Add( (ushort)Flash_Key.Counter_Linedef0 );
            m_ipMasterFilterList.Add( 0x1C01 );
            m_ipMasterFilterList.Add( (ushort)Flash_Key.ReTracker_NodeList );

            // Relay nodes compare exactly the same 14 keys as CAN nodes.
            m_relayNodeFilterList.AddRange( m_canNodeFilterList );

            // Relay master = 14 node keys + the same 5 counting keys + 8 relay keys = 27 keys.
            m_relayMasterFilterList.AddRange( m_relayNodeFilterList );
            m_relayMasterFilterList.Add( (ushort)Flash_Key.Counter_OpMode );
            m_relayMasterFilterList.Add( (ushort)Flash_Key.Counter_LogPeriod );
            m_relayMasterFilterList.Add( (ushort)Flash_Key.Counter_Linedef0 );
            m_relayMasterFilterList.Add( 0x1C01 );
            m_relayMasterFilterList.Add((ushort)Flash_Key.ReTracker_NodeList);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay1_CountlinePulseWidths);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay1_HeartbeatPeriod);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay1_HeartbeatPulsewidth);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay1_Polarity);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay2_CountlinePulseWidths);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay2_HeartbeatPeriod);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay2_HeartbeatPulsewidth);
            m_relayMasterFilterList.Add((ushort)Flash_Key.Relay2_Polarity);

            // CAN master ends with the same 19 keys as IP master.
            m_canMasterFilterList.AddRange( m_canNodeFilterList );
            m_canMasterFilterList.Add( (ushort)Flash_Key.Counter_OpMode );
            m_canMasterFilterList.Add( (ushort)Flash_Key.Counter_LogPeriod );
            m_canMasterFilterList.Add( (ushort)Flash_Key.Counter_Linedef0 );
            m_canMasterFilterList.Add( 0x1C01 );
            m_canMasterFilterList.Add((ushort)Flash_Key.ReTracker_NodeList);
        }

        /// <summary>
        /// Returns true once the file has been written, false when the dialog is cancelled, and
        /// false after a message box when any step throws. A partly written file may remain on disk
        /// in that last case.
        /// </summary>
        public bool BackupFile(PeopleCounterModel.VirtualBlackfinGroup vbg)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.DefaultExt = "irb";
                dlg.Filter = "Counter backup files (*.irb)|*.irb";
                dlg.FilterIndex = 1;

                // Show save file dialog box
                Nullable<bool> result = dlg.ShowDialog();
                // ShowDialog returns a nullable bool, so comparing with true treats both false and
                // null as a cancel.
                if( result == true )
                {
                    using( Stream stream = dlg.OpenFile() )
                    {
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        // The writer sits inside the stream's using block, so it is flushed and
                        // disposed before the stream closes.
                        using( XmlWriter writer = XmlWriter.Create( stream, settings ) )
                        {
                            //Template
                            //<PCSSettings version="1.0">
                            //  <WorldInfo numCounters="1">
                            //      <CounterSettings UnitType="master" Board="">
                            //          <FlashEntry KeyID="1234" KeySize="" Data=""/>
                            //          <FlashEntry .../>
                            //          <FlashEntry .../>
                            //      </CounterSettings>
                            //  </WorldInfo>
                            //</PCSSettings>

                            writer.WriteStartElement( "PCSSettings" );
                            writer.WriteAttributeString( "version", "1.0" );
                            writer.WriteStartElement( "WorldInfo" );
                            // Records the total unit count. RestoreFile ignores this value and
                            // reads units until the end of the file.
                            writer.WriteAttributeString( "numCounters", vbg.AllVirtualBlackfins.Count.ToString( "D" ) );
                            foreach( VirtualBlackfin vbf in vbg.AllVirtualBlackfins )
                            {
                                writer.WriteStartElement( "CounterSettings" );
                                // The restore code accepts only the exact strings "master" and
                                // "node" for this attribute, so the two spellings must stay in
                                // step with it.
                                if( vbf.WorldPosition.Master )
                                {
                                    writer.WriteAttributeString( "UnitType", "master" );
                                }
                                else
                                {
                                    writer.WriteAttributeString( "UnitType", "node" );
                                }
                                // Written unchanged. The restore and filter code switch on exact
                                // board strings, and a unit whose board is "ValCam" is not taken
                                // back when the file is read.
                                writer.WriteAttributeString( "Board", vbf.Board );
                                foreach( BlackfinFlashEntry bfe in vbf.FlashTable.FlashEntries )
                                {
                                    writer.WriteStartElement( "FlashEntry" );
                                    // Key and size are written as plain decimal, so
                                    // Convert.ToUInt16 can parse them back.
                                    writer.WriteAttributeString( "KeyID", bfe.KeyID.ToString( "D" ) );
                                    writer.WriteAttributeString( "KeySize", bfe.KeySize.ToString( "D" ) );
                                    // BitConverter.ToString writes upper-case hex pairs joined by
                                    // hyphens, for example bytes 0x0A,0xFF become "0A-FF".
                                    // ExtractHexBytes reverses this form.
                                    writer.WriteAttributeString( "Data", BitConverter.ToString( bfe.Data ) );
                                    writer.WriteEndElement();
                                }
                                writer.WriteEndElement();
                            }
                            // Closes WorldInfo and then PCSSettings, matching the two start
                            // elements opened before the unit loop.
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            writer.Flush();
                        }
                        stream.Close();
                    }
                    return true;
                }
            }
            catch( Exception e )
            {
                MessageBox.Show( Translations.Resources.Translations.BACKUP_FAILED + " " + e.Message );
                return false;
            }

            return false;
        }

        /// <summary>
        /// Writes one Counter element per unit with one Entry per device log record. Unlike
        /// BackupFile, a failure shows the message and then rethrows, so callers see either true,
        /// false on cancel, or an exception.
        /// </summary>
        public bool BackupErrorAndWarningFile( PeopleCounterModel.VirtualBlackfinGroup vbg )
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.DefaultExt = "iew";
                dlg.Filter = "Counter Error and Warning file (*.iew)|*.iew";
                dlg.FilterIndex = 1;

                // Show save file dialog box
                Nullable<bool> result = dlg.ShowDialog();
                if( result == true )
                {
                    using( Stream stream = dlg.OpenFile() )
                    {
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        using( XmlWriter writer = XmlWriter.Create( stream, settings ) )
                        {
                            //Template
                            //<WarningsAndErrors>
                            //  <Counter UnitID="">
                            //      <Entry Code="" Type="0x" Timestamp="" Data=""/>
                            //      <Entry ...>
                            //      <Entry ...>
                            //  </Counter>
                            //</WarningsAndErrors>
                            writer.WriteStartElement( "WarningsAndErrors" );
                            foreach( VirtualBlackfin vbf in vbg.AllVirtualBlackfins )
                            {
                                writer.WriteStartElement( "Counter" );
                                // Identifies the unit by CanID here, while the settings backup has
                                // no unit ID attribute at all.
                                writer.WriteAttributeString( "UnitID", vbf.CanID.ToString() );
                                // The log dictionary's uint key is written as the Code attribute,
                                // so each code appears at most once per unit.
                                foreach( KeyValuePair<uint, LogEntry> kvp in vbf.DeviceLog.Entries )
                                {
                                    // Converts the log's seconds count into a UTC DateTime; the
                                    // value is not converted to local time before it is formatted
                                    // below.
                                    DateTime recordTime = this.IxtaRiaToDateTime(kvp.Value.TimeStamp);

                                    writer.WriteStartElement( "Entry" );
                                    writer.WriteAttributeString( "Code", kvp.Key.ToString() );
                                    // X8 pads to eight upper-case hex digits, for example a type
                                    // of 26 is written as "0x0000001A".
                                    writer.WriteAttributeString( "Type", "0x" + kvp.Value.Type.ToString( "X8" ) );
                                    // Short date and long time follow the current culture, so the
                                    // same log gives different text on machines with different
                                    // regional settings.
                                    writer.WriteAttributeString( "Timestamp", recordTime.ToShortDateString() + " " + recordTime.ToLongTimeString() );
                                    writer.WriteAttributeString( "Data", BitConverter.ToString( kvp.Value.Data ) );
                                    writer.WriteEndElement();
                                }
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                            writer.Flush();
                        }
                        stream.Close();
                    }
                    return true;
                }
            }
            catch( Exception e )
            {
                MessageBox.Show(Translations.Resources.Translations.BACKUP_FAILED + " " + e.Message);
                // Rethrows after the message box, so the caller must handle the exception as well;
                // the return below is reached only on cancel.
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Reads the units of a backup file. Displays a MessageBox notifying the user if the file restore failed.
        /// </summary>
        public RestoreResult RestoreFile( List<VirtualBlackfin> unitsInFile )
        {
            // Streams the file node by node. Each CounterSettings element starts a new unit, and
            // each FlashEntry element that follows is attached to the most recent unit. Results
            // are appended to the caller's list, which is not cleared first, so earlier contents
            // stay and a FAIL can leave some units already added.
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Counter backup files (*.irb)|*.irb";
                dlg.FilterIndex = 1;
                dlg.Multiselect = false;

                // Show open file dialog box
                Nullable<bool> result = dlg.ShowDialog();
                if( result == true )
                {
                    using( Stream stream = dlg.OpenFile() )
                    using( XmlReader reader = XmlReader.Create( stream ) )
                    {
                        // Current unit and entry being built. They carry over between elements,
                        // which is how a FlashEntry finds its parent unit.
                        VirtualBlackfin vbf = null;
                        BlackfinFlashEntry entry = null;
                        bool readKillSwitch = false;

                        // The switch flag is only ever read here, so the loop runs until Read
                        // returns false at the end of the document.
                        while( reader.Read() && readKillSwitch == false)
                        {
                            switch( reader.NodeType )
                            {
                                case XmlNodeType.Element:
                                    // Attributes of these elements, including numCounters, are
                                    // skipped. Units are counted only by the CounterSettings
                                    // elements actually found.
                                    if( reader.Name == "PCSSettings" || reader.Name == "WorldInfo" )
                                    {
                                        //We don't care about the schema or the total amount
                                        //We read each entry till the end of the file
                                    }
                                    else if( reader.Name == "CounterSettings" )
                                    {
                                        // The new unit replaces the previous one even if that one
                                        // was not added to the list, so its entries are never
                                        // mixed into the next unit.
                                        vbf = new VirtualBlackfin();
                                        if( reader.HasAttributes )
                                        {
                                            while( reader.MoveToNextAttribute() )
                                            {
                                                if( reader.Name == "UnitType" )
                                                {
                                                    if( vbf != null )
                                                    {
                                                        // An unrecognised UnitType leaves
                                                        // WorldPosition.Master as the VirtualBlackfin
                                                        // constructor set it.
                                                        if( reader.Value == "master" )
                                                        {
                                                            vbf.WorldPosition.Master = true;
                                                        }
                                                        else if( reader.Value == "node" )
                                                        {
                                                            vbf.WorldPosition.Master = false;
                                                        }
                                                    }
                                                }
                                                else if (reader.Name == "Board")
                                                {
                                                    if (vbf != null)
                                                    {
                                                        vbf.Board = reader.Value;
                                                    }
                                                }
                                            }
                                        }
                                        // The unit stays current even when it is not added.
                                        // FlashEntry elements that follow a ValCam unit are
                                        // therefore attached to an object that is dropped, and
                                        // they vanish from the result.
                                        if (vbf.Board != "ValCam")
                                            unitsInFile.Add(vbf);
                                    }
                                    else if( reader.Name == "FlashEntry" )
                                    {
                                        // A FlashEntry seen before any CounterSettings is still
                                        // parsed, so bad attribute text still throws, but the
                                        // entry is kept nowhere.
                                        entry = new BlackfinFlashEntry();
                                        if( vbf != null )
                                        {
                                            // The entry is added before its attributes are read.
                                            // Attribute values are set on the same object, so the
                                            // unit's copy receives them.
                                            vbf.FlashTable.FlashEntries.Add( entry );
                                        }

                                        if( reader.HasAttributes )
                                        {
                                            while( reader.MoveToNextAttribute() )
                                            {
                                                if( reader.Name == "KeyID" )
                                                {
                                                    // Convert.ToUInt16 throws on text that is not a
                                                    // number or on values above 65535. The catch below
                                                    // turns that into FAIL.
                                                    entry.KeyID = Convert.ToUInt16( reader.Value );
                                                }
                                                else if( reader.Name == "KeySize" )
                                                {
                                                    entry.KeySize = Convert.ToUInt16( reader.Value );
                                                }
                                                else if( reader.Name == "Data" )
                                                {
                                                    // Invalid hex characters make byte.Parse throw,
                                                    // which also ends the restore as FAIL.
                                                    entry.Data = ExtractHexBytes( reader.Value );
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    
                    // Reached only when the whole document has been read without an exception.
                    return RestoreResult.PASS;
                }
            }
            catch( Exception e )
            {
                // The user is informed here, so callers receiving FAIL do not need to show their
                // own message.
                MessageBox.Show( Translations.Resources.Translations.READ_FAILED + " " + e.Message, Translations.Resources.Translations.RESTORE_DIALOG, MessageBoxButton.OK );
                return RestoreResult.FAIL;
            }

            return RestoreResult.USER_CANCEL;
        }

        /// <summary>
        /// Reads a backup file, keeps only the comparable keys per board, checks that the file's
        /// units line up one-to-one with the group's units, and then reports each remaining file
        /// entry as MATCH, NO_MATCH or FILE_ONLY. Any unit mismatch yields FAIL_UNIT_MIS_MATCH with
        /// an empty Units list.
        /// </summary>
        public FileCompareCountingGroupWideResult CompareUnitsToFile( PeopleCounterModel.VirtualBlackfinGroup vbfg )
        {
            FileCompareCountingGroupWideResult result = new FileCompareCountingGroupWideResult();
            List<VirtualBlackfin> unitsInFile = new List<VirtualBlackfin>();
            RestoreResult rslt = RestoreFile( unitsInFile );
            if( rslt == RestoreResult.PASS )
            {
                //we have an idea of what ids to keep
                FilterCompareFileFlashSettings( unitsInFile );
                // Video units are excluded from the expected total because RestoreFile drops
                // ValCam units. For example, 5 group units with 1 video unit require exactly 4
                // units in the file.
                if( unitsInFile.Count != vbfg.AllVirtualBlackfins.Count - vbfg.VideoUnits.Count ) //images shouldn't be in here but they are
                {
                    result.Result = FileCompareCountingGroupWideResult.GeneralResult.FAIL_UNIT_MIS_MATCH;
                }
                else
                {
                    // Cross-joins every file unit with every group unit and keeps the pairs that
                    // agree on flash table ID, board and master flag. Count() runs this lazy query
                    // once; for example, 3 file units that each meet exactly one partner give 3
                    // pairs and the check passes.
                    var errorCheck = unitsInFile.SelectMany( fileVbf => vbfg.AllVirtualBlackfins, ( fileVbf, ceilingVbf ) => new { fileVbf, ceilingVbf } )
                                                .Where( b => b.fileVbf.FlashTable.ID == b.ceilingVbf.FlashTable.ID &&
                                                             b.fileVbf.Board == b.ceilingVbf.Board &&
                                                             b.fileVbf.WorldPosition.Master == b.ceilingVbf.WorldPosition.Master ).Select( b => b.fileVbf );
                    // A file unit with no partner lowers the pair count, and a file unit that
                    // matches two group units raises it. Either way the totals differ and the
                    // result is a mismatch.
                    if( errorCheck.Count() != unitsInFile.Count )
                    {
                        result.Result = FileCompareCountingGroupWideResult.GeneralResult.FAIL_UNIT_MIS_MATCH;
                    }
                    else
                    {
                        result.Result = FileCompareCountingGroupWideResult.GeneralResult.PASS;
                        // Each file unit gets its own result block, added before its rows are
                        // filled, even if no group unit carries the same ID.
                        foreach( VirtualBlackfin fileUnit in unitsInFile )
                        {
                            FileCompareIndividualUnit compareUnit = new FileCompareIndividualUnit();
                            compareUnit.CanID = fileUnit.FlashTable.ID;
                            result.Units.Add( compareUnit );

                            //we want to compare only settings that exist in the file and on the counting group
                            foreach( VirtualBlackfin vbf in vbfg.AllVirtualBlackfins )
                            {
                                // Matched by ID alone here; board and master flag were already
                                // confirmed for every file unit by the check above.
                                if( fileUnit.FlashTable.ID == vbf.FlashTable.ID )
                                {
                                    // Iterates only the file's entries, which the filter has
                                    // trimmed, so unfiltered entries on the live unit never appear
                                    // in the result.
                                    foreach( BlackfinFlashEntry bfe in fileUnit.FlashTable.FlashEntries )
                                    {
                                        bool found = false;
                                        foreach( BlackfinFlashEntry vbfEntry in vbf.FlashTable.FlashEntries )
                                        {
                                            if( bfe.KeyID == vbfEntry.KeyID )
                                            {
                                                found = true;
                                                FileCompareResultEntry feResult = new FileCompareResultEntry();
                                                feResult.DisplayString = this.FlashSettingToDisplayName(bfe);
                                                // Passes the live entry's key, size and data to the
                                                // file entry's AreEntriesTheSame, so the unit's
                                                // value decides MATCH or NO_MATCH.
                                                if( bfe.AreEntriesTheSame(vbfEntry.KeyID, vbfEntry.KeySize, vbfEntry.Data) )
                                                {
                                                    feResult.EntriesMatchStatus = FileCompareResultEntry.MatchStatus.MATCH;
                                                }
                                                else
                                                {
                                                    feResult.EntriesMatchStatus = FileCompareResultEntry.MatchStatus.NO_MATCH;
                                                }
                                                compareUnit.IndividualResults.Add( feResult );
                                                // Stops at the first live entry with this key; any
                                                // later duplicates on the unit are not compared.
                                                break;
                                            }
                                        }
                                        // No live entry had this key, so the setting exists only
                                        // in the file.
                                        if( found == false )
                                        {
                                            FileCompareResultEntry feResult = new FileCompareResultEntry();
                                            feResult.DisplayString = this.FlashSettingToDisplayName( bfe );
                                            feResult.EntriesMatchStatus = FileCompareResultEntry.MatchStatus.FILE_ONLY;
                                            compareUnit.IndividualResults.Add( feResult );
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if( rslt == RestoreResult.FAIL )
            {
                // RestoreFile has already shown the error message, so this only records the
                // outcome for the caller.
                result.Result = FileCompareCountingGroupWideResult.GeneralResult.FAIL_FILE_LOAD;
            }
            else if( rslt == RestoreResult.USER_CANCEL )
            {
                result.Result = FileCompareCountingGroupWideResult.GeneralResult.USER_CANCEL;
            }

            return result;
        }

        /// <summary>
        /// Reverses BitConverter.ToString. Hyphens are dropped and each remaining pair of
        /// characters becomes one byte, for example "0A-FF-10" gives "0AFF10" and then bytes 0x0A,
        /// 0xFF, 0x10. An empty string gives an empty array.
        /// </summary>
        private byte[] ExtractHexBytes(string data)
        {
            string hexData = String.Empty;
            foreach( char c in data )
            {
                if( c != '-' )
                {
                    hexData += c;
                }
            }

            // Integer division drops an unpaired trailing character: "0AF" yields the single byte
            // 0x0A.
            int numBytes = hexData.Length / 2;
            byte[] result = new byte[numBytes];

            int index = 0;
            for( int i = 0; i < numBytes; ++i )
            {
                string strByte = hexData.Substring( index, 2 );
                // HexNumber accepts upper or lower case digits but no prefix; any other character
                // throws FormatException to the caller.
                result[i] = byte.Parse( strByte, System.Globalization.NumberStyles.HexNumber );
                index += 2;
            }
            return result;
        }

        /// <summary>
        /// Keeps only the flash settings that are compared for the board type of each unit
        /// </summary>
        protected void FilterCompareFileFlashSettings( List<VirtualBlackfin> vbfs )
        {
            foreach( VirtualBlackfin vbf in vbfs )
            {
                switch( vbf.Board )
                {
                    case "CAN Master":
                        FilterCompareFileFlashSettingsSpecific( vbf, m_canMasterFilterList );
                        break;
                    case "CAN Node":
                        FilterCompareFileFlashSettingsSpecific( vbf, m_canNodeFilterList );
                        break;
                    case "IP":
                        FilterCompareFileFlashSettingsSpecific( vbf, m_ipMasterFilterList );
                        break;
                    case "Relay":
                        // Relay boards are the only type whose key list depends on the master flag
                        // read from the file.
                        if( vbf.WorldPosition.Master )
                        {
                            FilterCompareFileFlashSettingsSpecific( vbf, m_relayMasterFilterList );
                        }
                        else
                        {
                            FilterCompareFileFlashSettingsSpecific( vbf, m_relayNodeFilterList );
                        }
                        break;
                    case "ValCam":
                        //Image is not supported
                        vbf.FlashTable.FlashEntries.Clear();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Removes from the unit every flash entry whose KeyID is not in specificIDs, and leaves
        /// matching entries in their original order.
        /// </summary>
        protected void FilterCompareFileFlashSettingsSpecific( VirtualBlackfin vbf, List<UInt16> specificIDs )
        {
            // Unwanted entries are gathered first and removed afterwards, so the collection is not
            // changed while the first loop is still enumerating it.
            List<BlackfinFlashEntry> unwanted = new List<BlackfinFlashEntry>();
            foreach( BlackfinFlashEntry bfe in vbf.FlashTable.FlashEntries )
            {
                bool found = false;
                // Linear search over the filter list, which holds at most 27 keys.
                foreach( UInt16 i in specificIDs )
                {
                    if( i == bfe.KeyID )
                    {
                        found = true;
                        break;
                    }
                }
                if( found == false )
                {
                    unwanted.Add( bfe );
                }
            }
            foreach( BlackfinFlashEntry bfe in unwanted )
            {
                // Remove deletes the first occurrence of each gathered entry object, so every
                // unwanted entry goes even when two share a key.
                vbf.FlashTable.FlashEntries.Remove( bfe );
            }
        }

        /// <summary>
        /// Looks up the translated label for an entry's KeyID. Because dictionary keys are unique,
        /// the query yields zero or one value, and zero gives an empty string.
        /// </summary>
        protected string FlashSettingToDisplayName( BlackfinFlashEntry entry )
        {
            var r = from FilterFlashEntry in m_flashCompareIDToStringMapping
                    where FilterFlashEntry.Key == entry.KeyID
                    select FilterFlashEntry.Value;
            if( r.Count() == 1 )
            {
                return r.First();
            }

            return string.Empty;
        }

        /// <summary>
        /// Treats the value as seconds elapsed since the fixed UTC origin below; for example, 90
        /// gives that origin plus one minute and thirty seconds.
        /// </summary>
        private DateTime IxtaRiaToDateTime(UInt32 tm)
        {
            DateTime origin = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            // AddSeconds returns a new value rather than changing origin, hence the reassignment.
            origin = origin.AddSeconds(tm);
            return origin;
        }

    }
}
