/*
 * Shows one XML signature profile from the local configuration and lets the user edit, save or
 * delete it. SetProfile fills the certificate and mail-account combos through Filler, loads the
 * named profile and copies its fields into the controls. Save checks the name, builds an
 * XMLProfileXML from the controls and saves it. Delete removes the matching profile element of
 * type xml from the config XML and writes the file back. Both then make the shared ManageProfiles
 * instance rebuild its tree and return to the root, while picking a signature level turns the TSA
 * controls on or off.
 */
using TorreliaUserControls;
using CyraLor.classes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CyraLor
{
    public class XMLProfileControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Owns errorProvider, which is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label ProfileNameLabel;
        private System.Windows.Forms.TextBox profileTextBox;
        private System.Windows.Forms.Label ChooseCertLabel;
        private System.Windows.Forms.Label XmlSignatureLabel;
        private System.Windows.Forms.Button EmailAccountsButton;
        private System.Windows.Forms.ComboBox mailAccountsCombo;
        private System.Windows.Forms.CheckBox SendByMailCheckBox;
        private System.Windows.Forms.TableLayoutPanel TopTableLayoutPanel;
        private System.Windows.Forms.CheckBox TsaCheckBox;
        private System.Windows.Forms.TextBox tsaServerTextBox;
        private System.Windows.Forms.Label SignatureLevelLabel;
        private System.Windows.Forms.ComboBox sigLevelCombo;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Its list is rebuilt each time it is clicked (FillCertificatesValues).
        /// </summary>
        private ComboBoxEx certificatesCombo;

        public XMLProfileControl()
        {
            InitializeComponent();
            Translator.TranslateControl(this.XmlSignatureLabel, "XML_SIGNATURE_PROFILE");
            Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
            Translator.TranslateControl(ChooseCertLabel, "CHOOSE_CERTIFICATE");
            Translator.TranslateControl(SignatureLevelLabel, "SIGLEVEL");
            Translator.TranslateControl(TsaCheckBox, "TSA_CHECKBOX");
            Translator.TranslateControl(SendByMailCheckBox, "SEND_BY_EMAIL");
            Translator.TranslateControl(EmailAccountsButton, "EMAIL_ACCOUNTS");
            Translator.TranslateControl(SaveButton, "SAVE");
            Translator.TranslateControl(DeleteButton, "DELETE");
            Translator.TranslateDirection(TopTableLayoutPanel);
            // Selecting index 0 raises SelectedIndexChanged, so "XMLDsig" starts selected with the
            // TSA controls disabled.
            sigLevelCombo.SelectedIndex = 0;
        }

        public void SetProfile(string profileName)
        {
            // The lists are filled before the profile is read, so the stored certificate and mail
            // account are matched against filled combos.
            Filler.FillCertificates(certificatesCombo);
            Filler.FillMailAccounts(mailAccountsCombo);
            XMLProfileXML profile = XMLProfileXML.GetXMLProfile(profileName);

            Filler.SetCertificate(certificatesCombo, profile.certificate);
            Filler.SetMail(mailAccountsCombo, profile.mailAccount);
            // Flags are stored as strings, and only "1" counts as checked.
            SendByMailCheckBox.Checked = (profile.useEmail == "1");
            
            // "New" means a profile being created; any other name is shown and locked, so saving
            // writes back under the same name.
            if (profileName.Trim() != "New")
            {
                profileTextBox.Text = profileName;
                profileTextBox.Enabled = false;
            }

            TsaCheckBox.Checked = profile.useTSA.Equals("1");
            tsaServerTextBox.Text = profile.tsaURL;
            // Only a listed level is selected (as WinForms on .NET does; Mono would clear the selection).
            if (sigLevelCombo.Items.Contains(profile.sigLevel)) sigLevelCombo.SelectedItem = profile.sigLevel;
        }

        void SaveButton_Click(object sender, System.EventArgs e)
        {
            string newProfileName = profileTextBox.Text.Trim();

            errorProvider.Clear();
            // The name is checked after trimming, so whitespace alone is refused.
            if (String.IsNullOrEmpty(newProfileName))
            {
                errorProvider.SetError(profileTextBox, "Empty profile name is not permitted.");
                return;
            }

            // The check ignores case: "New" and "NEW" are refused too, because that name marks a
            // profile being created.
            if (newProfileName.ToLower().Equals("new"))
            {
                errorProvider.SetError(profileTextBox, "Profile name cannot be 'new'");
                return;
            }

            string cert, csp;
            string mailAccount = "";

            // The certificate and its CSP come back through the out parameters for the current
            // selection.
            Filler.GetSelectedCertificate(certificatesCombo, "XMLProfileControl", out cert, out csp);

            // With no account selected, an empty string is stored.
            if (mailAccountsCombo.SelectedItem != null)
            {
                mailAccount = (mailAccountsCombo.SelectedItem as string);
            }

            XMLProfileXML theNewProfile = new XMLProfileXML();

            theNewProfile.name = profileTextBox.Text;
            // Stored as the item text, or null when nothing is selected.
            theNewProfile.sigLevel = sigLevelCombo.SelectedItem as string;
            theNewProfile.useTSA = TsaCheckBox.Checked ? "1" : "0";
            theNewProfile.tsaURL = tsaServerTextBox.Text;
            theNewProfile.certificate = cert;
            theNewProfile.csp = csp;
            theNewProfile.useEmail = SendByMailCheckBox.Checked ? "1" : "0";
            theNewProfile.mailAccount = mailAccount;
            theNewProfile.Save();

            // The tree is refreshed before moving to the root, so the saved profile is listed.
            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }

        void deleteButton_Click(object sender, System.EventArgs e)
        {
            // A blank name means there is nothing to delete.
            if (profileTextBox.Text.Trim().Length == 0)
            {
                return;
            }
            System.Xml.XmlDocument config = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

            System.Xml.XmlNodeList nodeList = config.SelectNodes("//profile[@type='xml']");

            // With exactly one xml profile left, deleting is refused, so at least one remains.
            if (nodeList.Count == 1)
            {
                Message.Show(Translator.TranslateWord("CANNOT_DELETE_PROFILE"));
                return;
            }
            
            System.Xml.XmlNode node = null;
            foreach (System.Xml.XmlNode candidate in nodeList)
            {
                // Only the first element whose name attribute exactly equals the text box is
                // taken.
                if (candidate.Attributes != null && candidate.Attributes["name"] != null && candidate.Attributes["name"].Value == profileTextBox.Text)
                {
                    node = candidate;
                    break;
                }
            }
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
            }
            else
            {
                // With no match, the file is not rewritten and the tree is left as it is.
                return;
            }

            SafeXML.SaveXML(config, CTLocalSettings.GetLocalConfigPath());

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }


        void mailAccountsButton_Click(object sender, System.EventArgs e)
        {
            // The control is hidden while the modal accounts dialog runs. The selection is saved
            // after the dialog closes and set again after the list is refilled, because accounts
            // may have been added or removed.
            this.Hide();
            MailAccountsForm mailAccountsForm = new MailAccountsForm();
            mailAccountsForm.ShowDialog();
            string mailAccount = mailAccountsCombo.SelectedItem as string;
            mailAccountsCombo.Items.Clear();
            this.Show();
            this.Focus();
            Filler.FillMailAccounts(mailAccountsCombo);
            mailAccountsCombo.SelectedItem = mailAccount;
        }


        /// <summary>
        /// Both controls change together, and the check state is kept. A disabled but checked box
        /// still saves "1".
        /// </summary>
        void TSAEnable(bool enable)
        {
            TsaCheckBox.Enabled = enable;
            tsaServerTextBox.Enabled = enable;
        }


        void sigLevelCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The item text is parsed as a DocSign.SIGLEVEL name. XMLDsig and XAdES_BES disable
            // TSA, EPES, T, C and X enable it, and any other level leaves the state as it is.
            DocSign.SIGLEVEL selected = (DocSign.SIGLEVEL)Enum.Parse(typeof(DocSign.SIGLEVEL), sigLevelCombo.SelectedItem.ToString());

            switch (selected)
            {
                case DocSign.SIGLEVEL.XMLDsig:
                case DocSign.SIGLEVEL.XAdES_BES:
                    TSAEnable(false);
                    break;

                case DocSign.SIGLEVEL.XAdES_EPES:
                case DocSign.SIGLEVEL.XAdES_T:
                case DocSign.SIGLEVEL.XAdES_C:
                case DocSign.SIGLEVEL.XAdES_X:
                    TSAEnable(true);
                    break;
            };
        }
        private void FillCertificatesValues(object sender, System.EventArgs e)
        {
            // The count and selection are saved before clearing so the selection can be set again
            // after the refill. A different count means certificates were added or removed.
            int certificateCount = certificatesCombo.Items.Count;
            object selectedCertificate = certificatesCombo.SelectedItem;
            certificatesCombo.Items.Clear();
            // An exception from Filler is swallowed, so the click never fails, but the list may
            // stay emptied.
            try
            {
                Filler.FillCertificates(certificatesCombo);
                certificatesCombo.SelectedItem = selectedCertificate;
                if (certificateCount != certificatesCombo.Items.Count)
                {
                    // The certificate list has changed so we must refresh the other panels
                    ManageProfiles.m_instance.profilesTreeView_AfterSelect(null, ManageProfiles.m_instance.currentTreeViewEventArgs);
                }
            }
            catch { }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table has five rows: name, certificate, level, TSA and mail. The Save and Delete
        /// buttons sit below it.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ProfileNameLabel = new System.Windows.Forms.Label();
            this.profileTextBox = new System.Windows.Forms.TextBox();
            this.ChooseCertLabel = new System.Windows.Forms.Label();
            this.XmlSignatureLabel = new System.Windows.Forms.Label();
            this.EmailAccountsButton = new System.Windows.Forms.Button();
            this.mailAccountsCombo = new System.Windows.Forms.ComboBox();
            this.SendByMailCheckBox = new System.Windows.Forms.CheckBox();
            this.TopTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tsaServerTextBox = new System.Windows.Forms.TextBox();
            this.sigLevelCombo = new System.Windows.Forms.ComboBox();
            this.SignatureLevelLabel = new System.Windows.Forms.Label();
            this.TsaCheckBox = new System.Windows.Forms.CheckBox();
            this.certificatesCombo = new TorreliaUserControls.ComboBoxEx();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.TopTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this.DeleteButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.DeleteButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteButton.Location = new System.Drawing.Point(155, 358);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(138, 23);
            this.DeleteButton.TabIndex = 60;
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.UseVisualStyleBackColor = false;
            this.DeleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.SaveButton.ForeColor = System.Drawing.Color.Black;
            this.SaveButton.Location = new System.Drawing.Point(15, 358);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(134, 23);
            this.SaveButton.TabIndex = 59;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ProfileNameLabel
            // 
            this.ProfileNameLabel.Location = new System.Drawing.Point(3, 0);
            this.ProfileNameLabel.Name = "ProfileNameLabel";
            this.ProfileNameLabel.Size = new System.Drawing.Size(152, 24);
            this.ProfileNameLabel.TabIndex = 58;
            this.ProfileNameLabel.Text = "Profile Name";
            this.ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profileTextBox
            // 
            this.profileTextBox.Location = new System.Drawing.Point(161, 3);
            this.profileTextBox.Name = "profileTextBox";
            this.profileTextBox.Size = new System.Drawing.Size(159, 22);
            this.profileTextBox.TabIndex = 57;
            // 
            // ChooseCertLabel
            // 
            this.ChooseCertLabel.Location = new System.Drawing.Point(3, 28);
            this.ChooseCertLabel.Name = "ChooseCertLabel";
            this.ChooseCertLabel.Size = new System.Drawing.Size(152, 24);
            this.ChooseCertLabel.TabIndex = 52;
            this.ChooseCertLabel.Text = "Choose a Certificate";
            this.ChooseCertLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // XmlSignatureLabel
            // 
            this.XmlSignatureLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
            this.XmlSignatureLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.XmlSignatureLabel.ForeColor = System.Drawing.Color.White;
            this.XmlSignatureLabel.Location = new System.Drawing.Point(15, 13);
            this.XmlSignatureLabel.Name = "XmlSignatureLabel";
            this.XmlSignatureLabel.Size = new System.Drawing.Size(524, 23);
            this.XmlSignatureLabel.TabIndex = 50;
            this.XmlSignatureLabel.Text = "XML Signature Profile";
            this.XmlSignatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // EmailAccountsButton
            // 
            this.EmailAccountsButton.BackColor = System.Drawing.Color.Transparent;
            this.EmailAccountsButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.EmailAccountsButton.ForeColor = System.Drawing.Color.Black;
            this.EmailAccountsButton.Location = new System.Drawing.Point(326, 118);
            this.EmailAccountsButton.Name = "EmailAccountsButton";
            this.EmailAccountsButton.Size = new System.Drawing.Size(117, 23);
            this.EmailAccountsButton.TabIndex = 78;
            this.EmailAccountsButton.Text = "eMail Accounts";
            this.EmailAccountsButton.UseVisualStyleBackColor = false;
            this.EmailAccountsButton.Click += new System.EventHandler(this.mailAccountsButton_Click);
            // 
            // mailAccountsCombo
            // 
            this.mailAccountsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mailAccountsCombo.FormattingEnabled = true;
            this.mailAccountsCombo.Location = new System.Drawing.Point(161, 118);
            this.mailAccountsCombo.Name = "mailAccountsCombo";
            this.mailAccountsCombo.Size = new System.Drawing.Size(156, 24);
            this.mailAccountsCombo.TabIndex = 77;
            // 
            // SendByMailCheckBox
            // 
            this.SendByMailCheckBox.Location = new System.Drawing.Point(3, 118);
            this.SendByMailCheckBox.Name = "SendByMailCheckBox";
            this.SendByMailCheckBox.Size = new System.Drawing.Size(152, 24);
            this.SendByMailCheckBox.TabIndex = 76;
            this.SendByMailCheckBox.Text = "Send by eMail";
            this.SendByMailCheckBox.UseVisualStyleBackColor = true;
            // 
            // TopTableLayoutPanel
            // 
            this.TopTableLayoutPanel.ColumnCount = 3;
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.78788F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.21212F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.TopTableLayoutPanel.Controls.Add(this.mailAccountsCombo, 1, 4);
            this.TopTableLayoutPanel.Controls.Add(this.SendByMailCheckBox, 0, 4);
            this.TopTableLayoutPanel.Controls.Add(this.tsaServerTextBox, 1, 3);
            this.TopTableLayoutPanel.Controls.Add(this.sigLevelCombo, 1, 2);
            this.TopTableLayoutPanel.Controls.Add(this.ProfileNameLabel, 0, 0);
            this.TopTableLayoutPanel.Controls.Add(this.SignatureLevelLabel, 0, 2);
            this.TopTableLayoutPanel.Controls.Add(this.profileTextBox, 1, 0);
            this.TopTableLayoutPanel.Controls.Add(this.EmailAccountsButton, 2, 4);
            this.TopTableLayoutPanel.Controls.Add(this.ChooseCertLabel, 0, 1);
            this.TopTableLayoutPanel.Controls.Add(this.TsaCheckBox, 0, 3);
            this.TopTableLayoutPanel.Controls.Add(this.certificatesCombo, 1, 1);
            this.TopTableLayoutPanel.Location = new System.Drawing.Point(15, 52);
            this.TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            this.TopTableLayoutPanel.RowCount = 5;
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.Size = new System.Drawing.Size(524, 140);
            this.TopTableLayoutPanel.TabIndex = 79;
            // 
            // tsaServerTextBox
            // 
            this.TopTableLayoutPanel.SetColumnSpan(this.tsaServerTextBox, 2);
            this.tsaServerTextBox.Location = new System.Drawing.Point(161, 90);
            this.tsaServerTextBox.Name = "tsaServerTextBox";
            this.tsaServerTextBox.Size = new System.Drawing.Size(286, 22);
            this.tsaServerTextBox.TabIndex = 82;
            // 
            // sigLevelCombo
            // 
            this.sigLevelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sigLevelCombo.FormattingEnabled = true;
            this.sigLevelCombo.Items.AddRange(new object[] {
            "XMLDsig",
            "XADES_EPES",
            "XADES_T",
            "XADES_C",
            "XAdES_X",
            "XAdES_X_L"});
            this.sigLevelCombo.Location = new System.Drawing.Point(161, 60);
            this.sigLevelCombo.Name = "sigLevelCombo";
            this.sigLevelCombo.Size = new System.Drawing.Size(159, 24);
            this.sigLevelCombo.TabIndex = 86;
            this.sigLevelCombo.SelectedIndexChanged += new System.EventHandler(this.sigLevelCombo_SelectedIndexChanged);
            // 
            // SignatureLevelLabel
            // 
            this.SignatureLevelLabel.Location = new System.Drawing.Point(3, 57);
            this.SignatureLevelLabel.Name = "SignatureLevelLabel";
            this.SignatureLevelLabel.Size = new System.Drawing.Size(152, 24);
            this.SignatureLevelLabel.TabIndex = 83;
            this.SignatureLevelLabel.Text = "Signature Level";
            this.SignatureLevelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TsaCheckBox
            // 
            this.TsaCheckBox.Location = new System.Drawing.Point(3, 90);
            this.TsaCheckBox.Name = "TsaCheckBox";
            this.TsaCheckBox.Size = new System.Drawing.Size(152, 18);
            this.TsaCheckBox.TabIndex = 81;
            this.TsaCheckBox.Text = "Support TimeStamp";
            this.TsaCheckBox.UseVisualStyleBackColor = true;
            // 
            // certificatesCombo
            // 
            this.certificatesCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.certificatesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certificatesCombo.FormattingEnabled = true;
            this.certificatesCombo.Location = new System.Drawing.Point(161, 31);
            this.certificatesCombo.Name = "certificatesCombo";
            this.certificatesCombo.Size = new System.Drawing.Size(159, 23);
            this.certificatesCombo.TabIndex = 87;
            this.certificatesCombo.Click += new System.EventHandler(this.FillCertificatesValues);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // XMLProfileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.TopTableLayoutPanel);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.XmlSignatureLabel);
            this.Name = "XMLProfileControl";
            this.Size = new System.Drawing.Size(548, 409);
            this.TopTableLayoutPanel.ResumeLayout(false);
            this.TopTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
