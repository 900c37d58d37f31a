/*
 * Pairs a numeric flash key with its value type and a display name.
 */
namespace DorlaTia.BlackfinCore
{
	public struct BlackfinIds
	{
		public ushort identify;
		public Flash_Data_Types dataType;
		public string name;
	}
}
