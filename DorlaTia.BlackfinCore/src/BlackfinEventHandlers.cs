/*
 * Declares the callback signatures raised for Blackfin events and a frame-numbered array of 16-bit
 * values.
 */
using DorbeFen;
namespace DorlaTia.BlackfinCore
{
    public delegate void BlackfinEventHandler(VirtualBlackfin sender);
    public delegate void BlackfinEventHandler<T>(object sender, BlackfinEventArgs<T> data);
    public struct ArrayCommsStruct
    {
        public ushort frameNumber;
        public ushort[] data;
    }
}
