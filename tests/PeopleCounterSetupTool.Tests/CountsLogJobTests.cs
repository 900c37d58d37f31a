using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The counts panel and the warnings and errors dialog, through their view
    /// models as Counts.g.cs and WarningsAndErrors.cs call them after the wizard.
    /// </summary>
    public class CountsLogJobTests
    {
        /// <summary>
        /// Runs start and waits until the panel is told of counts that match.
        /// </summary>
        private static bool CountsShown(CountsViewModel vm, Action start, Func<uint[], bool> match)
        {
            // A ManualResetEvent stays set once set, so a match that arrives before WaitOne is not
            // lost.
            ManualResetEvent shown = new ManualResetEvent(false);
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == "Counts" && match(vm.Counts.ToArray()))
                {
                    shown.Set();
                }
            };
            vm.PropertyChanged += handler;
            start();
            bool result = shown.WaitOne(10000);
            // The handler is removed even on timeout, so later Counts changes in the same test do
            // not call a stale match.
            vm.PropertyChanged -= handler;
            return result;
        }

        [Fact]
        public void CountsStreamedByTheMasterAreShownAndReset()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterUnit master = f.Device.StandIn.Units[0];
                uint[] counted = { 12, 7, 3, 0, 5 };
                lock (f.Device.StandIn.SyncRoot)
                {
                    counted.CopyTo(master.Counts, 0);
                }

                // Page turns the group's streams on once the wizard is done.
                Assert.True(CountsShown(f.Counts, f.Main.TurnOnGroupStreams, c => c.Take(5).SequenceEqual(counted)));

                Completion reset = new Completion();
                f.Counts.ResetCountsCompleteEvent += reset.Set;
                Assert.True(reset.Await(f.Counts.ResetCounts));
                Assert.All(master.Counts, c => Assert.Equal(0u, c));
                // No start action is needed here: the streams already turned on deliver the next
                // Counts change. That change must show all 16 counts at zero.
                Assert.True(CountsShown(f.Counts, () => { }, c => c.Length == 16 && c.All(n => n == 0)));
            }
        }

        [Fact]
        public void APersonWalkingThroughTheMastersViewIsCountedOnTheLineTheyCross()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // Line 2 lies across the master's view at Y 50, line 1 beside it (X 300 to 400).
                CounterUnit master = f.Device.StandIn.Units[0];
                // The flash is set before ConnectToGroup, so the connect reads these count lines
                // from the master.
                master.Flash[0x1C00] = new byte[] { 1, 2, 0x2C, 1, 0, 0, 0x90, 1, 0, 0 };
                master.Flash[0x1C01] = new byte[] { 1, 2, 0x9C, 0xFF, 50, 0, 100, 0, 50, 0 };
                f.ConnectToGroup();
                VirtualBlackfin unit = f.Main.CurrentVirtualBlackfinGroup.Master;
                HashSet<short> walked = new HashSet<short>();

                // People set walking as the console stand-in does; Page turns the streams on.
                f.Device.StandIn.StartWalking();
                Assert.True(CountsShown(f.Counts, f.Main.TurnOnGroupStreams, c =>
                {
                    // Each Counts change adds the Y of every target standing at X 0. The snapshot
                    // from ToArray guards against the list changing while it is read.
                    walked.UnionWith(unit.TargetList.ToArray().Where(t => t.Data.TargetX == 0).Select(t => (short)t.Data.TargetY));
                    return c.Length == 16 && c[1] > 0 && c[9] > 0;
                }));

                uint[] counts = f.Counts.Counts.ToArray();
                // Indices 0 and 8 must stay at zero while 1 and 9 grow, and 1 and 9 may differ by
                // at most one.
                Assert.Equal(0u, counts[0] + counts[8]);
                Assert.InRange((int)counts[1] - (int)counts[9], -1, 1);
                // Targets seen on both sides of Y 50 show that people really crossed the line, not
                // that they only stood on it.
                Assert.Contains(walked, y => y < 50);
                Assert.Contains(walked, y => y > 50);
            }
        }

        [Fact]
        public void ACountResetTheMasterDoesNotAnswerIsReportedAsFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterUnit master = f.Device.StandIn.Units[0];
                master.Counts[0] = 9;
                // The master stops replying, and the one-second timeout makes the reset fail
                // quickly.
                master.Answering = false;
                // A shorter wait for the reply that does not come.
                f.Main.Counter.SetTimeout(1000);

                Completion reset = new Completion();
                f.Counts.ResetCountsCompleteEvent += reset.Set;
                Assert.False(reset.Await(f.Counts.ResetCounts));
                // The count the test set before the reset is still there, so no reset reached the
                // master.
                Assert.Equal(9u, master.Counts[0]);
            }
        }

        [Fact]
        public void AllUnitsDeviceLogsAreListedReadForSavingAndReset()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                WarningsAndErrorsViewModel vm = f.WarningsAndErrors;
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];
                lock (f.Device.StandIn.SyncRoot)
                {
                    node.DeviceLog.Add(0x800012, node.Clock, new byte[0]);
                    node.DeviceLog.Add(0x400003, node.Clock, BitConverter.GetBytes(2));
                }
                Completion read = new Completion();
                Completion fullRead = new Completion();
                Completion reset = new Completion();
                vm.GetAllUnitsDiagnosticsCompletedEvent += read.Set;
                vm.GetAllUnitsFullDiagnosticsCompletedEvent += fullRead.Set;
                vm.ResetAllUnitsDiagnosticsCompletedEvent += reset.Set;

                // Opening the dialog: each unit's warnings (one default on each, one added) and errors.
                Assert.True(read.Await(vm.GetAllUnitsDiagnostics));
                Assert.Equal(4, vm.TotalWarnings);
                Assert.Equal(1, vm.TotalErrors);
                WarningsAndErrorsViewModel.WarningsAndErrorsPerUnitInfo nodeInfo =
                    vm.PerUnitInfo.Single(u => u.AssociatedVbf.CanID == node.Address);
                Assert.Equal(1, nodeInfo.TotalErrors);
                Assert.Contains(nodeInfo.WarningsAndErrorsList, s => s.EndsWith("[0x800012]"));
                Assert.Contains(nodeInfo.WarningsAndErrorsList, s => s.EndsWith(": " + Translations.Resources.Translations.NODE_NOT_RESPONDING));

                // Save: the full read it runs before the file dialog, which Mono cannot show.
                Assert.True(fullRead.Await(vm.GetAllUnitsFullDiagnostics));
                // The full read must bring back the node's records with the same types in the same
                // order.
                Assert.Equal(node.DeviceLog.Records.Select(r => r.Type), nodeInfo.AssociatedVbf.DeviceLog.Entries.Values.Select(e => e.Type));

                Assert.True(reset.Await(vm.ResetAllUnitsDiagnotics));
                Assert.Empty(master.DeviceLog.Records);
                Assert.Empty(node.DeviceLog.Records);
                // Reading again after the reset shows that the units' logs were really cleared,
                // not only the dialog's totals.
                Assert.True(read.Await(vm.GetAllUnitsDiagnostics));
                Assert.Equal(0, vm.TotalWarnings + vm.TotalErrors);
            }
        }

        [Fact]
        public void ALogResetAUnitDoesNotAnswerIsReportedAsFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];
                // Only the node goes silent. The master's log is still cleared, while the node
                // keeps both records its constructor-time log holds.
                node.Answering = false;
                f.Main.Counter.SetTimeout(1000);

                Completion reset = new Completion();
                f.WarningsAndErrors.ResetAllUnitsDiagnosticsCompletedEvent += reset.Set;
                Assert.False(reset.Await(f.WarningsAndErrors.ResetAllUnitsDiagnotics));
                Assert.Empty(master.DeviceLog.Records);
                Assert.Equal(2, node.DeviceLog.Records.Count);
            }
        }
    }
}
