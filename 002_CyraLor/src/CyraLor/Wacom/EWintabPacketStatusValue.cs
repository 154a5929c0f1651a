/*
 * Packet status bits, distinct powers of two from 1 to 16, tested with AND.
 */
namespace CyraLor.Wacom
{

    internal enum EWintabPacketStatusValue
    {
        TPS_PROXIMITY = 1,
        TPS_QUEUE_ERR = 2,
        TPS_MARGIN = 4,
        TPS_GRAB = 8,
        TPS_INVERT = 16
    }
}
