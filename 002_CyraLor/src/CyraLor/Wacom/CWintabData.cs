using System;
using System.Windows.Forms;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Packet data of one open context: the packet messages come to a hidden window and are
    /// handed to the handler set with SetWTPacketEventHandler.
    /// </summary>
    internal class CWintabData
    {
        private readonly CWintabContext m_context;
        private EventHandler<MessageReceivedEventArgs> m_handler;

        /// <summary>
        /// The one hidden window every context sends its messages to.
        /// </summary>
        internal static readonly WintabMessageWindow MessageWindow = new WintabMessageWindow();

        public CWintabData(CWintabContext context)
        {
            m_context = context;
        }

        public void SetWTPacketEventHandler(EventHandler<MessageReceivedEventArgs> handler)
        {
            if (m_handler != null)
            {
                MessageWindow.MessageReceived -= OnMessage;
            }
            m_handler = handler;
            MessageWindow.MessageReceived += OnMessage;
        }

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            if ((uint)e.Message.Msg == m_context.MessageBase && e.Message.LParam.ToInt64() == m_context.HCtx)
            {
                m_handler?.Invoke(this, e);
            }
        }

        /// <summary>
        /// A packet whose pkContext is zero when the driver no longer holds that serial.
        /// </summary>
        public WintabPacket GetDataPacket(uint serial)
        {
            WintabPacket packet = new WintabPacket();
            if (!CWintabInfo.WTPacket(m_context.HCtx.value, serial, ref packet))
            {
                packet.pkContext = new HCTX(IntPtr.Zero);
            }
            return packet;
        }

        internal class WintabMessageWindow : NativeWindow
        {
            public event EventHandler<MessageReceivedEventArgs> MessageReceived;

            public WintabMessageWindow()
            {
                CreateHandle(new CreateParams());
            }

            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                if (m.Msg >= (int)EWintabEventMessage.WT_PACKET && m.Msg <= (int)EWintabEventMessage.WT_PACKETEXT)
                {
                    MessageReceived?.Invoke(this, new MessageReceivedEventArgs(m));
                }
                base.WndProc(ref m);
            }
        }
    }
}
