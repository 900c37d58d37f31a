/*
 * Turns the view models' asynchronous jobs into blocking test calls and drives the network and
 * relay dialogs through them. Completion.Await installs a queueing SynchronizationContext on the
 * test thread, starts a job and runs posted callbacks on that thread until the job's completion
 * event sets the flag or 30 seconds pass. WizardStart.ConnectToGroup replays the wizard's opening
 * steps with it, so any change to the device fixture's units must be made before that call. Each
 * test subscribes its Completion objects to the completion events before awaiting, then checks the
 * view model and the units' working and committed flash tables.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// What a dialog waits for: the pass flag of one completion event. Like the window's
    /// dispatcher, the waiting thread runs the callbacks of the workers it starts, so the whole
    /// completion handler has run when Await returns.
    /// </summary>
    internal sealed class Completion
    {
        /// <summary>
        /// m_done ends the callback loop in Await; m_pass is what Await returns once it is set.
        /// </summary>
        private bool m_done;
        private bool m_pass;

        public void Set(bool pass)
        {
            // The pass flag is stored before m_done, so the loop never stops on a done flag whose
            // result is not yet stored.
            m_pass = pass;
            m_done = true;
        }

        /// <summary>
        /// Starts the job and returns the pass flag its completion event gave.
        /// </summary>
        public bool Await(Action start)
        {
            CallbackQueue queue = new CallbackQueue();
            // The caller's context is saved and restored in finally, so this thread does not keep
            // posting to this queue after Await ends, even if the job or the assertion throws.
            SynchronizationContext caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(queue);
            try
            {
                // Reset on every call because a single Completion is awaited several times in one
                // test.
                m_done = false;
                start();
                // A job that never raises its event fails the test after 30000 ms instead of
                // blocking it.
                Assert.True(queue.RunUntil(() => m_done, 30000), "the job did not complete");
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(caller);
            }
            return m_pass;
        }

        /// <summary>
        /// Only Post is overridden; posted callbacks wait in the collection until RunUntil runs
        /// them on the thread that calls it.
        /// </summary>
        private sealed class CallbackQueue : SynchronizationContext
        {
            private readonly BlockingCollection<Action> m_callbacks = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                m_callbacks.Add(() => callback(state));
            }

            /// <summary>
            /// Checks done before each take and runs the callbacks one at a time on the calling
            /// thread. The time left is worked out again each pass from a fixed deadline, so the
            /// whole wait stays within the timeout however many callbacks arrive.
            /// </summary>
            public bool RunUntil(Func<bool> done, int timeout)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                Action callback;
                while (!done())
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left < TimeSpan.Zero || !m_callbacks.TryTake(out callback, left))
                    {
                        return false;
                    }
                    callback();
                }
                return true;
            }
        }
    }

    internal static class WizardStart
    {
        /// <summary>
        /// Connects and takes the wizard's first steps as Wizard.xaml.cs does: every unit's flash
        /// table read, the topology read and grouped, the single group made current.
        /// </summary>
        public static ModelFixture ConnectToGroup(this ModelFixture f)
        {
            // Same order as the wizard: connect, read every unit's flash table, then read the
            // topology, then pick the group.
            f.Connect();
            Completion read = new Completion();
            f.Wizard.GetAllFlashTableCompleteEvent += (pass, result) => read.Set(pass);
            Assert.True(read.Await(f.Wizard.GetAllFlashTable));
            Completion topology = new Completion();
            // The topology step passes only if both comms and grouping succeed.
            f.Wizard.GetTopologyCompleteEvent += (comms, grouping) => topology.Set(comms && grouping);
            Assert.True(topology.Await(f.Wizard.GetTopology));
            // Takes the first group; the fixture's network forms a single group.
            f.Main.SetCurrentActiveVirtualBlackfinInfo(f.Main.AllVirtualBlackfinGroups[0]);
            return f;
        }
    }

    /// <summary>
    /// The network (IP) settings and the relay settings dialogs, through their view
    /// models as ColdfireConfig.xaml.cs and RelayConfig.xaml.cs call them.
    /// </summary>
    public class NetworkRelayJobTests
    {
        [Fact]
        public void NetworkSettingsAreReadThenSetStaticThenDhcpWithANewPassword()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                ColdfireConfigViewModel vm = f.ColdfireConfig;
                Completion got = new Completion();
                Completion set = new Completion();
                vm.GetColdfireSettingsCompleteEvent += got.Set;
                vm.SetColdfireSettingsCompleteEvent += set.Set;
                CounterUnit master = f.Device.StandIn.Units[0];

                Assert.True(got.Await(vm.GetColdfireSettings));
                Assert.Equal("127.0.0.1", vm.IPAddress);
                Assert.Equal("255.0.0.0", vm.SubnetMask);
                Assert.False(vm.UseDHCP);

                // Program with DHCP off: the fields and the password the password control hands on.
                vm.IPAddress = "127.0.0.7";
                vm.SubnetMask = "255.255.255.0";
                vm.Password = "door7";
                vm.UseDHCP = false;
                // Editing the fields raises NeedsProgramming; a successful SetColdfireSettings
                // clears it.
                Assert.True(vm.NeedsProgramming);
                Assert.True(set.Await(vm.SetColdfireSettings));
                Assert.False(vm.NeedsProgramming);
                // The unit keeps its network settings as "key: value" lines separated by newlines.
                string[] held = master.NetworkSettings.Split('\n');
                Assert.Contains("IPaddr: 127.0.0.7", held);
                Assert.Contains("subnet: 255.255.255.0", held);
                Assert.Contains("Password: door7", held);
                Assert.Contains("IPDHCP: no", held);
                // The DNS entry was never edited, so it keeps the value read from the unit.
                Assert.Contains("DNSSer: 1 - 127.0.0.1", held);

                // Program with DHCP on.
                vm.UseDHCP = true;
                // Raised by hand before the second program, then the settings are read back to
                // check the unit now reports DHCP on.
                vm.NeedsProgramming = true;
                Assert.True(set.Await(vm.SetColdfireSettings));
                Assert.Contains("IPDHCP: yes", master.NetworkSettings.Split('\n'));
                Assert.True(got.Await(vm.GetColdfireSettings));
                Assert.True(vm.UseDHCP);
            }
        }

        [Fact]
        public void ABadIpAddressIsRefusedAndNotProgrammed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                ColdfireConfigViewModel vm = f.ColdfireConfig;
                Completion got = new Completion();
                vm.GetColdfireSettingsCompleteEvent += got.Set;
                Assert.True(got.Await(vm.GetColdfireSettings));
                vm.Gateway = "127.0.0.1";
                // The Gateway edit raises NeedsProgramming before the bad address is tried.
                Assert.True(vm.NeedsProgramming);

                // The setter throws for 300, which does not fit in an address byte.
                Assert.ThrowsAny<Exception>(() => vm.IPAddress = "127.0.0.300");

                // The address keeps its old value, and NeedsProgramming is left false after the
                // refused edit.
                Assert.Equal("127.0.0.1", vm.IPAddress);
                Assert.False(vm.NeedsProgramming);
            }
        }

        [Fact]
        public void RelaySettingsAreReadWrittenAndMadePermanentOnTheMaster()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                RelayViewModel vm = f.Relay;
                Completion got = new Completion();
                Completion written = new Completion();
                Completion permanent = new Completion();
                vm.GetFlashTableCompleteEvent += got.Set;
                vm.WriteFlashTableCompleteEvent += written.Set;
                vm.MakePermanentCompleteEvent += permanent.Set;
                CounterUnit master = f.Device.StandIn.Units[0];

                // The read is needed first: the relay rules are checked on the group as read, with
                // one master.
                Assert.True(got.Await(vm.GetFlashSettings));
                Assert.Equal(PeopleCounterModelMain.RELAY_CHECK_RESULT.PASS, f.Main.CheckRelayRulesCurrentGroup());
                Assert.True(vm.Line1UsesRelay1);
                Assert.Equal("100", vm.Line1PulseWidth);

                vm.Line1PulseWidth = "250";
                vm.Line2UsesRelay1 = false;
                vm.Line2PulseWidth = "120";
                vm.Relay2Polarity = true;
                vm.HeartbeatRelay1Enabled = true;
                vm.HeartbeatRelay1Period = "60";
                vm.HeartbeatRelay1Pulsewidth = "400";
                Assert.True(written.Await(vm.WriteFlashSettings));
                Assert.Equal(new byte[] { 250, 0, 0, 0 }, master.Flash[0x2C01]);
                Assert.Equal(new byte[] { 0, 0, 120, 0 }, master.Flash[0x2C05]);
                Assert.Equal(new byte[] { 1 }, master.Flash[0x2C04]);
                Assert.Equal(BitConverter.GetBytes((short)60), master.Flash[0x2C02]);
                // With the heartbeat on, the 400 width is stored with the top bit set: 0x8000 |
                // 400 = 0x8190.
                Assert.Equal(BitConverter.GetBytes((ushort)(0x8000 | 400)), master.Flash[0x2C03]);
                // Writing changes only the working table; the committed copy still differs until
                // MakePermanent.
                Assert.NotEqual(master.Flash[0x2C01], master.Committed[0x2C01]);

                Assert.True(permanent.Await(vm.MakePermanent));
                Assert.Equal(master.Flash[0x2C01], master.Committed[0x2C01]);
                Assert.Equal(master.Flash[0x2C03], master.Committed[0x2C03]);
            }
        }

        [Fact]
        public void AGroupWithTwoMastersFailsTheRulesUntilOneIsMadeRelayMaster()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // The node's table says MASTER but was not made permanent, so it runs as a node.
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];
                // Set before ConnectToGroup so the wizard's flash read picks up the node's flag.
                node.Flash[CounterUnit.KEY_DETECT_FLAG] = new byte[] { 1 };
                f.ConnectToGroup();
                RelayViewModel vm = f.Relay;
                Completion got = new Completion();
                Completion configured = new Completion();
                vm.GetFlashTableCompleteEvent += got.Set;
                vm.NodeConfigCompleteEvent += configured.Set;

                Assert.True(got.Await(vm.GetFlashSettings));
                // Both the master and the node now report flag 1.
                Assert.Equal(PeopleCounterModelMain.RELAY_CHECK_RESULT.FAIL_TOO_MANY_MASTERS, f.Main.CheckRelayRulesCurrentGroup());

                // The unit picked in the node dialog becomes the group's relay master.
                Assert.True(configured.Await(() => vm.SetRelayMasterCurrentGroup(f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[0])));
                Assert.Equal(PeopleCounterModelMain.RELAY_CHECK_RESULT.PASS, f.Main.CheckRelayRulesCurrentGroup());
                // Afterwards the master's committed flag is 1 and the node's is 2, and the
                // master's slave list holds the node and then the third unit.
                Assert.Equal(new byte[] { 1 }, master.Committed[CounterUnit.KEY_DETECT_FLAG]);
                Assert.Equal(new byte[] { 2 }, node.Committed[CounterUnit.KEY_DETECT_FLAG]);
                Assert.Equal(new byte[] { node.Address, f.Device.StandIn.Units[2].Address }, master.Slaves.ToArray());
            }
        }

        [Fact]
        public void RelaySettingsAndARelayMasterTheMasterDoesNotTakeAreReportedAsFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                RelayViewModel vm = f.Relay;
                Completion got = new Completion();
                Completion written = new Completion();
                Completion permanent = new Completion();
                vm.GetFlashTableCompleteEvent += got.Set;
                vm.WriteFlashTableCompleteEvent += written.Set;
                vm.MakePermanentCompleteEvent += permanent.Set;
                Completion configured = new Completion();
                vm.NodeConfigCompleteEvent += configured.Set;
                Assert.True(got.Await(vm.GetFlashSettings));
                // From here the master stops answering; the shortened timeout lets each job fail
                // well inside Await's 30 s limit.
                f.Device.StandIn.Units[0].Answering = false;
                f.Main.Counter.SetTimeout(1000);

                vm.Line1PulseWidth = "250";
                // Each job still raises its completion event, with pass false, rather than leaving
                // Await to time out.
                Assert.False(written.Await(vm.WriteFlashSettings));
                Assert.False(permanent.Await(vm.MakePermanent));
                Assert.False(configured.Await(() => vm.SetRelayMasterCurrentGroup(f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[0])));
            }
        }
    }
}
