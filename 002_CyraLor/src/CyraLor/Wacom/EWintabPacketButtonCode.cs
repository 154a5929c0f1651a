/*
 * Button change codes with implicit values: none is 0, up is 1, down is 2.
 */
namespace CyraLor.Wacom
{

    internal enum EWintabPacketButtonCode
    {
        TBN_NONE,
        TBN_UP,
        TBN_DOWN
    }
}
