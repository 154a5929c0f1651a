/*
 * Edits one PowerPoint signing profile in a WinForms control. SetProfile fills the certificate and
 * mail-account lists, then copies a stored PowerPointProfileXML into the fields. Save builds a new
 * PowerPointProfileXML from those fields and saves it. Delete removes the matching powerpoint
 * profile node from the local config XML. After a save or a delete, the shared
 * ManageProfiles.m_instance tree is refreshed and sent back to its root.
 */
using TorreliaUserControls;
using CyraLor.classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CyraLor
{
    public class PowerPointProfileControl : UserControl
    {

        // Constructor
        public PowerPointProfileControl()
        {

            InitializeComponent();

            Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
            Translator.TranslateControl(ChooseCertificateLabel, "CHOOSE_CERTIFICATE");
            Translator.TranslateControl(SiglevelLabel, "SIGLEVEL");
            Translator.TranslateControl(TsaCheckBox, "TSA_CHECKBOX");
            Translator.TranslateControl(SendByEmailCheckBox, "SEND_BY_EMAIL");
            Translator.TranslateControl(EmailAccountsButton, "EMAIL_ACCOUNTS");
            Translator.TranslateControl(SaveButton, "SAVE");
            Translator.TranslateControl(DeleteButton, "DELETE");
            Translator.TranslateControl(PowerPointSignatureLabel, "POWER_POINT_SIGNATURE_PROFILE");

            Translator.TranslateDirection(MiddleTableLayoutPanel);
            Translator.TranslateDirection(TopTableLayoutPanel);

            // Moving from no selection to index 0 ("XMLDsig") raises
            // sigLevelCombo_SelectedIndexChanged, so a new control starts with the TSA checkbox
            // and URL box disabled.
            sigLevelCombo.SelectedIndex = 0;

        }

        // Set Profile
        public void SetProfile(string profileName)
        {

            // Fill original values
            Filler.FillCertificates(certificatesCombo);
            // The lists are filled before the Set calls below, because those calls select among
            // items that must already be present.
            Filler.FillMailAccounts(mailAccountsCombo);

            // Get Profile
            PowerPointProfileXML p = PowerPointProfileXML.GetPowerPointProfile(profileName);

            // Set Values
            Filler.SetCertificate(certificatesCombo, p.certificate);
            Filler.SetMail(mailAccountsCombo, p.mailAccount);
            SendByEmailCheckBox.Checked = (p.useEmail == "1");

            // Any name other than "New" (after trimming) is shown and locked, so Save writes back
            // under the loaded profile's name.
            if (profileName.Trim() != "New")
            {
                profileTextBox.Text = profileName;
                profileTextBox.Enabled = false;
            }

            TsaCheckBox.Checked = (p.useTSA.Equals("1"));
            tsaServerTextBox.Text = p.tsaURL;
            // Only a listed level is selected (as WinForms on .NET does; Mono would clear the selection).
            if (sigLevelCombo.Items.Contains(p.sigLevel)) sigLevelCombo.SelectedItem = p.sigLevel;


        }

        // Save Button
        private void SaveButton_Click(object sender, EventArgs e)
        {

            string name = profileTextBox.Text.Trim();

            errorProvider.Clear();

            if (string.IsNullOrEmpty(name))
            {
                errorProvider.SetError(profileTextBox, "Empty profile name is not permitted.");
                return;
            }

            // The check uses the trimmed, lower-cased name, so "New", "NEW" and " new " are all
            // rejected, matching the "New" name that SetProfile treats as not yet stored.
            if (name.ToLower().Equals("new"))
            {
                errorProvider.SetError(profileTextBox, "Profile name cannot be 'new'");
                return;
            }

            string cert = "";
            string csp = "";
            string mailaccount = "";

            Filler.GetSelectedCertificate(certificatesCombo, "PowerPointProfileControl", out cert, out csp);

            // With no account selected, mailaccount stays "", not null.
            if (mailAccountsCombo.SelectedItem != null)
            {
                mailaccount = mailAccountsCombo.SelectedItem as string;
            }

            // Flags are written as "1"/"0" strings, the same form SetProfile compares against when
            // loading.
            PowerPointProfileXML p = new PowerPointProfileXML()
            {
                name = profileTextBox.Text,
                sigLevel = sigLevelCombo.SelectedItem as string,
                useTSA = TsaCheckBox.Checked ? "1" : "0",
                tsaURL = tsaServerTextBox.Text,
                certificate = cert,
                csp = csp,
                useEmail = SendByEmailCheckBox.Checked ? "1" : "0",
                mailAccount = mailaccount

            };

            p.Save();
            // The tree is refreshed only after Save returns, so it lists the saved profile.
            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();


        }

        // Delete Button
        private void deleteButton_Click(object sender, EventArgs e)
        {


            // A blank name means there is nothing to match, so nothing is loaded or deleted.
            if (profileTextBox.Text.Trim().Length == 0) return;


            System.Xml.XmlDocument xmldoc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            System.Xml.XmlNodeList nl = xmldoc.SelectNodes("//profile[@type='powerpoint']");

            // The count covers all powerpoint profiles before any name match is found, so with
            // exactly one profile the delete is refused even if its name differs.
            if (nl.Count == 1)
            {
                Message.Show(Program.s_ResourceManager.GetString("CANNOT_DELETE_PROFILE"));
                return;
            }
            System.Xml.XmlNode xn = null;
            // Matching is exact and case-sensitive against the untrimmed text box value, and it
            // stops at the first node whose name attribute matches.
            foreach (System.Xml.XmlNode node in nl)
            {
                System.Xml.XmlAttribute nameAttribute = node.Attributes?["name"];
                if (nameAttribute != null && nameAttribute.Value == profileTextBox.Text)
                {
                    xn = node;
                    break;
                }
            }

            // With no matching node, the method returns without saving the file or touching the
            // tree.
            if (xn != null)
                xn.ParentNode.RemoveChild(xn);
            else
                return;

            SafeXML.SaveXML(xmldoc, CTLocalSettings.GetLocalConfigPath());
            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();


        }

        // e-mail Account
        private void mailAccountsButton_Click(object sender, EventArgs e)
        {

            // The control is hidden while the modal MailAccountsForm is open, and the current
            // selection is kept in s so it can be restored after the list is rebuilt.
            this.Hide();

            MailAccountsForm fs = new MailAccountsForm();
            fs.ShowDialog();
            string s = mailAccountsCombo.SelectedItem as string;

            // The items are cleared before the refill, as FillCertificatesValues also does.
            mailAccountsCombo.Items.Clear();

            this.Show();
            this.Focus();

            Filler.FillMailAccounts(mailAccountsCombo);

            mailAccountsCombo.SelectedItem = s;
        }

        // Set TSA
        private void TSAEnable(bool enable)
        {
            TsaCheckBox.Enabled = enable;
            tsaServerTextBox.Enabled = enable;
        }

        // Sig Level Combo
        private void sigLevelCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enum.Parse is case-sensitive, so each combo item must match a DocSign.SIGLEVEL
            // member name exactly. XMLDsig and XADES_EPES disable the TSA controls, and the four
            // higher levels enable them. Disabling leaves TsaCheckBox.Checked unchanged, so Save
            // still writes its current value.
            switch ((DocSign.SIGLEVEL)Enum.Parse(typeof(DocSign.SIGLEVEL), sigLevelCombo.SelectedItem.ToString()))
            {
                case DocSign.SIGLEVEL.XMLDsig:
                case DocSign.SIGLEVEL.XADES_EPES:
                    TSAEnable(false);
                    break;
                case DocSign.SIGLEVEL.XADES_T:
                case DocSign.SIGLEVEL.XADES_C:
                case DocSign.SIGLEVEL.XAdES_X:
                case DocSign.SIGLEVEL.XAdES_X_L:
                    TSAEnable(true);
                    break;
            }
        }

        // Certificates
        private void FillCertificatesValues(object sender, EventArgs e)
        {

            // Runs on every click of the certificate combo. It reloads the list and restores the
            // previous selection. If the item count changed, it replays the tree's AfterSelect
            // with the stored event args to reload the current view. Any exception is swallowed,
            // which can leave the combo empty after the Clear.
            int oldcount = certificatesCombo.Items.Count;
            object selecteditem = certificatesCombo.SelectedItem;

            certificatesCombo.Items.Clear();
            try
            {
                Filler.FillCertificates(certificatesCombo);
                certificatesCombo.SelectedItem = selecteditem;

                if (oldcount != certificatesCombo.Items.Count)
                {
                    ManageProfiles.m_instance.profilesTreeView_AfterSelect(null, ManageProfiles.m_instance.currentTreeViewEventArgs);
                }
            }
            catch
            {
                
            }

           
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label ProfileNameLabel;
        private System.Windows.Forms.TextBox profileTextBox;
        private System.Windows.Forms.Label ChooseCertificateLabel;
        private System.Windows.Forms.Label PowerPointSignatureLabel;
        private System.Windows.Forms.Button EmailAccountsButton;
        private System.Windows.Forms.ComboBox mailAccountsCombo;
        private System.Windows.Forms.CheckBox SendByEmailCheckBox;
        private TableLayoutPanel TopTableLayoutPanel;
        private TableLayoutPanel MiddleTableLayoutPanel;
        private CheckBox TsaCheckBox;
        private TextBox tsaServerTextBox;
        private Label SiglevelLabel;
        private ComboBox sigLevelCombo;
        private ErrorProvider errorProvider;
        private ComboBoxEx certificatesCombo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Besides placing controls, it wires the button Click handlers, the level
        /// combo's SelectedIndexChanged and the certificate combo's Click refresh, and it lists the
        /// level strings that the Enum.Parse switch depends on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DeleteButton = new Button();
            SaveButton = new Button();
            ProfileNameLabel = new Label();
            profileTextBox = new TextBox();
            ChooseCertificateLabel = new Label();
            PowerPointSignatureLabel = new Label();
            EmailAccountsButton = new Button();
            mailAccountsCombo = new ComboBox();
            SendByEmailCheckBox = new CheckBox();
            TopTableLayoutPanel = new TableLayoutPanel();
            sigLevelCombo = new ComboBox();
            SiglevelLabel = new Label();
            certificatesCombo = new ComboBoxEx();
            MiddleTableLayoutPanel = new TableLayoutPanel();
            TsaCheckBox = new CheckBox();
            tsaServerTextBox = new TextBox();
            errorProvider = new ErrorProvider(components);
            TopTableLayoutPanel.SuspendLayout();
            MiddleTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // DeleteButton
            // 
            DeleteButton.BackColor = Color.Transparent;
            DeleteButton.BackgroundImage = Resources1.button_grad;
            DeleteButton.ForeColor = Color.Black;
            DeleteButton.Location = new Point(155, 358);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new Size(138, 23);
            DeleteButton.TabIndex = 60;
            DeleteButton.Text = "Delete";
            DeleteButton.UseVisualStyleBackColor = false;
            DeleteButton.Click += deleteButton_Click;
            // 
            // SaveButton
            // 
            SaveButton.BackColor = Color.Transparent;
            SaveButton.BackgroundImage = Resources1.button_grad;
            SaveButton.ForeColor = Color.Black;
            SaveButton.Location = new Point(15, 358);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new Size(134, 23);
            SaveButton.TabIndex = 59;
            SaveButton.Text = "Save";
            SaveButton.UseVisualStyleBackColor = false;
            SaveButton.Click += SaveButton_Click;
            // 
            // ProfileNameLabel
            // 
            ProfileNameLabel.Location = new Point(3, 0);
            ProfileNameLabel.Name = "ProfileNameLabel";
            ProfileNameLabel.Size = new Size(151, 24);
            ProfileNameLabel.TabIndex = 58;
            ProfileNameLabel.Text = "Profile Name";
            ProfileNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // profileTextBox
            // 
            profileTextBox.Location = new Point(176, 3);
            profileTextBox.Name = "profileTextBox";
            profileTextBox.Size = new Size(159, 22);
            profileTextBox.TabIndex = 57;
            // 
            // ChooseCertificateLabel
            // 
            ChooseCertificateLabel.Location = new Point(3, 28);
            ChooseCertificateLabel.Name = "ChooseCertificateLabel";
            ChooseCertificateLabel.Size = new Size(151, 24);
            ChooseCertificateLabel.TabIndex = 52;
            ChooseCertificateLabel.Text = "Choose a Certificate";
            ChooseCertificateLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PowerPointSignatureLabel
            // 
            PowerPointSignatureLabel.BackColor = Color.FromArgb(2, 110, 149);
            PowerPointSignatureLabel.Font = new Font("Arial", 12F, FontStyle.Bold);
            PowerPointSignatureLabel.ForeColor = Color.White;
            PowerPointSignatureLabel.Location = new Point(15, 13);
            PowerPointSignatureLabel.Name = "PowerPointSignatureLabel";
            PowerPointSignatureLabel.Size = new Size(524, 23);
            PowerPointSignatureLabel.TabIndex = 50;
            PowerPointSignatureLabel.Text = "PowerPoint Signature Profile";
            PowerPointSignatureLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // EmailAccountsButton
            // 
            EmailAccountsButton.BackColor = Color.Transparent;
            EmailAccountsButton.BackgroundImage = Resources1.button_grad;
            EmailAccountsButton.ForeColor = Color.Black;
            EmailAccountsButton.Location = new Point(336, 31);
            EmailAccountsButton.Name = "EmailAccountsButton";
            EmailAccountsButton.Size = new Size(117, 23);
            EmailAccountsButton.TabIndex = 78;
            EmailAccountsButton.Text = "eMail Accounts";
            EmailAccountsButton.UseVisualStyleBackColor = false;
            EmailAccountsButton.Click += mailAccountsButton_Click;
            // 
            // mailAccountsCombo
            // 
            mailAccountsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            mailAccountsCombo.FormattingEnabled = true;
            mailAccountsCombo.Location = new Point(172, 31);
            mailAccountsCombo.Name = "mailAccountsCombo";
            mailAccountsCombo.Size = new Size(156, 24);
            mailAccountsCombo.TabIndex = 77;
            // 
            // SendByEmailCheckBox
            // 
            SendByEmailCheckBox.Location = new Point(3, 31);
            SendByEmailCheckBox.Name = "SendByEmailCheckBox";
            SendByEmailCheckBox.Size = new Size(151, 24);
            SendByEmailCheckBox.TabIndex = 76;
            SendByEmailCheckBox.Text = "Send by eMail";
            SendByEmailCheckBox.UseVisualStyleBackColor = true;
            // 
            // TopTableLayoutPanel
            // 
            TopTableLayoutPanel.ColumnCount = 2;
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.12236F));
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.87764F));
            TopTableLayoutPanel.Controls.Add(sigLevelCombo, 1, 2);
            TopTableLayoutPanel.Controls.Add(ProfileNameLabel, 0, 0);
            TopTableLayoutPanel.Controls.Add(SiglevelLabel, 0, 2);
            TopTableLayoutPanel.Controls.Add(profileTextBox, 1, 0);
            TopTableLayoutPanel.Controls.Add(ChooseCertificateLabel, 0, 1);
            TopTableLayoutPanel.Controls.Add(certificatesCombo, 1, 1);
            TopTableLayoutPanel.Location = new Point(15, 52);
            TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            TopTableLayoutPanel.RowCount = 3;
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopTableLayoutPanel.Size = new Size(524, 82);
            TopTableLayoutPanel.TabIndex = 79;
            // 
            // sigLevelCombo
            // 
            sigLevelCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            sigLevelCombo.FormattingEnabled = true;
            sigLevelCombo.Items.AddRange(new object[] { "XMLDsig", "XADES_EPES", "XADES_T", "XADES_C", "XAdES_X", "XAdES_X_L" });
            sigLevelCombo.Location = new Point(176, 60);
            sigLevelCombo.Name = "sigLevelCombo";
            sigLevelCombo.Size = new Size(159, 24);
            sigLevelCombo.TabIndex = 86;
            sigLevelCombo.SelectedIndexChanged += sigLevelCombo_SelectedIndexChanged;
            // 
            // SiglevelLabel
            // 
            SiglevelLabel.Location = new Point(3, 57);
            SiglevelLabel.Name = "SiglevelLabel";
            SiglevelLabel.Size = new Size(151, 24);
            SiglevelLabel.TabIndex = 83;
            SiglevelLabel.Text = "Signature Level";
            SiglevelLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // certificatesCombo
            // 
            certificatesCombo.DrawMode = DrawMode.OwnerDrawVariable;
            certificatesCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            certificatesCombo.FormattingEnabled = true;
            certificatesCombo.Location = new Point(176, 31);
            certificatesCombo.Name = "certificatesCombo";
            certificatesCombo.Size = new Size(159, 23);
            certificatesCombo.TabIndex = 87;
            certificatesCombo.Click += FillCertificatesValues;
            // 
            // MiddleTableLayoutPanel
            // 
            MiddleTableLayoutPanel.ColumnCount = 3;
            MiddleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.88757F));
            MiddleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 49.11243F));
            MiddleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
            MiddleTableLayoutPanel.Controls.Add(mailAccountsCombo, 1, 1);
            MiddleTableLayoutPanel.Controls.Add(SendByEmailCheckBox, 0, 1);
            MiddleTableLayoutPanel.Controls.Add(TsaCheckBox, 0, 0);
            MiddleTableLayoutPanel.Controls.Add(tsaServerTextBox, 1, 0);
            MiddleTableLayoutPanel.Controls.Add(EmailAccountsButton, 2, 1);
            MiddleTableLayoutPanel.Location = new Point(15, 154);
            MiddleTableLayoutPanel.Name = "MiddleTableLayoutPanel";
            MiddleTableLayoutPanel.RowCount = 2;
            MiddleTableLayoutPanel.RowStyles.Add(new RowStyle());
            MiddleTableLayoutPanel.RowStyles.Add(new RowStyle());
            MiddleTableLayoutPanel.Size = new Size(524, 57);
            MiddleTableLayoutPanel.TabIndex = 84;
            // 
            // TsaCheckBox
            // 
            TsaCheckBox.Location = new Point(3, 3);
            TsaCheckBox.Name = "TsaCheckBox";
            TsaCheckBox.Size = new Size(151, 18);
            TsaCheckBox.TabIndex = 81;
            TsaCheckBox.Text = "Support TimeStamp";
            TsaCheckBox.UseVisualStyleBackColor = true;
            // 
            // tsaServerTextBox
            // 
            MiddleTableLayoutPanel.SetColumnSpan(tsaServerTextBox, 2);
            tsaServerTextBox.Location = new Point(172, 3);
            tsaServerTextBox.Name = "tsaServerTextBox";
            tsaServerTextBox.Size = new Size(300, 22);
            tsaServerTextBox.TabIndex = 82;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // PowerPointProfileControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            BackColor = Color.AliceBlue;
            Controls.Add(TopTableLayoutPanel);
            Controls.Add(MiddleTableLayoutPanel);
            Controls.Add(DeleteButton);
            Controls.Add(SaveButton);
            Controls.Add(PowerPointSignatureLabel);
            Name = "PowerPointProfileControl";
            Size = new Size(548, 409);
            TopTableLayoutPanel.ResumeLayout(false);
            TopTableLayoutPanel.PerformLayout();
            MiddleTableLayoutPanel.ResumeLayout(false);
            MiddleTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        
    }
}
