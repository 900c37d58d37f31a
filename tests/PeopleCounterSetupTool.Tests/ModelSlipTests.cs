using System;
using System.Linq;
using System.Threading;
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
            using (ModelFixture f = new ModelFixture().Connect())
            {
                WizardJobTests.Scan(f);
                CounterConfigViewModel c = f.CounterConfig;
                Completions done = new Completions();
                int reports = 0;
                c.GetFlashTableCompleteEvent += pass => done.Done("get", pass);
                c.ProgramWorkerCompleteEvent += (pass, result) => { Interlocked.Increment(ref reports); done.Done("program", pass); };
                VirtualBlackfin unit = f.Main.CurrentVirtualBlackfinGroup.Nodes.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(unit);
                Assert.True((bool)done.Run("get", c.GetUnitSettings)[0]);

                c.Name = "Door 5";
                Assert.True(unit.FlashTable.FindFlashEntry((ushort)Flash_Key.General_Name).updated);
                Assert.True((bool)done.Run("program", c.ProgramUnit)[0]);
                Thread.Sleep(500);

                Assert.Equal(1, reports);
                Assert.DoesNotContain(unit.FlashTable.FlashEntries, e => e.updated);
            }
        }
    }
}
