using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Wintab's fixed-point number: the high 16 bits hold the integer part, the low 16 bits the
    /// fraction.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FIX32
    {
        public uint value;

        public double ToDouble()
        {
            return (value >> 16) + (value & 0xFFFF) / 65536.0;
        }
    }
}
