using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using DeviceStandIn;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The advanced panel and the ground plane as their windows run them.
    /// CountLineControlHelper draws with Line and PointCollection (PresentationFramework and
    /// PresentationCore) and PathMapModel with WriteableBitmap, which Mono lacks: the tests stop
    /// at the count line's flash entry and at the path maps handed to the model.
    /// </summary>
    public class AdvancedGroundPlaneJobTests
    {
        /// <summary>
        /// Waits up to 5 s for a condition on state the clock thread changes.
        /// </summary>
        private static bool Until(Func<bool> condition)
        {
            // 100 tries with a 50 ms sleep after each failed try give the 5 s limit; a condition
            // that holds returns true at once, without sleeping.
            for (int i = 0; i < 100; i++)
            {
                // A condition that enumerates a list while another thread changes it can throw
                // InvalidOperationException; that try counts as not yet true and the poll goes on.
                try
                {
                    if (condition())
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(50);
            }
            return false;
        }

        private static short Short(CounterUnit unit, ushort key)
        {
            // Reads the first two bytes of the flash entry as a signed 16-bit value, the layout
            // BitConverter.GetBytes gives the seeded and expected values.
            return BitConverter.ToInt16(unit.Flash[key], 0);
        }

        /// <summary>
        /// Page's timer: while path mapping is on, asks the master for one unit's maps a tick.
        /// </summary>
        private static void PathMapTick(ModelFixture f, int tick)
        {
            // With path mapping off nothing is requested; the streams test relies on this to show
            // no maps arrive after turning it off.
            if (f.Main.PathMapping)
            {
                VirtualBlackfinGroup group = f.Main.CurrentVirtualBlackfinGroup;
                // The tick picks the unit round-robin: with two units, tick 0 asks unit 0 (the
                // master) and tick 1 asks unit 1.
                group.Master.WriteWorldInfoPathMapAsync(RTCCMapType.BOTH, group.AllVirtualBlackfins[tick % group.AllVirtualBlackfins.Count].CanID);
            }
        }

        [Fact]
        public void AdvancedSettingsReadFromTheMasterAndSetAreWrittenToTheUnits()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // Seeded before connecting so Opening reads them back from the master: 1 at 0x1807
                // shows as CoupleDetect, the short 3 at 0x1809 as DiscPreset.
                f.Device.StandIn.Units[0].Flash[0x1807] = new byte[] { 1 };
                f.Device.StandIn.Units[0].Flash[0x1809] = BitConverter.GetBytes((short)3);
                f.ConnectToGroup();

                // buttonAdvanced_Click: Opening refreshes the bound values from the master.
                AdvancedViewModel advanced = f.Advanced;
                advanced.Opening();
                Assert.True(advanced.CoupleDetect);
                Assert.Equal(3, advanced.DiscPreset);
                Assert.False(advanced.Ghost);

                // The bound check boxes, slider and count mode change the values; each click
                // (WriteData) starts the write.
                advanced.Ghost = true;
                advanced.CoupleDetect = false;
                advanced.DiscPreset = 5;
                advanced.CountMode = 0x201;
                Completion set = new Completion();
                advanced.SetSettingsCompleteEvent += set.Set;
                // The write must finish and report success through SetSettingsCompleteEvent.
                Assert.True(set.Await(advanced.SetSettings));

                CounterUnit master = f.Device.StandIn.Units[0];
                // Ghost lands at 0x1402 on the master and also on unit 1, so settings go to the
                // node as well; the other three are checked on the master only.
                Assert.Equal(new byte[] { 1 }, master.Flash[0x1402]);
                Assert.Equal(new byte[] { 0 }, master.Flash[0x1807]);
                Assert.Equal(5, Short(master, 0x1809));
                Assert.Equal(0x201, Short(master, 0x1C09));
                Assert.Equal(new byte[] { 1 }, f.Device.StandIn.Units[1].Flash[0x1402]);
            }
        }

        [Fact]
        public void AdvancedSettingsSetBeforeANetworkIsChosenAreNotTakenAndReportFailed()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // No ConnectToGroup here, so there is no network for the write to reach.
                f.Advanced.Ghost = true;
                Completion set = new Completion();
                f.Advanced.SetSettingsCompleteEvent += set.Set;

                Assert.False(set.Await(f.Advanced.SetSettings));
                // The refused setting is reverted rather than left showing true.
                Assert.False(f.Advanced.Ghost);
            }
        }

        [Fact]
        public void ResettingThePathMapClearsTheUnitsMaps()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // Nonzero cells make the later all-zero check prove the reset cleared them, not
                // that the maps started empty.
                f.Device.StandIn.Units[0].PathMap[17] = 90;
                f.Device.StandIn.Units[1].InitNMap[40] = 12;
                f.ConnectToGroup();
                VirtualBlackfin master = f.Main.CurrentVirtualBlackfinGroup.Master;
                f.Advanced.PathMapping = true;
                PathMapTick(f, 0);
                Assert.True(Until(() => master.WorldPosition.PathMaps.Any(m => m.PathMap != null && m.PathMap[17] == 90)));

                // btnResetPathMap_Click once the message box is confirmed; the maps read again are clear.
                master.WriteWorldInfoReset();
                // Dropping the model's copies means the Count == 2 check below only sees maps read
                // after the reset.
                master.WorldPosition.PathMaps.Clear();
                // Ticks 0 and 1 ask the master and then the node, one map pair each.
                PathMapTick(f, 0);
                PathMapTick(f, 1);

                Assert.True(Until(() => master.WorldPosition.PathMaps.Count == 2 && master.WorldPosition.PathMaps.All(m => m.PathMap.All(b => b == 0) && m.InitNMap.All(b => b == 0))));
            }
        }

        [Fact]
        public void LiveTargetsAndPathMapsComeWhileTheStreamsAreOnAndStopWhenTurnedOff()
        {
            using (ModelFixture f = new ModelFixture())
            {
                // The target sits on the node (unit 1), so it reaches the model through the group
                // stream rather than a direct read of the master.
                f.Device.StandIn.Units[1].Targets.Add(new TrackedTarget { Id = 7, X = 40, Y = -25 });
                f.Device.StandIn.Units[0].PathMap[33] = 60;
                f.Device.StandIn.Units[0].InitNMap[5] = 8;
                f.ConnectToGroup();
                VirtualBlackfin master = f.Main.CurrentVirtualBlackfinGroup.Master;
                VirtualBlackfin node = f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[1];
                // Kept as a function so it can be checked again after the target moves while the
                // streams are off.
                Func<bool> targetAt40 = () => node.TargetList.Any(t => t.Data.TargetId == 7 && t.Data.TargetX == 40 && t.Data.TargetY == -25);

                // Page once the wizard has finished, and the advanced panel's path map check box;
                // Page's PathMapReceivedEvent handler hands the master's maps to the model.
                f.Main.TurnOnGroupStreams();
                Assert.True(Until(targetAt40));
                List<int> handed = new List<int>();
                // Each event reads from the master's held maps: cell 33 of the path map when the
                // event carries one, otherwise cell 5 of the init map, and -1 when no map with
                // that ID is held.
                f.Main.Counter.PathMapReceivedEvent += (unit, d) =>
                {
                    PathMapData held = master.WorldPosition.PathMaps.FirstOrDefault(m => m.ID == d.ID);
                    byte[] map = held == null ? null : d.PathMap != null ? held.PathMap : held.InitNMap;
                    handed.Add(map == null ? -1 : map[d.PathMap != null ? 33 : 5]);
                };
                f.Advanced.PathMapping = true;
                PathMapTick(f, 0);
                Assert.True(Until(() => handed.Count == 2));
                // The path map event comes first (60 seeded at cell 33), then the init map (8 at
                // cell 5).
                Assert.Equal(new[] { 60, 8 }, handed);

                // Page opening a dialog: streams and path mapping off; the target moves.
                f.Main.TurnOffGroupStreams();
                f.Advanced.PathMapping = false;
                // Gives messages already in flight time to arrive before the target moves.
                Thread.Sleep(300);
                lock (f.Device.StandIn.SyncRoot)
                {
                    f.Device.StandIn.Units[1].Targets[0].X = 90;
                }
                PathMapTick(f, 1);
                // Any target or map update that still came through would land within this wait and
                // fail the two checks below.
                Thread.Sleep(1500);
                Assert.True(targetAt40());
                Assert.Equal(2, handed.Count);
            }
        }

        [Fact]
        public void TheValidationCamerasLiveViewShowsAFrameOfItsConfiguredSize()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                // The ground plane's validation camera, which Page hands to VideoPanel.
                VirtualBlackfin camera = f.GroundPlane.ValidationCamera;
                Assert.NotNull(camera);
                List<VideoFrame> frames = new List<VideoFrame>();
                camera.VideoCapabilities.VideoFrameReceivedEvent += frames.Add;

                // VideoPanel: its timer asks for the recording status; Start's worker asks for the
                // last stream of command 0x33, one frame a request.
                Assert.True(camera.VideoCapabilities.WriteGetRecordingStatus());
                Assert.False(camera.VideoCapabilities.IsRecording);
                Assert.True(camera.WriteSingleStreamRequest(camera.StreamList.Last(s => s.commandcode == 0x33)));

                // One request yields exactly one frame.
                VideoFrame frame = Assert.Single(frames);
                Assert.Equal(0, frame.SessionID);
                // Decodes the JPEG to show the frame matches the camera's flash-table video size.
                using (System.Drawing.Bitmap picture = new System.Drawing.Bitmap(new System.IO.MemoryStream(frame.JPGData)))
                {
                    Assert.Equal(camera.FlashTable.VideoWidth, picture.Width);
                    Assert.Equal(camera.FlashTable.VideoHeight, picture.Height);
                }
            }
        }

        [Fact]
        public void ACountLineMovedOnTheGroundPlaneIsWrittenToTheMaster()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                GroundPlaneViewModel groundPlane = f.GroundPlane;
                FlashCountline line = groundPlane.Master.FlashTable.FlashCountlines[0];
                Assert.Equal(2, line.PointList.Count);

                // CounterLine.UpdateLine after a drag, then GroundPlane's mouse-up.
                line.PointList[0].ThePoint = new Point(-90, -10);
                line.PointList[1].ThePoint = new Point(120, 80);
                line.Status |= 1;
                line.NumVertices = (byte)line.PointList.Count;
                line.DataUpdated();
                List<string> messages = new List<string>();
                Completion updated = new Completion();
                groundPlane.CountlineUpdateProgressEvent += (percent, message) => messages.Add(message);
                groundPlane.CountlineUpdateCompleteEvent += updated.Set;
                Assert.True(updated.Await(groundPlane.UpdateCountLines));

                // Two leading bytes, then each vertex's x and y as 16-bit values: (-90, -10) then
                // (120, 80), 10 bytes in all, stored at 0x1C00.
                byte[] expected = new byte[] { 1, 2 }
                    .Concat(BitConverter.GetBytes((short)-90)).Concat(BitConverter.GetBytes((short)-10))
                    .Concat(BitConverter.GetBytes((short)120)).Concat(BitConverter.GetBytes((short)80)).ToArray();
                Assert.Equal(expected, f.Device.StandIn.Units[0].Flash[0x1C00]);
                // The last progress message confirms the write was applied.
                Assert.Equal(Translations.Resources.Translations.APPLIED, messages.Last());
            }
        }

        [Fact]
        public void ACountLineTheMasterDoesNotTakeIsReportedFailed()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                // A short timeout makes the unanswered request fail within the test's time.
                f.Main.Counter.SetTimeout(1500);
                // The master stays connected but stops answering, so the count-line write times
                // out.
                f.Device.StandIn.Units[0].Answering = false;
                List<string> messages = new List<string>();
                Completion updated = new Completion();
                f.GroundPlane.CountlineUpdateProgressEvent += (percent, message) => messages.Add(message);
                f.GroundPlane.CountlineUpdateCompleteEvent += updated.Set;

                // The update reports failure, and the last progress message says so.
                Assert.False(updated.Await(f.GroundPlane.UpdateCountLines));
                Assert.Equal(Translations.Resources.Translations.UPDATE_FAILED, messages.Last());
            }
        }
    }
}
