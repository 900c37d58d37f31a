using System;
using System.Linq;
using System.Text;
using System.IO;

namespace DorbeFen
{
    /// <summary>
    /// The generic packet class.  Initializes packet with device byte alignment.  The GetPacket method provides device-dependent packet bytes for
    /// transfer to the specific device by the communications transport
    /// </summary>
    public class StandardPacket
    {
        public const byte ESC = 0xAA;
        public const byte SOF = 0xBB;
        public const byte EOF = 0xCC;

        private System.IO.MemoryStream m_PacketData;
        private System.IO.BinaryReader m_PacketReader;
        private System.IO.BinaryWriter m_PacketWriter;

        /// <summary>
        /// Each packet owns its own CRC8 accumulator. Done() clears it, so a later CheckCRC or
        /// GenerateCRC starts from zero as long as the previous run reached Done().
        /// </summary>
        CRC.CRC8 crc = new CRC.CRC8();

        /// <summary>
        /// The constructor, initializes the packet memory stream and its reader and writer
        /// </summary>
        public StandardPacket()
        {
            // The reader and writer share one stream and so share one Position. A write moves the
            // read point, so ResetReadPtr must be called before reading a packet that was just
            // filled.
            this.m_PacketData = new System.IO.MemoryStream();
            this.m_PacketReader = new System.IO.BinaryReader(m_PacketData);
            this.m_PacketWriter = new System.IO.BinaryWriter(m_PacketData);
        }

        /// <summary>
        /// A raw write to allow us to write bytes to our packet ignoring the stuffing operation
        /// </summary>
        /// <param name="b"></param>
        public void WriteRawByte(byte b)
        {
            m_PacketWriter.Write(b);
        }

        /// <summary>
        /// Writes a byte to our packet.  Escape characters are inserted later by StuffEscapeBytes.
        /// </summary>
        /// <param name="b"></param>
        public void WriteByte(byte b)
        {
            WriteRawByte(b);
        }

        /// <summary>
        /// Writes an unsigned short to our packet.  It converts the ushort to a byte array, then calls WriteByte for each byte in the ushort.
        /// </summary>
        /// <param name="s"></param>
        public void WriteShort(ushort s)
        {
            // BitConverter follows the machine's byte order, which is little-endian on the usual
            // .NET platforms. For example, 0x1234 is written as 0x34 then 0x12, matching what
            // BinaryReader.ReadUInt16 expects.
            byte[] b = BitConverter.GetBytes(s);

            foreach (byte b2 in b)
            {
                WriteByte(b2);
            }
        }
        /// <summary>
        /// Writes a signed short (int16) to the packet.  It converts the signed short to a byte array, then calls WriteByte for each byte in the short.
        /// </summary>
        /// <param name="s"></param>
        public void WriteShort(short s)
        {
            byte[] b = BitConverter.GetBytes(s);

            foreach (byte b2 in b)
            {
                WriteByte(b2);
            }
        }
        /// <summary>
        /// Writes an unsigned long (uint32) to the packet.  It converts the unsigned int to a byte array, then calls WriteByte for each byte in the uint.
        /// </summary>
        /// <param name="l"></param>
        public void WriteLong(uint l)
        {
            byte[] b = BitConverter.GetBytes(l);

            foreach (byte b2 in b)
            {
                WriteByte(b2);
            }

        }

        /// <summary>
        /// Reads a single byte from the packet data buffer.
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            return m_PacketReader.ReadByte();
        }

        /// <summary>
        /// Reads 2 bytes from the data buffer, and converts that to a ushort (uint16)
        /// </summary>
        /// <returns></returns>
        public ushort ReadShort()
        {
            return m_PacketReader.ReadUInt16();
        }

        /// <summary>
        /// Reads 4 bytes from the data buffer, and converts it to an unsigned int (uint32)
        /// </summary>
        /// <returns></returns>
        public uint ReadLong()
        {
            return m_PacketReader.ReadUInt32();
        }

        /// <summary>
        /// Reads 4 bytes from the data buffer, and converts it to a single precision float
        /// </summary>
        /// <returns></returns>
        public float ReadSingleFloat()
        {
            // Reading the bytes one at a time and passing them to BitConverter gives the same
            // machine byte order as the write methods.
            byte[] d = (new byte[4]);

            for (int i = 0; i < 4; i++)
            {
                d[i] = ReadByte();
            }

            return BitConverter.ToSingle(d, 0);
        }

