/*
 * Lays out the box by hand and wraps it in a static ShowDialog that disposes the form after use.
 * Buttons are placed from the right, so the shown ones stay flush against the right edge however
 * many captions are empty.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// A message box with an icon and up to three buttons. A button whose caption is empty is not
    /// shown. The first button returns Abort, the second OK and the third Cancel; closing the box
    /// returns Cancel.
    /// </summary>
    public class SpecialMessageBox : Form
    {
        private SpecialMessageBox(string title, string text, string button1, string button2, string button3, Image icon)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(440, 150);
            Translator.TranslateDirection(this);

            PictureBox picture = new PictureBox { Image = icon, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(12, 12), Size = new Size(64, 64) };
            Label label = new Label { Text = text, Location = new Point(88, 12), Size = new Size(340, 90) };
            Controls.Add(picture);
            Controls.Add(label);

            string[] captions = { button1, button2, button3 };
            DialogResult[] results = { DialogResult.Abort, DialogResult.OK, DialogResult.Cancel };
            // Starts one slot past the third button: 12 + 3 * 111 = 345. Each shown button moves
            // one 111-pixel slot left. With all three captions the buttons sit at x = 19, 130 and
            // 241. With only the second caption, that button alone takes x = 241.
            int left = 12 + 3 * 111;
            for (int i = captions.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(captions[i]))
                {
                    continue;
                }
                left -= 111;
                Button button = new Button { Text = captions[i], DialogResult = results[i], Location = new Point(left + 7, 113), Size = new Size(105, 27) };
                Controls.Add(button);
                // Enter presses OK only when the second caption is given; otherwise the box has no
                // accept button.
                if (results[i] == DialogResult.OK)
                {
                    AcceptButton = button;
                }
            }
        }

        public static DialogResult ShowDialog(string title, string text, string button1, string button2, string button3, Image icon)
        {
            using (SpecialMessageBox box = new SpecialMessageBox(title, text, button1, button2, button3, icon))
            {
                DialogResult result = box.ShowDialog();
                return result == DialogResult.None ? DialogResult.Cancel : result;
            }
        }
    }
}
