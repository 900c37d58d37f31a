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
                Completion got = new Completion();
                Completion nodeList = new Completion();
                Completion permanent = new Completion();
                Completion defaulted = new Completion();
                object[] program = null;
                int reports = 0;
                c.GetFlashTableCompleteEvent += got.Set;
                // The report count lets the test prove the program result is raised only once, and
                // the array keeps its pass flag and validation result for the later checks.
                c.ProgramWorkerCompleteEvent += (pass, result) => { reports++; program = new object[] { pass, result }; };
                c.SaveNodeListWorkerCompleteEvent += nodeList.Set;
                c.PermanentWorkerCompleteEvent += permanent.Set;
                c.DefaultsPart2WorkerCompleteEvent += defaulted.Set;
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];

                // A field of view clicked (Page), then configDialogOpening.
                VirtualBlackfin unit = f.Main.CurrentVirtualBlackfinGroup.Nodes.Single();
                f.Main.SetCurrentActiveVirtualBlackfinInfo(unit);
                c.TurnOnLEDS();
                // GetUnitSettings needs the active unit chosen first, since that is the unit whose
                // flash table it reads.
                Assert.True(got.Await(c.GetUnitSettings));
                Assert.Equal("Node", c.Name);

                // A comms ID another unit holds is refused and the unit keeps its own.
                Exception refused = Assert.Throws<Exception>(() => c.ID = "1");
                Assert.Equal(Resources.VALIDATION_CC_COMMS_ID, refused.Message);
                Assert.Equal("2", c.ID);

                // OnProgram: the unit gets its new settings, the master the node list; reported
                // once, the entries written are no longer marked changed.
                c.Name = "Door 5";
                c.ID = "5";
                // The test awaits the node-list save; by then the program result must already have
                // been reported exactly once.
                Assert.True(nodeList.Await(c.ProgramUnit));
                Assert.Equal(1, reports);
                // After programming, no entry of the model's table may still be flagged as
                // updated, so a second program would resend nothing.
                Assert.DoesNotContain(unit.FlashTable.FlashEntries, e => e.updated);
                Assert.True((bool)program[0]);
                Assert.Equal(PeopleCounterModelMain.VALIDATION_RESULT.PASS, program[1]);
                // Flash key 0x0000 holds the name with its terminating zero byte.
                Assert.Equal("Door 5\0", Encoding.UTF8.GetString(node.Flash[0x0000]));
                Assert.Equal(5, node.Address);
                // The master's node list is already committed after programming and holds only the
                // node's new ID 5.
                Assert.Equal(new byte[] { 5 }, master.Committed[CounterUnit.KEY_NODE_LIST]);
                // The node's committed name is still the old one, showing programming alone
                // changes only what the unit holds and not what it keeps.
                Assert.Equal("Node\0", Encoding.UTF8.GetString(node.Committed[0x0000]));

                // Permanent_Click.
                Assert.True(permanent.Await(c.PermanentUnit));
                Assert.Equal("Door 5\0", Encoding.UTF8.GetString(node.Committed[0x0000]));

                // Default_Click: the unit's flash goes back to its defaults and is read again.
                Assert.True(defaulted.Await(c.DefaultUnit));
                // Defaulting restores the held flash from the unit's defaults, and the view model
                // reads it again, so Name returns to "Node".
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
                // With the node silent and the counter's timeout set to 1000, the permanent
                // request gets no reply and its completion must come back false.
                f.Device.StandIn.Units[1].Answering = false;
                f.Main.Counter.SetTimeout(1000);

                Assert.False(permanent.Await(c.PermanentUnit));
            }
        }

        [Fact]
        public void AUnitWithNoFlashEntriesIsProgrammed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                CounterConfigViewModel c = f.CounterConfig;
                Completion got = new Completion();
                Completion program = new Completion();
                c.GetFlashTableCompleteEvent += got.Set;
                c.ProgramWorkerCompleteEvent += (pass, result) => program.Set(pass);
                f.Main.SetCurrentActiveVirtualBlackfinInfo(f.Main.CurrentVirtualBlackfinGroup.Nodes.Single());
                // Clearing the node's flash before the read gives the view model an empty table;
                // programming it must still report a pass.
                f.Device.StandIn.Units[1].Flash.Clear();
                Assert.True(got.Await(c.GetUnitSettings));

                Assert.True(program.Await(c.ProgramUnit));
            }
        }

        [Fact]
        public void SiteWideSettingsAreProgrammedToAllUnitsAndMadePermanent()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                GlobalConfigViewModel g = f.GlobalConfig;
                Completion got = new Completion();
                Completion programmed = new Completion();
                Completion permanent = new Completion();
                g.GetFlashTableCompleteEvent += got.Set;
                g.ProgramWorkerCompleteEvent += programmed.Set;
                g.PermanentWorkerCompleteEvent += permanent.Set;
                CounterUnit master = f.Device.StandIn.Units[0];

                // globalCounterConfigOpening.
                Assert.True(got.Await(g.GetUnitSettings));
                Assert.Equal("Site", g.SiteName);

                // An empty site name is refused and the units keep theirs.
                Exception refused = Assert.Throws<Exception>(() => g.SiteName = "");
                Assert.Equal(Resources.VALIDATION_CC_SITE_NAME, refused.Message);
                Assert.Equal("Site", g.SiteName);

                // The fields edited, then OnProgram.
                int eastern = IxtaRiaZone.TimeZones.ToList().FindIndex(z => z.ID == "Eastern Standard Time");
                // Clock runs in IxtaRia time, so the expected value is converted the same way the
                // view model converts UnitTime.
                uint time = IxtaRiaZone.DateTimeToIxtaRia(new DateTime(2030, 6, 1, 12, 0, 0, DateTimeKind.Utc));
                g.SiteName = "Harbour Mall";
                g.TimeZone = IxtaRiaZone.TimeZones.ElementAt(eastern);
                g.DaylightSavings = true;
                g.LogInterval = "600";
                g.UnitTime = time;
                Assert.True(programmed.Await(g.ProgramUnits));
                // The site name, the log interval and the clock are written to every unit, the
                // master included.
                foreach (CounterUnit unit in f.Device.StandIn.Units)
                {
                    Assert.Equal("Harbour Mall\0", Encoding.UTF8.GetString(unit.Flash[0x0003]));
                    // Key 0x1C08 holds the log interval as a four-byte unsigned value.
                    Assert.Equal(600u, BitConverter.ToUInt32(unit.Flash[0x1C08], 0));
                    // The clock may run on after it is set, so up to 10 past the set time is
                    // accepted.
                    Assert.InRange(unit.Clock, time, time + 10);
                }
                // The time zone is checked only on the master: with DaylightSavings set, key
                // 0x000E holds the zone's index with 0x8000 added, e.g. index 5 becomes 0x8005.
                Assert.Equal(eastern | 0x8000, BitConverter.ToUInt16(master.Flash[0x000E], 0));

                // Permanent_Click.
                Assert.True(permanent.Await(g.PermanentUnits));
                // Making the settings permanent commits the site name on every unit, not only on
                // the master.
                Assert.All(f.Device.StandIn.Units, u => Assert.Equal("Harbour Mall\0", Encoding.UTF8.GetString(u.Committed[0x0003])));
                Assert.Equal(eastern | 0x8000, BitConverter.ToUInt16(master.Committed[0x000E], 0));
            }
        }
    }
}
