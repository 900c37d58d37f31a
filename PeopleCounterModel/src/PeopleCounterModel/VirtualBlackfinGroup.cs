/*
 * Holds a set of VirtualBlackfin units and splits them into one master, video units (Board
 * "ValCam") and ordinary nodes, keeping AllVirtualBlackfins sorted by CanID. AddVirtualBlackfin
 * re-runs RefreshVirtualBlackfinGroup after each add, so the derived lists stay current. The
 * flash-table setters then copy node IDs into the master and the master ID into video units. The
 * check methods test the layout from each unit's FlashTable X/Y: how many units have a close
 * neighbour, and whether overlapping coverage squares link every non-video unit back to the
 * master.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTia.BlackfinCore;
using System.Windows;

namespace PeopleCounterModel
{
    public class VirtualBlackfinGroup
    {
        public List<VirtualBlackfin> AllVirtualBlackfins { get; protected set; }
        public VirtualBlackfin Master { get; protected set; }
        public List<VirtualBlackfin> Nodes { get; protected set; }
        public List<VirtualBlackfin> VideoUnits { get; protected set; }

        // default constructor
        public VirtualBlackfinGroup()
        {
            ResetGroup();
        }

        // resets the group, clears every list
        public void ResetGroup()
        {
            Master = null;
            Nodes = new List<VirtualBlackfin>();
            AllVirtualBlackfins = new List<VirtualBlackfin>();
            VideoUnits = new List<VirtualBlackfin>();
        }

        /// <summary>
        /// Throws ArgumentNullException on null; each add re-sorts and re-splits the whole group.
        /// </summary>
        public void AddVirtualBlackfin( VirtualBlackfin vbf )
        {
            if ( vbf == null )
            {
                throw new ArgumentNullException( "vbf", "vbf can not be null" );
            }

            AllVirtualBlackfins.Add( vbf );

            RefreshVirtualBlackfinGroup();
        }

        /// <summary>
        /// Moves the unit to the end of AllVirtualBlackfins; units not in the list are ignored. A
        /// later RefreshVirtualBlackfinGroup re-sorts by CanID and undoes the move.
        /// </summary>
        public void BringVirtualBlackfinToTop( VirtualBlackfin vbf )
        {
            if ( vbf != null && AllVirtualBlackfins.Contains( vbf ) )
            {
                AllVirtualBlackfins.Remove( vbf );
                AllVirtualBlackfins.Add( vbf );
            }
        }

        /// <summary>
        /// Throws on an empty list. Master is only assigned when a unit flagged as master is found,
        /// so with none it keeps its earlier value; with several, the last in CanID order wins.
        /// </summary>
        public void RefreshVirtualBlackfinGroup()
        {
            VirtualBlackfin temp = null;

            // all blackfins MUST be inside this collection
            if ( AllVirtualBlackfins.Count == 0 )
            {
                throw new Exception( "AllVirtualBlackfins can not be empty" );
            }

            // Sort in numerical order
            for ( int i = 0; i < AllVirtualBlackfins.Count; i++ )
            {
                // Compares every pair and swaps when the entry at i has the smaller CanID, which
                // leaves the list ascending. For example, CanIDs 3,1,2 become 1,3,2 at i=1 and
                // 1,2,3 at i=2.
                for ( int j = 0; j < AllVirtualBlackfins.Count; j++ )
                {
                    if ( AllVirtualBlackfins[i].CanID < AllVirtualBlackfins[j].CanID )
                    {
                        temp = AllVirtualBlackfins[i];
                        AllVirtualBlackfins[i] = AllVirtualBlackfins[j];
                        AllVirtualBlackfins[j] = temp;
                    }
                }
            }

            // call Clear() on collection so the references are properly cleaned up
            Nodes.Clear();
            VideoUnits.Clear();

            foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
            {
                if ( vbf.WorldPosition.Master == true )
                {
                    Master = vbf;
                }
                else if ( vbf.Board == "ValCam" )
                {
                    VideoUnits.Add( vbf );
                }
                else
                {
                    Nodes.Add( vbf );
                }
            }
        }

        /// <summary>
        /// Replaces the master's NodeList with the CanIDs of Nodes, in the order left by
        /// RefreshVirtualBlackfinGroup; the master and video units are not listed.
        /// </summary>
        public void SetMastersNodeList()
        {
            List<byte> nodes = new List<byte>();

            foreach ( VirtualBlackfin vbf in Nodes )
            {
                nodes.Add( vbf.CanID );
            }

            Master.FlashTable.NodeList.Clear();
            Master.FlashTable.NodeList = nodes;
        }

        /// <summary>
        /// Points each video unit's VideoMasterID at the master's CanID; does nothing when there
        /// are no video units.
        /// </summary>
        public void SetVideoIDs()
        {
            if ( VideoUnits != null && VideoUnits.Count > 0 )
            {
                foreach ( VirtualBlackfin vbf in VideoUnits )
                {
                    vbf.FlashTable.VideoMasterID = Convert.ToByte( Master.CanID );
                }
            }
        }

        /// <summary>
        /// For every non-master unit, writes two zero bytes to each flash key from Counter_Linedef0
        /// up to but not including 0x1c08, and flags each entry found as updated.
        /// </summary>
        public void RemoveNodesCountlines()
        {
            foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
            {
                if ( !vbf.WorldPosition.Master )
                {
                    byte[] bytes = new byte[] { 0, 0 };

                    for ( ushort i = (ushort)Flash_Key.Counter_Linedef0; i < 0x1c08; ++i )
                    {
                        BlackfinFlashEntry entry = null;
                        vbf.FlashTable.UpdateEntry( i, 2, bytes );
                        entry = vbf.FlashTable.FindFlashEntry( i );

                        if ( entry != null )
                        {
                            entry.updated = true;
                        }
                    }
                }
            }
        }

        public void PrintDebugInfo()
        {
            VirtualBlackfin vbf = Master;

            foreach ( VirtualBlackfin n in Nodes )
            {
                vbf = n;
            }
        }

        /// <summary>
        /// Counts units whose CanID equals 0x7F; throws on an empty group.
        /// </summary>
        public int CheckForUnconfiguredUnits()
        {
            int unconfiguredCount = 0;

            if ( AllVirtualBlackfins.Count == 0 )
            {
                throw new Exception( "AllVirtualBlackfins can not be empty" );
            }

            foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
            {
                if ( 0x7F == vbf.CanID )
                {
                    unconfiguredCount++;
                }
            }

            return unconfiguredCount;
        }

        /// <summary>
        /// Counts non-video units that have at least one other non-video unit within 14 in both X
        /// and Y. A group of one unit returns 0 without checking.
        /// </summary>
        public int CheckMinimumOverlap()
        {
            int minOverlap = 0;

            if ( AllVirtualBlackfins.Count == 0 )
            {
                throw new Exception( "AllVirtualBlackfins can not be empty" );
            }

            if ( AllVirtualBlackfins.Count > 1 )
            {
                foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
                {
                    if ( vbf.Board == "ValCam" )
                    {
                        continue;
                    }

                    if ( isMinOverlap( vbf ) )
                    {
                        minOverlap++;
                    }
                }
            }

            return minOverlap;
        }

        /// <summary>
        /// Example: units at X 10, Y 10 and X 24, Y 20 differ by 14 and 10, so they match; at X 25
        /// the X difference is 15 and they do not.
        /// </summary>
        protected bool isMinOverlap( VirtualBlackfin vbfIn )
        {
            int counter = 0;
            int deltaX = 0;
            int deltaY = 0;

            foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
            {
                // don't compare to ourselves, or video units
                if ( vbf.Board == "ValCam" || vbfIn == vbf )
                {
                    continue;
                }

                deltaX = Math.Abs( vbfIn.FlashTable.X - vbf.FlashTable.X );
                deltaY = Math.Abs( vbfIn.FlashTable.Y - vbf.FlashTable.Y );

                if ( deltaX <= 14 && deltaY <= 14 )
                {
                    counter++;
                }
            }

            // if counter == 0 no other unit is within 28x28 range
            return ( counter > 0 ) ? true : false;
        }

        /// <summary>
        /// Returns true when every non-video unit can be reached from the master through a chain of
        /// overlapping coverage squares, and for any group of one unit. The reached set holds
        /// CanIDs, so units sharing a CanID count once.
        /// </summary>
        public bool CheckUnitPositions()
        {
            List<byte> testStructure = new List<byte>();

            // all blackfins MUST be inside this collection
            if ( AllVirtualBlackfins.Count == 0 )
            {
                throw new Exception( "AllVirtualBlackfins can not be empty" );
            }

            if ( AllVirtualBlackfins.Count > 1 )
            {
                // check node validity
                testStructure.Add( Master.CanID );
                AddUnitsInChain( Master, testStructure );

                int videoCounter = 0;

                foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
                {
                    if ( vbf.Board == "ValCam" )
                    {
                        videoCounter++;
                    }
                }

                // The number of reached units must equal all units minus video units; any unit
                // left out of the chain makes this return false.
                if ( testStructure.Count != (AllVirtualBlackfins.Count - videoCounter) )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Depth-first walk: each non-video unit that overlaps the current one and is not yet
        /// listed is added and then searched from. Because a CanID is added before recursing, each
        /// is visited once and the recursion ends.
        /// </summary>
        protected void AddUnitsInChain( VirtualBlackfin unit, List<byte> testStructure )
        {
            foreach ( VirtualBlackfin vbf in AllVirtualBlackfins )
            {
                // don't compare to ourselves or video boards
                if ( vbf.CanID == unit.CanID || vbf.Board == "ValCam" )
                {
                    continue;
                }

                if ( isOverlapping( unit, vbf ) && !testStructure.Contains( vbf.CanID ) )
                {
                    testStructure.Add( vbf.CanID );
                    AddUnitsInChain( vbf, testStructure );
                }
            }
        }

        /// <summary>
        /// Treats each unit as a square centred on its FlashTable X,Y with half-width MaxCoverage
        /// and tests the two squares for intersection; touching edges count. Example: at equal Y, X
        /// 0 and X 20 with coverage 10 each give maxX 10 and minX 10, so they overlap.
        /// </summary>
        protected bool isOverlapping( VirtualBlackfin unit1, VirtualBlackfin unit2 )
        {
            int unit1_minX = unit1.FlashTable.X - unit1.WorldPosition.MaxCoverage;
            int unit1_maxX = unit1.FlashTable.X + unit1.WorldPosition.MaxCoverage;
            int unit1_minY = unit1.FlashTable.Y - unit1.WorldPosition.MaxCoverage;
            int unit1_maxY = unit1.FlashTable.Y + unit1.WorldPosition.MaxCoverage;

            int unit2_minX = unit2.FlashTable.X - unit2.WorldPosition.MaxCoverage;
            int unit2_maxX = unit2.FlashTable.X + unit2.WorldPosition.MaxCoverage;
            int unit2_minY = unit2.FlashTable.Y - unit2.WorldPosition.MaxCoverage;
            int unit2_maxY = unit2.FlashTable.Y + unit2.WorldPosition.MaxCoverage;

            if ( unit1_maxX >= unit2_minX && unit1_minX <= unit2_maxX && unit1_maxY >= unit2_minY && unit1_minY <= unit2_maxY )
            {
                return true;
            }

            return false;
        }
    }
}
