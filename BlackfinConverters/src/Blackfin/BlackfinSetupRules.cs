using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Global;

using DorlaTia.BlackfinCore;





namespace Blackfin
{
	/// <summary>
	/// Class to hold rules for setup of Blackfin network
	/// </summary>
	public class BlackfinSetupRules
	{
		#region Variables

		/// <summary>
		/// Snapshot of one sensor's position and coverage, taken from its flash table when it is
		/// added.
		/// </summary>
		private class Unit
		{
			public short commsID;
			public short height;
			public short x;
			public short y;
			public short maxCoverage;
			public bool master;
		}

		List<Unit> m_units = new List<Unit>();
		List<Unit> m_unitsToConfigure = new List<Unit>();
		List<byte> m_nodeList = new List<byte>();

		List<short> m_unitOverlapTest = new List<short>();

		#endregion

		#region Public Methods
		public BlackfinSetupRules()
		{
		}

		/// <summary>
		/// Must be called before re-adding units, because every check appends to lists that persist
		/// between runs.
		/// </summary>
		public void InitialiseSetupRules()
		{
			m_units.Clear();
			m_unitsToConfigure.Clear();
			m_nodeList.Clear();
			m_unitOverlapTest.Clear();
		}

		/// <summary>
		/// Each value is narrowed to short, so flash table values outside the short range wrap
		/// around.
		/// </summary>
		public void AddUnit(VirtualBlackfin vbf)
		{
			Unit unit = new Unit();
			unit.commsID = vbf.FlashTable.ID;
			unit.height = vbf.FlashTable.Height;
			unit.x = vbf.FlashTable.X;
			unit.y = vbf.FlashTable.Y;
			unit.maxCoverage = vbf.WorldPosition.MaxCoverage;
			unit.master = vbf.WorldPosition.Master;
			m_units.Add(unit);
		}

		public int NumUnitsRequireConfiguring()
		{
			return m_unitsToConfigure.Count;
		}

		/// <summary>
		/// Check the list for duplicate ids
		/// </summary>
		/// <returns></returns>
		public int DuplicateIDs()
		{
			//only check if there is more than one unit
			if (m_units.Count > 1)
			{
				// A unit joins the to-configure list once even when it fails several checks,
				// because Contains guards every add.
				foreach (Unit unit in m_units)
				{
					if (isDuplicateID(unit.commsID) && !m_unitsToConfigure.Contains(unit))
					{
						m_unitsToConfigure.Add(unit);
					}
				}
				return m_unitsToConfigure.Count;
			}
			else
				return 0;
		}

		/// <summary>
		/// Take a unit and determines if there are any units in the network that it overlaps with
		/// </summary>
		/// <param name="unit"></param>
		private void AddUnitsInChain(Unit unit)
		{
			foreach (Unit candidate in m_units)
			{
				// check for overlap, exclude itself
				if (candidate.commsID != unit.commsID && isOverlapping(unit, candidate)&& !m_unitOverlapTest.Contains(candidate.commsID))
				{
					m_unitOverlapTest.Add(candidate.commsID);
					// Recursion depth grows with the length of the overlapping chain, at most one
					// level per unit.
					AddUnitsInChain(candidate);
				}
			}
		}

		/// <summary>
		/// Check the list of units to ensure all units are within fov of another
		/// </summary>
		/// <returns></returns>
		public int PositionsCorrect()
		{
			// Walks outward from the first unit through overlapping coverage; any unit it cannot
			// reach means the layout is broken.
			if (m_units.Count > 1)
			{
				// The first added to the list should always be master
				m_unitOverlapTest.Add(m_units[0].commsID);
				// The overlap-test list is not cleared here, so calling this twice without
				// InitialiseSetupRules counts stale IDs.
				AddUnitsInChain(m_units[0]);
				if (m_unitOverlapTest.Count != m_units.Count)
				{
					// If any unit is unreachable, every unit is marked for configuring, not just
					// the unreachable ones.
					m_unitsToConfigure.AddRange(m_units.Where(u => !m_unitsToConfigure.Contains(u)).ToList());
				}
				return m_unitsToConfigure.Count;
			}
			else
				return 0;
		}


		/// <summary>
		/// Checks to ensure all units have a minimum of 15cm of overlap with another unit.
		/// Overlap is linear, so the origin is at top corner, overlap is 15x15 square
		/// </summary>
		/// <returns></returns>
		public int MinimumOverlap()
		{
			// only processes this test if there is more than one unit in the list.
			if ( m_units.Count > 1)
			{
				foreach( Unit unit in m_units)
				{
					// isMinOverlap returns true when another unit is within 14 in both x and y, so
					// a true result means the pair is too close.
					if (isMinOverlap(unit.x, unit.y, unit.commsID) && !m_unitsToConfigure.Contains(unit))
					{
						m_unitsToConfigure.Add(unit);
					}
				}
				return m_unitsToConfigure.Count;
			}
			return 0;
		}

		/// <summary>
		/// Search the list of units for a default id(127)
		/// </summary>
		public int ID()
		{
			if (m_units.Count > 0)
			{
				foreach (Unit unit in m_units)
				{
					// 127 is the default ID, so a unit still carrying it has not yet been given
					// its own ID.
					if (unit.commsID == 127 && !m_unitsToConfigure.Contains(unit))
					{
						m_unitsToConfigure.Add(unit);
					}
				}
				return m_unitsToConfigure.Count;
			}
			return 0;
		}

