/*
 * Edits one detached signing profile. SetProfile fills the certificate and mail lists through
 * Filler, loads the stored values with DetachedProfileXML.GetDetachedProfile and sets each control
 * from them. The Sign/Verify radio handlers rebuild the signature position list, and a change of
 * position rebuilds the digest list through SelectSignaturePosition, so the lists offered depend
 * on that chain. Save writes a new DetachedProfileXML built from the controls, while delete edits
 * the local config XML directly. Both then call ManageProfiles.m_instance to refresh the tree and
 * return to the root, so that shared instance must already exist.
 */
using CyraLor.classes;
using System;
using System.Xml;
using System.Windows.Forms;

namespace CyraLor
{
	public partial class DetachedProfileControl : UserControl
	{
		/// <summary>
		/// Translation runs after InitializeComponent because it needs the created controls. Each
		/// table layout panel is also passed to TranslateDirection.
		/// </summary>
		public DetachedProfileControl()
		{
			InitializeComponent();
			Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
			Translator.TranslateControl(ChooseCertificateLabel, "CHOOSE_CERTIFICATE");
			Translator.TranslateControl(SignOrVerifyGroupBox, "SIGN_OR_VERIFY");
			Translator.TranslateControl(FileAndSignaturePropertiesGroupBox, "FILE_AND_SIGNATURE_PROPERTIES");
			Translator.TranslateControl(SignFilesRadioButton, "SIGN_FILES");
			Translator.TranslateControl(VerifyRadioButton, "VERIFY");
			Translator.TranslateControl(SignaturePositionLabel, "SIGNATURE_POSITION");
			Translator.TranslateControl(DigestAlgorithmLabel, "DIGEST_ALGORITHM");
			Translator.TranslateControl(TsaCheckBox, "TSA_CHECKBOX");
			Translator.TranslateControl(SendByMailCheckBox, "SEND_BY_EMAIL");
			Translator.TranslateControl(EmailAccountsButton, "EMAIL_ACCOUNTS");
			Translator.TranslateControl(SaveButton, "SAVE");
			Translator.TranslateControl(DeleteButton, "DELETE");
			Translator.TranslateControl(Pkcs7SignatureLabel, "PKCS7_SIGNATURE_PROFILE");
			Translator.TranslateDirection(this.ProfileTableLayoutPanel);
			Translator.TranslateDirection(this.ChooseCertTableLayoutPanel);
			Translator.TranslateDirection(this.SignVerifyTableLayoutPanel);
			Translator.TranslateDirection(this.SigPositionTableLayoutPanel);
			Translator.TranslateDirection(this.DigestAlgTableLayoutPanel);
			Translator.TranslateDirection(this.SupportTSATableLayoutPanel);
			Translator.TranslateDirection(this.EmailTableLayoutPanel);
		}

		/// <summary>
		/// The lists are filled before SetCertificate and SetMail so that the stored values can be
		/// matched against existing items. A name of "New" (after trimming) leaves the name box
		/// empty and editable. Any other name is shown and locked.
		/// </summary>
		public void SetProfile(string profileName) {
			classes.Filler.FillCertificates(certificatesCombo);
			classes.Filler.FillMailAccounts(mailAccountsCombo);

			DetachedProfileXML profile = DetachedProfileXML.GetDetachedProfile(profileName);
			classes.Filler.SetCertificate(certificatesCombo, profile.certificate);
			classes.Filler.SetMail(mailAccountsCombo, profile.mailAccount);

            if (profileName.Trim() != "New") {
				profileTextBox.Text = profileName;
				profileTextBox.Enabled = false;
			}

            // A toExtract value of "1" selects verify mode, and any other value selects sign mode.
            // Checking a radio fires its CheckedChanged handler, which rebuilds positionComboBox
            // before the stored position is selected below.
            if (profile.toExtract == "1")
            {
				VerifyRadioButton.Checked = true;
			}
			else {
				SignFilesRadioButton.Checked = true;
			}

			SendByMailCheckBox.Checked = profile.useEmail == "1";
			positionComboBox.SelectedItem = profile.signaturePosition;
			// This call rebuilds the digest list even when the position index did not change,
			// which would not raise SelectedIndexChanged. It clears the digest items and selects
			// index 0, so the stored digest must be selected after it, as on the next line.
			SelectSignaturePosition(profile.signaturePosition);
			digestComboBox.SelectedItem = profile.digestAlgorithm;
			TsaCheckBox.Checked = profile.useTsa == "1";
			tsaServerTextBox.Text = profile.tsaServer;
		}

