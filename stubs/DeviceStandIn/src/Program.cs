// Stands in for the people counter (the device): the console program that serves the default
// network (an IP master, one node and a validation camera) on 127.0.0.1, with one person walking
// through each counting unit's view.
using System;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// Stand-in for the counter: `mono DeviceStandIn.exe [port]` (default port 4505); runs until
    /// stopped with Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 4505;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: DeviceStandIn.exe [port]");
                return 1;
            }

            CounterStandIn standIn = new CounterStandIn(port);
            standIn.Start();
            standIn.StartWalking();
            foreach (CounterUnit unit in standIn.Units)
            {
                Console.WriteLine("unit {0}: random id {1}, board {2}, build {3}.{4}.{5}.{6}", unit.Address, unit.RandomId,
                    unit.BoardByte, unit.BuildMajor, unit.BuildSeparator, unit.BuildMinor, unit.BuildTest);
            }
            Console.WriteLine("One person walks back and forth through each counting unit's view.");
            Console.WriteLine("Counter stand-in listening on 127.0.0.1:{0}", standIn.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
