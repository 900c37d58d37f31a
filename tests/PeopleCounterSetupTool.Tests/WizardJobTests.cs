using System;
using System.Linq;
using DeviceStandIn;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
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
                // Address and the flash ID both start at 127. After WriteIDs the test expects both
                // to read 23, with the committed ID as the short bytes {23, 0}.
                node.Address = 127;
                node.Flash[CounterUnit.KEY_COMMS_ID] = BitConverter.GetBytes((short)127);
                node.Flash[CounterUnit.KEY_X] = BitConverter.GetBytes((short)2000);
                master.Flash[CounterUnit.KEY_NODE_LIST] = new byte[0];
                // Connect rather than ConnectToGroup, so no group exists yet; GetTopology later
                // builds the single group this test uses.
                f.Connect();
                WizardViewModel w = f.Wizard;
                Completion flash = new Completion(), builds = new Completion(), logs = new Completion();
                Completion topology = new Completion(), ids = new Completion(), written = new Completion();
                Completion permanent = new Completion(), groupFlash = new Completion(), world = new Completion();
                Completion resetLogs = new Completion();
                object flashResult = null;
                // The result is kept so the unconfigured verdict can be checked after Await
                // returns.
                w.GetAllFlashTableCompleteEvent += (pass, result) => { flashResult = result; flash.Set(pass); };
                // Passes only when both the comms flag and the build flag are true; GetTopology's
                // handler below joins its two flags the same way.
                w.GetAllBuildVersionsCompleteEvent += (comms, build) => builds.Set(comms && build);
                w.GetAllDeviceLogsCompleteEvent += logs.Set;
                w.GetTopologyCompleteEvent += (comms, grouping) => topology.Set(comms && grouping);
                w.WriteIDsCompleteEvent += ids.Set;
                w.WriteSpecificSettingsCompleteEvent += written.Set;
                w.MakeAllPermenantCompleteEvent += permanent.Set;
                w.GetGroupFlashSettingsCompleteEvent += groupFlash.Set;
                w.GetGroupWorldInfoCompleteEvent += world.Set;
                w.ResetDeviceLogCompleteEvent += resetLogs.Set;

                // OpenWizard, then the initial check chain.
                w.Index = 1;
                w.TurnOffAllLEDs();
                // The node still holds ID 127, so the all-unit flash check reports
                // FAIL_UNCONFIGURED.
                Assert.True(flash.Await(w.GetAllFlashTable));
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED, flashResult);
                Assert.True(builds.Await(w.GetAllBuildVersions));
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED, w.ValidateIDs);

                // Next through the units (ALL_UNIQUE_IDS), then WriteIDs and the check again.
                w.Index = 0;
                // From index 0 the first move lands on the first unit and the second on the node,
                // whose ID reads "127".
                Assert.True(w.MoveToNextVirtualBlackfin());
                Assert.True(w.MoveToNextVirtualBlackfin());
                Assert.Equal("127", w.ID);
                w.ID = "23";
                // False because the node is the last unit; the walk ends here with the typed ID 23
                // held for WriteIDs.
                Assert.False(w.MoveToNextVirtualBlackfin());
                Assert.True(ids.Await(w.WriteIDs));
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, w.ValidateIDs);
                Assert.Equal(new byte[] { 23, 0 }, node.Committed[CounterUnit.KEY_COMMS_ID]);
                Assert.Equal(23, node.Address);
                Assert.True(logs.Await(w.GetAllDeviceLogs));
                Assert.Equal(
                    f.Device.StandIn.Units.OrderBy(u => u.RandomId).Select(u => u.DeviceLog.Records.Count + ":" + u.BuildMajor + ".0." + u.BuildMinor + "." + u.BuildTest),
                    f.Main.Counter.VirtualBlackfins.OrderBy(v => v.RandomID).Select(v => v.DeviceLog.Entries.Count + ":" + v.Build));
                Assert.False(w.CheckFullNetworkForErrors());
                Assert.False(PeopleCounterModelMain.IsMixedTypeNetwork(f.Main.Counter));
                Assert.True(topology.Await(w.GetTopology));
                VirtualBlackfinGroup group = f.Main.AllVirtualBlackfinGroups.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(group);
                // Every unit in the group must pass the network version check against 378.
                Assert.All(group.AllVirtualBlackfins, v => Assert.True(PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(v, 378)));

                // DoInitialConfigure: the positions fail, so each unit is configured from index 0.
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.FAIL_POSITION, w.ValidateAll);
                w.Index = 0;
                // From index 0 the first in-group move makes the group's master current.
                Assert.True(w.MoveToNextVirtualBlackfinInGroup());
                Assert.Same(group.Master, f.Main.CurrentVirtualBlackfin);
                w.Height = "350";
                Assert.True(w.MoveToNextVirtualBlackfinInGroup());
                // A height beyond the lens's range is refused and leaves the unit's height.
                Assert.Throws<Exception>(() => w.Height = "900");
                Assert.False(w.AllFieldsValid());
                Assert.Equal("300", w.Height);
                // The unit's own height typed again clears the mark.
                w.Height = "300";
                Assert.True(w.AllFieldsValid());
                // The node is given height 320 and placed at 300, 50 instead of X 2000, after
                // which all fields are valid again.
                w.Height = "320";
                w.X = "300";
                w.Y = "50";
                Assert.True(w.AllFieldsValid());
                // False: no unit follows the node in the group, and the whole group now validates
                // as PASS.
                Assert.False(w.MoveToNextVirtualBlackfinInGroup());
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, w.ValidateAll);

                // Next after the verify: StartSaveProcedure and its chain of completions.
                group.SetMastersNodeList();
                group.RemoveNodesCountlines();
                // The save chain's steps run in this order, each awaited before the next starts.
                Assert.True(written.Await(w.WriteSpecificFlashSettings));
                Assert.True(permanent.Await(w.MakeAllPermenant));
                Assert.True(groupFlash.Await(w.GetGroupFlashTable));
                Assert.True(world.Await(w.GetGroupWorldInfo));
                Assert.True(resetLogs.Await(w.ResetDeviceLogs));

                // The typed heights are read back from key 0x1800 as shorts: 350 on the master and
                // 320 on the node.
                Assert.Equal(350, BitConverter.ToInt16(master.Committed[0x1800], 0));
                Assert.Equal(new byte[] { 23 }, master.Committed[CounterUnit.KEY_NODE_LIST]);
                Assert.Equal(320, BitConverter.ToInt16(node.Committed[0x1800], 0));
                Assert.Equal(300, BitConverter.ToInt16(node.Committed[CounterUnit.KEY_X], 0));
                Assert.Equal(50, BitConverter.ToInt16(node.Committed[CounterUnit.KEY_Y], 0));
                Assert.Equal(new byte[] { 0, 0 }, node.Committed[0x1C00]);
                // ResetDeviceLogs has emptied the records on both units.
                Assert.Empty(master.DeviceLog.Records);
                Assert.Empty(node.DeviceLog.Records);
            }
        }

        [Fact]
        public void IDsAUnitRefusesAreMadePermanentOnNoUnit()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                WizardViewModel w = f.Wizard;
                Completion ids = new Completion();
                w.WriteIDsCompleteEvent += ids.Set;
                CounterUnit node = f.Device.StandIn.Units[1];
                // The third unit stops answering; with a 1000 timeout the unanswered request gives
                // up quickly.
                f.Device.StandIn.Units[2].Answering = false;
                f.Main.Counter.SetTimeout(1000);
                // The group's one node is made current so WriteIDs targets it.
                f.Main.SetCurrentActiveVirtualBlackfinInfo(f.Main.CurrentVirtualBlackfinGroup.Nodes.Single());
                w.ID = "23";

                // WriteIDs reports false. The node holds 23 in Flash, but its committed ID stays
                // {2, 0}: no unit commits when one refuses.
                Assert.False(ids.Await(w.WriteIDs));
                Assert.Equal(new byte[] { 23, 0 }, node.Flash[CounterUnit.KEY_COMMS_ID]);
                Assert.Equal(new byte[] { 2, 0 }, node.Committed[CounterUnit.KEY_COMMS_ID]);
            }
        }

        [Fact]
        public void AWizardSaveTheUnitsDoNotTakeIsReportedAsFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                WizardViewModel w = f.Wizard;
                Completion written = new Completion();
                Completion permanent = new Completion();
                w.WriteSpecificSettingsCompleteEvent += written.Set;
                w.MakeAllPermenantCompleteEvent += permanent.Set;
                // With the master silent, both the write and the make-permanent step report false.
                f.Device.StandIn.Units[0].Answering = false;
                f.Main.Counter.SetTimeout(1000);

                Assert.False(written.Await(w.WriteSpecificFlashSettings));
                Assert.False(permanent.Await(w.MakeAllPermenant));
            }
        }
    }
}
