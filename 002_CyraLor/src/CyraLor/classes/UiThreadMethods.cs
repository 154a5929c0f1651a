/*
 * Extension method that sets a label's text and colour, moving the call onto the UI thread when it
 * comes from another thread.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CyraLor.classes
{
    public static class UiThreadMethods
    {
        private delegate void ShowMessageCallback(Control ui, Control label,
                                                    string message, KnownColor textColor);
        public static void SpecialShowMessage(this Control ui, Control label,
                                                string message, KnownColor textColor)
        {
            if (label.InvokeRequired)
            {
                ShowMessageCallback d = new ShowMessageCallback(SpecialShowMessage);
                // Re-enters this method on ui's thread, where InvokeRequired is false; Invoke
                // blocks until the label is updated.
                ui.Invoke(d, new object[] { ui, label, message, textColor });
            }
            else
            {
                label.Text = message;
                label.ForeColor = Color.FromKnownColor(textColor);
            }
        }
    }
}
