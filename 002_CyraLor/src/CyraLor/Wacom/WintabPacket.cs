using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    /// <summary>
    /// One Wintab packet. The fields follow the order of the EWintabPacketBit bits, so it matches
    /// a context opened with PK_PKTBITS_ALL as its packet data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WintabPacket
    {
        public HCTX pkContext;
        public uint pkStatus;
        public uint pkTime;
        public uint pkChanged;
        public uint pkSerialNumber;
        public uint pkCursor;
        public uint pkButtons;
        public int pkX;
        public int pkY;
        public int pkZ;
        public WTNormalPressure pkNormalPressure;
        public WTTangentPressure pkTangentPressure;
        public WTOrientation pkOrientation;
        public WTRotation pkRotation;
    }
}
