using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// Slips in the model (006) shown through its own code, each mended in place.
    /// </summary>
    public class ModelSlipTests
    {
        /// <summary>
        /// Back on the wizard's first unit stays there (index 1 is the first unit).
        /// </summary>
        [Fact]
        public void BackFromTheFirstUnitStaysOnIt()
        {
            VirtualBlackfin first = ModelRulesTests.Unit(1, 0, true);
            PeopleCounterModelMain model = ModelRulesTests.Model(first, ModelRulesTests.Unit(2, 30));
            WizardViewModel wizard = new WizardViewModel();
            model.RegisterViewModel(wizard);
            wizard.Index = 0;
            Assert.True(wizard.MoveToNextVirtualBlackfin());

            Assert.False(wizard.MoveToPreviousVirtualBlackfin());
            wizard.Index = 1;
            Assert.False(wizard.MoveToPreviousVirtualBlackfinInGroup());
            Assert.Same(first, model.CurrentVirtualBlackfin);
            Assert.Equal(1, wizard.Index);
        }
        /// <summary>
        /// Programming a unit reports its completion once, and the entries it wrote are no longer
        /// marked changed (a later program does not send them again).
        /// </summary>
        [Fact]
        public void ProgrammingAUnitReportsOnceAndClearsTheWrittenEntries()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterConfigViewModel c = f.CounterConfig;
                Completion got = new Completion();
                Completion programmed = new Completion();
                int reports = 0;
                c.GetFlashTableCompleteEvent += got.Set;
                c.ProgramWorkerCompleteEvent += (pass, result) => { reports++; programmed.Set(pass); };
                VirtualBlackfin unit = f.Main.CurrentVirtualBlackfinGroup.Nodes.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(unit);
                Assert.True(got.Await(c.GetUnitSettings));

                c.Name = "Door 5";
                Assert.True(unit.FlashTable.FindFlashEntry((ushort)Flash_Key.General_Name).updated);
                Assert.True(programmed.Await(c.ProgramUnit));

                Assert.Equal(1, reports);
                Assert.DoesNotContain(unit.FlashTable.FlashEntries, e => e.updated);
            }
        }
        /// <summary>
        /// Turning daylight saving on or off does not clear an error standing in another field: the
        /// status is not re-announced as all valid while the locale is empty.
        /// </summary>
        [Fact]
        public void DaylightSavingLeavesTheLocaleErrorStanding()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                GlobalConfigViewModel g = f.GlobalConfig;
                Completion got = new Completion();
                g.GetFlashTableCompleteEvent += got.Set;
                Assert.True(got.Await(g.GetUnitSettings));
                Assert.Throws<Exception>(() => g.LocaleDescription = "");
                List<string> announced = new List<string>();
                g.PropertyChanged += (sender, e) => announced.Add(e.PropertyName);

                g.DaylightSavings = !g.DaylightSavings;

                Assert.Equal(new[] { "DaylightSavings" }, announced);
            }
        }

        /// <summary>
        /// The full device-log fetch brings in every entry, here the one entry each unit holds.
        /// </summary>
        [Fact]
        public void TheFullDeviceLogFetchBringsInTheLastEntry()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                foreach (DeviceStandIn.CounterUnit held in f.Device.StandIn.Units)
                {
                    held.DeviceLog.Records.RemoveAt(1);
                }
                Completion read = new Completion();
                f.WarningsAndErrors.GetAllUnitsFullDiagnosticsCompletedEvent += read.Set;

                Assert.True(read.Await(f.WarningsAndErrors.GetAllUnitsFullDiagnostics));
                Assert.All(f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins, unit => Assert.Single(unit.DeviceLog.Entries));
            }
        }
    }
}