		public List<byte> GetNodeList()
		{
			// Builds the list of non-master IDs to poll, sorted ascending, but only when there is
			// exactly one master.
			int numMasterUnits = 0;
            byte temp = 0;

			m_nodeList.Clear();
			foreach (Unit unit in m_units)
			{
				if (unit.master == true)
				{
					numMasterUnits++;
				}
			}
			//only add node polling list for a single master configuration
			if (numMasterUnits == 1)
			{
				foreach (Unit unit in m_units)
				{
					if (!unit.master)
					{
						// Convert.ToByte throws OverflowException for IDs below 0 or above 255.
						m_nodeList.Add(Convert.ToByte(unit.commsID));
					}
				}
			}

		    // This nested swap loop leaves the list sorted in ascending order. For example, 5, 2,
		    // 9 becomes 2, 5, 9.
		    for (int i = 0; i < m_nodeList.Count; i++)
			{
				for (int j = 0; j < m_nodeList.Count; j++)
				{
					if (m_nodeList[i] < m_nodeList[j])
					{
						temp = m_nodeList[i];
						m_nodeList[i] = m_nodeList[j];
						m_nodeList[j] = temp;
					}
				}
			}

			// The same list instance is returned and then cleared on the next call, so callers
			// that keep it see it change.
			return m_nodeList;
		}

		public int GetNumberOfMasters()
		{
			int numMaster = 0;
			foreach (Unit unit in m_units)
			{
				if (unit.master)
				{
					numMaster++;
				}
			}
			return numMaster;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Checks new unit against saved list of units, to confirm that the fov is overlapping with
		/// at least one other unit. The maximum fov is used to estimate
		/// the fov for simplicity. Overlap cal can therefore be at a maximum distance than is
		/// possible for some configurations.
		/// </summary>
		/// <param name="unitIn"></param>
		/// <returns></returns>
		private bool isOverlapping(Unit unitIn)
		{
			// calculate the four corners of the new unit, assume maximum overlap
			int unitLeft = unitIn.x - unitIn.maxCoverage;
			// Coverage is treated as a square of half-width maxCoverage around the unit. For
			// example, x 100 with coverage 50 spans 50 to 150.
			int unitRight = unitIn.x + unitIn.maxCoverage;
			int unitTop = unitIn.y - unitIn.maxCoverage;
			int unitBottom = unitIn.y + unitIn.maxCoverage;

			int overlapCheck = 0;
			int candidateLeft;
			int candidateRight;
			int candidateTop;
			int candidateBottom;

            // cycle through list, calculate corners, check for overlap and exclude current unit
            foreach (Unit candidate in m_units)
			{
                candidateLeft = candidate.x - candidate.maxCoverage;
                candidateRight = candidate.x + candidate.maxCoverage;
                candidateTop = candidate.y - candidate.maxCoverage;
                candidateBottom = candidate.y + candidate.maxCoverage;

				// ensure that candidate is not current unit and overlap exists
                if (candidate.commsID != unitIn.commsID
                    && unitRight >= candidateLeft
                    && unitLeft <= candidateRight
                    && unitBottom >= candidateTop
                    && unitTop <= candidateBottom)
				{
					overlapCheck++;
				}
			}

			if (overlapCheck > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// The edges use &gt;=, so squares that only touch still count as overlapping.
		/// </summary>
		private bool isOverlapping(Unit unit1, Unit unit2)
		{
			// calculate the four corners of the new unit, assume maximum overlap
			int unitLeft = unit1.x - unit1.maxCoverage;
			int unitRight = unit1.x + unit1.maxCoverage;
			int unitTop = unit1.y - unit1.maxCoverage;
			int unitBottom = unit1.y + unit1.maxCoverage;

			int candidateLeft = unit2.x - unit2.maxCoverage;
			int candidateRight = unit2.x + unit2.maxCoverage;
			int candidateTop = unit2.y - unit2.maxCoverage;
			int candidateBottom = unit2.y + unit2.maxCoverage;

			// ensure that candidate is not current unit and overlap exists
			if ( unitRight >= candidateLeft
				  && unitLeft <= candidateRight
				  && unitBottom >= candidateTop
				  && unitTop <= candidateBottom)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares two units to see if location is too close. Minimum
		/// 15cm overlap desired.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool isMinOverlap(short x, short y, short id)
		{
			int overlapCheck = 0;
			int overlapX = 0;
			int overlapY = 0;
			foreach (Unit unit in m_units)
			{
				if (unit.commsID != id) // ensure we are not checking the same unit!
				{
					// The subtraction is done as int, so differences between short values cannot
					// overflow.
					overlapX = Math.Abs(x - unit.x);
					overlapY = Math.Abs(y - unit.y);
					// if overlap within 15cm square, over lap exists
					if (overlapX <= 14 && overlapY <= 14)
					{
						overlapCheck++;
					}
				}
			}
			// if one or more overlaps, return true
			if (overlapCheck > 0)
				return true;
			return false;
		}

		/// <summary>
		/// Checks if there are more than one id of the same value
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool isDuplicateID(short id)
		{
			int matchCount = 0;
			// The unit being tested is counted as well, so a match count of two or more means its
			// ID is shared.
			foreach (Unit candidate in m_units)
			{
				if (candidate.commsID == id)
					matchCount++;
			}

			if (matchCount > 1)
				return true;
			else
				return false;
		}
		#endregion
	}
}
