namespace Helpers
{
    using DorlaTia.BlackfinCore;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;

    public class CounterConfigWorkerHelper
    {
        private BackgroundWorker m_getFlashTable = new BackgroundWorker();
        private BackgroundWorker m_programWorker = new BackgroundWorker();
        private BackgroundWorker m_saveNodeListWorker = new BackgroundWorker();
        private List<ushort> m_countlineList = new List<ushort>();
        private BackgroundWorker m_workerPermanent = new BackgroundWorker();
        private BackgroundWorker m_resetWorker = new BackgroundWorker();
        private BackgroundWorker m_defaultsPart1Worker = new BackgroundWorker();
        private BackgroundWorker m_defaultsPart2Worker = new BackgroundWorker();
        private BackgroundWorker m_saveVideoIDsWorker = new BackgroundWorker();
        private BackgroundWorker m_permVideoIDsWorker = new BackgroundWorker();

        public CounterConfigWorkerHelper()
        {
            this.m_getFlashTable.DoWork += new DoWorkEventHandler(this.m_getFlashTable_DoWork);
            this.m_programWorker.DoWork += new DoWorkEventHandler(this.m_programWorker_DoWork);
            this.m_saveNodeListWorker.DoWork += new DoWorkEventHandler(this.m_saveNodeListWorker_DoWork);
            this.m_workerPermanent.DoWork += new DoWorkEventHandler(this.m_workerPermanent_DoWork);
            this.m_resetWorker.DoWork += new DoWorkEventHandler(this.m_resetWorker_DoWork);
            this.m_defaultsPart1Worker.DoWork += new DoWorkEventHandler(this.m_defaultsPart1Worker_DoWork);
            this.m_defaultsPart2Worker.DoWork += new DoWorkEventHandler(this.m_defaultsPart2Worker_DoWork);
            this.m_saveVideoIDsWorker.DoWork += new DoWorkEventHandler(this.m_saveVideoIDsWorker_DoWork);
            this.m_permVideoIDsWorker.DoWork += new DoWorkEventHandler(this.m_permVideoIDsWorker_DoWork);
            // Keys 0x1c00 to 0x1c07 are the count line entries written by the second defaults
            // step; the final 0xffff ends the list.
            this.m_countlineList.Add((ushort)Flash_Key.Counter_Linedef0);
            this.m_countlineList.Add(0x1c01);
            this.m_countlineList.Add(0x1c02);
            this.m_countlineList.Add(0x1c03);
            this.m_countlineList.Add(0x1c04);
            this.m_countlineList.Add(0x1c05);
            this.m_countlineList.Add(0x1c06);
            this.m_countlineList.Add((ushort)Flash_Key.Counter_Linedef7);
            this.m_countlineList.Add(0xffff);
        }

        /// <summary>
        /// Handlers are added to the worker picked by type; an unknown type is ignored. The same
        /// handler added twice runs twice.
        /// </summary>
        public void AddCompleteHandler(WorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    this.m_getFlashTable.RunWorkerCompleted += handler;
                    return;

                case WorkerType.PROGRAM_UNIT:
                    this.m_programWorker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.SAVE_NODE_LIST:
                    this.m_saveNodeListWorker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.PERMANENT_UNIT:
                    this.m_workerPermanent.RunWorkerCompleted += handler;
                    return;

                case WorkerType.RESET_ERRORS_AND_WARNINGS:
                    this.m_resetWorker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART1:
                    this.m_defaultsPart1Worker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART2:
                    this.m_defaultsPart2Worker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.SAVE_VIDEO_IDS:
                    this.m_saveVideoIDsWorker.RunWorkerCompleted += handler;
                    return;

                case WorkerType.PERM_VIDEO_IDS:
                    this.m_permVideoIDsWorker.RunWorkerCompleted += handler;
                    return;
            }
        }

