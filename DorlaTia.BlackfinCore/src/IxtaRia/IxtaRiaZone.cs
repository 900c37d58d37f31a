/*
 * Describes a device time zone as a UTC offset, a daylight-saving flag and an ID, built from
 * "offset;dst;id" strings. It maps zones to and from a 16-bit flash value through the fixed zones
 * list. A flash value carries a list index in its low 15 bits and the DST flag in its top bit.
 * FromFlashTable and ToFlashTable convert through that index, matching entries by the same text
 * ToString produces. The class also converts between DateTime and a 32-bit count of seconds since
 * a fixed epoch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaRia
{
    public class IxtaRiaZone
    {
        /// <summary>
        /// The position of each entry is what ToFlashTable stores and FromFlashTable reads, so
        /// inserting or reordering entries changes the meaning of stored values. ToFlashTable
        /// matches entries by exact text, so each entry must equal what ToString prints for the
        /// parsed zone, with "True" or "False" capitalised and the offset as TimeSpan prints it.
        /// </summary>
        private static List<string> zones = new List<string>()
        {
            "00:00:00;False;UTC",
            "-12:00:00;False;Dateline Standard Time",
            "-11:00:00;False;Samoa Standard Time",
            "-10:00:00;False;Hawaiian Standard Time",
            "-09:00:00;True;Alaskan Standard Time",
            "-08:00:00;True;Pacific Standard Time",
            "-08:00:00;True;Pacific Standard Time (Mexico)",
            "-07:00:00;False;US Mountain Standard Time",
            "-07:00:00;True;Mountain Standard Time (Mexico)",
            "-07:00:00;True;Mountain Standard Time",
            "-06:00:00;False;Central America Standard Time",
            "-06:00:00;True;Central Standard Time",
            "-06:00:00;True;Mexico Standard Time",
            "-06:00:00;True;Central Standard Time (Mexico)",
            "-06:00:00;False;Canada Central Standard Time",
            "-05:00:00;False;SA Pacific Standard Time",
            "-05:00:00;True;Eastern Standard Time",
            "-05:00:00;False;US Eastern Standard Time",
            "-04:30:00;False;Venezuela Standard Time",
            "-04:00:00;True;Paraguay Standard Time",
            "-04:00:00;True;Atlantic Standard Time",
            "-04:00:00;False;SA Western Standard Time",
            "-04:00:00;True;Central Brazilian Standard Time",
            "-04:00:00;True;Pacific SA Standard Time",
            "-03:30:00;True;Newfoundland Standard Time",
            "-03:00:00;True;E. South America Standard Time",
            "-03:00:00;True;Argentina Standard Time",
            "-03:00:00;False;SA Eastern Standard Time",
            "-03:00:00;True;Greenland Standard Time",
            "-02:00:00;True;Mid-Atlantic Standard Time",
            "-01:00:00;True;Azores Standard Time",
            "-01:00:00;False;Cape Verde Standard Time",
            "00:00:00;True;Morocco Standard Time",
            "00:00:00;True;GMT Standard Time",
            "01:00:00;True;W. Europe Standard Time",
            "01:00:00;True;Central Europe Standard Time",
            "01:00:00;True;Romance Standard Time",
            "01:00:00;True;Central European Standard Time",
            "01:00:00;False;W. Central Africa Standard Time",
            "02:00:00;True;Jordan Standard Time",
            "02:00:00;True;GTB Standard Time",
            "02:00:00;True;Middle East Standard Time",
            "02:00:00;True;E. Europe Standard Time",
            "02:00:00;True;Egypt Standard Time",
            "02:00:00;False;South Africa Standard Time",
            "02:00:00;True;FLE Standard Time",
            "02:00:00;True;Israel Standard Time",
            "02:00:00;True;Namibia Standard Time",
            "03:00:00;True;Arabic Standard Time",
            "03:00:00;False;Arab Standard Time",
            "03:00:00;True;Russian Standard Time",
            "03:00:00;False;E. Africa Standard Time",
            "03:30:00;True;Iran Standard Time",
            "04:00:00;False;Arabian Standard Time",
            "04:00:00;True;Azerbaijan Standard Time",
            "04:00:00;True;Caucasus Standard Time",
            "04:00:00;True;Mauritius Standard Time",
            "04:00:00;False;Georgian Standard Time",
            "04:00:00;True;Armenian Standard Time",
            "04:30:00;False;Afghanistan Standard Time",
            "05:00:00;True;Ekaterinburg Standard Time",
            "05:00:00;True;Pakistan Standard Time",
            "05:00:00;False;West Asia Standard Time",
            "05:30:00;False;India Standard Time",
            "05:45:00;False;Nepal Standard Time",
            "06:00:00;True;N. Central Asia Standard Time",
            "06:00:00;False;Central Asia Standard Time",
            "06:00:00;False;Sri Lanka Standard Time",
            "06:30:00;False;Myanmar Standard Time",
            "07:00:00;False;SE Asia Standard Time",
            "07:00:00;True;North Asia Standard Time",
            "08:00:00;False;China Standard Time",
            "08:00:00;True;North Asia East Standard Time",
            "08:00:00;False;Singapore Standard Time",
            "08:00:00;True;W. Australia Standard Time",
            "08:00:00;False;Taipei Standard Time",
            "09:00:00;False;Tokyo Standard Time",
            "09:00:00;False;Korea Standard Time",
            "09:00:00;True;Yakutsk Standard Time",
            "09:30:00;True;Cen. Australia Standard Time",
            "09:30:00;False;AUS Central Standard Time",
            "10:00:00;False;E. Australia Standard Time",
            "10:00:00;True;AUS Eastern Standard Time",
            "10:00:00;False;West Pacific Standard Time",
            "10:00:00;True;Tasmania Standard Time",
            "10:00:00;True;Vladivostok Standard Time",
            "11:00:00;False;Central Pacific Standard Time",
            "12:00:00;True;New Zealand Standard Time",
            "12:00:00;False;Fiji Standard Time",
            "13:00:00;False;Tonga Standard Time"
        };

        public TimeSpan UtcOffset { get; private set; }
        public bool UseDST { get; private set; }
        public string ID { get; private set; }
        
        /// <summary>
        /// Boolean.TryParse ignores case, so "false" parses here, and ToString then prints
        /// "00:00:00;False;UTC", which matches the first list entry.
        /// </summary>
        public static readonly IxtaRiaZone UtcTimeZone = new IxtaRiaZone("00:00:00;false;UTC");

        /// <summary>
        /// A plus sign is added only for positive offsets, since negative ones already print with a
        /// minus: -05:00 shows as "(GMT -05:00:00) Eastern Standard Time", and zero as "(GMT
        /// 00:00:00) UTC".
        /// </summary>
        public string DisplayName { get { return "(GMT " + (UtcOffset.TotalMinutes > 0 ? "+" : "") + UtcOffset + ") " + ID; } }
        
        /// <summary>
        /// Needs at least three ';'-separated fields, otherwise it throws ArgumentException; extra
        /// fields are ignored. If either the offset or the flag fails to parse, both keep their
        /// defaults of zero and false, yet the ID is still taken.
        /// </summary>
        public IxtaRiaZone(string s)
        {
            string[] p = s.Split(new char[]{';'});
            if(p.Length < 3)
            {
                throw new ArgumentException("Not a valid IxtaRia Zone string");
            }
            TimeSpan t;
            bool dst;
            if(TimeSpan.TryParse(p[0], out t) && Boolean.TryParse(p[1], out dst))
            {
                this.UtcOffset = t;
                this.UseDST = dst;
            }
            this.ID = p[2];
        }

        /// <summary>
        /// use_dst comes from the top bit of u. An index at or past the end of the list yields
        /// null.
        /// </summary>
        public static IxtaRiaZone FromFlashTable(UInt16 u, out bool use_dst)
        {
            UInt16 index;
            Unpack(u, out index, out use_dst);

            if (zones.Count > index)
            {
                return new IxtaRiaZone(zones[index]);
            }

            return null;
        }

        /// <summary>
        /// Looks the zone up by its ToString text, so a zone whose offset or flag differs from the
        /// table entry with the same ID is not found. A zone that is not found returns 0, the same
        /// value as the first entry with the DST bit clear.
        /// </summary>
        public UInt16 ToFlashTable(bool use_dst)
        {
            int index = zones.IndexOf(this.ToString());

            if (index == -1) { return 0; }

            return Pack((UInt16)index, use_dst);
        }
        
        public IxtaRiaZone(TimeSpan t, bool b, string id)
        {
            UtcOffset = t;
            UseDST = b;
            ID = id;
        }

        /// <summary>
        /// Zones are equal when their IDs match, whatever their offset or DST flag; GetHashCode
        /// hashes the same ID, so the two agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IxtaRiaZone)
            {
                return (obj as IxtaRiaZone).ID == this.ID;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public override string ToString()
        {
            return UtcOffset.ToString() + ";" + UseDST.ToString() + ";" + ID;
        }

        /// <summary>
        /// Counts whole seconds since the epoch, and the cast drops any fractional part. Subtract
        /// works on ticks only, so the Kind of t plays no part.
        /// </summary>
        public static UInt32 DateTimeToIxtaRia(DateTime t)
        {
            DateTime epoc = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            return (UInt32)(t.Subtract(epoc).TotalSeconds);
        }

        /// <summary>
        /// Splits the count into minutes and leftover seconds before adding: 3661 gives 61 minutes
        /// and 1 second, which is one hour, one minute and one second past the epoch. The result's
        /// Kind is Unspecified.
        /// </summary>
        public static DateTime IxtaRiaToDateTime(UInt32 t)
        {
            uint minutes = t / 60;
            uint seconds = t - (minutes * 60);

            return new DateTime(2000, 1, 1).Add(new TimeSpan(0, (int)minutes, (int)seconds));
        }

        /// <summary>
        /// Keeps the low 15 bits of the index and sets the top bit for DST: index 5 with DST gives
        /// 0x8005, and without DST 0x0005. An index of 0x8000 or more loses its top bit.
        /// </summary>
        private static UInt16 Pack(UInt16 index, bool dst)
        {
            if (index < 0) { throw new ArgumentException(); }
            UInt16 ret = (UInt16)(index & 0x7FFF);
            if (dst) { ret |= 0x8000; }
            return ret;
        }

        /// <summary>
        /// Reverses Pack: 0x8005 gives index 5 with dst true.
        /// </summary>
        private static void Unpack(UInt16 value, out UInt16 index, out bool dst)
        {
            dst = (value & 0x8000) != 0;
            index = (UInt16)(value & 0x7FFF);
        }

        /// <summary>
        /// Deferred query: each enumeration parses the list again and yields new IxtaRiaZone
        /// objects.
        /// </summary>
        public static IEnumerable<IxtaRiaZone> TimeZones
        {
            get 
            {
                return from s in zones.Cast<String>() select new IxtaRiaZone(s);
            }
        }
    }
}
