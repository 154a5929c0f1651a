/*
 * Fills a drop-down with the profile names ProfileXML returns for one document type, and on OK
 * hands back the chosen name. Init must run before the dialog is shown, or the list stays empty.
 * The caller should read m_selectedProfile only after a DialogResult of OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyraLor.classes;

namespace CyraLor
{
    /// <summary>
    /// Asks which profile of a document type to sign with; the choice is in m_selectedProfile.
    /// </summary>
    public class SelectProfile : Form
    {
        public string m_selectedProfile;

        private Label promptLabel;
        private ComboBox profilesComboBox;
        private Button okButton;
        private Button cancelButton;

        public SelectProfile()
        {
            InitializeComponent();
            Translator.TranslateControl(promptLabel, "PLEASE_SELECT_PROFILE");
            Translator.TranslateControl(okButton, "OK");
            Translator.TranslateControl(cancelButton, "CANCEL");
            this.Text = Translator.TranslateWord("PROFILE");
        }

        public void Init(string documentType)
        {
            profilesComboBox.Items.Clear();
            profilesComboBox.Items.AddRange(ProfileXML.GetProfileNames(documentType));
            // With no profiles nothing is selected. SelectedItem is then null, OK returns early,
            // and only Cancel closes the dialog.
            if (profilesComboBox.Items.Count > 0)
                profilesComboBox.SelectedIndex = 0;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            m_selectedProfile = profilesComboBox.SelectedItem as string;
            if (m_selectedProfile == null)
                return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.promptLabel = new Label();
            this.profilesComboBox = new ComboBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.promptLabel.BackColor = Color.Transparent;
            this.promptLabel.Location = new Point(20, 15);
            this.promptLabel.Size = new Size(280, 20);
            this.profilesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.profilesComboBox.Location = new Point(20, 40);
            this.profilesComboBox.Size = new Size(280, 21);
            this.okButton.BackgroundImage = Resources1.button_grad;
            this.okButton.Location = new Point(120, 75);
            this.okButton.Size = new Size(85, 23);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.BackgroundImage = Resources1.button_grad;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(215, 75);
            this.cancelButton.Size = new Size(85, 23);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.BackColor = Color.AliceBlue;
            this.ClientSize = new Size(320, 112);
            this.Controls.Add(this.promptLabel);
            this.Controls.Add(this.profilesComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectProfile";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
