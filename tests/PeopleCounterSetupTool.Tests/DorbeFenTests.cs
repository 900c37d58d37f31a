/*
 * Checks that a frame built by StandardPacket survives a round trip over a real loopback TCP
 * connection through DeviceMaster's send and receive paths. Frame assembles the bytes in a fixed
 * order: a raw ESC/SOF header, the payload, the CRC (optionally corrupted), escape stuffing, then
 * a raw ESC/EOF trailer. SendAndReceive joins two LoopbackDevice instances by a socket pair, sends
 * from one and polls the other until a packet arrives or the attempts run out. The CRC8 table is
 * built once, in the static constructor, before any test builds or checks a frame.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DorbeFen;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// DorbeFen's framing end to end: a frame built by StandardPacket goes over a loopback socket
    /// into DeviceMaster's receive path, which unescapes it and hands it on for the CRC check.
    /// </summary>
    public class DorbeFenTests
    {
        static DorbeFenTests()
        {
            CRC.CRC8.InitTable();
        }

        /// <summary>
        /// Exposes the protected SendPacket and collects whatever the receive path delivers to
        /// GotPacket, so the test thread can wait for a packet with a timeout.
        /// </summary>
        private class LoopbackDevice : DeviceMaster<StandardPacket>
        {
            public readonly BlockingCollection<StandardPacket> Received = new BlockingCollection<StandardPacket>();

            public void Send(StandardPacket packet)
            {
                SendPacket(packet);
            }

            protected override void GotPacket(StandardPacket packet)
            {
                Received.Add(packet);
            }
        }

        /// <summary>
        /// The corruption happens before StuffEscapeBytes, so a spoiled CRC byte is still escaped
        /// like any other byte; the trailer is written raw afterwards so its ESC is not stuffed.
        /// </summary>
        private static StandardPacket Frame(byte[] payload, bool spoilCrc)
        {
            StandardPacket packet = new StandardPacket();
            packet.WriteRawByte(StandardPacket.ESC);
            packet.WriteRawByte(StandardPacket.SOF);
            foreach (byte b in payload)
            {
                packet.WriteByte(b);
            }
            packet.GenerateCRC();
            if (spoilCrc)
            {
                byte[] bytes = packet.GetPacket();
                // Flips bits in the last byte, which GenerateCRC has just written, so the received
                // CRC no longer matches.
                bytes[bytes.Length - 1] ^= 0x5A;
                packet.SetPacket(bytes);
            }
            packet.StuffEscapeBytes();
            packet.WriteRawByte(StandardPacket.ESC);
            packet.WriteRawByte(StandardPacket.EOF);
            return packet;
        }

        private static StandardPacket SendAndReceive(StandardPacket frame)
        {
            // Port 0 lets the system pick a free port; LocalEndpoint then reports it for the
            // client to connect to.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                client.Connect((IPEndPoint)listener.LocalEndpoint);
                Socket server = listener.AcceptSocket();

                LoopbackDevice sender = new LoopbackDevice { CommsSocket = client };
                LoopbackDevice receiver = new LoopbackDevice { CommsSocket = server };
                sender.Send(frame);

                StandardPacket received = null;
                // At most 250 turns, each waiting up to 20 ms, so a lost frame ends the wait after
                // about 5 s with null rather than hanging.
                for (int i = 0; i < 250 && received == null; i++)
                {
                    // Each turn drives the receive path, which unescapes buffered bytes and passes
                    // any complete packet to GotPacket.
                    receiver.ProcessPackets();
                    receiver.Received.TryTake(out received, 20);
                }
                sender.ShutdownDevice();
                receiver.ShutdownDevice();
                return received;
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void FrameWithEscapeByteArrivesWhole()
        {
            StandardPacket received = SendAndReceive(Frame(new byte[] { 0x01, StandardPacket.ESC, 0x7F }, false));

            Assert.NotNull(received);
            Assert.True(received.CheckCRC());
            // The ESC in the payload comes back as one plain byte, so the receiver removed the
            // stuffing.
            Assert.Equal(new byte[] { 0x01, StandardPacket.ESC, 0x7F }, new[] { received.ReadByte(), received.ReadByte(), received.ReadByte() });
            // Three payload bytes plus the CRC byte: the header, the trailer and the stuffed
            // escape byte are all gone.
            Assert.Equal(4, received.GetPacketSize());
        }

        [Fact]
        public void FrameWithWrongCrcIsRefused()
        {
            StandardPacket received = SendAndReceive(Frame(new byte[] { 0x01, 0x02, 0x03 }, true));

            Assert.NotNull(received);
            // A frame with a bad CRC is still delivered; refusing it is left to CheckCRC.
            Assert.False(received.CheckCRC());
        }
    }
}
