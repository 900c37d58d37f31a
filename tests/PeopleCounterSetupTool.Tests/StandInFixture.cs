using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceStandIn;
using DorlaTia.BlackfinCore;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The counter stand-in on a free 127.0.0.1 port and the engine as Page joins it: a
    /// BlackfinEngine clocked every 100 ms (Page's DispatcherTimer calls ClockCounters), and a
    /// connected socket handed to AddNewCounterEndPoint.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        public CounterStandIn StandIn { get; private set; }
        public BlackfinEngine Engine { get; private set; }
        private readonly Timer m_clock;

        public StandInFixture()
        {
            StandIn = new CounterStandIn(0);
            StandIn.Start();
            Engine = new BlackfinEngine();
            m_clock = new Timer(state => Engine.ClockCounters(), null, 100, 100);
        }

        /// <summary>
        /// Connects to the stand-in as Page does; the connection point, or null when the ping got
        /// no answer.
        /// </summary>
        public BlackfinConnectionPoint Connect()
        {
            return Engine.AddNewCounterEndPoint(ConnectedSocket(StandIn.Port));
        }

        /// <summary>
        /// Connects and waits for ConnectionCompleteEvent (about 3 s after the ping), subscribed
        /// after AddNewCounterEndPoint returns as Page does. Throws when it does not come.
        /// </summary>
        public BlackfinConnectionPoint ConnectAndWait()
        {
            BlackfinConnectionPoint counter = Connect();
            if (counter == null || !WaitForComplete(counter))
            {
                throw new TimeoutException("the connection did not complete");
            }
            return counter;
        }

        public static bool WaitForComplete(BlackfinConnectionPoint counter)
        {
            ManualResetEvent complete = new ManualResetEvent(false);
            counter.ConnectionCompleteEvent += () => complete.Set();
            return complete.WaitOne(10000);
        }

        public static Socket ConnectedSocket(int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
            return socket;
        }

        public void Dispose()
        {
            m_clock.Dispose();
            if (Engine.Counter != null)
            {
                Engine.RemoveCounterEndPoint(Engine.Counter);
            }
            StandIn.Dispose();
        }
    }
}
