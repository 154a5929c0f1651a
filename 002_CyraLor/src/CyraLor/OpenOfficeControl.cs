/*
 * Provides a WinForms panel for editing one OpenOffice signature profile. SetProfile fills the
 * certificate and mail-account combos through Filler, loads the named OpenOfficeProfileXML and
 * preselects its stored values. Save validates the name and writes a fresh OpenOfficeProfileXML.
 * Delete removes the matching profile element from the local config XML. After either one, the
 * panel calls ManageProfiles.m_instance to refresh its tree and return to the root, so that shared
 * instance must exist before the buttons are used.
 */
using System;
using System.Windows.Forms;
using CyraLor.classes;
using System.Xml;


namespace CyraLor
{
    public class OpenOfficeControl : System.Windows.Forms.UserControl
    {


        private System.ComponentModel.IContainer components;


        public OpenOfficeControl()
        {
            //This call Is required by the Windows.Forms Designer.
            InitializeComponent();
            // Translation has to follow InitializeComponent, because the controls it relabels are
            // created there.
            Translator.TranslateControl(OpenOfficeSigLabel, "OPEN_OFFICE_SIGNATURE_PROFILE");
            Translator.TranslateControl(ChooseCertLabel, "CHOOSE_CERTIFICATE");
            Translator.TranslateControl(SendByMailCheckBox, "SEND_BY_EMAIL");
            Translator.TranslateControl(EmailAccountsButton, "EMAIL_ACCOUNTS");
            Translator.TranslateControl(SaveButton, "SAVE");
            Translator.TranslateControl(DeleteButton, "DELETE");
            Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
            Translator.TranslateDirection(TopTableLayoutPanel);

        }

        public void SetProfile(string profileName)
        {
            // The combos are filled first so that SetCertificate and SetMail can find the
            // profile's stored values among the items.
            Filler.FillCertificates(certificatesCombo);
            Filler.FillMailAccounts(mailAccountsCombo);
            OpenOfficeProfileXML op = OpenOfficeProfileXML.GetOpenOfficeProfile(profileName);
            Filler.SetCertificate(certificatesCombo, op.certificate);
            Filler.SetMail(mailAccountsCombo, op.mailAccount);
            // useEmail is kept as a string, and only "1" checks the box; "0", a missing value or
            // anything else unchecks it.
            if (op.useEmail == "1")
                SendByMailCheckBox.Checked = true;
            else
                SendByMailCheckBox.Checked = false;

            // "New" is the placeholder name for a blank profile. Any other name is an existing
            // profile, so its name box is locked and Save writes back under the same name.
            if (profileName.Trim() != "New")
            {
                profileTextBox.Text = profileName;
                profileTextBox.Enabled = false;
            }
        }



        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            string name = profileTextBox.Text.Trim();
            errorProvider.Clear();
            if (string.IsNullOrEmpty(name))
            {
                errorProvider.SetError(profileTextBox, "Empty profile name is not permitted.");
                return;
            }
            // The check is case-insensitive after trimming, so "New ", "NEW" and "new" are all
            // rejected as reserved.
            if (name.ToLower().Equals("new"))
            {
                errorProvider.SetError(profileTextBox, "Profile name cannot be 'new'");
                return;
            }

            string certificate;
            string csp;
            string emailAccount = "";
            Filler.GetSelectedCertificate(certificatesCombo, "OpenOfficeProfileControl", out certificate, out csp);
            // With no account selected, an empty string is stored as the mail account.
            if (mailAccountsCombo.SelectedItem != null)
                emailAccount = mailAccountsCombo.SelectedItem as string;

            OpenOfficeProfileXML profile = new OpenOfficeProfileXML {
                    name = profileTextBox.Text,
                    certificate = certificate,
                    csp = csp,
                    useEmail = SendByMailCheckBox.Checked ? "1" : "0",
                    mailAccount = emailAccount
            };

