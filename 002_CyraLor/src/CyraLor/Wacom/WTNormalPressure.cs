/*
 * Both fields overlay offset 0, so the same four bytes read as signed or unsigned, for example -1
 * versus 4294967295.
 */
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    [StructLayout(LayoutKind.Explicit)]
    internal struct WTNormalPressure
    {
        [FieldOffset(0)]
        public int pkRelativeNormalPressure;

        [FieldOffset(0)]
        public uint pkAbsoluteNormalPressure;
    }
}