        public void AddProgressHandler(WorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    // Progress reporting is turned on only when a handler is added; the workers
                    // check this flag before every report, because ReportProgress throws while it
                    // is off.
                    this.m_getFlashTable.WorkerReportsProgress = true;
                    this.m_getFlashTable.ProgressChanged += handler;
                    return;

                case WorkerType.PROGRAM_UNIT:
                    this.m_programWorker.WorkerReportsProgress = true;
                    this.m_programWorker.ProgressChanged += handler;
                    return;

                case WorkerType.SAVE_NODE_LIST:
                    this.m_saveNodeListWorker.WorkerReportsProgress = true;
                    this.m_saveNodeListWorker.ProgressChanged += handler;
                    return;

                case WorkerType.PERMANENT_UNIT:
                    this.m_workerPermanent.WorkerReportsProgress = true;
                    this.m_workerPermanent.ProgressChanged += handler;
                    return;

                case WorkerType.RESET_ERRORS_AND_WARNINGS:
                    this.m_resetWorker.WorkerReportsProgress = true;
                    this.m_resetWorker.ProgressChanged += handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART1:
                    this.m_defaultsPart1Worker.WorkerReportsProgress = true;
                    this.m_defaultsPart1Worker.ProgressChanged += handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART2:
                    this.m_defaultsPart2Worker.WorkerReportsProgress = true;
                    this.m_defaultsPart2Worker.ProgressChanged += handler;
                    return;

                case WorkerType.SAVE_VIDEO_IDS:
                    this.m_saveVideoIDsWorker.WorkerReportsProgress = true;
                    this.m_saveVideoIDsWorker.ProgressChanged += handler;
                    return;

                case WorkerType.PERM_VIDEO_IDS:
                    this.m_permVideoIDsWorker.WorkerReportsProgress = true;
                    this.m_permVideoIDsWorker.ProgressChanged += handler;
                    return;
            }
        }

        private void m_defaultsPart1Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            // Each step reports a fixed increment of 9, not a running total.
            int progressStep = 9;
            // A null result always means failure to the completion handler; the unit is returned
            // only while every checked step succeeds.
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                if (this.m_defaultsPart1Worker.WorkerReportsProgress)
                {
                    this.m_defaultsPart1Worker.ReportProgress(0);
                }
                if (!blackfin.WriteFlashReset())
                {
                    e.Result = null;
                }
                else
                {
                    // The unit is given 2 seconds (0x7d0 ms) after the flash reset before its
                    // table is read again, and another 2 seconds after that read.
                    Thread.Sleep(0x7d0);
                    if (!blackfin.WriteGetFlashTable())
                    {
                        e.Result = null;
                    }
                    else
                    {
                        if (this.m_defaultsPart1Worker.WorkerReportsProgress)
                        {
                            this.m_defaultsPart1Worker.ReportProgress(progressStep);
                        }
                        Thread.Sleep(0x7d0);
                    }
                }
            }
        }

        private void m_defaultsPart2Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            int progressStep = 9;
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                // The count line keys are written only to units that are not the master; master
                // units keep their existing entries and go straight on to the table read.
                if (!blackfin.WorldPosition.Master && !blackfin.WriteSetFlashTableEntrys(this.m_countlineList))
                {
                    e.Result = null;
                    return;
                }
                if (this.m_defaultsPart2Worker.WorkerReportsProgress)
                {
                    this.m_defaultsPart2Worker.ReportProgress(progressStep);
                }
                if (!blackfin.WriteGetFlashTable())
                {
                    e.Result = null;
                    return;
                }
                if (this.m_defaultsPart2Worker.WorkerReportsProgress)
                {
                    this.m_defaultsPart2Worker.ReportProgress(progressStep);
                }
                if (!blackfin.WriteWorldInfo())
                {
                    e.Result = null;
                    return;
                }
            }
            // A null argument skips all work but still reports 100, so the completion handler sees
            // a null result with full progress.
            if (this.m_defaultsPart2Worker.WorkerReportsProgress)
            {
                this.m_defaultsPart2Worker.ReportProgress(100);
            }
        }

        private void m_getFlashTable_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                if (this.m_getFlashTable.WorkerReportsProgress)
                {
                    this.m_getFlashTable.ReportProgress(0);
                }
                // A failed flash table read clears the result but does not stop the task, so the
                // build version, production data and log are still requested.
                if (!blackfin.WriteGetFlashTable())
                {
                    e.Result = null;
                }
                if (this.m_getFlashTable.WorkerReportsProgress)
                {
                    this.m_getFlashTable.ReportProgress(0x19);
                }
                // The 100 ms pauses separate consecutive requests to the unit.
                Thread.Sleep(100);
                // The results of the build version and production data requests are ignored; only
                // the flash table and log reads decide success.
                blackfin.WriteGetBuildVersion();
                if (this.m_getFlashTable.WorkerReportsProgress)
                {
                    this.m_getFlashTable.ReportProgress(50);
                }
                Thread.Sleep(100);
                blackfin.WriteGetProductionData();
                if (this.m_getFlashTable.WorkerReportsProgress)
                {
                    this.m_getFlashTable.ReportProgress(0x4b);
                }
                Thread.Sleep(100);
                // Fetching the log info first is required, because it sets the first and next
                // entry bounds that the loop below reads.
                if (blackfin.WriteGetDiagnosticsLogInfo())
                {
                    uint firstEntry = blackfin.DeviceLog.FirstEntry;
                    uint nextEntry = blackfin.DeviceLog.NextEntry;
                    // The log range is read in blocks of 50 entries; for example first 1000 and
                    // next 1123 give 2 full blocks and a remainder of 23. The subtraction is
                    // unsigned, so a next entry below the first wraps to a huge block count.
                    uint blockCount = (nextEntry - firstEntry) / 50;
                    uint remainder = (nextEntry - firstEntry) % 50;
                    uint startEntry = firstEntry;
                    uint blockEnd = 0;
                    // This is the block count divided by 100, so it is 0 for fewer than 100 blocks
                    // and each block then reports 0 progress; it is not a share of 100.
                    uint blockProgress = blockCount / 100;
                    while (blockCount != 0)
                    {
                        // A block spans start to start + 49 inclusive (0x31 is 49), so the next
                        // block starts one past this end.
                        blockEnd = startEntry + 0x31;
                        if (!blackfin.WriteGetDiagnosticsLog(startEntry, blockEnd))
                        {
                            e.Result = null;
                            return;
                        }
                        if (this.m_getFlashTable.WorkerReportsProgress)
                        {
                            this.m_getFlashTable.ReportProgress((int) blockProgress);
                        }
                        startEntry = blockEnd + 1;
                        blockCount--;
                    }
                    // The remainder request runs from start to start + remainder, which covers
                    // remainder + 1 entries; with 23 left over it asks for 24.
                    if ((remainder != 0) && !blackfin.WriteGetDiagnosticsLog(startEntry, startEntry + remainder))
                    {
                        e.Result = null;
                        return;
                    }
                }
                else
                {
                    e.Result = null;
                    return;
                }
            }
            if (this.m_getFlashTable.WorkerReportsProgress)
            {
                this.m_getFlashTable.ReportProgress(100);
            }
        }

        private void m_permVideoIDsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VirtualBlackfin> list = e.Argument as List<VirtualBlackfin>;
            e.Result = list;
            // Each unit reports 100 / count, truncated, with a floor of 1; for example 3 units
            // report 33 each. A null list gives 1, and an empty list gives infinity, whose int
            // cast is not reliable, so the floor of 1 also covers that case.
            int progressStep = (list != null) ? (int) (100.0 / list.Count) : 1;
            if (progressStep <= 0)
            {
                progressStep = 1;
            }
            if ((list != null) && (list.Count > 0))
            {
                foreach (VirtualBlackfin blackfin in list)
                {
                    if (!blackfin.WriteFlashWriteTable())
                    {
                        e.Result = null;
                        // The first unit that fails ends the loop and the remaining units are not
                        // written, but 100 is still reported.
                        break;
                    }
                    if (this.m_permVideoIDsWorker.WorkerReportsProgress)
                    {
                        this.m_permVideoIDsWorker.ReportProgress(progressStep);
                    }
                }
            }
            if (this.m_permVideoIDsWorker.WorkerReportsProgress)
            {
                this.m_permVideoIDsWorker.ReportProgress(100);
            }
        }

        private void m_programWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            e.Result = null;
            if (blackfin != null)
            {
                // Progress is split over two steps per flash entry, but only one step is reported
                // per entry plus one for the end marker. An empty flash table gives a step of 1.
                int stepCount = blackfin.FlashTable.FlashEntries.Count * 2;
                int progressStep = (stepCount > 0) ? 100 / stepCount : 1;
                e.Result = blackfin;
                foreach (BlackfinFlashEntry entry in blackfin.FlashTable.FlashEntries)
                {
                    // Only entries flagged as updated are sent; the flag is cleared after a
                    // successful write, so a later run does not send them again.
                    if (entry.updated)
                    {
                        if (!blackfin.WriteSetFlashTableEntry(entry))
                        {
                            e.Result = null;
                            // On a failed write the entry stays marked and the rest of the table
                            // is skipped, so a retry resends it.
                            return;
                        }
                        entry.updated = false;
                    }
                    if (this.m_programWorker.WorkerReportsProgress)
                    {
                        this.m_programWorker.ReportProgress(progressStep);
                    }
                }
                // An entry with key 0xffff is written after the real entries, the same value that
                // ends the key lists in this class, so the unit sees the table as complete before
                // the world info is written.
                BlackfinFlashEntry endEntry = new BlackfinFlashEntry();
                endEntry.KeyID = 0xffff;
                if (!blackfin.WriteSetFlashTableEntry(endEntry))
                {
                    e.Result = null;
                    return;
                }
                if (this.m_programWorker.WorkerReportsProgress)
                {
                    this.m_programWorker.ReportProgress(progressStep);
                }
                if (!blackfin.WriteWorldInfo())
                {
                    e.Result = null;
                    return;
                }
            }
            if (this.m_programWorker.WorkerReportsProgress)
            {
                this.m_programWorker.ReportProgress(100);
            }
        }

        private void m_resetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                // The log is cleared first and then read back, so the cached log holds only what
                // remains after the clear.
                if (!blackfin.WriteGetDiagnosticsLogClear())
                {
                    e.Result = null;
                    return;
                }
                if (blackfin.WriteGetDiagnosticsLogInfo())
                {
                    uint firstEntry = blackfin.DeviceLog.FirstEntry;
                    uint nextEntry = blackfin.DeviceLog.NextEntry;
                    // The same 50-entry blocks as in the flash table read: 2 full blocks and a
                    // remainder of 23 for bounds 1000 and 1123.
                    uint blockCount = (nextEntry - firstEntry) / 50;
                    uint remainder = (nextEntry - firstEntry) % 50;
                    uint startEntry = firstEntry;
                    uint blockEnd = 0;
                    uint blockProgress = blockCount / 100;
                    while (blockCount != 0)
                    {
                        blockEnd = startEntry + 0x31;
                        if (!blackfin.WriteGetDiagnosticsLog(startEntry, blockEnd))
                        {
                            e.Result = null;
                            return;
                        }
                        if (this.m_resetWorker.WorkerReportsProgress)
                        {
                            this.m_resetWorker.ReportProgress((int) blockProgress);
                        }
                        startEntry = blockEnd + 1;
                        blockCount--;
                    }
                    if ((remainder != 0) && !blackfin.WriteGetDiagnosticsLog(startEntry, startEntry + remainder))
                    {
                        e.Result = null;
                        return;
                    }
                }
                else
                {
                    e.Result = null;
                    return;
                }
            }
            if (this.m_resetWorker.WorkerReportsProgress)
            {
                this.m_resetWorker.ReportProgress(100);
            }
        }

        private void m_saveNodeListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            List<ushort> keyList = new List<ushort>();
            // The node list is saved as key 0x1805 followed by the 0xffff end marker, and the
            // table is then written to flash.
            keyList.Add((ushort)Flash_Key.ReTracker_NodeList);
            keyList.Add(0xffff);
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                if (this.m_saveNodeListWorker.WorkerReportsProgress)
                {
                    this.m_saveNodeListWorker.ReportProgress(0x19);
                }
                // A failed entry write does not stop the flash write that follows; either failure
                // leaves a null result.
                if (!blackfin.WriteSetFlashTableEntrys(keyList))
                {
                    e.Result = null;
                }
                if (this.m_saveNodeListWorker.WorkerReportsProgress)
                {
                    this.m_saveNodeListWorker.ReportProgress(50);
                }
                if (!blackfin.WriteFlashWriteTable())
                {
                    e.Result = null;
                }
            }
            if (this.m_saveNodeListWorker.WorkerReportsProgress)
            {
                this.m_saveNodeListWorker.ReportProgress(100);
            }
        }

        private void m_saveVideoIDsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VirtualBlackfin> list = e.Argument as List<VirtualBlackfin>;
            e.Result = list;
            // The step is 100 / count with a floor of 1, as in the permanent write of video IDs.
            int progressStep = (list != null) ? (int) (100.0 / list.Count) : 1;
            if (progressStep <= 0)
            {
                progressStep = 1;
            }
            if ((list != null) && (list.Count > 0))
            {
                foreach (VirtualBlackfin blackfin in list)
                {
                    // Any failed entry write for any unit returns at once, with a null result and
                    // that entry still marked; units already written are not undone.
                    foreach (BlackfinFlashEntry entry in blackfin.FlashTable.FlashEntries)
                    {
                        if (entry.updated)
                        {
                            if (blackfin.WriteSetFlashTableEntry(entry))
                            {
                                entry.updated = false;
                            }
                            else
                            {
                                e.Result = null;
                                return;
                            }
                        }
                    }
                    // Each unit's updated entries are closed with a 0xffff entry before its
                    // progress step is reported.
                    BlackfinFlashEntry endEntry = new BlackfinFlashEntry();
                    endEntry.KeyID = 0xffff;
                    if (!blackfin.WriteSetFlashTableEntry(endEntry))
                    {
                        e.Result = null;
                        return;
                    }
                    if (this.m_saveVideoIDsWorker.WorkerReportsProgress)
                    {
                        this.m_saveVideoIDsWorker.ReportProgress(progressStep);
                    }
                }
            }
        }

        private void m_workerPermanent_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfin blackfin = e.Argument as VirtualBlackfin;
            e.Result = null;
            if (blackfin != null)
            {
                e.Result = blackfin;
                if (this.m_workerPermanent.WorkerReportsProgress)
                {
                    this.m_workerPermanent.ReportProgress(0);
                }
                // A failed flash write clears the result but progress still reaches 100.
                if (!blackfin.WriteFlashWriteTable())
                {
                    e.Result = null;
                }
            }
            if (this.m_workerPermanent.WorkerReportsProgress)
            {
                this.m_workerPermanent.ReportProgress(100);
            }
        }

        public void RemoveCompleteHandler(WorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    this.m_getFlashTable.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.PROGRAM_UNIT:
                    this.m_programWorker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.SAVE_NODE_LIST:
                    this.m_saveNodeListWorker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.PERMANENT_UNIT:
                    this.m_workerPermanent.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.RESET_ERRORS_AND_WARNINGS:
                    this.m_resetWorker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART1:
                    this.m_defaultsPart1Worker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART2:
                    this.m_defaultsPart2Worker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.SAVE_VIDEO_IDS:
                    this.m_saveVideoIDsWorker.RunWorkerCompleted -= handler;
                    return;

                case WorkerType.PERM_VIDEO_IDS:
                    this.m_permVideoIDsWorker.RunWorkerCompleted -= handler;
                    return;
            }
        }

        public void RemoveProgressHandler(WorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case WorkerType.GET_FLASH_TABLE:
                    // Removing a handler leaves progress reporting switched on.
                    this.m_getFlashTable.ProgressChanged -= handler;
                    return;

                case WorkerType.PROGRAM_UNIT:
                    this.m_programWorker.ProgressChanged -= handler;
                    return;

                case WorkerType.SAVE_NODE_LIST:
                    this.m_saveNodeListWorker.ProgressChanged -= handler;
                    return;

                case WorkerType.PERMANENT_UNIT:
                    this.m_workerPermanent.ProgressChanged -= handler;
                    return;

                case WorkerType.RESET_ERRORS_AND_WARNINGS:
                    this.m_resetWorker.ProgressChanged -= handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART1:
                    this.m_defaultsPart1Worker.ProgressChanged -= handler;
                    return;

                case WorkerType.DEFAULT_UNIT_PART2:
                    this.m_defaultsPart2Worker.ProgressChanged -= handler;
                    return;

                case WorkerType.SAVE_VIDEO_IDS:
                    this.m_saveVideoIDsWorker.ProgressChanged -= handler;
                    return;

                case WorkerType.PERM_VIDEO_IDS:
                    this.m_permVideoIDsWorker.ProgressChanged -= handler;
                    return;
            }
        }

        public void StartDefaultsWorkerPart1(VirtualBlackfin vbf)
        {
            // A new run waits while the previous run is still busy. Each pass invokes an empty
            // delegate through the model, which gives the previous run a chance to finish before
            // RunWorkerAsync, since that throws while the worker is busy.
            while (this.m_defaultsPart1Worker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_defaultsPart1Worker.RunWorkerAsync(vbf);
        }

        public void StartDefaultsWorkerPart2(VirtualBlackfin vbf)
        {
            while (this.m_defaultsPart2Worker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_defaultsPart2Worker.RunWorkerAsync(vbf);
        }

        public void StartGetFlashTableWorker(VirtualBlackfin vbf)
        {
            while (this.m_getFlashTable.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_getFlashTable.RunWorkerAsync(vbf);
        }

        public void StartPermanentWorker(VirtualBlackfin vbf)
        {
            while (this.m_workerPermanent.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_workerPermanent.RunWorkerAsync(vbf);
        }

        public void StartPermVideoIDs(List<VirtualBlackfin> videoUnits)
        {
            while (this.m_permVideoIDsWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_permVideoIDsWorker.RunWorkerAsync(videoUnits);
        }

        public void StartProgramWorker(VirtualBlackfin vbf)
        {
            while (this.m_programWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_programWorker.RunWorkerAsync(vbf);
        }

        public void StartResetErrorsAndWarningsWorker(VirtualBlackfin vbf)
        {
            while (this.m_resetWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_resetWorker.RunWorkerAsync(vbf);
        }

        public void StartSaveNodeListWorker(VirtualBlackfin vbf)
        {
            while (this.m_saveNodeListWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_saveNodeListWorker.RunWorkerAsync(vbf);
        }

        public void StartSaveVideoIDs(List<VirtualBlackfin> videoUnits)
        {
            while (this.m_saveVideoIDsWorker.IsBusy)
            {
                ThreadStart method = () =>
                {
                    return;
                };
                PeopleCounterModel.PeopleCounterModelMain.Invoke(method);
            }
            this.m_saveVideoIDsWorker.RunWorkerAsync(videoUnits);
        }

        public enum WorkerType
        {
            GET_FLASH_TABLE,
            PROGRAM_UNIT,
            SAVE_NODE_LIST,
            PERMANENT_UNIT,
            RESET_ERRORS_AND_WARNINGS,
            DEFAULT_UNIT_PART1,
            DEFAULT_UNIT_PART2,
            SAVE_VIDEO_IDS,
            PERM_VIDEO_IDS
        }
    }
}
