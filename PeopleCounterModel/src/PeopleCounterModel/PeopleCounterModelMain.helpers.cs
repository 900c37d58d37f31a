/*
 * Checks operator input and network state, and reassigns relay roles across the units held by
 * Counter or by the current group. The input checks parse text into numbers or addresses and
 * return a bool or result code, with the parsed value in an out parameter. Each relay operation
 * has a public entry for all units or for the current group, and a protected helper that does the
 * work on any collection of units. Callers must set Counter first, and CurrentVirtualBlackfinGroup
 * as well for the group calls. Several methods throw when a property they need is null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DorlaTia.BlackfinCore;
using Helpers;


namespace PeopleCounterModel
{
    public partial class PeopleCounterModelMain
    {
        /// <summary>
        /// Compares every unit's board type with the first unit's type, not with each other. It
        /// returns true only when a unit differs from the first and one of the pair is a relay
        /// board. For example, a relay board first and a different board later gives true, but two
        /// different non-relay boards give false.
        /// </summary>
        public static bool IsMixedTypeNetwork(BlackfinConnectionPoint Counter)
        {
            if (Counter == null)
            {
                throw new NullReferenceException("IsMixedTypeNetwork Engine.Counter null");
            }

            Byte firstVBFBoardByteType = Counter.VirtualBlackfins[0].BoardByte;

            for (Int32 i = 1; i < Counter.VirtualBlackfins.Count; ++i)
            {
                if (Counter.VirtualBlackfins[i].BoardByte != firstVBFBoardByteType)
                {
                    if (firstVBFBoardByteType   == (Byte)BoardBytes.Relay
                        || Counter.VirtualBlackfins[i].BoardByte == (Byte)BoardBytes.Relay)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Parses val as Int16, then checks it against the lens of the current unit. The height out
        /// value is set before the lens is checked, so it is filled even when the result is
        /// FAIL_LENS_MISSING.
        /// </summary>
        public HEIGHT_VALIDATION_RESULT ValidateHeight(string val, out Int16 height)
        {
            Int32 maxHeight = 0;
            Int32 minHeight = 0;
            Int32 warnHeightMax = 0;
            Int32 warnHeightMin = 0;

            if (CurrentVirtualBlackfin == null)
            {
                throw new NullReferenceException("ValidateHeight CurrentVirtualBlackfin null");
            }

            if (!ValidateShort(val, out height))
            {
                return HEIGHT_VALIDATION_RESULT.FAIL;
            }

            // With TRK_LENS_60, 300 passes, 230 is a WARNING because it is inside 220..480 but
            // below 250, and 500 fails. Any other lens value returns FAIL_LENS_MISSING.
            switch (CurrentVirtualBlackfin.FlashTable.Lens)
            {
                case LensType.TRK_LENS_60:
                    minHeight = 250;
                    maxHeight = 450;

                    warnHeightMin = 220;
                    warnHeightMax = 480;
                    break;

                case LensType.TRK_LENS_40:
                    minHeight = 400;
                    maxHeight = 700;

                    warnHeightMin = 350;
                    warnHeightMax = 750;
                    break;

                default:
                    return HEIGHT_VALIDATION_RESULT.FAIL_LENS_MISSING;
            }

            // The warning band contains the pass band, so a value is a warning only when it is
            // inside the warning limits and outside the pass limits.
            if ((height >= warnHeightMin) && (height <= warnHeightMax))
            {
                if ((height < minHeight) || (height > maxHeight))
                {
                    return HEIGHT_VALIDATION_RESULT.WARNING;
                }
                else
                {
                    return HEIGHT_VALIDATION_RESULT.PASS;
                }
            }
            else
            {
                return HEIGHT_VALIDATION_RESULT.FAIL;
            }
        }

        /// <summary>
        /// Accepts IDs 1 to 120 that no other unit in Counter uses. The current unit is skipped, so
        /// keeping its own ID passes. The cast to Byte is exact because the range has already been
        /// checked.
        /// </summary>
        public bool ValidateCommsID(string val, out Int16 shortVal)
        {
            shortVal = 0;

            if (!ValidateShort(val, out shortVal))
            {
                return false;
            }

            if ((shortVal >= 1) && (shortVal <= 120))
            {
                foreach (VirtualBlackfin currentVBF in Counter.VirtualBlackfins)
                {
                    if (currentVBF != CurrentVirtualBlackfin)
                    {
                        if (currentVBF.CanID == (Byte)shortVal)
                            return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Int16.TryParse rejects values outside -32768..32767, such as "40000", and leaves valOut
        /// at 0 in that case.
        /// </summary>
        public static bool ValidateShort(string val, out Int16 valOut)
        {
            valOut = 0;

            if ((val == null) || (val == String.Empty))
            {
                return false;
            }
            else
            {
                return Int16.TryParse(val, out valOut);
            }
        }

        /// <summary>
        /// Accepts 60 to 3600 inclusive. An out-of-range number such as "30" still leaves valOut at
        /// 30 but returns false.
        /// </summary>
        public bool ValidateLogInterval(String val, out UInt32 valOut)
        {
            valOut = 0;

            if ((val == null) || (val == String.Empty))
            {
                return false;
            }
            else
            {
                if (UInt32.TryParse(val, out valOut))
                {
                    if (valOut >= 60
                        && valOut <= 3600)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool ValidateIPAddress(string ipAddress)
        {
            IPAddress address = new IPAddress(0);

            try
            {
                if (ipAddress.Length > 0)
                {
                    if (Regex.IsMatch(ipAddress, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$"))
                    {
                        return IPAddress.TryParse(ipAddress, out address);
                    }
                    else
                    {
                        return false;
                    }

                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static bool VerifyPeopleCounterNetworkVersion(VirtualBlackfin vbf, UInt16 revision)
        {
            // Build must have at least four dot-separated numeric words. Fewer words, or a
            // non-numeric word, makes the indexing or int.Parse throw.
            string[] versionWords = vbf.Build.Split('.');

            int majorBuildVersion = int.Parse(versionWords[0]);
            // The value is discarded, but a non-numeric second word still throws here.
            int.Parse( versionWords[1] );
            int revisionNum = int.Parse( versionWords[2] );
            int releaseNum = int.Parse( versionWords[3] );

            // The fourth word is checked first. A build whose fourth word is 236, checked against
            // revision 237, fails whatever its major word is.
            if (releaseNum < revision)
            {
                return false;
            }

            // For people-counter builds the third word must be 0, 1 or 2. For the other accepted
            // major build it only has to be non-negative, and any other major value fails.
            if (majorBuildVersion == VirtualBlackfin.PEOPLE_COUNTER_BUILD)
            {
                if ((revisionNum < 0) || (revisionNum > 2))
                {
                    return false;
                }
            }
            else if (majorBuildVersion == VirtualBlackfin.VAL_CAM_BUILD)
            {
                if ((revisionNum < 0))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as any unit's fourth build word is below 237, and true for an
        /// empty unit list. The first three words are parsed only so that a malformed build throws.
        /// </summary>
        public bool VerifyNetworkPlatformVersion()
        {
            if (Engine == null)
            {
                throw new NullReferenceException("VerifyNetworkPlatformVersion Engine null");
            }
            if (Counter == null)
            {
                throw new NullReferenceException("VerifyNetworkPlatformVersion Engine.Counter null");
            }

            foreach (VirtualBlackfin vbf in Counter.VirtualBlackfins)
            {
                string[] versionWords = vbf.Build.Split('.');

                int majorBuildVersion = int.Parse(versionWords[0]);
                int.Parse(versionWords[1]);
                int.Parse(versionWords[2]);
                int releaseNum = int.Parse(versionWords[3]);

                if (releaseNum < 237)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes newMaster the single master over every unit in Counter and always returns PASS.
        /// </summary>
        public SET_RELAY_MASTER_RESULT SetRelayMasterAllUnits(VirtualBlackfin newMaster)
        {
            if (newMaster == null)
            {
                throw new ArgumentNullException("SetRelayMasterAllUnits new master null");
            }
            if (Counter == null)
            {
                throw new NullReferenceException("SetRelayMasterAllUnits Engine.Counter null");
            }

            SetRelayMasterHelper(Counter.VirtualBlackfins, newMaster);

            return SET_RELAY_MASTER_RESULT.PASS;
        }

        /// <summary>
        /// Does the same over the current group's units only, so CurrentVirtualBlackfinGroup must
        /// already be set. It always returns PASS.
        /// </summary>
        public SET_RELAY_MASTER_RESULT SetRelayMasterCurrentGroup(VirtualBlackfin newMaster)
        {
            if (newMaster == null)
            {
                throw new ArgumentNullException("SetRelayMasterCurrentGroup new master null");
            }
            if (Engine == null)
            {
                throw new NullReferenceException("SetRelayMasterCurrentGroup Engine null");
            }
            if (Counter == null)
            {
                throw new NullReferenceException("SetRelayMasterCurrentGroup Engine.Counter null");
            }

            SetRelayMasterHelper(CurrentVirtualBlackfinGroup.AllVirtualBlackfins, newMaster);

            return SET_RELAY_MASTER_RESULT.PASS;
        }

        /// <summary>
        /// Works in three stages. It turns off the streams of every current master. It then either
        /// clears newMaster's relay settings or copies the old master's settings to it. Last, it
        /// writes the new master and slave roles into every unit's flash table. It leaves
        /// newMaster's own settings alone when newMaster is already the only master.
        /// </summary>
        protected void SetRelayMasterHelper(IEnumerable<VirtualBlackfin> virtualBlackfins, VirtualBlackfin newMaster)
        {
            if (virtualBlackfins == null)
            {
                throw new ArgumentNullException("SetRelayMasterHelper virtualBlackfins null");
            }
            if (newMaster == null)
            {
                throw new ArgumentNullException("SetRelayMasterHelper new master null");
            }

            // After the loop this holds the last master found. That matters only when exactly one
            // master was found.
            VirtualBlackfin vbf = null;
            int countMasters = 0;

            // find masters, and turn off their streams
            foreach (VirtualBlackfin unit in virtualBlackfins)
            {
                if ((Byte)DETECT_FLAGS.MASTER == unit.FlashTable.DetectFlag.Value)
                {
                    vbf = unit;
                    ++countMasters;

                    vbf.ToggleStream(Commands.PEOPLE_COUNTER, false);
                    vbf.ToggleStream(Commands.DIAGNOSTICS, false);
                    vbf.ToggleStream(Commands.RETRACKER_TGT, false);
                }
            }

            // Zero masters, or two or more, means there is no single source of settings. Each
            // relay flash setting on newMaster is written as an empty entry and flagged updated.
            if (countMasters != 1)
            {
                Byte[] emptyData = new Byte[0];
                // this is a dual lane config, just clear out/reset our numbers:
                foreach (Int32 relayAddress in RelayWorkerHelper.FlashSettings)
                {
                    BlackfinFlashEntry relayfe = null;

                    newMaster.FlashTable.UpdateEntry((UInt16)(relayAddress), 0, emptyData);

                    relayfe = newMaster.FlashTable.FindFlashEntry((UInt16)(relayAddress));
                    if (relayfe != null)
                    {
                        relayfe.updated = true;
                    }
                }
            }
            else if (countMasters == 1 && newMaster != vbf)
            {
                //
                // we are only dealing with auto units here, so copy the current master relay
                // constants to our new master.
                //
                newMaster.FlashTable.CountMode = vbf.FlashTable.CountMode;
                newMaster.FlashTable.CoupleDetect = vbf.FlashTable.CoupleDetect;
                newMaster.FlashTable.DiscPreset = vbf.FlashTable.DiscPreset;
                newMaster.FlashTable.Ghost = vbf.FlashTable.Ghost;
                newMaster.FlashTable.LogInterval = vbf.FlashTable.LogInterval;
                newMaster.FlashTable.Spread = vbf.FlashTable.Spread;

                // Count lines are matched by lineNumber. Each point is copied into a new
                // BlackfinPoint, so the new master's lists do not share point objects with the old
                // master. Lines with no matching number on the new master are skipped.
                foreach (FlashCountline countline in vbf.FlashTable.FlashCountlines)
                {
                    foreach (FlashCountline newMastercountline in newMaster.FlashTable.FlashCountlines)
                    {
                        if (countline.lineNumber == newMastercountline.lineNumber)
                        {
                            newMastercountline.NumVertices = countline.NumVertices;
                            newMastercountline.Status = countline.Status;
                            newMastercountline.PointList.Clear();

                            foreach (BlackfinPoint point in countline.PointList)
                            {
                                BlackfinPoint newCountlinePoint = new BlackfinPoint();
                                newCountlinePoint.ThePoint = point.ThePoint;

                                newMastercountline.PointList.Add(newCountlinePoint);
                            }
                        }
                    }
                }

                // DataUpdated runs on every count line of the new master, including lines that had
                // no match on the old master.
                foreach (FlashCountline newMastercountline in newMaster.FlashTable.FlashCountlines)
                {
                    newMastercountline.DataUpdated();
                }

                newMaster.FlashTable.Relay1CountlinePulseWidths = vbf.FlashTable.Relay1CountlinePulseWidths;
                newMaster.FlashTable.Relay1HeartbeatPeriod = vbf.FlashTable.Relay1HeartbeatPeriod;
                newMaster.FlashTable.Relay1HeartbeatPulsewidth = vbf.FlashTable.Relay1HeartbeatPulsewidth;
                newMaster.FlashTable.Relay1Polarity = vbf.FlashTable.Relay1Polarity;

                newMaster.FlashTable.Relay2CountlinePulseWidths = vbf.FlashTable.Relay2CountlinePulseWidths;
                newMaster.FlashTable.Relay2HeartbeatPeriod = vbf.FlashTable.Relay2HeartbeatPeriod;
                newMaster.FlashTable.Relay2HeartbeatPulsewidth = vbf.FlashTable.Relay2HeartbeatPulsewidth;
                newMaster.FlashTable.Relay2Polarity = vbf.FlashTable.Relay2Polarity;
            }

            foreach (VirtualBlackfin unit in virtualBlackfins)
            {
                if (unit == newMaster)
                {
                    unit.FlashTable.DetectFlag = (Byte)DETECT_FLAGS.MASTER;
                    unit.WorldPosition.Master = true;
                    unit.Slaves.Clear();

                    // Every other unit's CAN ID goes into both Slaves and NodeList in enumeration
                    // order. For units with IDs 3, 5 and 9 and master 5, the list is [3, 9].
                    List<Byte> nodeList = new List<Byte>();

                    foreach (VirtualBlackfin vbf2 in virtualBlackfins)
                    {
                        if (vbf2 != unit)
                        {
                            nodeList.Add(vbf2.CanID);
                            unit.Slaves.Add(vbf2.CanID);
                        }
                    }
                    unit.FlashTable.NodeList = nodeList;
                }
                else
                {
                    // not master, slaves are added in relayworker.
                    unit.FlashTable.DetectFlag = (Byte)DETECT_FLAGS.SLAVE;
                    unit.WorldPosition.Master = false;
                    unit.FlashTable.NodeList = new List<Byte>();
                    // Each slave takes its Ghost value from the new master after the copy above,
                    // so the whole group ends with the same value.
                    unit.FlashTable.Ghost = newMaster.FlashTable.Ghost;

                    Byte[] vals = { 0, 0 };
                    // Flash entries 7168 to 7175 (the count lines) on each slave are rewritten as
                    // two zero bytes, a zero status and no vertices, then marked updated.
                    for (UInt16 i = (UInt16)Flash_Key.Counter_Linedef0; i < 7176; ++i)
                    {
                        BlackfinFlashEntry fe = null;

                        unit.FlashTable.UpdateEntry(i, (UInt16)vals.Length, vals);

                        fe = unit.FlashTable.FindFlashEntry(i);
                        if (fe != null)
                        {
                            fe.updated = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the master and slave roles across every unit in Counter.
        /// </summary>
        public RELAY_CHECK_RESULT CheckRelayRulesAllUnits()
        {
            if (Engine == null)
            {
                throw new NullReferenceException("CheckRelayRulesAllUnits Engine null");
            }
            if (Counter == null)
            {
                throw new NullReferenceException("CheckRelayRulesAllUnits Engine.Counter null");
            }

            return CheckRelayRulesHelper(Counter.VirtualBlackfins);
        }

        /// <summary>
        /// Checks the roles only within the current group, which must be selected first.
        /// </summary>
        public RELAY_CHECK_RESULT CheckRelayRulesCurrentGroup()
        {
            if (CurrentVirtualBlackfinGroup == null)
            {
                throw new NullReferenceException("CheckRelayRulesCurrentGroup CurrentVirtualBlackfinGroup null");
            }

            return CheckRelayRulesHelper(CurrentVirtualBlackfinGroup.AllVirtualBlackfins);
        }

        /// <summary>
        /// Counts AUTO and MASTER flags and throws on a missing flag or on any value other than 0,
        /// 1 or 2. For example, flags {0, 1, 1} return FAIL_AUTO_UNITS despite the two masters, and
        /// an empty collection returns FAIL_NO_MASTER.
        /// </summary>
        protected RELAY_CHECK_RESULT CheckRelayRulesHelper(IEnumerable<VirtualBlackfin> virtualBlackfins)
        {
            int countMasters = 0;
            int countStandAlone = 0;

            foreach (VirtualBlackfin vbf in virtualBlackfins)
            {
                if (!vbf.FlashTable.DetectFlag.HasValue)
                {
                    throw new Exception("CheckRelayRulesHelper detect flag not present");
                }

                Byte flag = vbf.FlashTable.DetectFlag.Value;

                if ((Byte)DETECT_FLAGS.AUTO == flag)
                {
                    ++countStandAlone;
                }
                else if ((Byte)DETECT_FLAGS.MASTER == flag)
                {
                    ++countMasters;
                }
                else if ((Byte)DETECT_FLAGS.SLAVE != flag)
                {
                    throw new Exception("CheckRelayRulesHelper detect flag invalid");
                }
            }

            if (countStandAlone != 0)
            {
                return RELAY_CHECK_RESULT.FAIL_AUTO_UNITS;
            }
            else if (countMasters > 1)
            {
                return RELAY_CHECK_RESULT.FAIL_TOO_MANY_MASTERS;
            }
            else if (countMasters == 0)
            {
                return RELAY_CHECK_RESULT.FAIL_NO_MASTER;
            }

            return RELAY_CHECK_RESULT.PASS;
        }

        /// <summary>
        /// Keeps PathMapModel in step with the current group's master when path mapping is on, and
        /// drops it when it is off. If there is no group or no master, the existing model is left
        /// as it is.
        /// </summary>
        public void UpdatePathMapModel()
        {
            if (PathMapping)
            {
                if (CurrentVirtualBlackfinGroup != null && CurrentVirtualBlackfinGroup.Master != null)
                {
                    VirtualBlackfin master = CurrentVirtualBlackfinGroup.Master;

                    // When the master has no path maps the method returns early, leaving any
                    // earlier PathMapModel unchanged rather than cleared.
                    if (master.WorldPosition.PathMaps == null)
                    {
                        // we may have just changed from line
                        return;
                    }
                    else if (PathMapModel == null)
                    {
                        PathMapModel = new PathMapModel();
                    }

                    PathMapModel.Update(master.WorldPosition.PathMaps);
                }
            }
            else
            {
                PathMapModel = null;
            }
        }

        /// <summary>
        /// Builds one entry per unit whose device log has at least one entry with bit 0x00800000
        /// set in Type. Units without such entries are left out, so an empty list means no errors
        /// were found.
        /// </summary>
        public IList<DeviceLogErrorCheckEntry> CheckFullNetworkForErrors()
        {
            List<DeviceLogErrorCheckEntry> errorEntries = new List<DeviceLogErrorCheckEntry>();

            foreach (VirtualBlackfin vbf in Counter.VirtualBlackfins)
            {
                DeviceLogErrorCheckEntry entry = new DeviceLogErrorCheckEntry();
                entry.CanID = vbf.CanID;
                entry.BuildVersion = vbf.Build;

                foreach (LogEntry logEntry in vbf.DeviceLog.Entries.Values)
                {
                    if ((logEntry.Type & 0x00800000u) == 0x00800000u)
                    {
                        // The full type value is written in hex. For example, Type 0x00800012
                        // becomes "[0x800012]".
                        entry.ErrorStrings.Add("[0x" + logEntry.Type.ToString("X") + "]");
                    }
                }

                if (entry.ErrorStrings.Count != 0)
                {
                    errorEntries.Add(entry);
                }
            }

            return errorEntries;
        }

        /// <summary>
        /// Runs t on the application dispatcher at Background priority, blocking until it finishes,
        /// then sleeps the calling thread for 5 ms.
        /// </summary>
        public static void Invoke(ThreadStart t)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, t);
            Thread.Sleep(5);
        }

        #region private


        /// <summary>
        /// Counts how many units have this ID. The unit that owns the ID counts once, so only a
        /// count above 1 means a duplicate.
        /// </summary>
        protected bool isDuplicateID(Byte id)
        {
            int count = 0;

            foreach (VirtualBlackfin vbf in Counter.VirtualBlackfins)
            {
                if (vbf.CanID == id)
                {
                    count++;
                }
            }

            if (count > 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
