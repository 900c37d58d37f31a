/*
 * Regression tests that drive the Blackfin core directly, with no view model in between. The
 * flash-table cases build a BlackfinFlashTable in memory and check what editing one field leaves
 * in the others. The packet case frames and unframes a packet through BlackfinTests.Send and
 * Receive. The wire cases use Link, which joins a BlackfinConnectionPoint to a loopback socket
 * whose far end acts as unit 5: FromUnit writes a frame into that socket and Pump polls
 * ProcessPackets until a condition holds, so each of these tests sends first and pumps after.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DorlaTia.BlackfinCore;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// Faults found and mended in the Blackfin core, each shown through the core's own code.
    /// </summary>
    public class BlackfinRegressionTests
    {
        /// <summary>
        /// Fills the CRC-8 table once for the class, before any test builds or reads a frame
        /// through Packet.
        /// </summary>
        static BlackfinRegressionTests()
        {
            CRC.CRC8.InitTable();
        }

        /// <summary>
        /// A connection point on a loopback socket; the far end plays unit 5 by sending frames
        /// built with the core's Packet, and Pump takes them in as Page's timer does.
        /// </summary>
        private sealed class Link : IDisposable
        {
            public readonly BlackfinConnectionPoint Point = new BlackfinConnectionPoint();
            public readonly Socket Device;
            /// <summary>
            /// Port 0 lets the system pick a free loopback port, which the constructor reads back
            /// from LocalEndpoint.
            /// </summary>
            private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);

            public Link()
            {
                // The listener must be started before the connect, or the client's Connect finds
                // nothing to join.
                m_listener.Start();
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                client.Connect((IPEndPoint)m_listener.LocalEndpoint);
                Device = m_listener.AcceptSocket();
                Point.CommsSocket = client;
                // The opening PING from unit 5 is what sets Point.ConnectedUnit, and every wire
                // test reads through ConnectedUnit.
                FromUnit(Commands.PING, 0x34, 0x12, 1);
                Pump(() => Point.ConnectedUnit != null);
            }

            public void FromUnit(Commands command, params byte[] payload)
            {
                Device.Send(BlackfinTests.Send((byte)command, payload, 5));
            }

            /// <summary>
            /// Polls at most 250 times with 20 ms between polls, so it waits about five seconds. It
            /// returns the final done() result, so a caller can assert that the condition was met
            /// rather than only that time ran out.
            /// </summary>
            public bool Pump(Func<bool> done)
            {
                for (int i = 0; i < 250 && !done(); i++)
                {
                    Thread.Sleep(20);
                    Point.ProcessPackets();
                }
                return done();
            }

            public void Dispose()
            {
                // The connection point is shut down before either socket closes, and the listener
                // is stopped last.
                Point.ShutdownDevice();
                Device.Close();
                m_listener.Stop();
            }
        }

        [Fact]
        public void EditingACountLineTheUnitNeverSentLeavesTheNameAlone()
        {
            BlackfinFlashTable unit = new BlackfinFlashTable();
            unit.UpdateEntry((ushort)Flash_Key.General_Name, 5, Encoding.UTF8.GetBytes("Door\0"));

            unit.FlashCountlines[1].NumVertices = 1;
            unit.FlashCountlines[1].PointList.Add(new BlackfinPoint());
            unit.FlashCountlines[1].DataUpdated();

            Assert.Equal("Door", unit.Name);
        }

        [Fact]
        public void SettingTheSameTimeZoneWithDaylightSavingChangesNothing()
        {
            BlackfinFlashTable unit = new BlackfinFlashTable();
            unit.UpdateEntry((ushort)Flash_Key.General_TimeZone, 2, BitConverter.GetBytes((ushort)(0x8000 | 60)));

            // Assigning the value the table already holds must not mark the entry updated, so the
            // table stays Programmed.
            unit.TimeZone = unit.TimeZone;

            Assert.True(unit.Programmed);
            Assert.False(unit.FindFlashEntry((ushort)Flash_Key.General_TimeZone).updated);
        }

        [Fact]
        public void CommandWithoutPayloadIsSentNested()
        {
            // With an empty payload, the header carries NESTED_COMMAND and the real command
            // arrives as the first payload byte.
            Packet packet = BlackfinTests.Receive(BlackfinTests.Send((byte)Commands.LIST_DEVICES, new byte[0]));

            Assert.Equal((byte)Commands.NESTED_COMMAND, packet.GetHeaderIncoming().Command);
            Assert.Equal((byte)Commands.LIST_DEVICES, packet.ReadByte());
        }

        [Fact]
        public void BuildVersionIsSentWithItsHeader()
        {
            using (Link link = new Link())
            {
                link.Point.WriteBuildVersion("47.1.2.3", 5);
                byte[] buffer = new byte[256];
                // The five-second timeout makes a frame that never comes fail the test instead of
                // hanging it.
                link.Device.ReceiveTimeout = 5000;
                // The frame array is sized to the count Receive returns, so no unused buffer bytes
                // reach the unframing.
                byte[] frame = new byte[link.Device.Receive(buffer)];
                Array.Copy(buffer, frame, frame.Length);

                Packet packet = BlackfinTests.Receive(frame);
                PacketHeader header = packet.GetHeaderIncoming();
                Assert.Equal((byte)Commands.DEBUG, header.Command);
                Assert.Equal(5, header.To);
                Assert.Equal(2, packet.ReadByte());
                Assert.Equal(47, packet.ReadShort());
            }
        }

        [Fact]
        public void NetworkSettingsTextStopsBeforeTheChecksum()
        {
            using (Link link = new Link())
            {
                List<byte> reply = new List<byte> { 4 };
                reply.AddRange(Encoding.UTF8.GetBytes("IPaddr: 127.0.0.1\nVersion: 1.2"));
                link.FromUnit(Commands.COLDFIRE, reply.ToArray());

                Assert.True(link.Pump(() => link.Point.ConnectedUnit.IPBoardData.GetPassed));
                // Version is the last field of the text. It must read "1.2" with none of the
                // frame's trailing checksum bytes appended.
                Assert.Equal("1.2", link.Point.ConnectedUnit.IPBoardData.Version);
            }
        }

        [Fact]
        public void StoredVideoListIgnoresAnIncompleteRecord()
        {
            using (Link link = new Link())
            {
                // This DEBUG frame must come first, because VideoDirectory hangs off
                // VideoCapabilities, which stays null until it is answered.
                link.FromUnit(Commands.DEBUG, 2, 47, 0, 1, 2, 0, 3, 0, 5);
                Assert.True(link.Pump(() => link.Point.ConnectedUnit.VideoCapabilities != null));

                List<byte> reply = new List<byte> { 0x01 };
                reply.AddRange(BitConverter.GetBytes(1000u));
                reply.AddRange(BitConverter.GetBytes(600u));
                reply.Add(9);
                reply.AddRange(new byte[16]);
                reply.AddRange(BitConverter.GetBytes((short)-60));
                reply.AddRange(new byte[18]);
                link.FromUnit(Commands.VIDEO, reply.ToArray());

                VideoDir dir = link.Point.ConnectedUnit.VideoCapabilities.VideoDirectory;
                // The wait ends once the directory shows total storage of 1000. After that,
                // exactly one file must be listed.
                Assert.True(link.Pump(() => dir.TotalStorage == 1000));
                Assert.Single(dir.VideoFiles);
            }
        }
    }
}
