using System;
using System.Collections.Generic;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// Faults found and mended in the model, each shown through its own code.
    /// </summary>
    public class ModelRegressionTests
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
    }
}
