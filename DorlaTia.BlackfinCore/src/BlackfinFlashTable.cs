/*
 * Keeps an in-memory table of keyed flash entries, each a raw byte buffer with a KeySize, and
 * exposes typed, change-notifying properties that decode and encode those buffers for a UI.
 * Incoming data enters through UpdateEntry, which adds or replaces a buffer and then calls
 * NotifySpecificUpdate. That method raises PropertyChanged for the property mapped to the key, or
 * rebuilds the eight countline objects from their entries. Property setters go the other way: they
 * find the entry for a fixed key, write the new value into its buffer, mark it updated and, unless
 * Invalid is set, clear Programmed and set Permanent. The static blackfinIds list pairs each known
 * key with a data type and a dotted name.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;

namespace DorlaTia.BlackfinCore
{
    // default blackfin flash entry.
    public class BlackfinFlashTable : INotifyPropertyChanged
    {
        // the list should be totally independent of the device list we will have something
        // to tie them together but the list will be seperate.
        private ObservableCollection<BlackfinFlashEntry> m_flashEntries
            = new ObservableCollection<BlackfinFlashEntry>();

        /// <summary>
        /// Set only from outside the typed setters; while it is true, value changes are still
        /// written and marked updated, but Programmed and Permanent are left exactly as they are.
        /// </summary>
        private bool isInvalid = false;
        /// <summary>
        /// Starts true; each typed setter that changes a stored value while Invalid is false sets
        /// it to false through the Programmed property, so the change is announced to listeners.
        /// </summary>
        private bool isProgrammed = true;
        /// <summary>
        /// Starts true and is set to true again, through the Permanent property, on each typed
        /// value change made while Invalid is false.
        /// </summary>
        private bool isPermenent = true;
        /// <summary>
        /// Only stored and announced through HeightWarning; nothing else in this class reads or
        /// derives it.
        /// </summary>
        private bool heightWarning = false;

        /// <summary>
        /// Always holds exactly eight lines, created in the constructor; ExtractCountlines updates
        /// them in place by index and never adds or removes items, so the same collection instance
        /// stays bound to any view for the table's lifetime.
        /// </summary>
        private ObservableCollection<FlashCountline> flashCountlines
            = new ObservableCollection<FlashCountline>();

        /// <summary>
        /// Builds the eight countline slots in key order, so slot i belongs to key Counter_Linedef0
        /// + i; ExtractCountlines relies on that order to find a line by subtracting
        /// Counter_Linedef0 from the key. No flash entries exist yet, so the lines stay empty until
        /// countline data arrives through UpdateEntry.
        /// </summary>
        public BlackfinFlashTable()
        {
            for (int i = 0; i < 8; i++)
            {
                FlashCountline defaultLine = new FlashCountline();
                // With the key numbers listed in blackfinIds this gives 7168 for i = 0 up to 7175
                // for i = 7, the same keys FindFlashEntry is later asked for when a line is
                // written back or read in.
                defaultLine.lineNumber = (ushort)((int)Flash_Key.Counter_Linedef0 + i);

                // Attach a propertychanged event to each default line, so that listener will only
                // pick up on actual changes to each containing line not to ALL lines.
                defaultLine.PropertyChanged +=
                    new PropertyChangedEventHandler(newCountLine_PropertyChanged);

                // Each line carries its own handler subscription, so a change on one line
                // re-encodes only that line's entry.
                flashCountlines.Add(defaultLine);
            }
        }

        /// <summary>
        /// Returns the live collection itself rather than a copy, so callers that add or remove
        /// items change the table directly and any collection-change listener sees it.
        /// </summary>
        public ObservableCollection<BlackfinFlashEntry> FlashEntries
        {
            get
            {
                return m_flashEntries;
            }
        }

        /// <summary>
        /// The getter hands out the eight preallocated lines; the setter never replaces them and
        /// only encodes the lines it is given into their matching flash entries.
        /// </summary>
        public ObservableCollection<FlashCountline> FlashCountlines
        {
            get
            {
                return flashCountlines;
            }
            set
            {
                // Using this setter will only update the flashes from the ui to device classs
                // the set will not directly update the flash
                ObservableCollection<FlashCountline> lines
                    = value;

                // Each line is matched to an entry by lineNumber; a line whose key has no entry in
                // the table is skipped without error, and the stored flashCountlines collection is
                // not touched either way.
                foreach (FlashCountline line in lines)
                {
                    BlackfinFlashEntry entry =
                        FindFlashEntry(line.lineNumber);
                    if (entry != null)
                    {
                        // A fresh 512-byte buffer replaces the old one. A MemoryStream built over
                        // a fixed array cannot grow, so an encoding longer than 512 bytes makes a
                        // write throw NotSupportedException out of this setter, leaving entries
                        // for earlier lines already rewritten.
                        entry.Data = new byte[512];
                        MemoryStream ms = new MemoryStream(entry.Data);
                        BinaryWriter br = new BinaryWriter(ms);

                        // Layout matches what ExtractCountlines reads back: Status, NumVertices,
                        // then X and Y of each point as little-endian Int16; the casts drop any
                        // fractional part, so a coordinate of 12.7 is stored as 12.
                        br.Write(line.Status);
                        br.Write(line.NumVertices);
                        foreach (BlackfinPoint point in line.PointList)
                        {
                            br.Write((short)point.ThePoint.X);
                            br.Write((short)point.ThePoint.Y);
                        }
                        // KeySize records only the bytes actually written, not the 512-byte
                        // buffer; with Status and NumVertices taking one byte each, as
                        // ExtractCountlines reads them, a three-point line gives 2 + 3 × 4 = 14.
                        entry.KeySize = (ushort)(ms.Position);
                        // Marks the entry as changed for whatever later saves it; this setter
                        // raises no PropertyChanged and does not touch Programmed or Permanent.
                        entry.updated = true;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes every countline entry present in the table into its preallocated FlashCountline,
        /// replacing status, vertex count and points. Entries that are missing or have null Data
        /// leave their line as it was. NotifySpecificUpdate calls this after any counter-group key
        /// other than OpMode and LogPeriod arrives, and announces FlashCountlines only afterwards.
        /// </summary>
        private void ExtractCountlines()
        {
            // the id's of the countlines are sequantial so using this we can assume that 
            // 7168-7175 is talking about the countline
            for (ushort i=(int)Flash_Key.Counter_Linedef0;
                i <= (int)Flash_Key.Counter_Linedef7; i++)
            {
                
                // The loop variable is a ushort running from Counter_Linedef0 to Counter_Linedef7
                // inclusive, eight keys in all, one per preallocated slot.
                BlackfinFlashEntry e = FindFlashEntry(i);
                if (e != null)
                {
                    if (e.Data != null)
                    {
                        MemoryStream m = new MemoryStream(e.Data);
                        BinaryReader r = new BinaryReader(m);

                        // The index i - Counter_Linedef0 runs from 0 to 7 and depends on the
                        // constructor having created the eight lines in key order; for example key
                        // 7170 maps to slot 2.
                        FlashCountline lineToBeUpdated = flashCountlines[i - (int)Flash_Key.Counter_Linedef0];
                        lineToBeUpdated.lineNumber = i;

                        // Status and NumVertices are read as one byte each, and NumVertices alone
                        // decides how many four-byte points follow; KeySize is not consulted, so a
                        // buffer shorter than 2 + 4 × NumVertices makes ReadInt16 throw
                        // EndOfStreamException, which nothing here catches.
                        lineToBeUpdated.Status = r.ReadByte();
                        lineToBeUpdated.NumVertices = r.ReadByte();
                        // Clearing first keeps old points from surviving when the incoming line
                        // has fewer vertices than the one it replaces.
                        lineToBeUpdated.PointList.Clear();
                        for (byte count = 0; count < lineToBeUpdated.NumVertices; count++)
                        {
                            BlackfinPoint pointData = new BlackfinPoint();

                            Point p = new Point();
                            // Each Int16 converts exactly to the double X and Y of the Point, so
                            // values read here match what the writers stored.
                            p.X = r.ReadInt16();
                            p.Y = r.ReadInt16();
                            pointData.ThePoint = p;

                            lineToBeUpdated.PointList.Add(pointData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribed to each of the eight lines in the constructor; it acts only on a PointList
        /// change and re-encodes that one line into its entry with the same layout the
        /// FlashCountlines setter uses. Other property names, and senders that are not
        /// FlashCountline, are ignored.
        /// </summary>
        private void newCountLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FlashCountline sourceOfUpdate = sender as FlashCountline;
            // when a new countline changes, update the flash area aswell.
            if (e.PropertyName == "PointList")
            {
                if (sourceOfUpdate != null)
                {
                    BlackfinFlashEntry entry =
                        FindFlashEntry(sourceOfUpdate.lineNumber);
                    if (entry != null)
                    {
                        // Entries whose KeySize is 0 are skipped, so only entries that already
                        // record a size get rewritten; the line's own objects still hold the
                        // change either way.
                        if (entry.KeySize != 0)
                        {
                            // Same fixed 512-byte buffer as the setter: with one byte each for
                            // Status and NumVertices, up to 127 points fit (2 + 4 × 127 = 510),
                            // and a 128th point overflows the array so the write throws
                            // NotSupportedException.
                            entry.Data = new byte[512];
                            MemoryStream ms = new MemoryStream(entry.Data);
                            BinaryWriter br = new BinaryWriter(ms);

                            br.Write(sourceOfUpdate.Status);
                            br.Write(sourceOfUpdate.NumVertices);
                            foreach (BlackfinPoint point in sourceOfUpdate.PointList)
                            {
                                br.Write((short)point.ThePoint.X);
                                br.Write((short)point.ThePoint.Y);
                            }
                            // KeySize becomes the encoded length; the 512-byte array is kept, and
                            // the bytes after that length stay zero.
                            entry.KeySize = (ushort)(ms.Position);
                            entry.updated = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every flash entry but leaves the eight countlines and the Invalid, Programmed
        /// and Permanent flags as they are; afterwards every typed getter falls back to its default
        /// because FindFlashEntry finds nothing. No PropertyChanged is raised for the typed
        /// properties.
        /// </summary>
        public void ClearTable()
        {
            if (m_flashEntries.Count > 0)
                m_flashEntries.Clear();
        }

        /// <summary>
        /// Linear scan in insertion order that returns the first entry whose KeyID matches, or
        /// null. AddEntry does not reject duplicate keys, so a later entry with the same key is
        /// never returned while an earlier one remains.
        /// </summary>
        public BlackfinFlashEntry FindFlashEntry(ushort key)
        {
            foreach (BlackfinFlashEntry entry in m_flashEntries)
            {
                if (entry.KeyID == key)
                    return entry;
            }
            return null;
        }

        /// <summary>
        /// Adds an entry carrying only its key, without checking for an existing one; Data and
        /// KeySize are not set here, and the typed setters skip any entry whose Data is null.
        /// </summary>
        public BlackfinFlashEntry AddEntry(ushort key)
        {
            BlackfinFlashEntry entry = new BlackfinFlashEntry();
            entry.KeyID = key;
            m_flashEntries.Add(entry);

            return entry;
        }

        /// <summary>
        /// Copies data into a 512-byte buffer before adding, so if the copy throws the entry never
        /// reaches the table; keySize is stored as given and is not checked against data.Length.
        /// </summary>
        public BlackfinFlashEntry AddEntry(ushort key, ushort keySize, byte[] data)
        {
            BlackfinFlashEntry entry = new BlackfinFlashEntry();
            entry.KeyID = key;
            entry.KeySize = keySize;

            AssignData(entry, data);
            m_flashEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Always allocates 512 bytes whatever data holds, so bytes past data.Length are zero:
        /// three bytes of data leave 509 trailing zeros. Data longer than 512 makes CopyTo throw
        /// ArgumentException, a null data throws as well, and a null entry is ignored.
        /// </summary>
        private void AssignData(BlackfinFlashEntry entry, byte[] data)
        {
            if (entry != null)
            {
                entry.Data = new byte[512];
                data.CopyTo(entry.Data, 0);
            }
        }

        /// <summary>
        /// Entry point for incoming flash data. It adds the key when absent, or overwrites the
        /// existing entry only when that entry's AreEntriesTheSame reports a difference, and in
        /// either of those cases announces the key through NotifySpecificUpdate. Re-sending
        /// identical data announces nothing. Unlike the typed setters, it leaves the entry's
        /// updated flag and the Programmed and Permanent flags unchanged.
        /// </summary>
        public void UpdateEntry(ushort key, ushort keySize, byte[] data)
        {
            BlackfinFlashEntry entry = null;
            bool shouldRedisplay = false;
            entry = FindFlashEntry(key);
            if (entry == null)
            {
                AddEntry(key, keySize, data);
                shouldRedisplay = true;
            }
            else
            {
                if (!entry.AreEntriesTheSame(key, keySize, data))
                {
                    // The key written back is the one the entry was found by, so the entry keeps
                    // its place in the lookup.
                    entry.KeyID = key;
                    entry.KeySize = keySize;

                    AssignData(entry, data);
                    shouldRedisplay = true;
                }
                else
                {
                    shouldRedisplay = false;
                }
            }
            // Runs only after the buffer is in place, because NotifySpecificUpdate may call
            // ExtractCountlines, which reads the new Data, and listeners re-read the property
            // values from it.
            if (shouldRedisplay)
                NotifySpecificUpdate(key);
        }

        /// <summary>
        /// Decodes the first KeySize bytes of Data as UTF-8 and drops trailing NUL characters; for
        /// example bytes 'A', 'B', 0 with KeySize 3 give "AB". An empty result or any exception,
        /// such as KeySize larger than the buffer, yields the placeholder "__". A null Data throws
        /// from the MemoryStream constructor before the try, and every caller in this class checks
        /// Data first.
        /// </summary>
        public string getString(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                Encoding enc = new UTF8Encoding();
                try
                {
                    // have to do this because the blackfin only reads to the end of the buffer
                    // so it is null terminating
                    string data = enc.GetString(entry.Data, 0, entry.KeySize);
                    // A KeySize of 0 decodes to an empty string and so also returns "__", the same
                    // text the properties return when the entry is missing.
                    if (data == null || data == String.Empty)
                        return "__";
                    // Only trailing NULs are removed and a NUL in the middle stays in the string;
                    // a buffer holding nothing but NULs passes the empty check and comes back as
                    // an empty string, not "__".
                    return data.TrimEnd('\0');
                    
                }
                catch (Exception)
                {
                    return "__";
                }
            }
        }

        /// <summary>
        /// Replaces Data with the UTF-8 bytes of value plus one terminating zero and sets KeySize
        /// to that total, so "AB" gives a 3-byte buffer with KeySize 3 and no 512-byte padding.
        /// PropertyChanged fires for name only when encoding succeeds; a null value makes GetBytes
        /// throw, the exception is swallowed, and Data, KeySize and listeners are all left
        /// unchanged.
        /// </summary>
        private void setString(BlackfinFlashEntry entry, string name, string value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                Encoding enc = new UTF8Encoding();
                try
                {
                    // have to do this because the blackfin only reads to the end of the buffer
                    // so it is null terminating, pad with a zero character
                    List<byte> stringData = new List<byte>();
                    stringData.AddRange(enc.GetBytes(value));
                    stringData.Add(0);
                    entry.Data = stringData.ToArray();
                    entry.KeySize = (ushort)entry.Data.Length;

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
                ms.Close();
            }
        }

        /// <summary>
        /// Reads the first two bytes of Data as a little-endian Int16, ignoring KeySize; for
        /// example bytes 0x2C, 0x01 give 300.
        /// </summary>
        public short getShort(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    // A buffer shorter than two bytes throws EndOfStreamException here, which is
                    // turned into 0, the same result as a stored zero.
                    return br.ReadInt16();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads KeySize / 2 little-endian Int16 values from the start of Data, so an odd trailing
        /// byte is ignored: KeySize 5 gives two values. If the buffer ends early the whole result
        /// is discarded and an empty collection is returned rather than a partial one. A new
        /// collection is built on each call, so edits to it never reach the entry.
        /// </summary>
        public ObservableCollection<short> getShortList(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    ObservableCollection<short> list = new ObservableCollection<short>();
                    // The count comes from KeySize, not from the buffer length, so a 512-byte
                    // buffer with KeySize 4 still yields only two values.
                    for (int i = 0; i < (entry.KeySize / 2); i++)
                    {
                            list.Add(br.ReadInt16());
                    }
                    return list;
                }
                catch (Exception)
                {
                    return new ObservableCollection<short>();
                }
            }
        }

        /// <summary>
        /// Overwrites the first two bytes of the existing Data in place and leaves KeySize and the
        /// rest of the buffer unchanged. A MemoryStream over an array cannot grow, so a buffer
        /// under two bytes makes the write throw; that is swallowed and no notification is raised.
        /// </summary>
        private void setShort(BlackfinFlashEntry entry, string name,
            short value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    // The notification below fires only after this write completes, so listeners
                    // never hear about a value that was not stored.
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the values back to back from offset 0 of the existing buffer without changing
        /// KeySize, so getShortList keeps returning KeySize / 2 values whatever count was written
        /// here.
        /// </summary>
        private void setShortList(BlackfinFlashEntry entry, string name,
            ObservableCollection<short> value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    // Values that would run past the end of the buffer make the stream throw part
                    // way through; values already written stay in place, the exception is
                    // swallowed and no notification fires.
                    foreach (short val in value)
                    {
                        bw.Write(val);
                    }

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Unsigned counterpart of getShort over the same two bytes: 0xFF, 0xFF reads as 65535 here
        /// and as -1 through getShort, which is why the unsigned properties compare with this
        /// reader.
        /// </summary>
        public ushort getUShort(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    return br.ReadUInt16();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Overwrites the first two bytes in place; KeySize is not changed, and an undersized
        /// buffer gives a swallowed failure with no notification.
        /// </summary>
        private void setUShort(BlackfinFlashEntry entry, string name,
            ushort value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads the first four bytes as a little-endian signed 32-bit integer; a buffer under four
        /// bytes returns 0.
        /// </summary>
        public int getLong(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    return br.ReadInt32();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Unsigned 32-bit reader used by LogInterval and SerialNumber; for example bytes 0x10,
        /// 0x0E, 0, 0 give 3600, and a buffer under four bytes returns 0.
        /// </summary>
        public uint getULong(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    return br.ReadUInt32();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Overwrites the first four bytes in place; KeySize is untouched, and a buffer shorter
        /// than four bytes fails silently without notification.
        /// </summary>
        private void setULong(BlackfinFlashEntry entry, string name,
            uint value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Signed 32-bit counterpart of setULong, with the same in-place write, unchanged KeySize
        /// and swallowed failure on a short buffer.
        /// </summary>
        private void setLong(BlackfinFlashEntry entry, string name,
            int value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the first byte of Data, or 0 for an empty buffer; the boolean properties treat
        /// any nonzero byte as true.
        /// </summary>
        public byte getByte(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    return br.ReadByte();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Overwrites only byte 0 and leaves the rest of the buffer and KeySize alone; the boolean
        /// properties store 1 or 0 through it.
        /// </summary>
        private void setByte(BlackfinFlashEntry entry, string name,
            byte value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads the first four bytes as an IEEE 754 single in little-endian order; for example 0,
        /// 0, 0x80, 0x3F gives 1.0, and a short buffer gives 0.
        /// </summary>
        public float getFloat(BlackfinFlashEntry entry, string name)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryReader br = new BinaryReader(ms);
                try
                {
                    return br.ReadSingle();
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Writes four bytes in place. The Spread setter compares by exact float equality before
        /// calling this, so a NaN value always reaches the write because NaN never equals the
        /// stored value.
        /// </summary>
        private void setFloat(BlackfinFlashEntry entry, string name,
            float value)
        {
            using (MemoryStream ms = new MemoryStream(entry.Data))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                try
                {
                    bw.Write(value);

                    NotifyPropertyChanged(name);
                }
                catch (Exception)
                {
                }
            }
        }

        //
        // Items with a generic value, showed on the FlashView View of the UI
        // Note: For these values to save Cobra UI must find them in the Flash Entry Table
        //
        public bool Invalid
        {
            get
            {
                return isInvalid;
            }
            // Plain flag with notification; while it is true the typed value setters still write
            // and mark entries updated but leave Programmed and Permanent alone.
            set
            {
                isInvalid = value;
                NotifyPropertyChanged("Invalid");
            }
        }

        public bool Programmed
        {
            get
            {
                return isProgrammed;
            }
            // Announces on every assignment, even when the value is unchanged, so each typed value
            // change re-announces Programmed.
            set
            {
                isProgrammed = value;
                NotifyPropertyChanged("Programmed");
            }
        }

        public bool Permanent
        {
            get
            {
                return isPermenent;
            }
            // Same rule as Programmed: each assignment raises the notification whether or not the
            // value changed.
            set
            {
                isPermenent = value;
                NotifyPropertyChanged("Permanent");
            }
        }

        public bool HeightWarning
        {
            get { return heightWarning; }
            // Stored and announced only; no flash entry backs it.
            set
            {
                heightWarning = value;
                NotifyPropertyChanged("HeightWarning");
            }
        }

        //
        // Relay
        //
        public bool Relay1Polarity
        {
            // Any nonzero stored byte reads as true; a missing entry, a zero KeySize or a null
            // Data all read as false.
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_Polarity);
                string componentName = "Relay1Polarity";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (getByte(entry, componentName) > 0);
                }
                return false;
            }
            // Unlike the getter, this setter does not require a nonzero KeySize; it writes byte 0
            // of any entry with Data, while the getter goes on returning false for as long as
            // KeySize stays 0.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_Polarity);
                string componentName = "Relay1Polarity";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != (getByte(entry, componentName) > 0))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)((value == true) ? 1 : 0));
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a freshly decoded collection on each get, so adding to or editing the returned
        /// collection changes nothing stored; assign a whole collection to store new values.
        /// </summary>
        public ObservableCollection<short> Relay1CountlinePulseWidths
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_CountlinePulseWidths);
                string componentName = "Relay1CountlinePulseWidths";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShortList(entry, componentName);
                }
                return (new ObservableCollection<short>());
            }
            // Writes without first comparing against the stored list, so every assignment to an
            // existing entry marks it updated and, while Invalid is false, clears Programmed.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_CountlinePulseWidths);
                string componentName = "Relay1CountlinePulseWidths";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // update the new flash entries fields
                    setShortList(entry, componentName, value);
                    entry.updated = true;
                    // indicate why this flash needs to be saved
                    if (Invalid == false)
                    {
                        Programmed = false;
                        Permanent = true;
                    }
                }
            }
        }

        /// <summary>
        /// Signed two-byte value read from the start of the entry; a missing entry gives 0, the
        /// same as a stored zero.
        /// </summary>
        public Int16 Relay1HeartbeatPeriod
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_HeartbeatPeriod);
                string componentName = "Relay1HeartbeatPeriod";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return 0;
            }
            // The write happens only when the decoded current value differs, so assigning the same
            // number leaves the entry's updated flag and the Programmed flag as they were.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_HeartbeatPeriod);
                string componentName = "Relay1HeartbeatPeriod";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsigned two-byte value; it is compared and written with the unsigned helpers, so values
        /// from 32768 to 65535 round-trip unchanged.
        /// </summary>
        public UInt16 Relay1HeartbeatPulsewidth
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_HeartbeatPulsewidth);
                string componentName = "Relay1HeartbeatPulsewidth";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getUShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay1_HeartbeatPulsewidth);
                string componentName = "Relay1HeartbeatPulsewidth";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setUShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        //
        // Relay #2
        //
        public bool Relay2Polarity
        {
            // Relay2 keys fall in the same 1024-key block as Relay1: 11268 & 0xFC00 = 11264. None
            // of the NotifySpecificUpdate cases names a relay key, so data arriving through
            // UpdateEntry raises no notification for these properties.
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_Polarity);
                string componentName = "Relay2Polarity";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (getByte(entry, componentName) > 0);
                }
                return false;
            }
            // Same rule as Relay1Polarity: the setter writes byte 0 for any entry with Data,
            // whatever its KeySize.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_Polarity);
                string componentName = "Relay2Polarity";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != (getByte(entry, componentName) > 0))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)((value == true) ? 1 : 0));
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decoded through getShortList, so the count returned follows KeySize / 2 and not the
        /// number of values last written.
        /// </summary>
        public ObservableCollection<Int16> Relay2CountlinePulseWidths
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_CountlinePulseWidths);
                string componentName = "Relay2CountlinePulseWidths";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShortList(entry, componentName);
                }
                return (new ObservableCollection<short>());
            }
            // Written in place from offset 0 without a comparison, marking the entry updated on
            // every assignment.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_CountlinePulseWidths);
                string componentName = "Relay2CountlinePulseWidths";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // update the new flash entries fields
                    setShortList(entry, componentName, value);
                    entry.updated = true;
                    // indicate why this flash needs to be saved
                    if (Invalid == false)
                    {
                        Programmed = false;
                        Permanent = true;
                    }
                }
            }
        }

        /// <summary>
        /// Signed two-byte value; 0 when the entry is missing or empty.
        /// </summary>
        public Int16 Relay2HeartbeatPeriod
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_HeartbeatPeriod);
                string componentName = "Relay2HeartbeatPeriod";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_HeartbeatPeriod);
                string componentName = "Relay2HeartbeatPeriod";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsigned two-byte value sharing its layout with the Relay1 pulse width.
        /// </summary>
        public UInt16 Relay2HeartbeatPulsewidth
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_HeartbeatPulsewidth);
                string componentName = "Relay2HeartbeatPulsewidth";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getUShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Relay2_HeartbeatPulsewidth);
                string componentName = "Relay2HeartbeatPulsewidth";
                // Only update entries that exist
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setUShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The placeholder "__" stands for a missing, empty or undecodable entry; the setter
        /// compares against this same decoded text.
        /// </summary>
        public string Name
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_Name);
                string componentName = "Name";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            // Unlike the other string properties, this setter also requires a nonzero KeySize, so
            // an entry whose KeySize is 0 is never written through Name.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_Name);
                string componentName = "Name";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        // setString has already replaced Data and KeySize with the new string's
                        // bytes, so a following get returns the new text.
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two-byte signed value from the General_CommsID entry; announced as "ID" by
        /// NotifySpecificUpdate.
        /// </summary>
        public Int16 ID
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_CommsID);
                string componentName = "ID";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_CommsID);
                string componentName = "ID";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stored as two bytes: the getter reads them signed and casts to UInt16, so 0xFF, 0xFF
        /// still yields 65535, and the setter compares through getUShort so both sides see the same
        /// unsigned value.
        /// </summary>
        public UInt16 TimeZone
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_TimeZone);
                string componentName = "TimeZone";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (UInt16)getShort(entry, componentName);
                }
                return 0;
            }
            // The (short) cast keeps the two-byte pattern in an unchecked context, so 40000 is
            // written as -25536 and read back as 40000.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_TimeZone);
                string componentName = "TimeZone";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, (short)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Four-byte unsigned value from the Counter_LogPeriod entry; announced by the counter
        /// branch of NotifySpecificUpdate.
        /// </summary>
        public UInt32 LogInterval
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Counter_LogPeriod);
                string componentName = "LogInterval";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getULong(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Counter_LogPeriod);
                string componentName = "LogInterval";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getULong(entry, componentName))
                    {
                        // update the new flash entries fields
                        setULong(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read-only: there is no setter, and NotifySpecificUpdate has no case for this key, so
        /// bound views pick up a new value only when they re-read the property.
        /// </summary>
        public UInt32 SerialNumber
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_SerialNumber);
                string componentName = "LogInterval";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getULong(entry, componentName);
                }
                return 0;
            }
        }

        /// <summary>
        /// String entry decoded like Name; the setter, unlike Name's, writes even when KeySize is 0
        /// because setString sets KeySize itself.
        /// </summary>
        public string DeviceID
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_DeviceID);
                string componentName = "DeviceID";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            // setString replaces the whole buffer, so the new text is readable immediately,
            // whatever size the entry had before.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_DeviceID);
                string componentName = "DeviceID";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// String entry decoded through getString, returning "__" when the entry is missing or
        /// empty.
        /// </summary>
        public string SiteName
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_SiteName);
                string componentName = "SiteName";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_SiteName);
                string componentName = "SiteName";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same string layout: UTF-8 bytes followed by a single zero, with KeySize counting the
        /// zero.
        /// </summary>
        public string SiteID
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_SiteID);
                string componentName = "SiteID";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_SiteID);
                string componentName = "SiteID";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// String entry; announced by the general branch of NotifySpecificUpdate when new data
        /// arrives.
        /// </summary>
        public string LocaleDescription
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_LocaleDescription);
                string componentName = "LocaleDescription";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_LocaleDescription);
                string componentName = "LocaleDescription";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// String entry with the same placeholder and write rules as SiteName.
        /// </summary>
        public string UserString
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_UserString);
                string componentName = "UserString";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_UserString);
                string componentName = "UserString";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// String entry; NotifySpecificUpdate has no case for the ProductID key, so incoming data
        /// for it raises no notification.
        /// </summary>
        public string ProductID
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_ProductID);
                string componentName = "ProductID";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getString(entry, componentName);
                }
                return "__";
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.General_ProductID);
                string componentName = "ProductID";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getString(entry, componentName))
                    {
                        // update the new flash entries fields
                        setString(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        //
        // ReTracker Values
        //
        public bool CoupleDetect
        {
            // One-byte flag; any nonzero stored byte reads as true and the setter stores 1 or 0.
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_CoupleDetect);
                string componentName = "CoupleDetect";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (getByte(entry, componentName) > 0);
                }
                return false;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_CoupleDetect);
                string componentName = "CoupleDetect";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != (getByte(entry, componentName) > 0))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)((value == true) ? 1 : 0));
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backed by the Tracker_MotionVal entry rather than a ReTracker key, so its notification
        /// comes from the tracker branch of NotifySpecificUpdate.
        /// </summary>
        public bool Ghost
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Tracker_MotionVal);
                string componentName = "Ghost";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (getByte(entry, componentName) > 0);
                }
                return false;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Tracker_MotionVal);
                string componentName = "Ghost";
                // KeySize is forced to 1 before writing so the getter's nonzero KeySize check
                // passes and the byte written below becomes readable; this happens even when Data
                // is null and nothing else is written.
                if (entry != null)
                    entry.KeySize = 1;
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != (getByte(entry, componentName) > 0))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)((value == true) ? 1 : 0));
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 rather than 0 when the entry is missing or empty, so a stored zero height can
        /// be told apart from no data; X and Y fall back to 0.
        /// </summary>
        public Int16 Height
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Height);
                string componentName = "Height";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return -1;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Height);
                string componentName = "Height";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two-byte signed value; 0 both for a missing entry and a stored zero.
        /// </summary>
        public Int16 X
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_X);
                string componentName = "X";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_X);
                string componentName = "X";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as X; MeasurementUnitChanged re-announces it together with X and Height.
        /// </summary>
        public Int16 Y
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Y);
                string componentName = "Y";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Y);
                string componentName = "Y";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nullable so that a missing or empty entry, returned as null, can be told apart from a
        /// stored 0.
        /// </summary>
        public byte? DetectFlag
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_DetectFlag);
                string componentName = "DetectFlag";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return null;
            }
            // KeySize is set to 1 first so the getter's nonzero KeySize check passes after the
            // byte is written.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_DetectFlag);
                string componentName = "DetectFlag";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if (entry != null)
                    entry.KeySize = 1;
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One-byte value; its setter, like DetectFlag's, forces KeySize to 1 so the stored byte
        /// becomes readable.
        /// </summary>
        public Byte VideoMasterID
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_MasterID);
                string componentName = "VideoMasterID";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_MasterID);
                string componentName = "VideoMasterID";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if (entry != null)
                    entry.KeySize = 1;
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the two named lens values are accepted on read; any other stored byte makes the
        /// getter throw ArgumentException to its caller or binding. A missing or empty entry gives
        /// default(LensType), the enum's zero value.
        /// </summary>
        public LensType Lens
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Lens);
                string componentName = "Lens";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    byte theByte = getByte(entry, componentName);
                    // Each accepted byte is checked against the enum value cast to byte, so the
                    // mapping follows the LensType numbering.
                    if (theByte == (byte)LensType.TRK_LENS_40)
                    {
                        return LensType.TRK_LENS_40;
                    }
                    else if (theByte == (byte)LensType.TRK_LENS_60)
                    {
                        return LensType.TRK_LENS_60;
                    }
                    else
                    {
                        throw new ArgumentException("Illegal lens value");
                    }
                }
                return default(LensType);
            }
            // The stored byte is cast to LensType for comparison without validation, so an unknown
            // stored byte simply differs from value and is overwritten.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Lens);
                string componentName = "Lens";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != (LensType)getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, (byte)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list from the entry's bytes each time it is read, stopping at KeySize or at
        /// the first zero byte, whichever comes first.
        /// </summary>
        public List<Byte> NodeList
        {
            get
            {
                List<Byte> list = new List<byte>();
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_NodeList);
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    for (ushort i = 0; i < entry.KeySize; i++)
                    {
                        // For example Data 3, 5, 0, 7 with KeySize 4 gives [3, 5]; the 7 after the
                        // zero is never reached.
                        if (entry.Data[i] == 0)
                            break;
                        list.Add(entry.Data[i]);
                    }
                }
                return list;
            }
            // A null value leaves the entry alone; otherwise the entry's buffer is replaced, and
            // no NodeList notification is raised here.
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_NodeList);
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    List<byte> data = value;
                    if (data != null)
                    {
                        if (data != NodeList)
                        {
                            // Data becomes an array exactly data.Count long, dropping the 512-byte
                            // buffer, and no zero terminator is added because the getter also
                            // stops at KeySize.
                            entry.Data = new byte[data.Count];
                            int i = 0;
                            foreach (byte b in data) entry.Data[i++] = b;
                            // KeySize matches the byte count; a zero inside the list still cuts
                            // the list short on the next read, so [4, 0, 9] reads back as [4].
                            entry.KeySize = (ushort) data.Count;
                            entry.updated = true;
                            // indicate why this flash needs to be saved
                            if (Invalid == false)
                            {
                                Programmed = false;
                                Permanent = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Four-byte single-precision value; 0.0 when the entry is missing or empty.
        /// </summary>
        public float Spread
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Spread);
                string componentName = "Spread";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getFloat(entry, componentName);
                }
                return 0.0f;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_Spread);
                string componentName = "Spread";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getFloat(entry, componentName))
                    {
                        // update the new flash entries fields
                        setFloat(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two-byte value read signed and cast to UInt16, compared unsigned and written back with a
        /// (short) cast, so the stored bit pattern is kept.
        /// </summary>
        public UInt16 CountMode
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Counter_OpMode);
                string componentName = "CountMode";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (UInt16)getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Counter_OpMode);
                string componentName = "CountMode";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, (short)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The name DiscPreset is the one NotifySpecificUpdate raises for the ReTracker_DiscPresent
        /// key; both strings have to change together if the property is renamed.
        /// </summary>
        public UInt16 DiscPreset
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_DiscPresent);
                string componentName = "DiscPreset";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (UInt16)getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.ReTracker_DiscPresent);
                string componentName = "DiscPreset";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, (short)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        //
        // Video Values
        //
        public byte VideoCaptureMask
        {
            // One-byte value; none of the NotifySpecificUpdate cases names a video key, so
            // incoming video data raises no notification.
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_CaptureMask);
                string componentName = "VideoCaptureMask";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_CaptureMask);
                string componentName = "VideoCaptureMask";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two bytes read signed and cast to ushort; for example 0x80, 0x02 gives 640.
        /// </summary>
        public ushort VideoWidth
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Width);
                string componentName = "VideoWidth";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (ushort)getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Width);
                string componentName = "VideoWidth";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, (Int16)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-byte layout and cast as VideoWidth.
        /// </summary>
        public ushort VideoHeight
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Height);
                string componentName = "VideoHeight";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return (ushort)getShort(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Height);
                string componentName = "VideoHeight";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getUShort(entry, componentName))
                    {
                        // update the new flash entries fields
                        setShort(entry, componentName, (Int16)value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain auto-property kept only in memory; no flash entry backs it, so values set here are
        /// neither encoded into the table nor filled by UpdateEntry.
        /// </summary>
        public List<short> VideoAOI { get; set; }

        /// <summary>
        /// One-byte value; 0 when the entry is missing or empty, the same as a stored zero.
        /// </summary>
        public byte VideoQuality
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Quality);
                string componentName = "VideoQuality";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_Quality);
                string componentName = "VideoQuality";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One-byte value with the same read, compare and in-place write as VideoQuality.
        /// </summary>
        public byte VideoImageSubsample
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_ImageSubsample );
                string componentName = "VideoImageSubsample";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_ImageSubsample);
                string componentName = "VideoImageSubsample";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One-byte value backed by the Video_TargetSubsample entry; the property name differs from
        /// the key name.
        /// </summary>
        public byte VideoTargetsSubsample
        {
            get
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_TargetSubsample);
                string componentName = "VideoTargetsSubsample";
                if ((entry != null) &&
                    (entry.KeySize != 0) &&
                    (entry.Data != null))
                {
                    return getByte(entry, componentName);
                }
                return 0;
            }
            set
            {
                BlackfinFlashEntry entry = FindFlashEntry((ushort)Flash_Key.Video_TargetSubsample);
                string componentName = "VideoTargetsSubsample";
                // Only update entries that exist
                // possible problem if sensor didnt have this flash
                // but is required in UI, setting it will not work.
                if ((entry != null) &&
                    (entry.Data != null))
                {
                    // if the flash entry's value is different update
                    if (value != getByte(entry, componentName))
                    {
                        // update the new flash entries fields
                        setByte(entry, componentName, value);
                        entry.updated = true;
                        // indicate why this flash needs to be saved
                        if (Invalid == false)
                        {
                            Programmed = false;
                            Permanent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises notifications for Height, X and Y without changing their stored values, so bound
        /// views re-read them.
        /// </summary>
        public void MeasurementUnitChanged()
        {
            NotifyPropertyChanged("Height");
            NotifyPropertyChanged("X");
            NotifyPropertyChanged("Y");
        }




        //
        // private methods of BlackfinFlashTable
        //

        private void NotifySpecificUpdate(ushort key)
        {
            // Tracker == 6xxx
            if ((key & 0xfc00) == (int)Flash_Key.ReTracker__Start)
            {
                // The 0xFC00 mask keeps the top six bits of the key, grouping keys in blocks of
                // 1024; for example 6147 (0x1803) masks to 6144 (0x1800) and 7177 masks to 7168.
                // Within the matched block, the exact key picks the property name to announce, and
                // keys without a case announce nothing.
                switch (key)
                {
                    case (int)Flash_Key.ReTracker_Height:
                        NotifyPropertyChanged("Height");
                        break;
                    case (int)Flash_Key.ReTracker_X:
                        NotifyPropertyChanged("X");
                        break;
                    case (int)Flash_Key.ReTracker_Y:
                        NotifyPropertyChanged("Y");
                        break;
                    case (int)Flash_Key.ReTracker_Lens:
                        NotifyPropertyChanged("Lens");
                        break;
                    case (int)Flash_Key.ReTracker_Spread:
                        NotifyPropertyChanged("Spread");
                        break;
                    case (int)Flash_Key.ReTracker_DiscPresent:
                        NotifyPropertyChanged("DiscPreset");
                        break;
                    // DetectFlag and NodeList keys are recognised but announce nothing, so those
                    // properties are not refreshed by incoming data.
                    case (int)Flash_Key.ReTracker_DetectFlag:
                        break;
                    case (int)Flash_Key.ReTracker_NodeList:
                        break;
                    case (int)Flash_Key.ReTracker_CoupleDetect:
                        NotifyPropertyChanged("CoupleDetect");
                        break;
                    default:
                        break;
                }
            }
            else if ((key & 0xfc00) == (int)Flash_Key.Tracker__Start)
            {
                // Only MotionVal is mapped in this block, to the Ghost property that reads it.
                switch (key)
                {
                    case (int) Flash_Key.Tracker_MotionVal:
                        NotifyPropertyChanged("Ghost");
                        break;
                    default:
                        break;
                }
            }
            // Counter == 7xxx
            else if ((key & 0xfc00) == (int)Flash_Countlines.FKS_COUNTLINE)
            {
                // OpMode and LogPeriod map to their own properties; every other key in this block,
                // including the eight Linedef keys, rebuilds all countlines from the table and
                // then announces FlashCountlines.
                switch (key)
                {
                    case (int)Flash_Key.Counter_OpMode:
                        NotifyPropertyChanged("CountMode");
                        break;
                    case (int)Flash_Key.Counter_LogPeriod:
                        NotifyPropertyChanged("LogInterval");
                        break;
                    default:
                        // ExtractCountlines runs before the notification so listeners read the
                        // newly decoded lines, not the previous ones.
                        ExtractCountlines();
                        NotifyPropertyChanged("FlashCountlines");
                        break;
                }
            }
            // General == 0xxx
            else if ((key & 0xfc00) == (int)Flash_General.GENERAL)
            {
                // ProductID and SerialNumber have no case here and fall to default, so updates to
                // them are not announced.
                switch (key)
                {
                    case (int)Flash_Key.General_Name:
                        NotifyPropertyChanged("Name");
                        break;
                    case (int)Flash_Key.General_CommsID:
                        NotifyPropertyChanged("ID");
                        break;
                    case (int)Flash_Key.General_DeviceID:
                        NotifyPropertyChanged("DeviceID");
                        break;
                    case (int)Flash_Key.General_SiteName:
                        NotifyPropertyChanged("SiteName");
                        break;
                    case (int)Flash_Key.General_SiteID:
                        NotifyPropertyChanged("SiteID");
                        break;
                    case (int)Flash_Key.General_LocaleDescription:
                        NotifyPropertyChanged("LocaleDescription");
                        break;
                    case (int)Flash_Key.General_TimeZone:
                        NotifyPropertyChanged("TimeZone");
                        break;
                    case (int)Flash_Key.General_UserString:
                        NotifyPropertyChanged("UserString");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Raised for the typed properties, the status flags and FlashCountlines, with the property
        /// name as plain text.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this table as sender and does nothing when there are no
        /// subscribers. Property names are plain strings, so a renamed property has to be renamed
        /// here, in its setter and in NotifySpecificUpdate.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #region
        /// <summary>
        /// Static catalogue shared by every table, pairing each known key number with a
        /// Flash_Data_Types tag and a dotted Group.Field name; as a public mutable List, any change
        /// made through it is seen everywhere. Entries are grouped in blocks of 1024, matching the
        /// 0xFC00 mask in NotifySpecificUpdate, though Relay2 starts at 11268 inside the Relay1
        /// block. Within a group the list is not strictly sorted (15 precedes 14), so a lookup has
        /// to search the list rather than index it.
        /// </summary>
        public static List<BlackfinIds> blackfinIds = new List<BlackfinIds>()
        {
            // General = 0x0000
            #region
            new BlackfinIds()
            {
                // Within each group, identify is the group's base number plus an offset; for
                // example 1025 is 1024 + 1, the second Array entry.
                identify = 0, dataType = Flash_Data_Types.STRING,
                name = "General.Name"
            },
            new BlackfinIds()
            {
                identify = 1, dataType = Flash_Data_Types.SHORT,
                name = "General.CommsID"
            },
            new BlackfinIds()
            {
                identify = 2, dataType = Flash_Data_Types.STRING,
                name = "General.DeviceID"
            },
            new BlackfinIds()
            {
                identify = 3, dataType = Flash_Data_Types.STRING,
                name = "General.SiteName"
            },
            new BlackfinIds()
            {
                identify = 4, dataType = Flash_Data_Types.STRING,
                name = "General.SiteID"
            },
            new BlackfinIds()
            {
                identify = 5, dataType = Flash_Data_Types.STRING,
                name = "General.LocaleDescription"
            },
            new BlackfinIds()
            {
                identify = 15, dataType = Flash_Data_Types.STRING,
                name = "General.UserString"
            },
            new BlackfinIds()
            {
                identify = 14, dataType = Flash_Data_Types.STRING,
                name = "General.TimeZone"
            },
            new BlackfinIds()
            {
                identify = 6, dataType = Flash_Data_Types.LONG,
                name = "General.SerialNumber"
            },
            new BlackfinIds()
            {
                identify = 7, dataType = Flash_Data_Types.SHORT,
                name = "General.HardwareDisable"
            },
            new BlackfinIds()
            {
                identify = 8, dataType = Flash_Data_Types.SHORT,
                name = "General.CommsTestMode"
            },
            new BlackfinIds()
            {
                identify = 9, dataType = Flash_Data_Types.FLOAT,
                name = "General.MaxVoltage"
            },
            new BlackfinIds()
            {
                identify = 10, dataType = Flash_Data_Types.BYTE,
                name = "General.AllowedBackboard"
            },
            new BlackfinIds()
            {
                identify = 11, dataType = Flash_Data_Types.SHORT,
                name = "General.ApplicationVariant"
            },
            new BlackfinIds()
            {
                identify = 12, dataType = Flash_Data_Types.SHORT,
                name = "General.HeartbeatSignal"
            },
            new BlackfinIds()
            {
                identify = 13, dataType = Flash_Data_Types.STRING,
                name = "General.ProductID"
            },
            #endregion

            // Array = 0x0400
            #region
            new BlackfinIds()
            {
                identify = 1024, dataType = Flash_Data_Types.BYTE,
                name = "Array.OpMode"
            },
            new BlackfinIds()
            {
                identify = 1025, dataType = Flash_Data_Types.BYTE,
                name = "Array.AOMEnable"
            },
            new BlackfinIds()
            {
                identify = 1026, dataType = Flash_Data_Types.BYTE,
                name = "Array.LiveDOCCtrl"
            },
            new BlackfinIds()
            {
                identify = 1027, dataType = Flash_Data_Types.BYTE,
                name = "Array.DOCShift"
            },
            new BlackfinIds()
            {
                identify = 1028, dataType = Flash_Data_Types.BYTE,
                name = "Array.FakeMode"
            },
            new BlackfinIds()
            {
                identify = 1029, dataType = Flash_Data_Types.BYTE,
                name = "Array.DisableProc"
            },
            #endregion

            // Uart = 0x0800
            #region
            new BlackfinIds()
            {
                identify = 2048, dataType = Flash_Data_Types.BYTE,
                name = "Uart.Uart0Speed"
            },
            new BlackfinIds()
            {
                identify = 2049, dataType = Flash_Data_Types.BYTE,
                name = "Uart.Uart1Speed"
            },
            new BlackfinIds()
            {
                identify = 2050, dataType = Flash_Data_Types.BYTE,
                name = "Uart.FormatFlag"
            },
            #endregion

            // Can0 = 0x0C00
            #region
            new BlackfinIds()
            {
                identify = 3072, dataType = Flash_Data_Types.SHORT,
                name = "CAN0.Speed"
            },
            new BlackfinIds()
            {
                identify = 3073, dataType = Flash_Data_Types.SHORT,
                name = "CAN0.TestMode"
            },
            new BlackfinIds()
            {
                identify = 3074, dataType = Flash_Data_Types.SHORT,
                name = "CAN0.BiasFactor"
            },
            new BlackfinIds()
            {
                identify = 3075, dataType = Flash_Data_Types.SHORT,
                name = "CAN0.Params"
            },
            #endregion

            // Can1 = 0x1000
            #region
            new BlackfinIds()
            {
                identify = 4096, dataType = Flash_Data_Types.SHORT,
                name = "CAN1.Speed"
            },
            new BlackfinIds()
            {
                identify = 4097, dataType = Flash_Data_Types.SHORT,
                name = "CAN1.TestMode"
            },
            new BlackfinIds()
            {
                identify = 4098, dataType = Flash_Data_Types.SHORT,
                name = "CAN1.BiasFactor"
            },
            #endregion

            // Tracker = 0x1400
            #region
            new BlackfinIds()
            {
                identify = 5120, dataType = Flash_Data_Types.BYTE,
                name = "Tracker.PeakOnly"
            },
            new BlackfinIds()
            {
                identify = 5121, dataType = Flash_Data_Types.BYTE,
                name = "Tracker.PosOnly"
            },
            new BlackfinIds()
            {
                identify = 5122, dataType = Flash_Data_Types.BYTE,
                name = "Tracker.MotionVal"
            },
            #endregion

            // ReTracker = 0x1800
            #region
            new BlackfinIds()
            {
                identify = 6144, dataType = Flash_Data_Types.SHORT,
                name = "ReTracker.Height"
            },
            new BlackfinIds()
            {
                identify = 6145, dataType = Flash_Data_Types.SHORT,
                name = "ReTracker.X"
            },
            new BlackfinIds()
            {
                identify = 6146, dataType = Flash_Data_Types.SHORT,
                name = "ReTracker.Y"
            },
            new BlackfinIds()
            {
                identify = 6147, dataType = Flash_Data_Types.BYTE,
                name = "ReTracker.Lens"
            },
            new BlackfinIds()
            {
                identify = 6148, dataType = Flash_Data_Types.FLOAT,
                name = "ReTracker.Spread"
            },
            new BlackfinIds()
            {
                identify = 6149, dataType = Flash_Data_Types.BYTE,
                name = "ReTracker.NodeList"
            },
            new BlackfinIds()
            {
                identify = 6150, dataType = Flash_Data_Types.BYTE,
                name = "ReTracker.DetectFlag"
            },
            new BlackfinIds()
            {
                identify = 6151, dataType = Flash_Data_Types.BYTE,
                name = "ReTracker.CoupleDetect"
            },
            new BlackfinIds()
            {
                identify = 6152, dataType = Flash_Data_Types.FLOAT,
                name = "ReTracker.CoupleSize"
            },
            new BlackfinIds()
            {
                identify = 6153, dataType = Flash_Data_Types.SHORT,
                name = "ReTracker.DiscPresent"
            },

            #endregion

            // Counter = 0x1C00
            #region
            new BlackfinIds()
            {
                identify = 7168, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef0"
            },
            new BlackfinIds()
            {
                identify = 7169, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef1"
            },
            new BlackfinIds()
            {
                identify = 7170, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef2"
            },
            new BlackfinIds()
            {
                identify = 7171, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef3"
            },
            new BlackfinIds()
            {
                identify = 7172, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef4"
            },
            new BlackfinIds()
            {
                identify = 7173, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef5"
            },
            new BlackfinIds()
            {
                identify = 7174, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef6"
            },
            new BlackfinIds()
            {
                identify = 7175, dataType = Flash_Data_Types.SHORT,
                name = "Counter.Linedef7"
            },
            new BlackfinIds()
            {
                identify = 7176, dataType = Flash_Data_Types.LONG,
                name = "Counter.LogPeriod"
            },
            new BlackfinIds()
            {
                identify = 7177, dataType = Flash_Data_Types.SHORT,
                name = "Counter.OpMode"
            },
            #endregion

            // Snaky = 0x2000
            #region
            new BlackfinIds()
            {
                identify = 8192, dataType = Flash_Data_Types.SHORT,
                name = "Snaky.TillList"
            },
            new BlackfinIds()
            {
                identify = 8193, dataType = Flash_Data_Types.SHORT,
                name = "Snaky.ExclusionList"
            },
            new BlackfinIds()
            {
                identify = 8194, dataType = Flash_Data_Types.SHORT,
                name = "Snaky.OutputFlags"
            },
            new BlackfinIds()
            {
                identify = 8195, dataType = Flash_Data_Types.SHORT,
                name = "Snaky.QPath.Npoints"
            },
            new BlackfinIds()
            {
                identify = 8196, dataType = Flash_Data_Types.SHORT,
                name = "Snaky.QPath.PointData"
            },
            #endregion

            // Q1 = 0x2400
            #region
            new BlackfinIds()
            {
                identify = 9216, dataType = Flash_Data_Types.BYTE,
                name = "Q1.PriorType"
            },
            new BlackfinIds()
            {
                identify = 9217, dataType = Flash_Data_Types.SHORT,
                name = "Q1.IDs"
            },
            new BlackfinIds()
            {
                identify = 9218, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.YOffset"
            },
            new BlackfinIds()
            {
                identify = 9219, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.LeftCheckoutOffset"
            },
            new BlackfinIds()
            {
                identify = 9220, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.RightCheckoutOffset"
            },
            new BlackfinIds()
            {
                identify = 9221, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.XSplit"
            },
            new BlackfinIds()
            {
                identify = 9222, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.LeftIgnore"
            },
            new BlackfinIds()
            {
                identify = 9223, dataType = Flash_Data_Types.FLOAT,
                name = "Q1.RightIgnore"
            },
            new BlackfinIds()
            {
                identify = 9224, dataType = Flash_Data_Types.SHORT,
                name = "Q1.Till1QPos"
            },
            new BlackfinIds()
            {
                identify = 9225, dataType = Flash_Data_Types.SHORT,
                name = "Q1.Till2QPos"
            },
            #endregion

            // Q2 = 0x2800
            #region
            new BlackfinIds()
            {
                identify = 10240, dataType = Flash_Data_Types.SHORT,
                name = "Q2.QueueAreaWidth"
            },
            new BlackfinIds()
            {
                identify = 10241, dataType = Flash_Data_Types.SHORT,
                name = "Q2.QueueAreaWidth2"
            },
            new BlackfinIds()
            {
                identify = 10242, dataType = Flash_Data_Types.SHORT,
                name = "Q2.CheckoutWidth_Left"
            },
            new BlackfinIds()
            {
                identify = 10243, dataType = Flash_Data_Types.SHORT,
                name = "Q2.CheckoutWith_Right"
            },
            new BlackfinIds()
            {
                identify = 10244, dataType = Flash_Data_Types.SHORT,
                name = "Q2.DistanceToAisle"
            },
            new BlackfinIds()
            {
                identify = 10245, dataType = Flash_Data_Types.SHORT,
                name = "Q2.RightCheckoutOffsetY"
            },
            new BlackfinIds()
            {
                identify = 10246, dataType = Flash_Data_Types.SHORT,
                name = "Q2.PaypointData"
            },
            new BlackfinIds()
            {
                identify = 10247, dataType = Flash_Data_Types.BYTE,
                name = "Q2.UnitType"
            },
            new BlackfinIds()
            {
                identify = 10248, dataType = Flash_Data_Types.BYTE,
                name = "Q2.PriorAssumptions"
            },
            new BlackfinIds()
            {
                identify = 10249, dataType = Flash_Data_Types.FLOAT,
                name = "Q2.HeuristicCoeffs"
            },
            new BlackfinIds()
            {
                identify = 10250, dataType = Flash_Data_Types.SHORT,
                name = "Q2.ZombieDist"
            },
            new BlackfinIds()
            {
                identify = 10251, dataType = Flash_Data_Types.SHORT,
                name = "Q2.ZombieLife"
            },
            new BlackfinIds()
            {
                identify = 10252, dataType = Flash_Data_Types.BYTE,
                name = "Q2.ArrivalJoinTime"
            },
            new BlackfinIds()
            {
                identify = 10253, dataType = Flash_Data_Types.SHORT,
                name = "Q2.HeuristicAssTime"
            },
            new BlackfinIds()
            {
                identify = 10254, dataType = Flash_Data_Types.SHORT,
                name = "Q2.HeuristicBackTol"
            },
            new BlackfinIds()
            {
                identify = 10255, dataType = Flash_Data_Types.FLOAT,
                name = "Q2.HeuristicQDelta"
            },
            new BlackfinIds()
            {
                identify = 10256, dataType = Flash_Data_Types.BYTE,
                name = "Q2.AdjustInlineQueueline"
            },
            new BlackfinIds()
            {
                identify = 10257, dataType = Flash_Data_Types.SHORT,
                name = "Q2.AddPeriodicHeuristics"
            },
            #endregion

            // Relay1 = 0x2C00
            #region
            new BlackfinIds()
            {
                identify = 11264, dataType = Flash_Data_Types.BYTE,
                name = "Relay1.Polarity"
            },
            new BlackfinIds()
            {
                identify = 11265, dataType = Flash_Data_Types.SHORT,
                name = "Relay1.CountlinePulseWidths"
            },
            new BlackfinIds()
            {
                identify = 11266, dataType = Flash_Data_Types.SHORT,
                name = "Relay1.HeartbeatPeriod"
            },
            new BlackfinIds()
            {
                identify = 11267, dataType = Flash_Data_Types.SHORT,
                name = "Relay1.HeartbeatPulseWidth"
            },
            #endregion

            // Relay2 = 0x2C04
            #region
            new BlackfinIds()
            {
                identify = 11268, dataType = Flash_Data_Types.BYTE,
                name = "Relay2.Polarity"
            },
            new BlackfinIds()
            {
                identify = 11269, dataType = Flash_Data_Types.SHORT,
                name = "Relay2.CountlinePulseWidths"
            },
            new BlackfinIds()
            {
                identify = 11270, dataType = Flash_Data_Types.SHORT,
                name = "Relay2.HeartbeatPeriod"
            },
            new BlackfinIds()
            {
                identify = 11271, dataType = Flash_Data_Types.SHORT,
                name = "Relay2.HeartbeatPulseWidth"
            },
            #endregion

            // Video = 0x3000
            #region
            new BlackfinIds()
            {
                identify = 12288, dataType = Flash_Data_Types.BYTE,
                name = "Video.CaptureMask"
            },
            new BlackfinIds()
            {
                identify = 12289, dataType = Flash_Data_Types.SHORT,
                name = "Video.Width"
            },
            new BlackfinIds()
            {
                identify = 12290, dataType = Flash_Data_Types.SHORT,
                name = "Video.Height"
            },
            new BlackfinIds()
            {
                identify = 12291, dataType = Flash_Data_Types.SHORT,
                name = "Video.AOI"
            },
            new BlackfinIds()
            {
                identify = 12292, dataType = Flash_Data_Types.BYTE,
                name = "Video.Quality"
            },
            new BlackfinIds()
            {
                identify = 12293, dataType = Flash_Data_Types.BYTE,
                name = "Video.ImageSubsample"
            },
            new BlackfinIds()
            {
                identify = 12294, dataType = Flash_Data_Types.BYTE,
                name = "Video.TargetSubsample"
            },
            new BlackfinIds()
            {
                identify = 12296, dataType = Flash_Data_Types.BYTE,
                name = "Video.MasterID"
            },
            new BlackfinIds()
            {
                identify = 12297, dataType = Flash_Data_Types.BYTE,
                name = "Video.TestMode"
            },
            #endregion
        };
        #endregion
    }
}