            profile.Save();
            // The tree is rebuilt so the saved profile appears, then the view goes back to the
            // root.
            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();

        }
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (profileTextBox.Text.Trim().Length == 0)
                return;
            XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // The XPath matches every profile element of type openoffice anywhere in the config,
            // whatever its name.
            XmlNodeList nodes = doc.SelectNodes("//profile[@type='openoffice']");
            // If exactly one OpenOffice profile exists, deletion is refused so that one always
            // remains. With zero matches, the loop finds nothing and the method returns without
            // saving.
            if (nodes.Count == 1)
            {
                Message.Show(Program.s_ResourceManager.GetString("CANNOT_DELETE_PROFILE"));
                return;
            }
            XmlNode profileToDelete = null;
            foreach (XmlNode node in nodes)
            {
                // The name match is exact and case-sensitive against the untrimmed text box value.
                if (node.Attributes != null && node.Attributes["name"] != null && node.Attributes["name"].Value == profileTextBox.Text)
                {
                    profileToDelete = node;
                    break;
                }
            }
            if (profileToDelete != null)
                profileToDelete.ParentNode.RemoveChild(profileToDelete);
            else
                return;
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();

        }

        private void mailAccountsButton_Click(object sender, EventArgs e)
        {
            MailAccountsForm mailAccountsForm;
            // The panel is hidden while the modal accounts dialog is open. The current selection
            // is captured before the list is cleared, so it can be reselected after the refill
            // picks up any accounts the dialog added or removed.
            this.Hide();
            mailAccountsForm = new MailAccountsForm();
            mailAccountsForm.ShowDialog();
            string mailAccountSelected = mailAccountsCombo.SelectedItem as string;
            mailAccountsCombo.Items.Clear();
            this.Show();
            this.Focus();
            Filler.FillMailAccounts(mailAccountsCombo);
            mailAccountsCombo.SelectedItem = mailAccountSelected;
        }

        /// <summary>
        /// Runs on every click of the certificate combo: it reloads the list and restores the
        /// previous selection. If the item count changed, it replays ManageProfiles' tree-selection
        /// handler with its stored event args so the profile view is rebuilt. Any exception from
        /// the refill is swallowed.
        /// </summary>
        private void FillCertificatesValues(object sender, EventArgs e)
        {
            int certificatesCount = certificatesCombo.Items.Count;
            object oldValue = certificatesCombo.SelectedItem;

            certificatesCombo.Items.Clear();
            try
            {
                Filler.FillCertificates(certificatesCombo);
                certificatesCombo.SelectedItem = oldValue;

                if (certificatesCount !=certificatesCombo.Items.Count)
                    ManageProfiles.m_instance.profilesTreeView_AfterSelect(null, ManageProfiles.m_instance.currentTreeViewEventArgs);
            }
            catch (Exception)
            {
            }
        }



        #region Component Designer generated code


        private Button DeleteButton;
        private Button SaveButton;
        private Label ProfileNameLabel;
        private TextBox profileTextBox;
        private Label ChooseCertLabel;
        private Label OpenOfficeSigLabel;
        private Button EmailAccountsButton;
        private ComboBox mailAccountsCombo;
        private CheckBox SendByMailCheckBox;
        private TableLayoutPanel TopTableLayoutPanel;


        private ErrorProvider errorProvider;
        private TorreliaUserControls.ComboBoxEx certificatesCombo;

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DeleteButton = new Button();

            DeleteButton.Click += new EventHandler(deleteButton_Click);
            SaveButton = new Button();

            SaveButton.Click += new EventHandler(SaveButton_Click);
            ProfileNameLabel = new Label();
            profileTextBox = new TextBox();
            ChooseCertLabel = new Label();
            OpenOfficeSigLabel = new Label();
            EmailAccountsButton = new Button();

            EmailAccountsButton.Click += new EventHandler(mailAccountsButton_Click);
            mailAccountsCombo = new ComboBox();
            SendByMailCheckBox = new CheckBox();
            TopTableLayoutPanel = new TableLayoutPanel();
            certificatesCombo = new TorreliaUserControls.ComboBoxEx();
            certificatesCombo.Click += new EventHandler(FillCertificatesValues);
            errorProvider = new ErrorProvider(this.components);
            TopTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            //
            //DeleteButton
            //
            DeleteButton.BackColor = System.Drawing.Color.Transparent;
            DeleteButton.BackgroundImage = CyraLor.Resources1.button_grad;
            DeleteButton.ForeColor = System.Drawing.Color.Black;
            DeleteButton.Location = new System.Drawing.Point(155, 358);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new System.Drawing.Size(138, 23);
            DeleteButton.TabIndex = 60;
            DeleteButton.Text = "Delete";
            DeleteButton.UseVisualStyleBackColor = false;
            //
            //SaveButton
            //
            SaveButton.BackColor = System.Drawing.Color.Transparent;
            SaveButton.BackgroundImage = CyraLor.Resources1.button_grad;
            SaveButton.ForeColor = System.Drawing.Color.Black;
            SaveButton.Location = new System.Drawing.Point(15, 358);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new System.Drawing.Size(134, 23);
            SaveButton.TabIndex = 59;
            SaveButton.Text = "Save";
            SaveButton.UseVisualStyleBackColor = false;
            //
            //ProfileNameLabel
            //
            ProfileNameLabel.Location = new System.Drawing.Point(3, 0);
            ProfileNameLabel.Name = "ProfileNameLabel";
            ProfileNameLabel.Size = new System.Drawing.Size(110, 27);
            ProfileNameLabel.TabIndex = 58;
            ProfileNameLabel.Text = "Profile Name";
            ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //profileTextBox
            //
            profileTextBox.Location = new System.Drawing.Point(123, 3);
            profileTextBox.Name = "profileTextBox";
            profileTextBox.Size = new System.Drawing.Size(159, 22);
            profileTextBox.TabIndex = 57;
            //
            //ChooseCertLabel
            //
            ChooseCertLabel.Location = new System.Drawing.Point(3, 28);
            ChooseCertLabel.Name = "ChooseCertLabel";
            ChooseCertLabel.Size = new System.Drawing.Size(110, 27);
            ChooseCertLabel.TabIndex = 52;
            ChooseCertLabel.Text = "Choose a Certificate";
            ChooseCertLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //OpenOfficeSigLabel
            //
            OpenOfficeSigLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
            OpenOfficeSigLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            OpenOfficeSigLabel.ForeColor = System.Drawing.Color.White;
            OpenOfficeSigLabel.Location = new System.Drawing.Point(15, 13);
            OpenOfficeSigLabel.Name = "OpenOfficeSigLabel";
            OpenOfficeSigLabel.Size = new System.Drawing.Size(524, 23);
            OpenOfficeSigLabel.TabIndex = 50;
            OpenOfficeSigLabel.Text = "Open Office Signature Profile";
            OpenOfficeSigLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            //EmailAccountsButton
            //
            EmailAccountsButton.BackColor = System.Drawing.Color.Transparent;
            EmailAccountsButton.BackgroundImage = CyraLor.Resources1.button_grad;
            EmailAccountsButton.ForeColor = System.Drawing.Color.Black;
            EmailAccountsButton.Location = new System.Drawing.Point(295, 60);
            EmailAccountsButton.Name = "EmailAccountsButton";
            EmailAccountsButton.Size = new System.Drawing.Size(117, 23);
            EmailAccountsButton.TabIndex = 78;
            EmailAccountsButton.Text = "eMail Accounts";
            EmailAccountsButton.UseVisualStyleBackColor = false;
            //
            //mailAccountsCombo
            //
            mailAccountsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            mailAccountsCombo.FormattingEnabled = true;
            mailAccountsCombo.Location = new System.Drawing.Point(123, 60);
            mailAccountsCombo.Name = "mailAccountsCombo";
            mailAccountsCombo.Size = new System.Drawing.Size(160, 24);
            mailAccountsCombo.TabIndex = 77;
            //
            //SendByMailCheckBox
            //
            SendByMailCheckBox.Location = new System.Drawing.Point(3, 60);
            SendByMailCheckBox.Name = "SendByMailCheckBox";
            SendByMailCheckBox.Size = new System.Drawing.Size(112, 27);
            SendByMailCheckBox.TabIndex = 76;
            SendByMailCheckBox.Text = "Send by eMail";
            SendByMailCheckBox.UseVisualStyleBackColor = true;
            //
            //TopTableLayoutPanel
            //
            TopTableLayoutPanel.ColumnCount = 3;
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 41.19718f));
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58.80282f));
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 231f));
            TopTableLayoutPanel.Controls.Add(mailAccountsCombo, 1, 2);
            TopTableLayoutPanel.Controls.Add(SendByMailCheckBox, 0, 2);
            TopTableLayoutPanel.Controls.Add(ProfileNameLabel, 0, 0);
            TopTableLayoutPanel.Controls.Add(EmailAccountsButton, 2, 2);
            TopTableLayoutPanel.Controls.Add(profileTextBox, 1, 0);
            TopTableLayoutPanel.Controls.Add(ChooseCertLabel, 0, 1);
            TopTableLayoutPanel.Controls.Add(certificatesCombo, 1, 1);
            TopTableLayoutPanel.Location = new System.Drawing.Point(15, 52);
            TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            TopTableLayoutPanel.RowCount = 3;
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.Size = new System.Drawing.Size(524, 88);
            TopTableLayoutPanel.TabIndex = 79;
            //
            //certificatesCombo
            //
            certificatesCombo.DrawMode = DrawMode.OwnerDrawVariable;
            certificatesCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            certificatesCombo.FormattingEnabled = true;
            certificatesCombo.Location = new System.Drawing.Point(123, 31);
            certificatesCombo.Name = "certificatesCombo";
            certificatesCombo.Size = new System.Drawing.Size(159, 23);
            certificatesCombo.TabIndex = 79;
            //
            //errorProvider
            //
            errorProvider.ContainerControl = this;
            //
            //OpenOfficeControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(TopTableLayoutPanel);
            this.Controls.Add(DeleteButton);
            this.Controls.Add(SaveButton);
            this.Controls.Add(OpenOfficeSigLabel);
            this.Name = "OpenOfficeControl";
            this.Size = new System.Drawing.Size(548, 409);
            TopTableLayoutPanel.ResumeLayout(false);
            TopTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