		/// <summary>
		/// The name is checked after trimming. An empty name, or "new" in any letter case, only
		/// shows an error marker, and nothing is saved.
		/// </summary>
		private void SaveButton_Click(object sender, EventArgs e)
		{
			string profileName = profileTextBox.Text.Trim();
			errorProvider.Clear();
			if (string.IsNullOrEmpty(profileName))
			{
				errorProvider.SetError(profileTextBox, "Empty profile name is not permitted.");
				return;
			}
			if (profileName.ToLower().Equals("new"))
			{
				errorProvider.SetError(profileTextBox, "Profile name cannot be 'new'");
				return;
			}

			string thumbprint = "";
			string csp = "";
			// The selected certificate's thumbprint and csp are returned through the out
			// parameters.
			Filler.GetSelectedCertificate(certificatesCombo, "DetachedProfileControl", out thumbprint, out csp);

			string mailAccount = string.Empty;
			// With no account selected, mailAccount stays empty.
			if (mailAccountsCombo.SelectedItem != null)
			{
				mailAccount = mailAccountsCombo.SelectedItem as string;
			}
			// Flags are stored as "1"/"0" strings, the same encoding that SetProfile compares
			// against. If nothing is selected in the digest or position box, the "as string" cast
			// yields null.
			DetachedProfileXML detachedProfile = new DetachedProfileXML()
			{
				name = profileTextBox.Text,
				certificate = thumbprint,
				csp = csp,
				toExtract = VerifyRadioButton.Checked == true ? "1" : "0",
				useEmail = SendByMailCheckBox.Checked == true ? "1" : "0",
				mailAccount = mailAccount,
				digestAlgorithm = digestComboBox.SelectedItem as string,
				signaturePosition = positionComboBox.SelectedItem as string,
				useTsa = TsaCheckBox.Checked == true ? "1" : "0",
				tsaServer = tsaServerTextBox.Text
			};
			detachedProfile.Save();

			ManageProfiles.m_instance.RefreshTree();
			ManageProfiles.m_instance.GoToRoot();
		}

        /// <summary>
        /// A blank name is ignored. The config is reread from disk, and the method refuses to
        /// delete when exactly one detached profile exists.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (profileTextBox.Text.Trim().Length == 0) return;
            var doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            var d = doc.SelectNodes("//profile[@type='detached']");
            if (d.Count == 1) {
                Message.Show(Program.s_ResourceManager.GetString("CANNOT_DELETE_PROFILE"));
                return;
             }

            XmlNode node = null;
            // The first node whose name attribute equals the box text exactly (case-sensitive) is
            // removed. If nothing matches, the method returns without writing the file or
            // refreshing the tree.
            foreach (XmlNode candidate in d) {
                XmlAttribute nameAttribute = candidate.Attributes != null ? candidate.Attributes["name"] : null;
                if (nameAttribute != null && nameAttribute.Value == profileTextBox.Text) {
                    node = candidate;
                    break;
                }
            }
            if (node != null) {
                node.ParentNode.RemoveChild(node);
            }
            else {
                return;
            }
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }

