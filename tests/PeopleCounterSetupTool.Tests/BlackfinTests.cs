using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using DorbeFen;
using DorlaTia.BlackfinCore;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The Blackfin core's own jobs: the flash table a unit's settings live in, the packet
    /// encryption every request and reply goes through, and the JPEG a video frame turns into.
    /// </summary>
    public class BlackfinTests
    {
        /// <summary>
        /// The CRC table is filled once, as BlackfinEngine's constructor does in the program.
        /// </summary>
        static BlackfinTests()
        {
            CRC.CRC8.InitTable();
        }

        /// <summary>
        /// Unframes bytes as sent on the wire (AA BB | escaped header, payload, CRC | AA CC) and
        /// decrypts them the way BlackfinConnectionPoint.GotPacket does.
        /// </summary>
        internal static Packet Receive(byte[] frame)
        {
            List<byte> inner = new List<byte>();
            for (int i = 2; i < frame.Length - 2; i++)
            {
                inner.Add(frame[i]);
                if (frame[i] == StandardPacket.ESC)
                {
                    i++;
                }
            }
            Packet packet = new Packet();
            packet.SetPacket(inner.ToArray());
            Assert.True(packet.CheckCRC());
            packet.GetHeaderIncoming();
            packet.EncryptDecryptPacket(false);
            packet.GetHeaderIncoming();
            return packet;
        }

        /// <summary>
        /// A frame as the program (address 126) or a unit sends it, built by the core's Packet.
        /// </summary>
        internal static byte[] Send(byte command, byte[] payload, byte from = 126)
        {
            PacketHeader header = new PacketHeader();
            header.Command = command;
            header.From = from;
            header.To = 3;
            header.Priority = 1;
            Packet packet = new Packet();
            packet.WriteHeader(header, 21);
            foreach (byte b in payload)
            {
                packet.WriteByte(b);
            }
            packet.WriteFooter();
            return packet.GetPacket();
        }

        [Fact]
        public void FlashEntriesWriteAndReadBackThroughTheTable()
        {
            BlackfinFlashTable unit = new BlackfinFlashTable();
            unit.UpdateEntry((ushort)Flash_Key.General_Name, 5, Encoding.UTF8.GetBytes("Door\0"));
            unit.UpdateEntry((ushort)Flash_Key.General_CommsID, 2, BitConverter.GetBytes((short)3));
            unit.UpdateEntry((ushort)Flash_Key.General_TimeZone, 2, BitConverter.GetBytes((ushort)60));
            unit.UpdateEntry((ushort)Flash_Key.Counter_Linedef0, 10, new byte[] { 1, 2, 10, 0, 20, 0, 30, 0, 40, 0 });

            Assert.Equal("Door", unit.Name);
            Assert.Equal(2, unit.FlashCountlines[0].PointList.Count);
            Assert.Equal(40, unit.FlashCountlines[0].PointList[1].ThePoint.Y);

            unit.Name = "Lobby";
            unit.ID = 7;
            unit.TimeZone = 0x8000 | 120;
            unit.FlashCountlines[0].PointList[1].ThePoint = new System.Windows.Point(50, 60);
            unit.FlashCountlines[0].DataUpdated();
            Assert.False(unit.Programmed);

            // What the unit would read back: every entry as written, loaded into a fresh table.
            BlackfinFlashTable readBack = new BlackfinFlashTable();
            foreach (BlackfinFlashEntry entry in unit.FlashEntries)
            {
                byte[] data = new byte[entry.KeySize];
                Array.Copy(entry.Data, data, entry.KeySize);
                readBack.UpdateEntry(entry.KeyID, entry.KeySize, data);
            }
            Assert.Equal("Lobby", readBack.Name);
            Assert.Equal(7, readBack.ID);
            Assert.Equal(0x8000 | 120, readBack.TimeZone);
            Assert.Equal(new System.Windows.Point(50, 60), readBack.FlashCountlines[0].PointList[1].ThePoint);
        }

        [Fact]
        public void PacketPayloadIsEncryptedAndDecryptedBack()
        {
            byte[] payload = { 0x34, 0x12, 1, 0xAA, 5, 6, 7, 8, 9, 10, 11 };
            byte[] frame = Send((byte)Commands.FLASH_TABLE, payload);

            Assert.NotEqual(payload, new List<byte>(frame).GetRange(6, payload.Length).ToArray());

            Packet packet = Receive(frame);
            PacketHeader header = packet.GetHeaderIncoming();
            Assert.Equal((byte)Commands.FLASH_TABLE, header.Command);
            Assert.Equal(3, header.To);
            byte[] read = new byte[payload.Length];
            for (int i = 0; i < read.Length; i++)
            {
                read[i] = packet.ReadByte();
            }
            Assert.Equal(payload, read);
        }

        [Fact]
        public void VideoFrameImageBecomesADecodableJpeg()
        {
            // A flat grey 48 x 16 picture: three 16 x 16 MCUs of four Y blocks and one Cb and Cr
            // block, each block a zero DC difference and an end of block.
            List<byte> image = new List<byte> { 48, 0, 16, 0, 75 };
            for (int mcu = 0; mcu < 3; mcu++)
            {
                image.AddRange(new byte[] { 0x28, 0xA2, 0x8A, 0x00 });
            }
            VideoFrame frame = new VideoFrame(0, 0) { ImageData = image.ToArray() };

            using (Bitmap bitmap = new Bitmap(new MemoryStream(frame.JPGData)))
            {
                Assert.Equal(48, bitmap.Width);
                Assert.Equal(16, bitmap.Height);
                Assert.InRange(bitmap.GetPixel(40, 8).G, 120, 136);
            }
        }
    }
}
