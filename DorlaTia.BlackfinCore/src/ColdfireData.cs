/*
 * Holds the settings of a network device as a string-to-string map that round-trips a text format
 * of "key: value" lines. SetData replaces the whole map from UTF-8 bytes and tells bindings that
 * every property changed. GetData writes the current map back out in the same format. Typed
 * properties such as IPAddress, DHCP, CPort and MacAddress each read and write one key of the map,
 * converting to and from text. The GetPassed and SetPassed flags sit beside the map and are not
 * touched by SetData or GetData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DorlaTia.BlackfinCore
{
    public class ColdfireData : INotifyPropertyChanged
    {
        /// <summary>
        /// Keys are the names found in the text, such as IPaddr, subnet or CPort; DNS servers are
        /// stored under DNSSer plus their number, for example DNSSer2. The typed getters return
        /// null for keys that are missing.
        /// </summary>
        private Dictionary<string, string> m_settings = new Dictionary<string, string>();

        private bool m_setPassed=false;
        private bool m_getPassed=false;

        public ColdfireData()
        {}

        public void Reset()
        {
            m_settings.Clear();
        }

        /// <summary>
        /// Parses "key: value" lines into the map, replacing everything held before. A line is kept
        /// only if it splits on ':' into exactly two parts, so lines with no colon or with more
        /// than one colon are dropped silently. Trim strips spaces and a trailing carriage return
        /// from keys and values, and a repeated key keeps its last value.
        /// </summary>
        public void SetData(Byte[] dataIn) 
        {
            System.Text.Encoding utf8 = new System.Text.UTF8Encoding();
            this.Reset();

            string buffer = utf8.GetString(dataIn, 0, dataIn.Length);

            string[] lines = Regex.Split(buffer, "\n");
            foreach(string line in lines)
            {
                //ASSUMING NO SPACE IS DELIMITER!!! BUT IT IS DELIMITER OF COMMON SENSE, JUST SAYING!!   
                string[] parts = Regex.Split(line, ":");
                if (parts.Length == 2)
                {
                    // DNS servers arrive as "DNSSer: n - value" and are folded into one key per
                    // number: "DNSSer: 2 - abc" becomes key DNSSer2 with value abc. A value that
                    // itself contains '-' splits into more than two parts, and the line is
                    // skipped.
                    if("DNSSer" == parts[0].Trim())
                    {
                       string[] dnsParts = Regex.Split(parts[1], "-");
                       if(2 == dnsParts.Length)
                       {
                           if (!m_settings.ContainsKey("DNSSer" + dnsParts[0].Trim()))
                           {
                               m_settings.Add("DNSSer" + dnsParts[0].Trim(), dnsParts[1].Trim());
                           }
                           else
                           {
                               m_settings["DNSSer" + dnsParts[0].Trim()] = dnsParts[1].Trim();
                           }
                       }
                    }
                    else
                    {
                        if (!m_settings.ContainsKey(parts[0].Trim()))
                        {
                            m_settings.Add(parts[0].Trim(), parts[1].Trim());
                        }
                        else
                        {
                            m_settings[parts[0].Trim()] = parts[1].Trim();
                        }
                    }
                }
            }
            // A null property name tells bindings that all properties changed, so every typed
            // property is read again after a load.
            this.NotifyPropertyChanged(null);
        }

        /// <summary>
        /// Builds the text by enumerating the map, one line per key, each ending in "\n". Line
        /// order follows the dictionary's enumeration, not the order in which SetData read the
        /// keys.
        /// </summary>
        public byte[] GetData()
        {
            System.Text.Encoding utf8 = new System.Text.UTF8Encoding();
            string buffer = "";
            
            foreach(KeyValuePair<string, string> setting in m_settings)
            {
                // Only these three DNS keys are written back in the "DNSSer: n - value" form that
                // SetData folds; DNSSer1 becomes "DNSSer: 1 - " followed by its value. Any other
                // key is written as it is stored.
                if(setting.Key == "DNSSer1" || setting.Key == "DNSSer2" || setting.Key == "DNSSer3" )
                {
                    buffer += "DNSSer: " + setting.Key.Substring(setting.Key.Length-1) + " - " + setting.Value + "\n";
                }
                else
                {
                    buffer += setting.Key + ": " + setting.Value + "\n";
                }
            }

            return utf8.GetBytes(buffer);

        }

        /// <summary>
        /// Outcome flags kept alongside the settings. Nothing in this class sets them; they are
        /// assigned from outside and only raise change notifications here.
        /// </summary>
        public bool GetPassed
        {
            get
            {
               return m_getPassed;
            }
            set
            {
                m_getPassed = value;
                this.NotifyPropertyChanged("GetPassed");
            }
        }
        public bool SetPassed
        {
            get
            {
               return m_setPassed;
            }
            set
            {
                m_setPassed = value;
                this.NotifyPropertyChanged("SetPassed");
            }
        }

        /// <summary>
        /// Returns null for a missing key, and the string properties pass that null straight
        /// through.
        /// </summary>
        protected string GetString(string name)
        {
            if (m_settings.ContainsKey(name)) return m_settings[name];
            else return null;
        }

        /// <summary>
        /// Adds or overwrites a key without raising anything, so each property setter raises its
        /// own notification afterwards.
        /// </summary>
        protected void SetString(string name, string value)
        {
            if (m_settings.ContainsKey(name)) m_settings[name] = value;
            else m_settings.Add(name, value);
        }

        public string IPAddress
        {
            get
            {
                return GetString("IPaddr");
            }
            set
            {
                SetString("IPaddr",value);
                NotifyPropertyChanged("IPAddress");
            }
        }


        public string SubnetMask
        {
            get
            {
                return GetString("subnet");
            }
            set
            {
                SetString("subnet", value);
                NotifyPropertyChanged("SubnetMask");
            }
        }

        public string Gateway
        {
            get
            {
                return GetString("gateway");
            }
            set
            {
                SetString("gateway", value);
                NotifyPropertyChanged("Gateway");

            }
        }

        /// <summary>
        /// Reads IPDHCP as true for "yes" or "true" in any letter case, false for any other stored
        /// text, and null when the key is absent.
        /// </summary>
        public bool? DHCP
        {
            get
            {
                if (m_settings.ContainsKey("IPDHCP"))
                {
                    if (m_settings["IPDHCP"].ToLower() == "yes" || m_settings["IPDHCP"].ToLower() == "true")
                    {
                       return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return null;
            }
            set
            {
                string val = "";
                // value.Value throws InvalidOperationException when null is assigned, so this
                // setter accepts only true or false and stores "yes" or "no".
                if (value.Value)
                {
                    val = "yes";
                }
                else
                {
                    val = "no";
                }
                if (m_settings.ContainsKey("IPDHCP"))
                {
                    m_settings["IPDHCP"] = val;
                }
                else
                {
                    m_settings.Add("IPDHCP", val);
                }
                this.NotifyPropertyChanged("DHCP");
            }
        }


        public string DNS1
        {
            get
            {
                return GetString("DNSSer1");
            }

            set
            {
                SetString("DNSSer1", value);
                NotifyPropertyChanged("DNS1");
            }
        }

        public string DNS2
        {
            get
            {
                return GetString("DNSSer2");
            }
            set
            {

               SetString("DNSSer2", value);
               NotifyPropertyChanged("DNS2");

            }
        }

        public string DNS3
        {
            get
            {
                return GetString("DNSSer3");
            }
            set
            {
                SetString("DNSSer3", value);
                NotifyPropertyChanged("DNS3");
            }
        }

        public string CIPAddress
        {
            get
            {
                return GetString("CIPaddr");
            }
            set
            {
                SetString("CIPaddr", value);
                NotifyPropertyChanged("CIPAddress");
            }
        }

        public string CHostname
        {
            get
            {
                return GetString("CHostName");
            }
            set
            {
                SetString("CHostName", value);
                NotifyPropertyChanged("CHostname");
            }
        }

        /// <summary>
        /// Stored as decimal text. Convert.ToUInt16 throws FormatException for non-numeric text and
        /// OverflowException outside 0 to 65535, so a bad CPort line in loaded data surfaces only
        /// when this getter is read.
        /// </summary>
        public UInt16? CPort
        {
            get
            {
                if (m_settings.ContainsKey("CPort"))
                {
                    return Convert.ToUInt16(m_settings["CPort"]);
                }
                return null;
            }
            set
            {
                if (m_settings.ContainsKey("CPort"))
                {
                    m_settings["CPort"] = Convert.ToString(value);
                }
                else
                {
                    m_settings.Add("CPort", Convert.ToString(value));
                }
                this.NotifyPropertyChanged("CPort");
            }
        }

        /// <summary>
        /// Same pattern as CPort, with the text converted within the UInt32 range.
        /// </summary>
        public UInt32? CTimeout
        {
            get
            {
                if (m_settings.ContainsKey("CTimeout"))
                {
                    return Convert.ToUInt32(m_settings["CTimeout"]);
                }
                return null;
            }
            set
            {
                if (m_settings.ContainsKey("CTimeout"))
                {
                    m_settings["CTimeout"] = Convert.ToString(value);
                }
                else
                {
                    m_settings.Add("CTimeout", Convert.ToString(value));
                }
                this.NotifyPropertyChanged("CTimeout");
            }
        }

        /// <summary>
        /// Stored as "0" or "1": the getter parses an Int32 and treats any nonzero number as true,
        /// and the setter writes the bool as 1 or 0. The setter raises no PropertyChanged, so bound
        /// views see the new value only on a later notification, such as the one SetData raises.
        /// </summary>
        public bool? CEnable
        {
            get
            {
                if (m_settings.ContainsKey("CEnable"))
                {
                    return Convert.ToBoolean(Convert.ToInt32(m_settings["CEnable"]));
                }
                return null;
            }
            set
            {
                if (m_settings.ContainsKey("CEnable"))
                {
                    m_settings["CEnable"] = Convert.ToString(Convert.ToInt32(value));
                }
                else
                {
                    m_settings.Add("CEnable", Convert.ToString(Convert.ToInt32(value)));
                }
            }
        }


        public string Password
        {
            get
            {
                return GetString("Password");
            }
            set
            {
                SetString("Password", value);
                NotifyPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Read-only; the value comes only from loaded data.
        /// </summary>
        public string Version
        {
            get
            {
                return GetString("Version");
            }
        }

        /// <summary>
        /// Rebuilds six bytes from two settings held as decimal Int32 text: all four bytes of
        /// Mac1st4 and the upper two of Mac2nd4, each taken high byte first. BitConverter.ToString
        /// formats them as hex pairs joined by '-'. Returns null unless both keys exist.
        /// </summary>
        public string MacAddress
        {
            get
            {
                if (m_settings.ContainsKey("Mac1st4") && m_settings.ContainsKey("Mac2nd4"))
                {
                    System.Text.Encoding utf8 = new System.Text.UTF8Encoding();
                    List<byte> macAddress = new List<byte>();
                    Byte[] macpart1 = System.BitConverter.GetBytes(Convert.ToInt32(m_settings["Mac1st4"]));
                    Byte[] macpart2 = System.BitConverter.GetBytes(Convert.ToInt32(m_settings["Mac2nd4"]));
                    // BitConverter.GetBytes follows the machine's byte order. On a little-endian
                    // machine index 3 is the high byte, so 0x0A0B0C0D yields 0A, 0B, 0C, 0D here,
                    // and only the bytes at 3 and 2 of Mac2nd4 are used below.
                    macAddress.Add(macpart1[3]);
                    macAddress.Add(macpart1[2]);
                    macAddress.Add(macpart1[1]);
                    macAddress.Add(macpart1[0]);
                    macAddress.Add(macpart2[3]);
                    macAddress.Add(macpart2[2]);
                    return BitConverter.ToString(macAddress.ToArray());
                }
                return null;
            }
        }
    

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        } 
    }
}
