/*
 * Single-bit lock flags for a Wintab context, combined with bitwise OR.
 */
namespace CyraLor.Wacom
{

    internal enum ECTXLockValues
    {
        CXL_INSIZE = 1,
        CXL_INASPECT = 2,
        CXL_SENSITIVITY = 4,
        CXL_MARGIN = 8,
        CXL_SYSOUT = 16
    }
}
