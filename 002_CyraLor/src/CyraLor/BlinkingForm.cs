using System.Drawing;
using System.Windows.Forms;
using CyraLor.classes;

namespace CyraLor
{
    /// <summary>
    /// Small borderless window over the signing form whose label BlinkingControlUtil blinks while
    /// files are signed; BlinkingControlUtil disposes it when the signing ends.
    /// </summary>
    public class BlinkingForm : Form, IBlinkingControlParent
    {
        private readonly Label m_label = new Label();

        public Control BlinkingControl => m_label;

        public BlinkingForm()
        {
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            m_label.Font = new Font(Font.FontFamily, 11F, FontStyle.Bold);
            Controls.Add(m_label);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.AliceBlue;
            ClientSize = new Size(260, 60);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            if (Owner != null)
                Location = new Point(Owner.Left + (Owner.Width - Width) / 2, Owner.Top + (Owner.Height - Height) / 2);
        }
    }
}
