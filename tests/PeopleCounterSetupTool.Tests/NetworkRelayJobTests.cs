using System;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// What a dialog waits for: the pass flag of one completion event.
    /// </summary>
    internal sealed class Completion
    {
        private readonly AutoResetEvent m_done = new AutoResetEvent(false);
        private bool m_pass;

        public void Set(bool pass)
        {
            m_pass = pass;
            m_done.Set();
        }

        /// <summary>
        /// Starts the job and returns the pass flag its completion event gave.
        /// </summary>
        public bool Await(Action start)
        {
            start();
            Assert.True(m_done.WaitOne(30000), "the job did not complete");
            return m_pass;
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
            f.Connect();
            Completion read = new Completion();
            f.Wizard.GetAllFlashTableCompleteEvent += (pass, result) => read.Set(pass);
            Assert.True(read.Await(f.Wizard.GetAllFlashTable));
            Completion topology = new Completion();
            f.Wizard.GetTopologyCompleteEvent += (comms, grouping) => topology.Set(comms && grouping);
            Assert.True(topology.Await(f.Wizard.GetTopology));
            f.Main.SetCurrentActiveVirtualBlackfinInfo(f.Main.AllVirtualBlackfinGroups[0]);
            return f;
        }
    }

    /// <summary>
    /// Jobs 4 and 5: the network (IP) settings and the relay settings dialogs, through their view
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
                Assert.True(vm.NeedsProgramming);
                Assert.True(set.Await(vm.SetColdfireSettings));
                Assert.False(vm.NeedsProgramming);
                string[] held = master.NetworkSettings.Split('\n');
                Assert.Contains("IPaddr: 127.0.0.7", held);
                Assert.Contains("subnet: 255.255.255.0", held);
                Assert.Contains("Password: door7", held);
                Assert.Contains("IPDHCP: no", held);
                Assert.Contains("DNSSer: 1 - 127.0.0.1", held);

                // Program with DHCP on.
                vm.UseDHCP = true;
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
                Assert.True(vm.NeedsProgramming);

                Assert.ThrowsAny<Exception>(() => vm.IPAddress = "127.0.0.300");

                Assert.Equal("127.0.0.1", vm.IPAddress);
                Assert.False(vm.NeedsProgramming);
            }
        }
    }
}
