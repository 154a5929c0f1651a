/*
 * Lets the user edit an expression and a file name and see at once whether the rule would hold.
 * SetRegexText stores the value to look for, fills both boxes and runs the test once. The Test
 * button repeats the test with whatever is in the boxes, always comparing against the value given
 * to SetRegexText.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// Tries a rule on a file name the way MailSender does: the rule holds when one of the
    /// expression's capture groups on the name equals the value (the case of the name ignored).
    /// </summary>
    public class TestRegexForm : Form
    {
        private string m_value = string.Empty;

        private Label RegexLabel;
        private TextBox regexTextBox;
        private Label FileNameLabel;
        private TextBox fileNameTextBox;
        private Button testButton;
        private Label resultLabel;
        private Button OkButton;

        public TestRegexForm()
        {
            InitializeComponent();
            Text = Translator.TranslateWord("TEST_REGEX");
            Translator.TranslateControl(RegexLabel, "EXPRESSION");
            Translator.TranslateControl(FileNameLabel, "ENTER_FILE_NAME");
            Translator.TranslateControl(testButton, "TEST_REGEX");
            Translator.TranslateControl(OkButton, "OK");
        }

        /// <summary>
        /// The file name starts as the value with the extension the expression ends in, e.g.
        /// "invoice.pdf" for ^(.{1,})\.pdf$ and "invoice".
        /// </summary>
        public void SetRegexText(string regex, string value)
        {
            m_value = value;
            regexTextBox.Text = regex;
            // Takes the word after an escaped dot at the very end, with an optional $. For
            // ^(\D{1,})\.pdf$ that is "pdf". Without such an ending, the name is the bare value.
            Match ext = Regex.Match(regex, @"\\\.(\w+)\$?$");
            fileNameTextBox.Text = value + (ext.Success ? "." + ext.Groups[1].Value : string.Empty);
            testButton_Click(null, null);
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            try
            {
                Match m = new Regex(regexTextBox.Text, RegexOptions.IgnoreCase).Match(fileNameTextBox.Text);
                // Skip(1) drops group 0, the whole match. Only the matching ignores case;
                // comparing the group to the value is case-sensitive.
                bool found = m.Groups.Cast<Group>().Skip(1).Any(g => g.Value == m_value);
                resultLabel.Text = Translator.TranslateWord(found ? "MATCH_FOUND" : "MATCH_NOT_FOUND");
                resultLabel.ForeColor = found ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            }
            catch (ArgumentException ex)
            {
                resultLabel.Text = ex.Message;
                resultLabel.ForeColor = System.Drawing.Color.Red;
            }
        }

        private void InitializeComponent()
        {
            RegexLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 16), Name = "RegexLabel", Text = "Expression" };
            regexTextBox = new TextBox { Location = new System.Drawing.Point(190, 13), Name = "regexTextBox", RightToLeft = RightToLeft.No, Size = new System.Drawing.Size(260, 20), TabIndex = 0 };
            FileNameLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 46), Name = "FileNameLabel", Text = "File name" };
            fileNameTextBox = new TextBox { Location = new System.Drawing.Point(190, 43), Name = "fileNameTextBox", RightToLeft = RightToLeft.No, Size = new System.Drawing.Size(260, 20), TabIndex = 1 };
            testButton = new Button { Location = new System.Drawing.Point(190, 73), Name = "testButton", Size = new System.Drawing.Size(90, 25), TabIndex = 2, Text = "Test" };
            testButton.Click += new EventHandler(testButton_Click);
            resultLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(290, 79), Name = "resultLabel" };
            OkButton = new Button { DialogResult = DialogResult.OK, Location = new System.Drawing.Point(375, 110), Name = "OkButton", Size = new System.Drawing.Size(75, 25), TabIndex = 3, Text = "OK" };

            AcceptButton = OkButton;
            CancelButton = OkButton;
            ClientSize = new System.Drawing.Size(464, 147);
            Controls.AddRange(new Control[] { RegexLabel, regexTextBox, FileNameLabel, fileNameTextBox, testButton, resultLabel, OkButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TestRegexForm";
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
