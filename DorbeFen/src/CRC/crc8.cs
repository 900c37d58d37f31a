/*
 * Computes an 8-bit CRC with polynomial 0x8d, most significant bit first, from a static 256-entry
 * table. InitTable must run once before use because the table starts zeroed. PutByte folds in each
 * byte, and Done returns the result and clears it for the next message.
 */
namespace CRC
{
    public class CRC8
    {
        private byte m_crc = 0x0;
        private static ushort CRC8_POLY = 0x8d;
        private static byte[] crcTable = new byte[256];

        public static void InitTable()
        {
            for (int i = 0; i < 256; i++)
            {
                byte result = 0;

                byte btp = (byte)i;

                result = (byte)(result ^ btp);

                // This whole section gets us to execute for all bits in the byte
                for (int y = 0; y < 8; y++)
                {
                    if ((result & 0x80) == 0x80)
                    {
                        // Example: for index 1 the set bit reaches 0x80 after seven shifts, so the
                        // eighth shift drops it and XORs in the polynomial, giving entry 0x8d.
                        result = (byte)((result << 1) ^ CRC8_POLY);
                    }
                    else
                    {
                        result <<= 1;
                    }
                }

                crcTable[i] = result;
            }
        }

        public void PutByte(byte data)
        {
            this.m_crc = (byte)((this.m_crc << 8) ^ crcTable[((data ^ this.m_crc) & 0xff)]);
        }

        public byte Done()
        {
            byte crc = this.m_crc;

            this.m_crc = 0x0;

            return crc;
        }
    }

    class CRC16
    {
    }
}
