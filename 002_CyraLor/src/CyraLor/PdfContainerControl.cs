/*
 * Edits one "pdf envelope" profile. The constructor translates the labels and sets the layout
 * direction. SetProfile then fills the base-profile combo with the PDF profile names and, for an
 * existing profile, loads its fields and locks the name box. Save builds a fresh profile object
 * from the fields and saves it. Delete removes the matching node from the local config XML. Both
 * handlers finish by refreshing the ManageProfiles tree and returning it to the root.
 */
using System;
using System.Windows.Forms;
using CyraLor.classes;
using System.Xml;


namespace CyraLor
{
    public partial class PdfContainerControl : UserControl
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        public PdfContainerControl()
        {
            // Must run before the translator calls, since they use the controls it creates.
            InitializeComponent();

            Translator.TranslateControl(PdfContainserLabel, "PDF_CONTAINER_PROFILE");
            Translator.TranslateControl(ProfileNameLabel, "PROFILE_NAME");
            Translator.TranslateControl(PdfContainerBaseLabel, "PDF_CONTAINER_BASE");
            Translator.TranslateControl(PdfTextLabel, "PDF_TEXT");
            Translator.TranslateControl(AttachmentDescriptionLabel, "ATTACHMENT_DESCRIPTION");
            Translator.TranslateControl(SaveButton, "SAVE");
            Translator.TranslateControl(DeleteButton, "DELETE");

            Translator.TranslateDirection(ProfileTableLayoutPanel);
            Translator.TranslateDirection(BasePdfTableLayoutPanel);
            Translator.TranslateDirection(PdfTextTableLayoutPanel);
            Translator.TranslateDirection(AttachmentTableLayoutPanel);


        }
        public void SetProfile(string profileName)
        {
            PDFContainerProfileXML pdfContainerProfile;
            try
            {
                // Loaded even for "New"; its pdfContainerProfile value decides which combo item is
                // preselected.
                pdfContainerProfile = PDFContainerProfileXML.GetPDFContainerProfile(profileName);

                string[] profilesNames = PDFProfileXML.GetProfileNames();
                containerProfilesCombo.Items.Clear();
                foreach (string profile in profilesNames)
                {
                    containerProfilesCombo.Items.Add(profile);
                    // Items.Clear drops any earlier selection, so an item is selected only when it
                    // matches the stored base name exactly; otherwise the combo stays empty.
                    if ((!string.IsNullOrEmpty(pdfContainerProfile.pdfContainerProfile)) && pdfContainerProfile.pdfContainerProfile.Equals(profile))
                        containerProfilesCombo.SelectedItem = profile;

                }
                // For "New" the text boxes are left as they are so a name can be typed. Any other
                // name fills the fields and disables the name box, so a save writes under the same
                // name.
                if (profileName.Trim() != "New")
                {
                    profileTextBox.Text = profileName;
                    pdfTextTextBox.Text = pdfContainerProfile.pdfText;
                    attachmentDescTextBox.Text = pdfContainerProfile.attachmentDesc;
                    profileTextBox.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged and shown, and the control may be left partly filled.
                logger.AuditError(ex, "Error in saving pdf container profile");
                Message.Show(ex.Message);
                return;
            }

        }
        private void SaveButton_Click(object sender, EventArgs e)
        {

            string profileName = profileTextBox.Text.Trim();
            errorProvider.Clear();
            if (profileName == null || profileName == "")
            {
                errorProvider.SetError(profileTextBox, "Empty profile name is not permitted.");
                return;
            }
            // The check ignores case, so "NEW" or " new " (trimmed) is rejected too.
            if (profileName.ToLower().Equals("new"))
            {
                errorProvider.SetError(profileTextBox, "Profile name cannot be 'new'");
                return;
            }
            
            PDFContainerProfileXML pdfContainerProfile = new PDFContainerProfileXML();
            // With nothing selected, pdfContainerProfile keeps whatever default the new object
            // has.
            if (!string.IsNullOrEmpty(containerProfilesCombo.SelectedItem as string))
                pdfContainerProfile.pdfContainerProfile = containerProfilesCombo.SelectedItem as string;
            // Stores the untrimmed text, though validation used the trimmed value.
            pdfContainerProfile.name = profileTextBox.Text;
            pdfContainerProfile.attachmentDesc = attachmentDescTextBox.Text;
            pdfContainerProfile.pdfText = pdfTextTextBox.Text;
            pdfContainerProfile.Save();
            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (profileTextBox.Text.Trim().Length == 0)
                return;

            // The config is re-read from disk on each click, so the count and lookup reflect the
            // saved state.
            XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // Keeps at least one pdf envelope profile: with a count of 1 the delete is refused,
            // even if the name would not match.
            if (doc.SelectNodes("//profile[@type='pdf envelope']").Count == 1)
            {
                Message.Show(Translator.TranslateWord("CANNOT_DELETE_PROFILE"));
                return;
            }

            XmlNode node = null;
            foreach (XmlNode candidate in doc.SelectNodes("//profile[@type='pdf envelope']"))
            {
                XmlAttribute nameAttribute = candidate.Attributes != null ? candidate.Attributes["name"] : null;
                // The name must match exactly and is case-sensitive; the untrimmed box text is
                // compared.
                if (nameAttribute != null && nameAttribute.Value == profileTextBox.Text)
                {
                    node = candidate;
                    break;
                }
            }
            // With no match the method returns without saving or refreshing the tree.
            if (node != null)
                node.ParentNode.RemoveChild(node);
            else
                return;

            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath()); ;

            ManageProfiles.m_instance.RefreshTree();
            ManageProfiles.m_instance.GoToRoot();
        }


    }
}