		/// <summary>
		/// Verify mode disables the certificate and TSA controls and offers only Attached and
		/// Enveloping. Sign mode offers Attached and Detached, and adds XML, Enveloping and Code
		/// unless IsTokenLicense is true. One switch fires both radio handlers. Both build the same
		/// list for the same state, so their order does not matter. Selecting index 0 can raise
		/// SelectedIndexChanged and so rebuild the digest list.
		/// </summary>
		private void verifyRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (VerifyRadioButton.Checked == true)
			{
				certificatesCombo.Enabled = false;
                tsaServerTextBox.Enabled = false;
                TsaCheckBox.Enabled = false;
                positionComboBox.Items.Clear();
				positionComboBox.Items.Add("Attached");
                positionComboBox.Items.Add("Enveloping");
            }
            else {
                certificatesCombo.Enabled = true;
                tsaServerTextBox.Enabled = true;
                TsaCheckBox.Enabled = true;
                positionComboBox.Items.Clear();
                positionComboBox.Items.Add("Attached");
                positionComboBox.Items.Add("Detached");
                if (!CLicense.Instance().IsTokenLicense()) {
                    positionComboBox.Items.Add("XML");
                    positionComboBox.Items.Add("Enveloping");
                    positionComboBox.Items.Add("Code");
                }
            }
			positionComboBox.SelectedIndex = 0;
        }

		private void signRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (SignFilesRadioButton.Checked == true)
			{
				certificatesCombo.Enabled = true;
                tsaServerTextBox.Enabled = true;
                TsaCheckBox.Enabled = true;
                positionComboBox.Items.Clear();
				positionComboBox.Items.Add("Attached");
                positionComboBox.Items.Add("Detached");
                if (!CLicense.Instance().IsTokenLicense()) {
                    positionComboBox.Items.Add("XML");
                    positionComboBox.Items.Add("Enveloping");
                    positionComboBox.Items.Add("Code");
                }
            }
            else {
                certificatesCombo.Enabled = false;
                tsaServerTextBox.Enabled = false;
                TsaCheckBox.Enabled = false;
                positionComboBox.Items.Clear();
                positionComboBox.Items.Add("Attached");
                positionComboBox.Items.Add("Enveloping");

            }
			positionComboBox.SelectedIndex = 0;
        }

		/// <summary>
		/// The control is hidden while the modal MailAccountsForm is open. Afterwards the list is
		/// refilled, because the accounts may have changed, and the selection saved in
		/// previousCertificate is selected again.
		/// </summary>
		private void mailAccountsButton_Click(object sender, EventArgs e)
		{
			this.Hide();
			MailAccountsForm f = new MailAccountsForm();
			f.ShowDialog();
			string previousCertificate = mailAccountsCombo.SelectedItem as string;
			mailAccountsCombo.Items.Clear();
			this.Show();
			this.Focus();
			classes.Filler.FillMailAccounts(mailAccountsCombo);
			mailAccountsCombo.SelectedItem = previousCertificate;
		}

		/// <summary>
		/// A null or empty position clears and disables the digest list. In sign mode, each of the
		/// five known positions gets SHA1, SHA256 and SHA512 with SHA1 selected, and any other
		/// position leaves the list unchanged. In verify mode the list holds only "Not Applicable",
		/// so that string is what Save stores.
		/// </summary>
		private void SelectSignaturePosition(string position) {
			if (string.IsNullOrEmpty(position))
			{
				digestComboBox.Items.Clear();
				digestComboBox.Enabled = false;
				return;
			}

			if (SignFilesRadioButton.Checked)
			{
				if (position == "XML")
				{
					digestComboBox.Enabled = true;
					digestComboBox.Items.Clear();
					digestComboBox.Items.Add("SHA1");
					digestComboBox.Items.Add("SHA256");
					digestComboBox.Items.Add("SHA512");
					digestComboBox.SelectedIndex = 0;
				}
				else if (position == "Enveloping")
				{
					digestComboBox.Enabled = true;
					digestComboBox.Items.Clear();
					digestComboBox.Items.Add("SHA1");
					digestComboBox.Items.Add("SHA256");
					digestComboBox.Items.Add("SHA512");
					digestComboBox.SelectedIndex = 0;
				}
				else if (position == "Detached" || position == "Code" || position == "Attached")
				{
					digestComboBox.Enabled = true;
					digestComboBox.Items.Clear();
					digestComboBox.Items.Add("SHA1");
					digestComboBox.Items.Add("SHA256");
					digestComboBox.Items.Add("SHA512");
					digestComboBox.SelectedIndex = 0;
				}
			}
			else
			{
				digestComboBox.Enabled = true;
				digestComboBox.Items.Clear();
				digestComboBox.Items.Add("Not Applicable");
				digestComboBox.SelectedIndex = 0;
			}
		}

		private void positionComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			SelectSignaturePosition((string)positionComboBox.SelectedItem);
		}

		/// <summary>
		/// Runs on each click of the certificate box. It refills the list and then selects the
		/// previous item again. If the item count changed, it reruns ManageProfiles' tree selection
		/// handler with the current event args. Any exception from refilling is ignored.
		/// </summary>
		private void FillCertificatesValues(object sender, EventArgs e)
		{
			int oldSize = certificatesCombo.Items.Count;
			var selectedItem = certificatesCombo.SelectedItem;
			certificatesCombo.Items.Clear();
			try
			{
				classes.Filler.FillCertificates(certificatesCombo);
				certificatesCombo.SelectedItem = selectedItem;
				if (oldSize != certificatesCombo.Items.Count)
				{
					ManageProfiles.m_instance.profilesTreeView_AfterSelect(null, ManageProfiles.m_instance.currentTreeViewEventArgs);
				}
			}
			catch (Exception) { }
		}

	}
}
