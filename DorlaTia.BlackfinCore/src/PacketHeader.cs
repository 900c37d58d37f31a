/*
 * Packs and unpacks the 32-bit Blackfin comms header held in m_CommsID: To in bits 0–6, From in
 * 7–13, Local in 14, MultiStatus in 15–16, Command in 17–22, Randomiser in 23–26 and Priority in
 * 27–28. Each getter shifts, then masks, and each setter masks the value to its field width before
 * shifting it into place. Command and MultiStatus clear their bits before writing; the other
 * setters OR their bits into the word, which ResetHeader zeroes first.
 */
using System;

namespace DorlaTia.BlackfinCore
{
    public class PacketHeader
    {
        public uint m_CommsID;

        private const Byte PRIORITY_MASK = 0x03;
        private const Int32 PRIORITY_SHIFT = 27;

        private const Byte RANDOM_MASK = 0x0F;
        private const Int32 RANDOM_SHIFT = 23;

        private const Byte COMMAND_MASK = 0x3F;
        private const Int32 COMMAND_SHIFT = 17;

        private const Byte MSTATUS_MASK = 0x03;
        private const Int32 MSTATUS_SHIFT = 15;

        private const Byte LOCAL_MASK = 0x01;
        private const Int32 LOCAL_SHIFT = 14;

        private const Byte FROM_MASK = 0x7F;
        private const Int32 FROM_SHIFT = 7;

        private const Byte TO_MASK = 0x7F;
        private const Int32 TO_SHIFT = 0;

        /// <summary>
        /// Used only by ResetHeader; Next(0, 15) excludes 15, so the randomiser is 0 to 14.
        /// </summary>
        private Random random = new Random();
        
        public PacketHeader()
        {
            ResetHeader();
        }

        /// <summary>
        /// Wraps an existing header word as it is, with no randomiser applied, as Packet does when
        /// reading headers.
        /// </summary>
        public PacketHeader(UInt32 commsid)
        {
            m_CommsID = commsid;
        }

        public void ResetHeader()
        {
            m_CommsID = 0;
            Randomiser = (Byte)random.Next(0, 15);
        }

        public UInt32 GetHeader()
        {
            return m_CommsID;
        }

        public Byte Priority
        {
            get
            {
                return (Byte)((m_CommsID >> PRIORITY_SHIFT) & PRIORITY_MASK);
            }
            set
            {
                // Example: Priority 2 gives 2 << 27 = 0x10000000.
                UInt32 mask = (value & (uint)PRIORITY_MASK) << PRIORITY_SHIFT;
                m_CommsID |= mask;
            }
        }

        public Byte Randomiser
        {
            get
            {
                return (Byte)(m_CommsID >> RANDOM_SHIFT & RANDOM_MASK);
            }
            set
            {
                uint mask = (value & (uint)RANDOM_MASK) << RANDOM_SHIFT;
                m_CommsID |= mask;
            }
        }

        public Byte Command
        {
            get
            {
                return (Byte)(m_CommsID >> COMMAND_SHIFT & COMMAND_MASK);
            }
            set
            {
                uint mask = (value & (uint)COMMAND_MASK) << COMMAND_SHIFT;
                // Clears the six command bits first, so setting NESTED_COMMAND over an existing
                // command leaves no stale bits.
                m_CommsID &= ~((uint)COMMAND_MASK << COMMAND_SHIFT);
                m_CommsID |= mask;
            }
        }

        public Byte MultiStatus
        {
            get
            {
                return (Byte)(m_CommsID >> MSTATUS_SHIFT & MSTATUS_MASK);
            }
            set
            {
                uint mask = (value & (uint)MSTATUS_MASK) << MSTATUS_SHIFT;
                // 0xFFFFFFFF minus (3 << 15) is 0xFFFE7FFF, which zeroes only bits 15–16.
                uint superMask = unchecked((0xFFFFFFFF - (MSTATUS_MASK << MSTATUS_SHIFT)));
                m_CommsID &= superMask;
                m_CommsID |= mask;
            }
        }

        public Byte Local
        {
            get
            {
                return (Byte)(m_CommsID >> LOCAL_SHIFT & LOCAL_MASK);
            }
            set
            {
                UInt32 mask;
                mask = (UInt32)(value & LOCAL_MASK) << LOCAL_SHIFT;
                m_CommsID |= mask;
            }
        }

        public Byte From
        {
            get
            {
                return (Byte)(m_CommsID >> FROM_SHIFT & FROM_MASK);
            }
            set
            {
                UInt32 mask = (UInt32)(value & FROM_MASK) << FROM_SHIFT;
                m_CommsID |= mask;
            }
        }

        public Byte To
        {
            get
            {
                // To occupies bit 0 upward, so no shift is needed.
                return (Byte)(m_CommsID & TO_MASK);
            }
            set
            {
                UInt32 mask = (UInt32)(value & TO_MASK);
                m_CommsID |= mask;
            }
        }
    }
}
