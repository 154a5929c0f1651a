/*
 * Packet field selector bits, one per field; PK_PKTBITS_ALL (16383) is the OR of all fourteen bits
 * from 1 to 8192, which selects every field.
 */
namespace CyraLor.Wacom
{

    internal enum EWintabPacketBit
    {
        PK_CONTEXT = 1,
        PK_STATUS = 2,
        PK_TIME = 4,
        PK_CHANGED = 8,
        PK_SERIAL_NUMBER = 16,
        PK_CURSOR = 32,
        PK_BUTTONS = 64,
        PK_X = 128,
        PK_Y = 256,
        PK_Z = 512,
        PK_NORMAL_PRESSURE = 1024,
        PK_TANGENT_PRESSURE = 2048,
        PK_ORIENTATION = 4096,
        PK_ROTATION = 8192,
        PK_PKTBITS_ALL = 16383
    }
}
