/*
 * Holds one unit's CAN ID, its build string and the error type codes from its device log.
 * CheckFullNetworkForErrors returns one of these for each unit that has errors.
 */
using System;
using System.Collections.Generic;

namespace PeopleCounterModel
{
    public class DeviceLogErrorCheckEntry
    {
        public int CanID
        {
            get;
            set;
        }

        public String BuildVersion
        {
            get;
            set;
        }

        public List<String> ErrorStrings
        {
            get;
            set;
        }

        public DeviceLogErrorCheckEntry()
        {
            this.CanID = 0;
            this.BuildVersion = String.Empty;
            this.ErrorStrings = new List<string>();
        }
    }
}
