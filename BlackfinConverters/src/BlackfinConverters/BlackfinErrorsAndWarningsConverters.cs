/*
 * Turns Blackfin device data into values for WPF bindings: log-entry counts and message lines,
 * lens codes as angle strings, and firmware version strings as a black or red brush.
 * TotalErrorsAndWarnings sums over the logs of many units, while DeviceLogConverter works on one
 * log dictionary and also builds text lines. Both classify entries the same way: a type with bit
 * 0x800000 set is an error, and only the three types 0x400003, 0x400004 and 0x400009 are warnings.
 * The converter parameter string picks which result is returned, and a null value or an unmatched
 * parameter gives 0. Of these converters, only LensFlagToType converts back, and it returns the
 * value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DorlaTia.BlackfinCore;
using System.IO;


namespace BlackfinConverters
{
    /// <summary>
    /// Used to determine total error counts of a list of Blackfin units
    /// </summary>
    public class TotalErrorsAndWarnings : IValueConverter
    {
        /// <summary>
        /// Walks the DeviceLog.Entries of every unit in the bound collection and keeps separate
        /// error and warning tallies. The parameter must be "totalerrors" or "totalwarnings".
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                IEnumerable<VirtualBlackfin> virtualBFList = value as IEnumerable<VirtualBlackfin>;

                string whatType = (string)parameter;

                int totalErrors = 0;
                int totalWarnings = 0;

                foreach (VirtualBlackfin unit in virtualBFList)
                {
                    foreach (KeyValuePair<UInt32, LogEntry> errorEntry in unit.DeviceLog.Entries)
                    {
                        LogEntry unitLog = errorEntry.Value;

                        // The error test runs first, so a type with both bit 0x800000 and bit
                        // 0x400000 set counts only as an error.
                        if ((unitLog.Type & 0x800000u) == 0x800000u)
                        {
                            totalErrors++;
                        }
                        else if ((unitLog.Type & 0x400000u) == 0x400000u)
                        {
                            // Other entries with bit 0x400000 set, such as 0x400001, are skipped
                            // and counted as neither errors nor warnings.
                            if (unitLog.Type == 0x400003u
                                || unitLog.Type == 0x400004u
                                || unitLog.Type == 0x400009u)
                            {
                                totalWarnings++;
                            }
                        }
                    }
                }

                if (whatType == "totalerrors")
                {
                    return totalErrors;
                }
                else if (whatType == "totalwarnings")
                {
                    return totalWarnings;
                }
            }

            // Also reached when the parameter matches neither name, so the binding shows 0 instead
            // of an error.
            return 0;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class LensFlagToType : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // LENS_TYPE is private, so bindings supply a boxed byte; unboxing to an enum whose
            // underlying type is byte accepts that, but a boxed int would throw
            // InvalidCastException.
            LENS_TYPE lensNumber = (LENS_TYPE)value;

            string lensType = "";

            // The codes do not rise with the angle: 0x01 gives "60", 0x03 gives "20", and any code
            // outside 1 to 4 gives the invalid-lens text.
            switch (lensNumber)
            {
                case LENS_TYPE.LENS_20:
                    lensType = "20";
                    break;
                case LENS_TYPE.LENS_40:
                    lensType = "40";
                    break;
                case LENS_TYPE.LENS_60:
                    lensType = "60";
                    break;
                case LENS_TYPE.LENS_90:
                    lensType = "90";
                    break;
                default:
                    lensType = "Invalid Lens type";
                    break;
            }

            return lensType;
        }


        public Object ConvertBack(Object value, Type targetType,
        Object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
        private enum LENS_TYPE : byte
        {
            LENS_60 = 0x01,
            LENS_40 = 0x02,
            LENS_20 = 0x03,
            LENS_90 = 0x04
        }

    }

    public class BuildColourConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {

            if (value != null)
            {
                //"42.1.11.264"
                Brush blackBrush = new SolidColorBrush(Colors.Black);
                Brush redBrush = new SolidColorBrush(Colors.Red);

                string version = (string)value;
                string[] versionNumbers = version.Split('.');

                // Needs at least four dot-separated numeric parts: fewer throws
                // IndexOutOfRangeException, and a non-numeric part throws FormatException. For
                // "x.1.11.263" the build is 263, below 264, so red is returned even when the major
                // part matches PEOPLE_COUNTER_BUILD.
                int major = int.Parse(versionNumbers[0]);
                int build = int.Parse(versionNumbers[3]);
                //set build value to red if incorrect
                if (major != VirtualBlackfin.PEOPLE_COUNTER_BUILD || build < 264)
                {
                    return redBrush;
                }
                else
                {
                    return blackBrush;
                }
            }
            return null;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    public class DeviceLogConverter : IValueConverter
    {
        /// <summary>
        /// Builds one display line per counted entry, in the dictionary's enumeration order, and
        /// tallies errors and warnings in the same pass, so every parameter value does the full
        /// walk.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                Dictionary<UInt32, LogEntry> devicelogList = value as Dictionary<UInt32, LogEntry>;

                List<string> deviceLogStringList = new List<string>();

                string whatType = (string)parameter;

                int totalErrors = 0;
                int totalWarnings = 0;

                // Localised texts are read on each conversion, so the lines follow the current
                // resource culture at the time the binding updates.
                string fatalError = Translations.Resources.Translations.FATAL_ERROR;
                string set = Translations.Resources.Translations.SET;
                string clear = Translations.Resources.Translations.CLEAR;
                string stillat = Translations.Resources.Translations.STILL_AT;
                string noID = Translations.Resources.Translations.ID_NOT_CONFIGURED;
                string notResponding = Translations.Resources.Translations.NODE_NOT_RESPONDING;
                string notPolled = Translations.Resources.Translations.NODE_NOT_POLLED;
                string IDClash = Translations.Resources.Translations.ID_CLASH;
                string overlap = Translations.Resources.Translations.OVERLAPPING_UNITS;
                string excessVoltage = Translations.Resources.Translations.EXCESS_VOLTAGE;
                string warningLevel = Translations.Resources.Translations.WARNING_LEVEL;
                


                foreach (KeyValuePair<UInt32, LogEntry> devicelogEntry in devicelogList)
                {
                    LogEntry log = devicelogEntry.Value;
                    DateTime timeStamp = IxtaRiaToDateTime(log.TimeStamp);

                    if ((log.Type & 0x800000u) == 0x800000u)
                    {
                        totalErrors++;

                        // The type is written as uppercase hex without padding, so type 0x800012
                        // appears as "[0x800012]". No space separates the closing timestamp
                        // bracket from the fatal-error text.
                        deviceLogStringList.Add("[" + timeStamp.ToShortDateString() + " " + timeStamp.ToShortTimeString() + "]" + fatalError + " [0x" + log.Type.ToString("X") + "]");
                    }
                    else if ((log.Type & 0x400000u) == 0x400000u)
                    {
                        if (log.Type == 0x400003u
                            || log.Type == 0x400004u
                            || log.Type == 0x400009u)
                        {

                            string logWarning = "[" + timeStamp.ToShortDateString() + " " + timeStamp.ToShortTimeString() + "] ";

                            // The three type checks exclude each other, so exactly one of the set,
                            // clear or still-at labels is added before the reason.
                            if (log.Type == 0x400003u)
                            {
                                logWarning += set + ": ";

                            }
                            if (log.Type == 0x400004u)
                            {
                                logWarning += clear + ": ";
                            }
                            if (log.Type == 0x400009u)
                            {
                                logWarning += stillat + ": ";
                            }

                            Int32 tempVal = 0;
                            // BinaryReader reads the first four bytes of Data as a little-endian
                            // Int32 and ignores any further bytes. Data shorter than four bytes
                            // throws EndOfStreamException.
                            MemoryStream ms = new MemoryStream(log.Data);
                            BinaryReader br = new BinaryReader(ms);


                            tempVal = br.ReadInt32();

                            // Codes 1 to 6 map to fixed messages. A code of 7 or more appends the
                            // warning-level text with the number, so code 9 yields the
                            // warning-level text followed by "[9]". A code of 0 or less leaves
                            // only the timestamp and label.
                            switch (tempVal)
                            {
                                case 1:
                                    logWarning += noID;
                                    break;
                                case 2:
                                    logWarning += notResponding;
                                    break;
                                case 3:
                                    logWarning += notPolled;
                                    break;
                                case 4:
                                    logWarning += IDClash;
                                    break;
                                case 5:
                                    logWarning += overlap;
                                    break;
                                case 6:
                                    logWarning += excessVoltage;
                                    break;
                                default:
                                    if (tempVal >= 7)
                                    {
                                        logWarning += warningLevel + "[" + tempVal + "]";
                                    }
                                    break;
                            }
                            
                            totalWarnings++;

                            deviceLogStringList.Add(logWarning);
                        }
                    }
                }

                // These parameter names differ from the "totalerrors" and "totalwarnings" used by
                // TotalErrorsAndWarnings.
                if (whatType == "errors")
                {
                    return totalErrors;
                }
                else if (whatType == "warnings")
                {
                    return totalWarnings;
                }
                else if (whatType == "list")
                {
                    return deviceLogStringList;
                }
            }

            return 0;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Treats the value as seconds after 2000-01-01 00:00 UTC, the same epoch as
        /// DateTimeConverter; 3600 gives 01:00 on that day. The result stays UTC and is formatted
        /// without conversion to local time.
        /// </summary>
        private DateTime IxtaRiaToDateTime(UInt32 tm)
        {
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dt = dt.AddSeconds(tm);
            return dt;
        }
    }
}
