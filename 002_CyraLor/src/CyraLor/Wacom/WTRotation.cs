/*
 * Pen rotation as three sequential int fields: pitch, roll and yaw.
 */
namespace CyraLor.Wacom
{

    internal struct WTRotation
    {
        public int rotPitch;
        public int rotRoll;
        public int rotYaw;
    }
}
