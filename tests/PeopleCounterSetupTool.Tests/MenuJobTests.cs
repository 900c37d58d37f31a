using System;
using System.IO;
using DeviceStandIn;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The menu's count line and make-all-permanent items (MenuBar.xaml.cs) driving
    /// MenuBarViewModel after the wizard's scan, against the counter stand-in.
    /// </summary>
    public class MenuJobTests
    {
        /// <summary>
        /// A count line entry: status, vertex count, then X and Y of each vertex.
        /// </summary>
        private static byte[] Line(byte status, params short[] xy)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(status);
            w.Write((byte)(xy.Length / 2));
            foreach (short v in xy)
            {
                w.Write(v);
            }
            return data.ToArray();
        }

        [Fact]
        public void CountLinesAreResetFlippedAndMadePermanentOnAllUnits()
        {
            using (ModelFixture f = new ModelFixture())
            {
                CounterUnit master = f.Device.StandIn.Units[0];
                CounterUnit node = f.Device.StandIn.Units[1];
                // Line 1 bends through four vertices; line 2 is straight.
                master.Flash[0x1C00] = Line(0, -100, 0, -30, 20, 30, -20, 100, 0);
                master.Flash[0x1C01] = Line(1, 0, -50, 0, 50);
                node.Flash[0x0000] = new byte[] { (byte)'N', 0 };
                f.ConnectToGroup();
                MenuBarViewModel m = f.MenuBar;
                Completion lines = new Completion();
                Completion permanent = new Completion();
                m.WriteCountLinesCompleteEvent += lines.Set;
                m.MakeAllPermCompleteEvent += permanent.Set;

                // LinesResetButton_Click: a bent line becomes one straight segment from its first
                // to its last vertex.
                Assert.True(lines.Await(m.ResetCountlines));
                Assert.Equal(Line(1, -100, 0, 100, 0), master.Flash[0x1C00]);
                Assert.Equal(Line(1, 0, -50, 0, 50), master.Flash[0x1C01]);

                // ButtonFlip1_Click: line 1 runs the other way.
                Assert.True(lines.Await(() => m.FlipLineN(1)));
                Assert.Equal(Line(1, 100, 0, -100, 0), master.Flash[0x1C00]);
                Assert.Equal(Line(1, 0, -50, 0, 50), master.Flash[0x1C01]);

                // A line number past the unit's eight lines flips nothing.
                Assert.True(lines.Await(() => m.FlipLineN(9)));
                Assert.Equal(Line(1, 100, 0, -100, 0), master.Flash[0x1C00]);
                Assert.Equal(Line(1, 0, -50, 0, 50), master.Flash[0x1C01]);

                // PermanentAllButton_Click: every unit commits what it holds.
                Assert.NotEqual(master.Flash[0x1C00], master.Committed[0x1C00]);
                Assert.True(permanent.Await(m.MakeAllPerm));
                Assert.Equal(Line(1, 100, 0, -100, 0), master.Committed[0x1C00]);
                Assert.Equal(Line(1, 0, -50, 0, 50), master.Committed[0x1C01]);
                Assert.Equal(new byte[] { (byte)'N', 0 }, node.Committed[0x0000]);
            }
        }
    }
}
