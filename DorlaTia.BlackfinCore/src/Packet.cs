/*
 * Builds and parses Blackfin frames on top of StandardPacket. An outgoing frame is ESC, SOF, a
 * 32-bit header and a payload, finished by WriteFooter, which XORs the payload with a pad, adds a
 * CRC, stuffs escape bytes and closes with ESC, EOF. The pad is derived from the header cached in
 * m_Header, so both ends compute the same pad and applying EncryptDecryptPacket twice restores the
 * bytes. Incoming buffers begin directly with the header, which is why the incoming and outgoing
 * header reads and payload offsets differ.
 */
using System;
using DorbeFen;

namespace DorlaTia.BlackfinCore
{
    public class Packet : StandardPacket
    {
        /// <summary>
        /// Header last read or rewritten. EncryptDecryptPacket derives its pad from this value and
        /// treats 0 as not yet read.
        /// </summary>
        private UInt32 m_Header;
        /// <summary>
        /// Eight-byte scratch buffer that joins the two 32-bit key words into one 64-bit XOR value.
        /// </summary>
        private byte[] converter = new byte[8];

        public Packet()
        {
        }
        
        ~Packet()
        {
        }
        
        public void WriteHeader(PacketHeader header, byte prodId)
        {
            WriteHeader(header, prodId, true);
        }

        /// <summary>
        /// BlackfinReconstructor.GetCompletePacket passes false here so the rebuilt packet starts
        /// at the header, like an incoming one. prodId is not used in this method.
        /// </summary>
        public void WriteHeader(PacketHeader header, byte prodId, bool writeSOF)
        {
            if (writeSOF)
            {
                WriteRawByte(ESC);
                WriteRawByte(SOF);
             }
            WriteLong(header.GetHeader());
        }

        public void WriteFooter()
        {
            // Scrambling runs before CRC generation and escape stuffing, so those steps work on
            // the XORed payload.
            EncryptDecryptPacket(true);
            GenerateCRC();
            StuffEscapeBytes();
            WriteRawByte(ESC);
            WriteRawByte(EOF);
        }

        /// <summary>
        /// Incoming data starts with the header at offset 0. The read pointer is left just after
        /// the four header bytes, ready for the payload.
        /// </summary>
        public PacketHeader GetHeaderIncoming()
        {
            ResetReadPtr();

            m_Header = ReadLong();
            
            return new PacketHeader(m_Header);
        }

        /// <summary>
        /// Skips ESC and SOF to reach the header. It then reads forward from offset 6 to the saved
        /// position, restoring the caller's read pointer; if that position was below 6, the pointer
        /// stays at 6.
        /// </summary>
        public PacketHeader GetHeaderOutgoing()
        {
            long bytesRead = GetCurrentReadPosition();

            ResetReadPtr();
            ReadByte();
            ReadByte();
            m_Header = ReadLong();

            PacketHeader header = new PacketHeader(m_Header);
            
            for (int i = 6; i < bytesRead; i++)
                ReadByte();

            return header;
        }
        
        public void EncryptDecryptPacket(bool encrypt)
        {
            /* Used to track if key is the same as that in last packet */
            UInt32 lastkey = 0;
            /* Two consecutive 32 bit random numbers for pad */
            UInt32[] key = new UInt32[2];
            UInt32 s = 0;
            byte[] packetData = GetPacket();

            int dataPtr = 0;
            int datalen = 0;

            if (encrypt)
            {
                // Offset 6 skips ESC, SOF and the 4-byte header.
                dataPtr = 6;
                datalen = packetData.Length - 6;                
                
                // Empty payload: any command other than PING becomes a one-byte payload, and the
                // header says NESTED_COMMAND instead. The new header bytes are patched in at
                // offset 2 in machine byte order, and datalen becomes 1 so that byte is scrambled
                // too.
                if (datalen == 0)
                {
                    PacketHeader header = GetHeaderOutgoing();

                    if (header.Command != (byte)Commands.PING)
                    {
                        WriteByte(header.Command);
                        header.Command = (byte)Commands.NESTED_COMMAND;
                        m_Header = header.GetHeader();
                        packetData = GetPacket();
                        BitConverter.GetBytes(m_Header).CopyTo(packetData, 2);
                        datalen = 1;
                    }
                }
                
                if (m_Header == 0)
                {
                    ResetReadPtr();
                    ReadByte(); //sync;
                    ReadByte(); //null pad;
                    m_Header = ReadLong();
                    ResetReadPtr();
                }
            }
            else
            {
                // Incoming layout: the payload starts right after the 4-byte header, and the final
                // byte is left out of the XOR.
                dataPtr = 4;
                datalen = packetData.Length - 5;

                if (m_Header == 0)
                    GetHeaderIncoming();
            }

            /* Key is comms header without some bits */
            s = m_Header;
            // Clears bits 15–16, the MultiStatus field, and bits 29–31. Every part of a multi-part
            // message therefore yields the same pad.
            s &= 0x1FFE7FFF; 

            /* Check to see if pad is still valid */
            if (s != lastkey)
            {
                for (int i = 0; i < 2; i++)
                {
                    // Each step multiplies by a constant, adds another and keeps the low 32 bits;
                    // two steps give key[0] and key[1].
                    s = (UInt32)(1664525UL * s + 1013904223UL);
                    key[i] = s;
                }
                /* Pad key ready for next time */
                lastkey = s;
            }

            // Copy key to 64 bit (first two 32 bit randoms)
            Buffer.BlockCopy(key, 0, converter, 0, 8);
            
            ulong source = BitConverter.ToUInt64(converter, 0);

            // Whole 8-byte blocks are XORed with the 64-bit pad. For datalen 11, one block is
            // done, then the 3 leftover bytes use pad bytes 0 to 2.
            while (datalen >= 8)
            {
                ulong data = BitConverter.ToUInt64(packetData, dataPtr);
                
                data ^= source;
                
                byte[] xorBytes = BitConverter.GetBytes(data);

                for (int j=0; j<8; j++)
                    packetData[dataPtr + j] = xorBytes[j];
                
                datalen -= 8;
                
                dataPtr += 8;
            }

            // tempKey lays out key[0] then key[1] byte by byte, matching the pad bytes used for
            // whole blocks.
            byte[] k0 = BitConverter.GetBytes(key[0]);
            byte[] k1 = BitConverter.GetBytes(key[1]);

            byte[] tempKey = new byte[8];

            for (int i = 0; i < 4; i++)
                tempKey[i] = k0[i];

            for (int i = 0; i < 4; i++)
                tempKey[4+i] = k1[i];

            //xor with remaining byte if exist
            for (int i = 0, j = dataPtr; i < datalen; i++, j++)
                packetData[j] ^= tempKey[i];

            //update packet data
            SetPacket(packetData);
            
            packetData = null;
        }
    }
}
