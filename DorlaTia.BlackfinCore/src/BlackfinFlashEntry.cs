using System;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// One key of a unit's flash table: its id, its real length and its bytes. Data may be null,
    /// a 512-byte working buffer or exactly KeySize long; KeyID 0xFFFF with null Data ends a list.
    /// </summary>
    public class BlackfinFlashEntry
    {
        public ushort KeyID;
        public ushort KeySize;
        public byte[] Data;

        /// <summary>
        /// Set when the entry was changed here and still has to be written to the unit.
        /// </summary>
        public bool updated;

        /// <summary>
        /// True when the entry already holds this key, size and data. Only the first keySize bytes
        /// count, because callers hand in a reused 512-byte buffer.
        /// </summary>
        public bool AreEntriesTheSame(ushort key, ushort keySize, byte[] data)
        {
            if (KeyID != key || KeySize != keySize)
            {
                return false;
            }

            if (Data == null || data == null)
            {
                return Data == data;
            }

            for (int i = 0; i < keySize; i++)
            {
                if (Data[i] != data[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
