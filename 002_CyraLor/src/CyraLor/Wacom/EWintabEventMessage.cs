/*
 * Wintab window message numbers: WT_PACKET is 32752 and each later name adds one, ending at 32760.
 */
namespace CyraLor.Wacom
{

    internal enum EWintabEventMessage
    {
        WT_PACKET = 32752,
        WT_CTXOPEN,
        WT_CTXCLOSE,
        WT_CTXUPDATE,
        WT_CTXOVERLAP,
        WT_PROXIMITY,
        WT_INFOCHANGE,
        WT_CSRCHANGE,
        WT_PACKETEXT
    }
}
