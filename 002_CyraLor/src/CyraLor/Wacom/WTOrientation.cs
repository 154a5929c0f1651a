/*
 * Pen orientation as three sequential int fields: azimuth, altitude and twist.
 */
namespace CyraLor.Wacom
{

    internal struct WTOrientation
    {
        public int orAzimuth;
        public int orAltitude;
        public int orTwist;
    }
}
