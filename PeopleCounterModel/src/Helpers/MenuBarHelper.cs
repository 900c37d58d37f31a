/*
 * Runs two device jobs on background workers: making every unit in a group permanent, and writing
 * count-line flash entries to one unit. The Start methods first edit the count lines in memory
 * where needed, then wait for any earlier run of the same worker to finish before starting it
 * again. Callers attach completion and progress handlers through the Add/Remove methods. Each
 * DoWork handler reports success by leaving its argument in e.Result and failure by setting it to
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using DorlaTia.BlackfinCore;
using PeopleCounterModel;
using Translations.Resources;

namespace Helpers
{
    public class MenuBarHelper
    {
        /// <summary>
        /// Selects which of the two workers a handler call applies to.
        /// </summary>
        public enum MenuBarHelperWorkerType
        {
            MAKE_ALL_PERM,
            WRITE_COUNTLINE_INFO
        }

        /// <summary>
        /// Undefined enum values fall through to default and attach nothing.
        /// </summary>
        public void AddCompleteHandler(MenuBarHelperWorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch(workerType)
            {
                case MenuBarHelperWorkerType.MAKE_ALL_PERM:
                    m_permAllUnitsWorker.RunWorkerCompleted += handler;
                    break;
                case MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO:
                    m_writeCountLineWorker.RunWorkerCompleted += handler;
                    break;
                default:
                    return;
            }
        }

        public void RemoveCompleteHandler(MenuBarHelperWorkerType workerType, RunWorkerCompletedEventHandler handler)
        {
            switch (workerType)
            {
                case MenuBarHelperWorkerType.MAKE_ALL_PERM:
                    m_permAllUnitsWorker.RunWorkerCompleted -= handler;
                    break;
                case MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO:
                    m_writeCountLineWorker.RunWorkerCompleted -= handler;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Turns on WorkerReportsProgress, which the DoWork handlers check before every
        /// ReportProgress call; RemoveProgressHandler leaves it on.
        /// </summary>
        public void AddProgressHandler(MenuBarHelperWorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch(workerType)
            {
                case MenuBarHelperWorkerType.MAKE_ALL_PERM:
                    m_permAllUnitsWorker.WorkerReportsProgress = true;
                    m_permAllUnitsWorker.ProgressChanged += handler;
                    break;
                case MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO:
                    m_writeCountLineWorker.WorkerReportsProgress = true;
                    m_writeCountLineWorker.ProgressChanged += handler;
                    break;
                default:
                    return;
            }
        }

        public void RemoveProgressHandler(MenuBarHelperWorkerType workerType, ProgressChangedEventHandler handler)
        {
            switch (workerType)
            {
                case MenuBarHelperWorkerType.MAKE_ALL_PERM:
                    m_permAllUnitsWorker.ProgressChanged -= handler;
                    break;
                case MenuBarHelperWorkerType.WRITE_COUNTLINE_INFO:
                    m_writeCountLineWorker.ProgressChanged -= handler;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Calls PeopleCounterModelMain.Invoke with an empty delegate on each pass until the worker
        /// is idle, because RunWorkerAsync on a busy BackgroundWorker throws.
        /// </summary>
        public void StartPermAllUnitsWorker(VirtualBlackfinGroup vbg)
        {
            while (m_permAllUnitsWorker.IsBusy)
            {
                PeopleCounterModelMain.Invoke(delegate() { return; } );
            }

            m_permAllUnitsWorker.RunWorkerAsync(vbg);
        }

        /// <summary>
        /// Cuts every count line with more than two vertices down to its first two, marks it, then
        /// writes all count-line entries to the unit; the write runs even when no line changed.
        /// </summary>
        public void StartResetLines(VirtualBlackfin vbf)
        {
            if (vbf == null)
            {
                return;
            }

            var lines = vbf.FlashTable.FlashCountlines;
            if (lines != null && lines.Count > 0)
            {
                foreach (var line in lines)
                {
                    // Example: NumVertices 4 with five list entries (four points plus end) removes
                    // index 1 twice, leaving the old entries 0, 3 and 4.
                    if (line.NumVertices > 2)
                    {
                        for (int i = 0; i < line.NumVertices - 2; i++)
                        {
                            //recall that we never want the last point, which is the end marker.  what we have to remove (depending on numVerts)
                            //is undefined, defined, opp, opp, ..., def , def, end
                            //to make permanent we want to move def down to where opp[0] was to make a straight line of 1 segment
                            //and delete everything else
                            //we could do this smarter with removerange, but remove at + 1 like this is easy
                            line.PointList.RemoveAt(1);
                        }
                        line.NumVertices = 2;
                        // Sets only the lowest status bit and keeps the others.
                        line.Status |= 1;
                        line.DataUpdated();
                    }
                }
            }

            while (m_writeCountLineWorker.IsBusy)
            {
                PeopleCounterModelMain.Invoke(delegate() { return; } );
            }

            m_writeCountLineWorker.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// lineNumber counts from 1; zero or below does nothing, and a number past the end skips
        /// the flip but still starts the write.
        /// </summary>
        public void StartFlipLineN(VirtualBlackfin vbf, int lineNumber)
        {
            if (vbf == null || lineNumber <= 0)
            {
                return;
            }

            lineNumber--;

            var lines = vbf.FlashTable.FlashCountlines;
            if (lines != null && lines.Count > lineNumber)
            {
                var l = lines[lineNumber];
                if (l != null)
                {
                    // Reversing a copy and refilling the same PointList keeps the line's own list
                    // object, so anything holding that list sees the new order.
                    var points = new List<BlackfinPoint>();
                    points.AddRange(l.PointList);
                    // The whole point list is reversed, so the line runs from its last vertex to
                    // its first.
                    points.Reverse();
                    l.PointList.Clear();
                    foreach (var p in points)
                    {
                        l.PointList.Add(p);
                    }

                    l.DataUpdated();
                }
            }

            while (m_writeCountLineWorker.IsBusy)
            {
                PeopleCounterModelMain.Invoke(delegate() { return; });
            }

            m_writeCountLineWorker.RunWorkerAsync(vbf);
        }

        /// <summary>
        /// Reports 0 when writing starts, 50 before the closing entry and 100 at the end, with a
        /// translated status string as UserState.
        /// </summary>
        private void m_writeCountLineWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string updatingMessage = Translations.Resources.Translations.UPDATING_COUNTLINES;
            string updateFailedMessage = Translations.Resources.Translations.UPDATE_FAILED;
            string applyingMessage = Translations.Resources.Translations.APPLYING_COUNTLINES;
            string applyFailedMessage = Translations.Resources.Translations.APPLY_FAILED;
            string appliedMessage = Translations.Resources.Translations.APPLIED;

            // With no VirtualBlackfin argument e.Result stays null, so nothing is written or
            // reported.
            VirtualBlackfin vbf = e.Argument as VirtualBlackfin;
            //passed a bf
            if (vbf != null)
            {
                e.Result = vbf;
                if (m_writeCountLineWorker.WorkerReportsProgress)
                {
                    m_writeCountLineWorker.ReportProgress(0, updatingMessage);
                }

                //write the countlines indices
                if (vbf.WriteSetFlashTableEntrys(m_countlineIndices) == false)
                {
                    e.Result = null;
                    if (m_writeCountLineWorker.WorkerReportsProgress)
                    {
                        m_writeCountLineWorker.ReportProgress(100, updateFailedMessage);
                    }
                }
            }
            
            //apply all unit settings
            if (e.Result != null)
            {
                if (m_writeCountLineWorker.WorkerReportsProgress)
                {
                    m_writeCountLineWorker.ReportProgress(50, applyingMessage);
                }

                // A new entry whose KeyID is 0xFFFF is written after the count-line entries; only
                // when that succeeds is the run treated as applied.
                var endEntry = new BlackfinFlashEntry();
                endEntry.KeyID = 0xFFFF;
                if (vbf.WriteSetFlashTableEntry(endEntry) == false)
                {
                    e.Result = null;
                    if (m_writeCountLineWorker.WorkerReportsProgress)
                    {
                        m_writeCountLineWorker.ReportProgress(100, applyFailedMessage);
                    }
                }
                else
                {
                    if (m_writeCountLineWorker.WorkerReportsProgress)
                    {
                        m_writeCountLineWorker.ReportProgress(100, appliedMessage);
                    }

                    // Clears the updated flag on each written entry found in the unit's flash
                    // table, so later passes do not see them as pending; keys with no entry are
                    // skipped.
                    foreach (ushort index in m_countlineIndices)
                    {
                        BlackfinFlashEntry entryToMark = vbf.FlashTable.FindFlashEntry(index);
                        if (entryToMark != null)
                        {
                            entryToMark.updated = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each unit's flash write table in turn and stops at the first failure, leaving
        /// later units unwritten.
        /// </summary>
        private void m_permAllUnitsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            VirtualBlackfinGroup vbg = e.Argument as VirtualBlackfinGroup;
            //passed a group
            if (vbg != null)
            {
                // Each step reports this same share, not a running total: with 3 units every call
                // passes 33, then 100 follows.
                int singlePercent = (int)(100.0 / vbg.AllVirtualBlackfins.Count);
                e.Result = vbg;

                foreach (var vbf in vbg.AllVirtualBlackfins)
                {
                    if (vbf.WriteFlashWriteTable() == false)
                    {
                        e.Result = null;
                        break;
                    }

                    if (m_permAllUnitsWorker.WorkerReportsProgress)
                    {
                        m_permAllUnitsWorker.ReportProgress(singlePercent);
                    }
                }
            }

            // 100 is reported after success, failure or a missing group alike; completion handlers
            // must check e.Result for the outcome.
            if (m_permAllUnitsWorker.WorkerReportsProgress)
            {
                m_permAllUnitsWorker.ReportProgress(100);
            }
        }

        private BackgroundWorker m_permAllUnitsWorker = new BackgroundWorker();
        private BackgroundWorker m_writeCountLineWorker = new BackgroundWorker();
        /// <summary>
        /// Built once in the constructor and reused by every count-line write.
        /// </summary>
        private List<ushort> m_countlineIndices = new List<ushort>();

        /// <summary>
        /// Wires each worker's DoWork once here; completion and progress handlers come from callers
        /// through the Add methods.
        /// </summary>
        public MenuBarHelper()
        {
            m_permAllUnitsWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_permAllUnitsWorker_DoWork);
            m_writeCountLineWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_writeCountLineWorker_DoWork);

            // Adds every key from Counter_Linedef0 up to, but not including, 7176.
            for (ushort i = (ushort)Flash_Key.Counter_Linedef0; i < 7176; i++)
            {
                m_countlineIndices.Add(i);
            }
        }
    }

}
