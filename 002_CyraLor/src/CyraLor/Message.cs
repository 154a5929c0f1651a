/*
 * Each Show first checks the run mode: in CMD mode it writes to the error output and returns
 * without any window, otherwise it opens a modal dialog. The details dialog keeps a read-only text
 * box hidden below the buttons and toggles it with the form height. ShowChoices does not check the
 * run mode. It stacks one button per option and returns the option clicked, or a new Id 0 option
 * when closed.
 */
using System;
using CyraLor.classes;
using System.Drawing;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// The application's message boxes: a plain message, a message with details that the user
    /// can unfold, and a choice among several options.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// One option of ShowChoices. Id 0 is returned when the user closes the dialog without a
        /// choice.
        /// </summary>
        public class ChoiceInfo
        {
            /// <summary>
            /// Id and Text are set only here, so an option cannot change after creation.
            /// </summary>
            public ChoiceInfo(int id, string text)
            {
                Id = id;
                Text = text;
            }

            public int Id { get; private set; }
            public string Text { get; private set; }

            /// <summary>
            /// The option reads as its caption wherever it is turned into a string.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// A console run (CommandLine's CMD mode) writes the message to the error output instead
        /// of waiting for a click.
        /// </summary>
        public static void Show(string text)
        {
            if (CTLocalSettings.GetRunMode() == RUN_MODE.CMD)
            {
                Console.Error.WriteLine(text);
                return;
            }
            MessageBox.Show(text, Application.ProductName);
        }

        public static void Show(string text, string details)
        {
            if (CTLocalSettings.GetRunMode() == RUN_MODE.CMD)
            {
                Console.Error.WriteLine(text + Environment.NewLine + details);
                return;
            }
            using (Form form = new Form())
            {
                form.Text = Application.ProductName;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ClientSize = new Size(420, 130);

                Label label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 70) };
                // Placed at y 125 with height 160, ending at 285: below the collapsed 130-high
                // form and inside the 300-high expanded one.
                TextBox detailsBox = new TextBox { Text = details, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Location = new Point(12, 125), Size = new Size(396, 160), Visible = false };
                Button detailsButton = new Button { Text = "Details", Location = new Point(252, 92), Size = new Size(75, 25) };
                Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 92), Size = new Size(75, 25) };
                detailsButton.Click += (s, e) =>
                {
                    detailsBox.Visible = !detailsBox.Visible;
                    // 300 fits the box's bottom at 285 plus a margin; 130 returns to the
                    // buttons-only size.
                    form.ClientSize = new Size(420, detailsBox.Visible ? 300 : 130);
                };
                form.Controls.AddRange(new Control[] { label, detailsBox, detailsButton, okButton });
                // Enter presses OK, whose DialogResult closes the dialog.
                form.AcceptButton = okButton;
                form.ShowDialog();
            }
        }

        public static ChoiceInfo ShowChoices(string title, ChoiceInfo[] choices, RightToLeft rtl)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.RightToLeft = rtl;
                // Layout is mirrored only for right-to-left; any other value keeps the normal
                // layout.
                form.RightToLeftLayout = rtl == RightToLeft.Yes;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                // 20 plus 31 per option: three options give 113, with buttons at y 10, 41 and 72,
                // the last ending at 97.
                form.ClientSize = new Size(300, 20 + choices.Length * 31);

                // Returned if the user closes the dialog without clicking, so real options should
                // not use Id 0.
                ChoiceInfo selected = new ChoiceInfo(0, string.Empty);
                for (int i = 0; i < choices.Length; i++)
                {
                    // A fresh local each pass, so each click handler keeps its own option rather
                    // than the loop index.
                    ChoiceInfo choice = choices[i];
                    Button button = new Button { Text = choice.Text, Location = new Point(12, 10 + i * 31), Size = new Size(276, 25) };
                    button.Click += (s, e) =>
                    {
                        selected = choice;
                        // Setting DialogResult on the modal form closes it, and ShowChoices then
                        // returns the option.
                        form.DialogResult = DialogResult.OK;
                    };
                    form.Controls.Add(button);
                }
                form.ShowDialog();
                return selected;
            }
        }
    }
}
