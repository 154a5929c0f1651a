/*
 * One axis range, laid out in sequence: minimum, maximum, units and a FIX32 resolution.
 */
namespace CyraLor.Wacom
{

    internal struct WintabAxis
    {
        internal int axMin;
        internal int axMax;
        internal uint axUnits;
        internal FIX32 axResolution;
    }
}
