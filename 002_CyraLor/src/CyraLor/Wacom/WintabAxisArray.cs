/*
 * Three WintabAxis entries, marshaled inline as a fixed array with SizeConst 3.
 */
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{
    internal struct WintabAxisArray
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public WintabAxis[] array;
    }
}
