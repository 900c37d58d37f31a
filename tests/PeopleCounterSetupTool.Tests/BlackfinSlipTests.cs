using System;
using System.Text;
using DorlaTia.BlackfinCore;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// Slips found in the Blackfin core, each shown through the core's own code.
    /// </summary>
    public class BlackfinSlipTests
    {
        [Fact]
        public void EditingACountLineTheUnitNeverSentLeavesTheNameAlone()
        {
            BlackfinFlashTable unit = new BlackfinFlashTable();
            unit.UpdateEntry((ushort)Flash_Key.General_Name, 5, Encoding.UTF8.GetBytes("Door\0"));

            unit.FlashCountlines[1].NumVertices = 1;
            unit.FlashCountlines[1].PointList.Add(new BlackfinPoint());
            unit.FlashCountlines[1].DataUpdated();

            Assert.Equal("Door", unit.Name);
        }

        [Fact]
        public void SettingTheSameTimeZoneWithDaylightSavingChangesNothing()
        {
            BlackfinFlashTable unit = new BlackfinFlashTable();
            unit.UpdateEntry((ushort)Flash_Key.General_TimeZone, 2, BitConverter.GetBytes((ushort)(0x8000 | 60)));

            unit.TimeZone = unit.TimeZone;

            Assert.True(unit.Programmed);
            Assert.False(unit.FindFlashEntry((ushort)Flash_Key.General_TimeZone).updated);
        }

        [Fact]
        public void CommandWithoutPayloadIsSentNested()
        {
            Packet packet = BlackfinTests.Receive(BlackfinTests.Send((byte)Commands.LIST_DEVICES, new byte[0]));

            Assert.Equal((byte)Commands.NESTED_COMMAND, packet.GetHeaderIncoming().Command);
            Assert.Equal((byte)Commands.LIST_DEVICES, packet.ReadByte());
        }
    }
}
