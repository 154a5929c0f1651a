/*
 * Axis selectors for Wintab queries: X is 12, Y 13 and Z 14.
 */
namespace CyraLor.Wacom
{

    internal enum EAxisDimension
    {
        AXIS_X = 12,
        AXIS_Y,
        AXIS_Z
    }
}
