using System.Collections.Generic;
using System.IO;
using CRC;
namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// One reassembly slot holds the header shared by all fragments of a message and the payload
    /// gathered so far. A payload over 10000 bytes abandons the reassembly.
    /// </summary>
    public class BlackfinReconstructorData
    {
        public PacketHeader m_header = new PacketHeader();
        public byte[] m_Data = new byte[10000];
        public int m_DataSize;
        //The flag to show the current status of Reconstructors.
        public bool m_inUse;

        /// <summary>
        /// Zeroes all 10000 buffer bytes and frees the slot; the header gets a fresh random
        /// Randomiser.
        /// </summary>
        public void ResetData()
        {
            m_header.ResetHeader();
            for (int i = 0; i < m_Data.Length; i++)
                m_Data[i] = 0;
            m_DataSize = 0;
            m_inUse = false;
        }
    }

    /// <summary>
    /// Reassembles multipacket messages with one slot per matching header, so fragments from
    /// different senders or commands can interleave.
    /// </summary>
    public class BlackfinReconstructor
    {
        /// <summary>
        /// These flags are shared by all slots. Reset() from any stream halts AddPacket for every
        /// slot until the next START_OF_MANY.
        /// </summary>
        private bool m_Started = false, m_Finished = false;
        private List<BlackfinReconstructorData> m_reconstructorData = new List<BlackfinReconstructorData>();
        //CRC calculator for our packets
        private CRC8 crc = new CRC8();

        public BlackfinReconstructor()
        {
        }

        ~BlackfinReconstructor()
        {
            m_reconstructorData.Clear();
        }

        /// <summary>
        /// Function is used for find the reconstructorData including current multipacket.
        /// If not, find an empty one.
        /// </summary>
        /// <param name="header">the packet header of receiving Blackfin packet.</param>
        /// <returns>BlackfinReconstructorData used for the current multipacket or 
        /// empty BlackfinReconstructorData not in use.</returns>
        private BlackfinReconstructorData FindReconstructorDataOrEmptyRecon(PacketHeader header)
        {
            // Matching ignores Randomiser and MultiStatus, so every fragment of one message hits
            // the same slot. A slot matches even when it is not in use.
            foreach (BlackfinReconstructorData bfData in m_reconstructorData)
            {
                PacketHeader recon_header = bfData.m_header;
                if (recon_header.Command == header.Command &&
                    recon_header.From == header.From &&
                    recon_header.Local == header.Local &&
                    recon_header.Priority == header.Priority &&
                    recon_header.To == header.To)
                {
                    return bfData;
                }
            }
            // With no match, the first free slot is wiped and reused. The result is null when
            // every slot is busy, and only START_OF_MANY then adds a slot.
            foreach (BlackfinReconstructorData bfData in m_reconstructorData)
            {
                if (!bfData.m_inUse)
                {
                    bfData.ResetData();
                    return bfData;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Reconstructs the Blackfin packet from the BF packet which is splitted.
        /// the function is called from blackfin from a side of receiving data flow.
        /// </summary>
        public Packet Reconstruct(Packet packet)
        {
            // Reads the header at offset 0 and leaves the read pointer just after it.
            PacketHeader header = packet.GetHeaderIncoming();
            BlackfinReconstructorData bfData = FindReconstructorDataOrEmptyRecon(header);
            switch ((MultiPacketStatus)header.MultiStatus)
            {
                case MultiPacketStatus.START_OF_MANY:
                    // A second START for the same key restarts that slot and drops what was
                    // gathered.
                    if (bfData != null) // data found in free blackfinreconstructor data
                        bfData.ResetData();
                    else
                    {
                        bfData = new BlackfinReconstructorData();
                        m_reconstructorData.Add(bfData);
                    }

                    bfData.m_inUse = true;
                    
                    m_Started = true;
                    m_Finished = false;
                    
                    // Replaces the slot's header. Clearing MultiStatus makes the rebuilt packet
                    // read as SINGLE.
                    bfData.m_header = header;
                    bfData.m_header.MultiStatus = 0;
                    
                    AddPacket(bfData, packet);
                    break;

                case MultiPacketStatus.ONE_OF_MANY:
                    if (m_Started && bfData != null)
                        AddPacket(bfData, packet);
                    else
                        Reset();
                    break;

                case MultiPacketStatus.END_OF_MANY:
                    if (m_Started && bfData != null)
                    {
                        AddPacket(bfData, packet);

                        // AddPacket may have reset on overflow, and an empty payload has no CRC
                        // byte to read.
                        if (!m_Started || bfData.m_DataSize <= 0)
                            break;

                        //check CRC, which is the last one byte of this data structure
                        byte sentCRC = bfData.m_Data[bfData.m_DataSize - 1];
                        
                        //calculate new computedCRC
                        int i;
                        // The CRC covers every assembled byte but the last. E.g. fragments of 20,
                        // 20 and 10 bytes give 15 + 15 + 5 = 35 bytes, of which 34 are checked.
                        for (i = 0; i < (bfData.m_DataSize - 1); i++)
                        {
                            unchecked
                            {
                                crc.PutByte(bfData.m_Data[i]);
                            }
                        }

                        //compare the real crc from the last one byte with calculated CRC.
                        byte computedCRC = crc.Done();

                        // On a mismatch the slot stays in use with its data until the same key
                        // starts again.
                        if (computedCRC == sentCRC)
                        {
                            return GetCompletePacket(bfData);
                        }
                    }
                    else
                        Reset();
                    break;
            }


            // Only a complete, CRC-valid END_OF_MANY returns a packet; SINGLE packets and every
            // other fragment give null.
            return null;
        }

        /// <summary>
        /// Add blackfin packet to receiving data.
        /// </summary>
        /// <param name="recon"> recon is BlackfinReconstructorData.
        /// It includes  packet header and buffer array.</param>
        /// <param name="packet"> BlackfinPacket for receving raw data.</param>
        private void AddPacket(BlackfinReconstructorData recon, Packet packet)
        {
            // Called for its side effect: it puts the read pointer right after the 4-byte header
            // before the payload copy.
            PacketHeader header = packet.GetHeaderIncoming();
            if (m_Started == true && m_Finished == false)
            {
                //size of blackfin packet less the bytes around the data.
                long size = packet.GetPacketSize() - 5;

                // Drops the 4 header bytes and the fragment's trailing byte, so a 20-byte fragment
                // adds 15. A short fragment keeps whatever was read before the stream ended.
                try
                {
                    for (long i = 0; i < size; i++)
                    {
                        // Overflow abandons the whole message and stops reassembly for every slot.
                        if (recon.m_DataSize >= recon.m_Data.Length)
                        {
                            recon.ResetData();
                            Reset();
                            return;
                        }
                        recon.m_Data[recon.m_DataSize++] = packet.ReadByte();
                    }
                }
                catch (EndOfStreamException e)
                {

                }
            }
        }

        /// <summary>
        /// Stops the current reconstruction.
        /// </summary>
        public void Reset()
        {
            // Leaves slot contents alone; slots are freed only by ResetData.
            m_Started = false;
            m_Finished = true;
        }

        /// <summary>
        /// Return completed blackfin packet based on splitted packet.
        /// </summary>
        /// <param name="recon">reconstructor data including packet header and buffer array.</param>
        /// <returns>Blackfin packet</returns>
        private Packet GetCompletePacket(BlackfinReconstructorData recon)
        {
            Packet pkt = new Packet();

            // Written without ESC SOF to match the incoming layout, which has the header at offset
            // 0. The payload still ends with the CRC byte.
            pkt.WriteHeader(recon.m_header, BlackfinConnectionPoint.PRODUCT_ID, false);

            for (int i = 0; i < recon.m_DataSize; i++)
                pkt.WriteRawByte(recon.m_Data[i]);

            // Rewinds so the consumer reads the header first.
            pkt.ResetReadPtr();

            // Frees the slot only after its bytes have been copied out.
            recon.ResetData();

            return pkt;
        }
    }
}
