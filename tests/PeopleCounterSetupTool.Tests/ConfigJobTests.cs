using System;
using System.Linq;
using System.Text;
using DeviceStandIn;
using DorlaTia.BlackfinCore;
using IxtaRia;
using PeopleCounterModel;
using Xunit;
using Resources = Translations.Resources.Translations;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The unit configuration dialog (CounterConfig.xaml.cs) and the site-wide settings dialog
    /// (GlobalCounterConfig.xaml.cs) driving their view models after the wizard's scan, against
    /// the counter stand-in.
    /// </summary>
    public class ConfigJobTests
    {
        [Fact]
        public void AUnitsSettingsAreReadProgrammedMadePermanentAndDefaulted()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterConfigViewModel c = f.CounterConfig;
                Completions done = new Completions();
                c.GetFlashTableCompleteEvent += pass => done.Done("get", pass);
                c.ProgramWorkerCompleteEvent += (pass, result) => done.Done("program", pass, result);
                c.SaveNodeListWorkerCompleteEvent += pass => done.Done("nodelist", pass);
                c.PermanentWorkerCompleteEvent += pass => done.Done("permanent", pass);
                c.DefaultsPart2WorkerCompleteEvent += pass => done.Done("default", pass);
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];

                // A field of view clicked (Page), then configDialogOpening.
                VirtualBlackfin unit = f.Main.CurrentVirtualBlackfinGroup.Nodes.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(unit);
                c.TurnOnLEDS();
                Assert.True((bool)done.Run("get", c.GetUnitSettings)[0]);
                Assert.Equal("Node", c.Name);

                // A comms ID another unit holds is refused and the unit keeps its own.
                Exception refused = Assert.Throws<Exception>(() => c.ID = "1");
                Assert.Equal(Resources.VALIDATION_CC_COMMS_ID, refused.Message);
                Assert.Equal("2", c.ID);

                // OnProgram: the unit gets its new settings, the master the node list.
                c.Name = "Door 5";
                c.ID = "5";
                object[] program = done.Run("program", c.ProgramUnit);
                Assert.True((bool)program[0]);
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, program[1]);
                Assert.True((bool)done.Wait("nodelist")[0]);
                Assert.Equal("Door 5\0", Encoding.UTF8.GetString(node.Flash[0x0000]));
                Assert.Equal(5, node.Address);
                Assert.Equal(new byte[] { 5 }, master.Committed[CounterUnit.KEY_NODE_LIST]);
                Assert.Equal("Node\0", Encoding.UTF8.GetString(node.Committed[0x0000]));

                // Permanent_Click.
                Assert.True((bool)done.Run("permanent", c.PermanentUnit)[0]);
                Assert.Equal("Door 5\0", Encoding.UTF8.GetString(node.Committed[0x0000]));

                // Default_Click: the unit's flash goes back to its defaults and is read again.
                Assert.True((bool)done.Run("default", c.DefaultUnit)[0]);
                Assert.Equal("Node\0", Encoding.UTF8.GetString(node.Flash[0x0000]));
                Assert.Equal("Node", c.Name);
            }
        }

        [Fact]
        public void AUnitsSettingsTheUnitDoesNotMakePermanentAreReportedAsFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterConfigViewModel c = f.CounterConfig;
                Completion got = new Completion();
                Completion permanent = new Completion();
                c.GetFlashTableCompleteEvent += got.Set;
                c.PermanentWorkerCompleteEvent += permanent.Set;
                f.Main.SetCurrentActiveVirtualBlackfinInfo(f.Main.CurrentVirtualBlackfinGroup.Nodes.Single());
                Assert.True(got.Await(c.GetUnitSettings));
                f.Device.StandIn.Units[1].Answering = false;
                f.Main.Counter.SetTimeout(1000);

                Assert.False(permanent.Await(c.PermanentUnit));
            }
        }

        [Fact]
        public void SiteWideSettingsAreProgrammedToAllUnitsAndMadePermanent()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                GlobalConfigViewModel g = f.GlobalConfig;
                Completions done = new Completions();
                g.GetFlashTableCompleteEvent += pass => done.Done("get", pass);
                g.ProgramWorkerCompleteEvent += pass => done.Done("program", pass);
                g.PermanentWorkerCompleteEvent += pass => done.Done("permanent", pass);
                CounterUnit master = f.Device.StandIn.Units[0];

                // globalCounterConfigOpening.
                Assert.True((bool)done.Run("get", g.GetUnitSettings)[0]);
                Assert.Equal("Site", g.SiteName);

                // An empty site name is refused and the units keep theirs.
                Exception refused = Assert.Throws<Exception>(() => g.SiteName = "");
                Assert.Equal(Resources.VALIDATION_CC_SITE_NAME, refused.Message);
                Assert.Equal("Site", g.SiteName);

                // The fields edited, then OnProgram.
                int eastern = IxtaRiaZone.TimeZones.ToList().FindIndex(z => z.ID == "Eastern Standard Time");
                uint time = IxtaRiaZone.DateTimeToIxtaRia(new DateTime(2030, 6, 1, 12, 0, 0, DateTimeKind.Utc));
                g.SiteName = "Harbour Mall";
                g.TimeZone = IxtaRiaZone.TimeZones.ElementAt(eastern);
                g.DaylightSavings = true;
                g.LogInterval = "600";
                g.UnitTime = time;
                Assert.True((bool)done.Run("program", g.ProgramUnits)[0]);
                foreach (CounterUnit unit in f.Device.StandIn.Units)
                {
                    Assert.Equal("Harbour Mall\0", Encoding.UTF8.GetString(unit.Flash[0x0003]));
                    Assert.Equal(600u, BitConverter.ToUInt32(unit.Flash[0x1C08], 0));
                    Assert.InRange(unit.Clock, time, time + 10);
                }
                Assert.Equal(eastern | 0x8000, BitConverter.ToUInt16(master.Flash[0x000E], 0));

                // Permanent_Click.
                Assert.True((bool)done.Run("permanent", g.PermanentUnits)[0]);
                Assert.All(f.Device.StandIn.Units, u => Assert.Equal("Harbour Mall\0", Encoding.UTF8.GetString(u.Committed[0x0003])));
                Assert.Equal(eastern | 0x8000, BitConverter.ToUInt16(master.Committed[0x000E], 0));
            }
        }
    }
}
