using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// Records the completion events of the view models' background jobs (raised on pool threads)
    /// by name, so a test can start a job and wait for it as the window's handler would.
    /// </summary>
    internal sealed class Completions
    {
        private readonly Dictionary<string, object[]> m_done = new Dictionary<string, object[]>();

        public void Done(string job, params object[] result)
        {
            lock (m_done)
            {
                m_done[job] = result;
                Monitor.PulseAll(m_done);
            }
        }

        /// <summary>
        /// Starts a job and waits for the completion recorded under its name.
        /// </summary>
        public object[] Run(string job, Action start)
        {
            lock (m_done)
            {
                m_done.Remove(job);
            }
            start();
            return Wait(job);
        }

        public object[] Wait(string job)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(40);
            lock (m_done)
            {
                while (!m_done.ContainsKey(job))
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(m_done, left))
                    {
                        throw new TimeoutException(job + " did not complete");
                    }
                }
                return m_done[job];
            }
        }
    }

    /// <summary>
    /// The wizard job as Wizard.xaml.cs drives WizardViewModel, against the counter stand-in.
    /// </summary>
    public class WizardJobTests
    {
        [Fact]
        public void TheWizardGivesIDsChecksTheNetworkTakesEditedPositionsAndSavesTheGroup()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // The node is unconfigured (ID 127) and stands far from the master, which lists no
                // nodes: the installer gives it an ID, and after the scan places each unit.
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];
                node.Address = 127;
                node.Flash[CounterUnit.KEY_COMMS_ID] = BitConverter.GetBytes((short)127);
                node.Flash[CounterUnit.KEY_X] = BitConverter.GetBytes((short)2000);
                master.Flash[CounterUnit.KEY_NODE_LIST] = new byte[0];
                f.Connect();
                WizardViewModel w = f.Wizard;
                Completions done = new Completions();
                w.GetAllFlashTableCompleteEvent += (pass, result) => done.Done("flash", pass, result);
                w.GetAllBuildVersionsCompleteEvent += (comms, build) => done.Done("builds", comms && build);
                w.GetAllDeviceLogsCompleteEvent += pass => done.Done("logs", pass);
                w.GetTopologyCompleteEvent += (comms, topology) => done.Done("topology", comms && topology);
                w.WriteIDsCompleteEvent += pass => done.Done("ids", pass);
                w.WriteSpecificSettingsCompleteEvent += pass => done.Done("write", pass);
                w.MakeAllPermenantCompleteEvent += pass => done.Done("permanent", pass);
                w.GetGroupFlashSettingsCompleteEvent += pass => done.Done("groupflash", pass);
                w.GetGroupWorldInfoCompleteEvent += pass => done.Done("world", pass);
                w.ResetDeviceLogCompleteEvent += pass => done.Done("resetlogs", pass);

                // OpenWizard, then the initial check chain.
                w.Index = 1;
                w.TurnOffAllLEDs();
                object[] flash = done.Run("flash", w.GetAllFlashTable);
                Assert.True((bool)flash[0]);
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED, flash[1]);
                Assert.True((bool)done.Run("builds", w.GetAllBuildVersions)[0]);
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED, w.ValidateIDs);

                // Next through the units (ALL_UNIQUE_IDS), then WriteIDs and the check again.
                w.Index = 0;
                Assert.True(w.MoveToNextVirtualBlackfin());
                Assert.True(w.MoveToNextVirtualBlackfin());
                Assert.Equal("127", w.ID);
                w.ID = "2";
                Assert.False(w.MoveToNextVirtualBlackfin());
                Assert.True((bool)done.Run("ids", w.WriteIDs)[0]);
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, w.ValidateIDs);
                Assert.Equal(new byte[] { 2, 0 }, node.Committed[CounterUnit.KEY_COMMS_ID]);
                Assert.Equal(2, node.Address);
                Assert.True((bool)done.Run("logs", w.GetAllDeviceLogs)[0]);
                Assert.Equal(
                    f.Device.StandIn.Units.OrderBy(u => u.RandomId).Select(u => u.DeviceLog.Records.Count + ":" + u.BuildMajor + ".0." + u.BuildMinor + "." + u.BuildTest),
                    f.Main.Counter.VirtualBlackfins.OrderBy(v => v.RandomID).Select(v => v.DeviceLog.Entries.Count + ":" + v.Build));
                Assert.False(w.CheckFullNetworkForErrors());
                Assert.False(PeopleCounterModelMain.IsMixedTypeNetwork(f.Main.Counter));
                Assert.True((bool)done.Run("topology", w.GetTopology)[0]);
                VirtualBlackfinGroup group = f.Main.AllVirtualBlackfinGroups.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(group);
                Assert.All(group.AllVirtualBlackfins, v => Assert.True(PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(v, 378)));

                // DoInitialConfigure: the positions fail, so each unit is configured from index 0.
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_POSITION, w.ValidateAll);
                w.Index = 0;
                Assert.True(w.MoveToNextVirtualBlackfinInGroup());
                Assert.Same(group.Master, f.Main.CurrentVirtualBlackfin);
                w.Height = "350";
                Assert.True(w.MoveToNextVirtualBlackfinInGroup());
                // A height beyond the lens's range is refused and leaves the unit's height.
                Assert.Throws<Exception>(() => w.Height = "900");
                Assert.False(w.AllFieldsValid());
                Assert.Equal("300", w.Height);
                w.Height = "320";
                w.X = "300";
                w.Y = "50";
                Assert.True(w.AllFieldsValid());
                Assert.False(w.MoveToNextVirtualBlackfinInGroup());
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, w.ValidateAll);

                // Next after the verify: StartSaveProcedure and its chain of completions.
                group.SetMastersNodeList();
                group.RemoveNodesCountlines();
                Assert.True((bool)done.Run("write", w.WriteSpecificFlashSettings)[0]);
                Assert.True((bool)done.Run("permanent", w.MakeAllPermenant)[0]);
                Assert.True((bool)done.Run("groupflash", w.GetGroupFlashTable)[0]);
                Assert.True((bool)done.Run("world", w.GetGroupWorldInfo)[0]);
                Assert.True((bool)done.Run("resetlogs", w.ResetDeviceLogs)[0]);

                Assert.Equal(350, BitConverter.ToInt16(master.Committed[0x1800], 0));
                Assert.Equal(new byte[] { 2 }, master.Committed[CounterUnit.KEY_NODE_LIST]);
                Assert.Equal(320, BitConverter.ToInt16(node.Committed[0x1800], 0));
                Assert.Equal(300, BitConverter.ToInt16(node.Committed[CounterUnit.KEY_X], 0));
                Assert.Equal(50, BitConverter.ToInt16(node.Committed[CounterUnit.KEY_Y], 0));
                Assert.Equal(new byte[] { 0, 0 }, node.Committed[0x1C00]);
                Assert.Empty(master.DeviceLog.Records);
                Assert.Empty(node.DeviceLog.Records);
            }
        }
    }
}
