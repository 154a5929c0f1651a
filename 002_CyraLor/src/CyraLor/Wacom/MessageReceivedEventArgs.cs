using System;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Carries a Wintab window message: for WT_PACKET, WParam is the packet serial and LParam the
    /// context handle.
    /// </summary>
    internal class MessageReceivedEventArgs : EventArgs
    {
        public System.Windows.Forms.Message Message { get; }

        public MessageReceivedEventArgs(System.Windows.Forms.Message message)
        {
            Message = message;
        }
    }
}
