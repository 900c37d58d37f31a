using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Xunit;

namespace PeopleCounterSetupTool.Tests
{
    /// <summary>
    /// A flash key changed on the counter behind the program's back.
    /// </summary>
    internal static class PageSteps
    {
        /// <summary>
        /// Changes a flash key of a unit on the counter, as held and as made permanent.
        /// </summary>
        public static void SetOnCounter(ModelFixture f, int unit, ushort key, byte[] data)
        {
            lock (f.Device.StandIn.SyncRoot)
            {
                f.Device.StandIn.Units[unit].Flash[key] = data;
                f.Device.StandIn.Units[unit].Committed[key] = (byte[])data.Clone();
            }
        }
    }

    /// <summary>
    /// Backup and restore as the menu, the compare dialog and the restore ground plane dialog run them.
    /// The file steps (FileOperations.BackupFile, RestoreFile and so CompareUnitsToFile and
    /// OpenRestoreFile) open Save/Open file dialogs and message boxes from PresentationFramework,
    /// which Mono lacks: these tests run the pre-checks and the restore below them, with the
    /// file's units built the way RestoreFile builds them from what BackupFile writes.
    /// </summary>
    public class BackupRestoreJobTests
    {
        /// <summary>
        /// What BackupFile writes of a unit (UnitType, Board, each entry's KeyID, KeySize and
        /// Data) read back the way RestoreFile builds a file unit.
        /// </summary>
        private static VirtualBlackfin AsInFile(VirtualBlackfin unit)
        {
            VirtualBlackfin fileUnit = new VirtualBlackfin();
            fileUnit.WorldPosition.Master = unit.WorldPosition.Master;
            fileUnit.Board = unit.Board;
            foreach (BlackfinFlashEntry entry in unit.FlashTable.FlashEntries)
            {
                BlackfinFlashEntry copy = new BlackfinFlashEntry();
                copy.KeyID = entry.KeyID;
                copy.KeySize = entry.KeySize;
                copy.Data = entry.Data.Take(entry.KeySize).ToArray();
                fileUnit.FlashTable.FlashEntries.Add(copy);
            }
            return fileUnit;
        }

        private static bool Wait(Action<Action<bool>> subscribe, Action start)
        {
            Completion done = new Completion();
            subscribe(done.Set);
            return done.Await(start);
        }

        [Fact]
        public void BackupAndCompareReadTheUnitChangedSinceAgain()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                PageSteps.SetOnCounter(f, 1, CounterUnit.KEY_Y, BitConverter.GetBytes((short)-120));

                // Menu backup: the pre-check reads every unit again before the file is written.
                Assert.True(Wait(h => f.MenuBar.PreCheckCompleteEvent += p => h(p), f.MenuBar.StartBackup));
                List<VirtualBlackfin> units = f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins;
                Assert.Equal(-120, units[1].FlashTable.Y);

                PageSteps.SetOnCounter(f, 1, CounterUnit.KEY_X, BitConverter.GetBytes((short)260));

                // Compare dialog: the pre-check reads the units again before CompareUnitsToFile
                // matches them with the file's.
                Assert.True(Wait(h => f.Compare.PreCheckCompleteEvent += p => h(p), f.Compare.StartCompare));
                Assert.Equal(260, units[1].FlashTable.X);
            }
        }

        [Fact]
        public void RestoringAUnitFromTheFileWritesItsGroundPlaneBackToTheCounter()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                List<VirtualBlackfin> units = f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins;
                VirtualBlackfin fileNode = AsInFile(units[1]);
                PageSteps.SetOnCounter(f, 1, CounterUnit.KEY_X, BitConverter.GetBytes((short)410));
                PageSteps.SetOnCounter(f, 1, CounterUnit.KEY_Y, BitConverter.GetBytes((short)-30));

                // restoreGroundPlaneDialogOpening: InitViewModel, then the pre-check.
                RestoreGroundPlaneDialogViewModel restore = f.RestoreGroundPlane;
                restore.InitViewModel();
                int total = 0, unconfigured = -1;
                Assert.True(Wait(h => restore.PreCheckCompleteEvent += (p, t, u) => { total = t; unconfigured = u; h(p); }, restore.StartPreCheck));
                Assert.Equal(3, total);
                Assert.Equal(0, unconfigured);
                Assert.Equal(410, units[1].WorldPosition.X);

                // RestoreGroundPlaneControl picks the ceiling unit, then the file unit; then
                // buttonRestore_Click: both selected and the same counter, so RestoreData.
                Assert.True(restore.CanSelect(RestoreGroundPlaneDialogViewModel.RestorePlaneType.CEILING, units[1]));
                restore.Select(RestoreGroundPlaneDialogViewModel.RestorePlaneType.CEILING, units[1]);
                Assert.True(restore.CanSelect(RestoreGroundPlaneDialogViewModel.RestorePlaneType.FILE, fileNode));
                restore.Select(RestoreGroundPlaneDialogViewModel.RestorePlaneType.FILE, fileNode);
                Assert.True(restore.AreCountersSelected() && restore.AreCountersTheSame());
                Assert.True(Wait(h => restore.RestoreUnitCompleteEvent += p => h(p), restore.StartUnitRestore));

                CounterUnit held = f.Device.StandIn.Units[1];
                Assert.Equal(200, BitConverter.ToInt16(held.Committed[CounterUnit.KEY_X], 0));
                Assert.Equal(0, BitConverter.ToInt16(held.Committed[CounterUnit.KEY_Y], 0));
                Assert.Equal(200, units[1].WorldPosition.X);
                Assert.False(restore.RestoreEnable);
            }
        }

        [Fact]
        public void AFileMasterCannotBePickedForACeilingNode()
        {
            using (ModelFixture f = new ModelFixture().ConnectToGroup())
            {
                List<VirtualBlackfin> units = f.Main.CurrentVirtualBlackfinGroup.AllVirtualBlackfins;
                RestoreGroundPlaneDialogViewModel restore = f.RestoreGroundPlane;
                restore.InitViewModel();
                restore.Select(RestoreGroundPlaneDialogViewModel.RestorePlaneType.CEILING, units[1]);

                Assert.False(restore.CanSelect(RestoreGroundPlaneDialogViewModel.RestorePlaneType.FILE, AsInFile(units[0])));
                Assert.False(restore.RestoreEnable);
            }
        }
    }
}
