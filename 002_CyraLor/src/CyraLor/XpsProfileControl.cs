/*
 * Edits one XPS signature profile: the constructor translates labels and picks default choices,
 * SetProfile fills the certificate and mail lists and loads a stored profile into the fields, and
 * the Save and Delete handlers write the profile back or remove it before asking ManageProfiles to
 * refresh its tree and return to the root. Choosing a signature level turns the timestamp checkbox
 * and server box on or off. The certificate list is reloaded on each click so certificates added
 * since the control opened appear.
 */
using System;
using System.Windows.Forms;
using CyraLor.classes;
using System.Xml;

namespace CyraLor
{
    public partial class XpsProfileControl : UserControl
    {
        public XpsProfileControl()
        {
            // The designer must create the controls before they can be translated or given a
            // selection.
            InitializeComponent();

            Translator.TranslateControl(XpsSignatureLabel, "XPS_SIGNATURE_PROFILE");
            Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
            Translator.TranslateControl(ChooseCertificateLabel, "CHOOSE_CERTIFICATE");
            Translator.TranslateControl(SiglevelLabel, "SIGLEVEL");
            Translator.TranslateControl(IntentLabel, "INTENT");
            Translator.TranslateControl(LocationLabel, "LOCATION");
            Translator.TranslateControl(RestrictionLabel, "RESTRICTION");
            Translator.TranslateControl(TsaCheckBox, "TSA_CHECKBOX");
            Translator.TranslateControl(SendByMailLabel, "SEND_BY_EMAIL");
            Translator.TranslateControl(EmailAccountsButton, "EMAIL_ACCOUNTS");
            Translator.TranslateControl(SaveButton, "SAVE");
            Translator.TranslateControl(DeleteButton, "DELETE");
            Translator.TranslateDirection(TopTableLayoutPanel);
            Translator.TranslateDirection(TsaTableLayoutPanel);
            Translator.TranslateDirection(EmailTableLayoutPanel);
            // Both lists start at index 0, so Save can always read a restriction and the level
            // handler always has an item to parse; the level assignment fires that handler once.
            restrictionsComboBox.SelectedIndex = 0;
            sigLevelCombo.SelectedIndex = 0;

        }

        /// <summary>
        /// Expects a stored profile name or "New"; the returned profile's useEmail and useTSA are
        /// compared as strings, so they must not be null.
        /// </summary>
        public void SetProfile(string profileName)
        {
            
                Filler.FillCertificates(this.certificatesCombo);
                Filler.FillMailAccounts(this.mailAccountsCombo);
                XpsProfileXML xpsProfile = XpsProfileXML.GetXpsProfile(profileName);

                Filler.SetCertificate(this.certificatesCombo, xpsProfile.certificate);
                Filler.SetMail(this.mailAccountsCombo, xpsProfile.mailAccount);
                this.SendByMailLabel.Checked = xpsProfile.useEmail == "1";

                // A "New" profile keeps the name box empty and editable; an existing one shows its
                // name locked, so Save overwrites it rather than creating a new name.
                if (profileName.Trim() != "New")
                {
                    this.profileTextBox.Text = profileName;
                    this.profileTextBox.Enabled = false;
                    // A default only; it is replaced below when the stored restriction is one of
                    // the listed values.
                    this.restrictionsComboBox.SelectedItem = "None";
                }
               
                // Checked is set before the level, which only changes Enabled, so a stored "1"
                // stays checked even when the level then disables the box.
                TsaCheckBox.Checked = xpsProfile.useTSA.Equals("1");
                tsaServerTextBox.Text = xpsProfile.tsaURL;
                // Assigning the level fires the selection handler, which enables or disables the
                // timestamp fields for it.
                // Only a listed level is selected (as WinForms on .NET does; Mono would clear the selection).
                if (sigLevelCombo.Items.Contains(xpsProfile.sigLevel)) sigLevelCombo.SelectedItem = xpsProfile.sigLevel;
                intentTextBox.Text = xpsProfile.intent;
                locationTextBox.Text = xpsProfile.location;
                // Values not in the list leave the current choice in place.
                if (restrictionsComboBox.Items.Contains(xpsProfile.restriction)) restrictionsComboBox.SelectedItem = xpsProfile.restriction;            
        }

        #region Event Handlers
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // The name is trimmed only for checking: "  " is refused as empty, and "New", "NEW"
            // and "new" all clash with the entry SetProfile uses for a blank profile.
            string profileName = this.profileTextBox.Text.Trim();
            this.errorProvider.Clear();
            if (string.IsNullOrEmpty(profileName))
            {
                this.errorProvider.SetError(this.profileTextBox, "Empty profile name is not permitted.");
                return;
            }

            if (profileName.ToLower().Equals("new"))
            {
                errorProvider.SetError(this.profileTextBox, "Profile name cannot be 'new'");
                return;
            }

