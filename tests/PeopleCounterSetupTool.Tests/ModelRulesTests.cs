/*
 * Tests the validation rules of PeopleCounterModelMain on units built in memory, with no device
 * attached. Unit sets a unit's position in its flash table and its world-position flags, and Model
 * places the units in a connection point and a single group, then makes the group and the first
 * unit current. Each theory changes one input (lens, text, unit ids, spacing, detect flags or
 * board bytes) and compares the result enum the model returns. Unit and Model are internal, so
 * ModelRegressionTests builds its models with them too.
 */
using System;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;
using Main = PeopleCounterModel.PeopleCounterModelMain;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// The rules the wizard and the configuration dialogs rest on, through PeopleCounterModelMain
    /// with units as the connection point holds them (their flash entries set locally).
    /// CmToInchConverter (BlackfinConverters) is a WPF IValueConverter: it cannot load under Mono (no
    /// PresentationFramework) and has no layer below it, so it is checked by reading only.
    /// </summary>
    public class ModelRulesTests
    {
        /// <summary>
        /// All units sit on one line along X (Y is always 0), so the spacing between them is set by
        /// x alone.
        /// </summary>
        internal static VirtualBlackfin Unit(byte id, short x = 0, bool master = false)
        {
            VirtualBlackfin unit = new VirtualBlackfin(id, 126, id);
            unit.FlashTable.UpdateEntry((ushort)Flash_Key.ReTracker_X, 2, BitConverter.GetBytes(x));
            unit.FlashTable.UpdateEntry((ushort)Flash_Key.ReTracker_Y, 2, BitConverter.GetBytes((short)0));
            unit.WorldPosition.Master = master;
            // Every unit gets the same coverage, so in the grouping cases only the node's X
            // changes the outcome: 10 fails the overlap check, 100 the position check and 30
            // passes.
            unit.WorldPosition.MaxCoverage = 20;
            return unit;
        }

        /// <summary>
        /// The model with an engine, a connection point holding the units, one group of them and
        /// the first unit current.
        /// </summary>
        internal static Main Model(params VirtualBlackfin[] units)
        {
            Main model = new Main();
            model.Engine = new BlackfinEngine();
            model.Counter = new BlackfinConnectionPoint();
            VirtualBlackfinGroup group = new VirtualBlackfinGroup();
            foreach (VirtualBlackfin unit in units)
            {
                model.Counter.VirtualBlackfins.Add(unit);
                group.AddVirtualBlackfin(unit);
            }
            // The group is made current first and the unit second, so the model ends up with both
            // the group and the first unit current.
            model.SetCurrentActiveVirtualBlackfinInfo(group);
            model.SetCurrentActiveVirtualBlackfinInfo(units[0]);
            return model;
        }

        /// <summary>
        /// The same "300" passes with the 60 lens and fails with the 40 lens, while with no lens
        /// entry "3m" gives FAIL, not FAIL_LENS_MISSING: text that is not a number is reported
        /// ahead of the missing lens.
        /// </summary>
        [Theory]
        [InlineData(LensType.TRK_LENS_60, "300", Main.HEIGHT_VALIDATION_RESULT.PASS)]
        [InlineData(LensType.TRK_LENS_60, "460", Main.HEIGHT_VALIDATION_RESULT.WARNING)]
        [InlineData(LensType.TRK_LENS_60, "500", Main.HEIGHT_VALIDATION_RESULT.FAIL)]
        [InlineData(LensType.TRK_LENS_40, "300", Main.HEIGHT_VALIDATION_RESULT.FAIL)]
        [InlineData((LensType)0, "300", Main.HEIGHT_VALIDATION_RESULT.FAIL_LENS_MISSING)]
        [InlineData((LensType)0, "3m", Main.HEIGHT_VALIDATION_RESULT.FAIL)]
        public void HeightIsJudgedByTheBandsOfTheUnitsLens(LensType lens, string text, Main.HEIGHT_VALIDATION_RESULT expected)
        {
            VirtualBlackfin unit = Unit(1);
            // Lens 0 means no lens entry is written at all, not an entry holding zero.
            if (lens != 0)
            {
                unit.FlashTable.UpdateEntry((ushort)Flash_Key.ReTracker_Lens, 1, new byte[] { (byte)lens });
            }
            short height;

            Assert.Equal(expected, Model(unit).ValidateHeight(text, out height));
        }

        /// <summary>
        /// The duplicate and the unconfigured layouts also sit too close: only the first failing check
        /// is reported.
        /// </summary>
        [Theory]
        [InlineData(5, 5, 10, Main.VALIDATION_RESULT.FAIL_UNIQUE)]
        [InlineData(5, 127, 10, Main.VALIDATION_RESULT.FAIL_UNCONFIGURED)]
        [InlineData(5, 6, 10, Main.VALIDATION_RESULT.FAIL_MINOVERLAP)]
        [InlineData(5, 6, 100, Main.VALIDATION_RESULT.FAIL_POSITION)]
        [InlineData(5, 6, 30, Main.VALIDATION_RESULT.PASS)]
        public void GroupingReportsTheFirstFailingCheck(byte masterId, byte nodeId, short nodeX, Main.VALIDATION_RESULT expected)
        {
            // Node X is 10 in the first two cases, which is also too close, yet the duplicate id
            // and id 127 are reported instead of FAIL_MINOVERLAP.
            Main model = Model(Unit(masterId, 0, true), Unit(nodeId, nodeX));

            Assert.Equal(expected, model.ValidateGroupingModel());
        }

        /// <summary>
        /// Going by the cases, flag 1 makes a unit a master and 2 a node. In {0, 1, 1} there are
        /// two masters, yet FAIL_AUTO_UNITS is reported, so the auto-unit check comes ahead of the
        /// master count.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 1, 2, 2 }, Main.RELAY_CHECK_RESULT.PASS)]
        [InlineData(new byte[] { 1, 1, 2 }, Main.RELAY_CHECK_RESULT.FAIL_TOO_MANY_MASTERS)]
        [InlineData(new byte[] { 2, 2 }, Main.RELAY_CHECK_RESULT.FAIL_NO_MASTER)]
        [InlineData(new byte[] { 0, 1, 1 }, Main.RELAY_CHECK_RESULT.FAIL_AUTO_UNITS)]
        public void RelayRulesWantOneMasterAndNoAutoUnits(byte[] detectFlags, Main.RELAY_CHECK_RESULT expected)
        {
            VirtualBlackfin[] units = new VirtualBlackfin[detectFlags.Length];
            for (int i = 0; i < units.Length; i++)
            {
                // Units sit 30 apart, the spacing that passes the grouping checks, so only the
                // detect flags decide the result.
                units[i] = Unit((byte)(i + 1), (short)(30 * i));
                units[i].FlashTable.UpdateEntry((ushort)Flash_Key.ReTracker_DetectFlag, 1, new byte[] { detectFlags[i] });
            }

            Assert.Equal(expected, Model(units).CheckRelayRulesAllUnits());
        }

        [Theory]
        [InlineData(BoardBytes.Relay, BoardBytes.CANNode, true)]
        [InlineData(BoardBytes.IP, BoardBytes.Relay, true)]
        [InlineData(BoardBytes.IP, BoardBytes.CANNode, false)]
        [InlineData(BoardBytes.Relay, BoardBytes.Relay, false)]
        public void ANetworkIsMixedWhenARelayUnitMeetsAnotherBoardType(BoardBytes first, BoardBytes second, bool mixed)
        {
            // Two units get distinct spacing; only their board bytes are then changed.
            Main model = Model(Unit(1), Unit(2, 30));
            model.Counter.VirtualBlackfins[0].BoardByte = (byte)first;
            model.Counter.VirtualBlackfins[1].BoardByte = (byte)second;

            // Relay with CANNode or IP is mixed; IP with CANNode, or two relay units, is not.
            Assert.Equal(mixed, Main.IsMixedTypeNetwork(model.Counter));
        }
    }
}
