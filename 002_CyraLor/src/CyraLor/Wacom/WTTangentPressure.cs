/*
 * Both fields overlay offset 0, so the same four bytes read as signed or unsigned, for example -1
 * versus 4294967295.
 */
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    [StructLayout(LayoutKind.Explicit)]
    internal struct WTTangentPressure
    {
        [FieldOffset(0)]
        public int pkRelativeTangentPressure;

        [FieldOffset(0)]
        public uint pkAbsoluteTangentPressure;
    }
}