        /// <summary>
        /// This function allows us to drop in an already existing packet.  It handles the transfer
        /// for us, so we do not have to manually insert bytes individually
        /// </summary>
        /// <param name="packetData"></param>
        public void SetPacket(byte[] packetData)
        {
            // Writing restarts at offset 0 and the stream is then cut to the new length, so no
            // tail of a longer earlier packet stays after the new bytes.
            m_PacketData.Position = 0;
            m_PacketData.Write(packetData, 0, packetData.Length);
            m_PacketData.SetLength(packetData.Length);
        }

        /// <summary>
        /// This function takes our packet, and properly escapes any header values that may have been placed inside our packet buffer.  This should
        /// always be the last function called before the packet is sent.
        /// </summary>
        public void StuffEscapeBytes()
        {
            // Everything is rewritten in place from a snapshot. The stuffed output is never
            // shorter than the input, so no stale tail can remain. Throws on an empty packet
            // because index 0 is read.
            byte[] orig_packet = GetPacket();
            m_PacketData.Position = 0;

            // The first byte is copied without doubling. Every later ESC is doubled, so 01 AA 02
            // becomes 01 AA AA 02, which is the receiver's ESC ESC rule.
            m_PacketData.WriteByte(orig_packet[0]);

            for (int i = 1; i < orig_packet.Length; i++)
            {
                byte s = orig_packet[i];

                m_PacketData.WriteByte(s);

                if (ESC == s)
                {
                    m_PacketData.WriteByte(s);
                }
            }
        }
        /// <summary>
        /// This function is used to retrieve the packet buffer that this class uses to send information to 
        /// our communications transport class.
        /// </summary>
        /// <returns></returns>
        public byte[] GetPacket()
        {
            return m_PacketData.ToArray();
        }

        /// <summary>
        /// This functionw will return the size of the packet
        /// </summary>
        /// <returns></returns>
        public long GetPacketSize()
        {
            return m_PacketData.Length;
        }
        public long GetCurrentReadPosition()
        {
            return m_PacketData.Position;
        }
        
        public bool CheckCRC()
        {
            // The checksum covers every byte except the last, and the last byte holds the sender's
            // value. An empty packet throws when that last byte is read.
            byte[] readBuf = m_PacketData.ToArray();
            byte myCheckSum = 0;
            byte theirCheckSum = 0;
            bool retVal = false;

            for (int i = 0; i < (readBuf.Length - 1); i++)
            { 
                crc.PutByte(readBuf[i]);
            }

            theirCheckSum = readBuf[(readBuf.Length - 1)];
            myCheckSum = crc.Done();

            // Rewinds to the start so that reading the fields begins at offset 0 once the check is
            // done.
            ResetReadPtr();

            retVal = (myCheckSum == theirCheckSum);

            readBuf = null;
            return retVal;
        }

        public void ResetReadPtr()
        {
            m_PacketReader.BaseStream.Seek(0, SeekOrigin.Begin);
        }
        /// <summary>
        /// This function cleans up any unused packet memory to minimize the mem footprint of the software.  
        /// This function should always be called on any packet once it is done sending.
        /// </summary>
        public void CleanupPacket()
        {
            // After this call the stream fields are null, so any further read, write or GetPacket
            // on this object throws until ResetPacket is called.
            this.m_PacketReader.Close();
            this.m_PacketWriter.Close();
            this.m_PacketData.Close();
            this.m_PacketData.Dispose();
            m_PacketReader = null;
            m_PacketWriter = null;
            m_PacketData = null;
        }

        public void ResetPacket()
        {
            if (this.m_PacketData != null)
                CleanupPacket();
            this.m_PacketData = new System.IO.MemoryStream();
            this.m_PacketReader = new System.IO.BinaryReader(m_PacketData);
            this.m_PacketWriter = new System.IO.BinaryWriter(m_PacketData);
        }

        /// <summary>
        /// This function generates our CRC.  This should be the last operation before StuffEscapeBytes is called to prepare
        /// our packet for transit.
        /// </summary>
        public void GenerateCRC()
        {
            // The checksum skips the first two bytes, so those two header bytes are not covered.
            // The checksum byte is appended at the current write position.
            byte[] orig_packet = GetPacket();

            int i = 0;
            for (i=2; i < orig_packet.Length; i++)
            {
                crc.PutByte(orig_packet[i]);
            }

            byte myCheckSum = crc.Done();
            WriteByte(myCheckSum);
        }

       
    }
}