            string csp = "";
            string certificate = "";
            string mailAccount = "";
            // Writes the chosen certificate and its provider into the two out values.
            Filler.GetSelectedCertificate(this.certificatesCombo, "XpsProfileControl", out certificate, out csp);

            if (mailAccountsCombo.SelectedItem != null)
            {
                mailAccount = mailAccountsCombo.SelectedItem as string;
            }

            // Flags are stored as "1"/"0", the same strings SetProfile compares against when
            // loading.
            XpsProfileXML xpsProfile = new XpsProfileXML
            {
                name = profileTextBox.Text,
                sigLevel = sigLevelCombo.SelectedItem as string,
                useTSA = (TsaCheckBox.Checked == true) ? "1" : "0",
                tsaURL = tsaServerTextBox.Text,
                certificate = certificate,
                csp = csp,
                useEmail = SendByMailLabel.Checked == true ? "1" : "0",
                mailAccount = mailAccount,
                intent = intentTextBox.Text,
                location = locationTextBox.Text,
                restriction = restrictionsComboBox.SelectedItem.ToString()
            };
            xpsProfile.Save();

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            string profileName = this.profileTextBox.Text.Trim();
            if (profileName.Length == 0)
                return;

            XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

            // Refuses to delete the only XPS profile, so at least one always remains in the file.
            if (doc.SelectNodes("//profile[@type='xps']").Count == 1)
            {
                Message.Show(Translator.TranslateWord("CANNOT_DELETE_PROFILE"));
                return;
            }

            XmlNode node = null;
            foreach (XmlNode candidate in doc.SelectNodes("//profile[@type='xps']"))
            {
                // Compared against the untrimmed text, exactly and case-sensitively.
                if (candidate.Attributes?["name"]?.Value == this.profileTextBox.Text)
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
                // No match means nothing changed, so the file is left unsaved and the tree
                // untouched.
                return;
            }

            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }

        private void mailAccountsButton_Click(object sender, EventArgs e)
        {
            // The control is hidden while the modal account editor is open and shown again
            // afterwards.
            Hide();

            MailAccountsForm mailAccountsForm = new MailAccountsForm();
            mailAccountsForm.ShowDialog();
            // The selection is read before the list is cleared, because clearing drops it.
            string selectedMailAccount = mailAccountsCombo.SelectedItem as string;
            mailAccountsCombo.Items.Clear();

            Show();
            Focus();

            Filler.FillMailAccounts(this.mailAccountsCombo);
            // Restores the earlier choice after the list is rebuilt with any accounts added or
            // removed in the dialog.
            this.mailAccountsCombo.SelectedItem = selectedMailAccount;
        }
        
        private void TSAEnable(bool enable)
        {
            this.TsaCheckBox.Enabled = enable;
            this.tsaServerTextBox.Enabled = enable;
        }
        private void sigLevelCombo_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The item text is parsed as a DocSign.SIGLEVEL name, so the list entries and the enum
            // names must match for this to succeed.
            DocSign.SIGLEVEL sigLevel = (DocSign.SIGLEVEL)Enum.Parse(typeof(DocSign.SIGLEVEL),
                                                                                   this.sigLevelCombo.SelectedItem.ToString());
            switch (sigLevel)
            {
                case DocSign.SIGLEVEL.XMLDSIG://options 0 xmldsig && 1 XADES_EPES
                case DocSign.SIGLEVEL.XADES_EPES:
                    TSAEnable(false);
                    break;
                case DocSign.SIGLEVEL.XADES_T://options 2 XADES_T && 3 XADES_C && 4 XADES_X && 5 XADES_X_L
                case DocSign.SIGLEVEL.XADES_C:
                case DocSign.SIGLEVEL.XADES_X:
                case DocSign.SIGLEVEL.XADES_X_L:
                    TSAEnable(true);
                    break;
                // Any other level leaves the timestamp controls as they were.
                default:
                    return;
            }
        }
        /// <summary>
        /// Runs on every click on the certificate list, rebuilding it from scratch.
        /// </summary>
        private void FillCertificatesValues(object sender, EventArgs e)
        {
            int originalCertificatesCount = this.certificatesCombo.Items.Count;
            object seletedCertificate = this.certificatesCombo.SelectedItem;
            this.certificatesCombo.Items.Clear();
            try
            {
                Filler.FillCertificates(this.certificatesCombo);
                this.certificatesCombo.SelectedItem = seletedCertificate;

                // If the count changed (for example 3 before and 4 after), the tree's selection
                // handler is rerun with the last event so the current profile view reloads with
                // the new list.
                if (originalCertificatesCount != this.certificatesCombo.Items.Count)
                {
                    ManageProfiles.m_instance.profilesTreeView_AfterSelect(null, ManageProfiles.m_instance.currentTreeViewEventArgs);
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
