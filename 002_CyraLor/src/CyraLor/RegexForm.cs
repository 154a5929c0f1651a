/*
 * Builds a fixed dialog with one radio button per preset expression, the first checked from the
 * start, and on OK stores the checked choice as a one-based index. Cancel closes without touching
 * selectedRegex, so it keeps its earlier value.
 */
using System;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// Lets the user pick one of the preset file-name expressions. selectedRegex is 1, 2 or 3 in
    /// the order of the choices; MailRules turns it into the expression.
    /// </summary>
    public class RegexForm : Form
    {
        public int selectedRegex = 1;

        private RadioButton[] m_choices;
        private Button OkButton;
        private Button cancelButton;

        public RegexForm()
        {
            InitializeComponent();
            Text = Translator.TranslateWord("REGULAR_EXPRESSION");
            Translator.TranslateControl(OkButton, "OK");
            Translator.TranslateControl(cancelButton, "CANCEL");
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // FindIndex gives -1 if none is checked, which would store 0.
            selectedRegex = Array.FindIndex(m_choices, c => c.Checked) + 1;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            string[] texts =
            {
                @"Any file name:  ^(.{1,})\.pdf$",
                @"File name containing 12345:  ^(.*(12345).*)\.pdf$",
                @"File name without digits:  ^(\D{1,})\.pdf$",
            };
            m_choices = new RadioButton[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                m_choices[i] = new RadioButton();
                m_choices[i].AutoSize = true;
                m_choices[i].Location = new System.Drawing.Point(16, 16 + i * 28);
                m_choices[i].Name = "regexRadioButton" + (i + 1);
                m_choices[i].RightToLeft = RightToLeft.No;
                m_choices[i].Text = texts[i];
                m_choices[i].TabIndex = i;
                Controls.Add(m_choices[i]);
            }
            m_choices[0].Checked = true;

            OkButton = new Button();
            OkButton.Location = new System.Drawing.Point(206, 110);
            OkButton.Name = "OkButton";
            OkButton.Size = new System.Drawing.Size(75, 25);
            OkButton.TabIndex = 3;
            OkButton.Text = "OK";
            OkButton.Click += new EventHandler(okButton_Click);

            cancelButton = new Button();
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(287, 110);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 25);
            cancelButton.TabIndex = 4;
            cancelButton.Text = "Cancel";

            AcceptButton = OkButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(378, 150);
            Controls.Add(OkButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RegexForm";
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
