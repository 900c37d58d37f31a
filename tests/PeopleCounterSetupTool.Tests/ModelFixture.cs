using System;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The model as Page joins it: one engine clocked like Page's timer, PeopleCounterModelMain
    /// with that engine, every view model registered in Page's order, and Counter set from
    /// AddNewCounterEndPoint to the counter stand-in once the connection completed.
    /// </summary>
    public sealed class ModelFixture : IDisposable
    {
        public StandInFixture Device { get; private set; }
        public PeopleCounterModelMain Main { get; private set; }
        public CounterConfigViewModel CounterConfig { get; private set; }
        public WizardViewModel Wizard { get; private set; }
        public GlobalConfigViewModel GlobalConfig { get; private set; }
        public AdvancedViewModel Advanced { get; private set; }
        public ColdfireConfigViewModel ColdfireConfig { get; private set; }
        public WarningsAndErrorsViewModel WarningsAndErrors { get; private set; }
        public MenuBarViewModel MenuBar { get; private set; }
        public GroundPlaneViewModel GroundPlane { get; private set; }
        public CountsViewModel Counts { get; private set; }
        public RestoreGroundPlaneDialogViewModel RestoreGroundPlane { get; private set; }
        public CompareViewModel Compare { get; private set; }
        public RelayViewModel Relay { get; private set; }

        /// <summary>
        /// Starts the stand-in; change its network (Device.StandIn.Units) before Connect.
        /// </summary>
        public ModelFixture()
        {
            Device = new StandInFixture();
            Main = new PeopleCounterModelMain();
            Main.Engine = Device.Engine;
            Main.RegisterViewModel(CounterConfig = new CounterConfigViewModel());
            Main.RegisterViewModel(Wizard = new WizardViewModel());
            Main.RegisterViewModel(GlobalConfig = new GlobalConfigViewModel());
            Main.RegisterViewModel(Advanced = new AdvancedViewModel());
            Main.RegisterViewModel(ColdfireConfig = new ColdfireConfigViewModel());
            Main.RegisterViewModel(WarningsAndErrors = new WarningsAndErrorsViewModel());
            Main.RegisterViewModel(MenuBar = new MenuBarViewModel());
            Main.RegisterViewModel(GroundPlane = new GroundPlaneViewModel());
            Main.RegisterViewModel(Counts = new CountsViewModel());
            Main.RegisterViewModel(RestoreGroundPlane = new RestoreGroundPlaneDialogViewModel());
            Main.RegisterViewModel(Compare = new CompareViewModel());
            Main.RegisterViewModel(Relay = new RelayViewModel());
        }

        /// <summary>
        /// Page's connection worker: Counter from AddNewCounterEndPoint, then the wait for
        /// ConnectionCompleteEvent that opens the wizard.
        /// </summary>
        public ModelFixture Connect()
        {
            Main.Counter = Device.ConnectAndWait();
            return this;
        }

        public void Dispose()
        {
            Device.Dispose();
        }
    }
}
