using System.Linq;
using System.Net;
using System.Net.Sockets;
using DorlaTia.BlackfinCore;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The connect job as Page joins it (engine, 100 ms clock, a connected socket handed to
    /// AddNewCounterEndPoint), against the counter stand-in.
    /// </summary>
    public class ConnectTests
    {
        [Fact]
        public void ConnectingFindsTheUnitsOfTheNetworkAndCompletes()
        {
            using (StandInFixture fixture = new StandInFixture())
            {
                BlackfinConnectionPoint counter = fixture.Connect();

                Assert.NotNull(counter);
                Assert.Same(counter, fixture.Engine.Counter);
                Assert.True(StandInFixture.WaitForComplete(counter));
                Assert.Equal(
                    fixture.StandIn.Units.Select(u => u.Address + ":" + u.RandomId),
                    counter.VirtualBlackfins.Select(v => v.CanID + ":" + v.RandomID));
                Assert.Equal(fixture.StandIn.Units[0].Address, counter.ConnectedUnit.CanID);
            }
        }

        [Fact]
        public void APortWhereNoCounterAnswersGivesNoConnectionPoint()
        {
            // This listener accepts the TCP connection but never replies, so the socket connects
            // but no counter ever answers it.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                BlackfinEngine engine = new BlackfinEngine();
                // The using block disposes the timer, so the clock stops before the finally block
                // stops the listener.
                using (new System.Threading.Timer(state => engine.ClockCounters(), null, 100, 100))
                {
                    Socket socket = StandInFixture.ConnectedSocket(((IPEndPoint)silent.LocalEndpoint).Port);

                    Assert.Null(engine.AddNewCounterEndPoint(socket));
                    Assert.Null(engine.Counter);
                    Assert.Empty(engine.Counters);
                }
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
