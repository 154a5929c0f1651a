using System;
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Wintab's LOGCONTEXTA as the driver fills and reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct WintabLogContext
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string lcName;
        public uint lcOptions, lcStatus, lcLocks, lcMsgBase, lcDevice, lcPktRate;
        public uint lcPktData, lcPktMode, lcMoveMask, lcBtnDnMask, lcBtnUpMask;
        public int lcInOrgX, lcInOrgY, lcInOrgZ, lcInExtX, lcInExtY, lcInExtZ;
        public int lcOutOrgX, lcOutOrgY, lcOutOrgZ, lcOutExtX, lcOutExtY, lcOutExtZ;
        public FIX32 lcSensX, lcSensY, lcSensZ;
        public int lcSysMode;
        public int lcSysOrgX, lcSysOrgY, lcSysExtX, lcSysExtY;
        public FIX32 lcSysSensX, lcSysSensY;
    }

    /// <summary>
    /// A tablet context: its settings are changed through the properties and take effect on Open,
    /// which attaches it to the window that receives its packet messages.
    /// </summary>
    internal class CWintabContext
    {
        private WintabLogContext m_logContext;

        public CWintabContext(WintabLogContext logContext)
        {
            m_logContext = logContext;
        }

        public HCTX HCtx { get; private set; }

        public string Name { get => m_logContext.lcName; set => m_logContext.lcName = value; }
        public uint Options { get => m_logContext.lcOptions; set => m_logContext.lcOptions = value; }
        public int OutOrgX { get => m_logContext.lcOutOrgX; set => m_logContext.lcOutOrgX = value; }
        public int OutOrgY { get => m_logContext.lcOutOrgY; set => m_logContext.lcOutOrgY = value; }
        public int OutExtX { get => m_logContext.lcOutExtX; set => m_logContext.lcOutExtX = value; }
        public int OutExtY { get => m_logContext.lcOutExtY; set => m_logContext.lcOutExtY = value; }

        /// <summary>
        /// WT_PACKET and the other messages arrive at lcMsgBase + their offset from WT_PACKET.
        /// </summary>
        public uint MessageBase => m_logContext.lcMsgBase;

        public void Open()
        {
            IntPtr handle = CWintabInfo.WTOpenA(CWintabData.MessageWindow.Handle, ref m_logContext, true);
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Could not open the Wintab context " + Name);
            }
            HCtx = new HCTX(handle);
        }

        public void Close()
        {
            if (HCtx != 0)
            {
                CWintabInfo.WTClose(HCtx.value);
                HCtx = new HCTX(IntPtr.Zero);
            }
        }
    }
}
