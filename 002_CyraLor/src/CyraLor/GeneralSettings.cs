/*
 * A settings panel that keeps two on/off options, a passwords-cache reset and profile
 * import/export in step with the local XML configuration file. Each checkbox handler reloads the
 * whole file, writes one flag under the root element, updates the matching static CTLocalSettings
 * property and saves the file again, so the disk value and the in-memory value change together.
 * Import merges profile elements from a user-chosen XML file into that configuration. Export
 * copies the configuration's profiles into a new document and writes it to a path the user picks.
 */
using CyraLor.classes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace CyraLor
{
    public class GeneralSettings : UserControl
    {
        /// <summary>
        /// Shared by all instances; import and export failures are written through AuditError.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #region Ctor
        public GeneralSettings()
        {
            // Must run first: it creates every control that the translation calls and the flag
            // assignments below use, and it wires the CheckedChanged handlers.
            InitializeComponent();
            Translator.TranslateControl(GeneralSettingsLabel, "GENERAL_SETTINGS");
            Translator.TranslateControl(ManageSessionPasswordsCheckBox, "MANAGE_SESSION_PASSWORDS");
            Translator.TranslateControl(RemoveParagraphTagsFromEmailBodyCheckBox, "REMOVE_PARAGRAPH_TAGS_FROM_EMAIL_BODY");
            Translator.TranslateControl(ClearPasswordsCacheLabel, "CLEAR_PASSWORDS");
            Translator.TranslateControl(ClearButton, "CLEAR");
            Translator.TranslateControl(importExportProfilesLabel, "IMPORT_EXPORT_PROFILES");
            Translator.TranslateControl(importProfilesButton, "IMPORT_PROFILES");
            Translator.TranslateControl(exportProfilesButton, "EXPORT_PROFILES");
            Translator.TranslateDirection(ClearFlowLayoutPanel);
            Translator.TranslateDirection(importExportFlowLayoutPanel);

            // The handlers are already wired at this point, so assigning true to a box that starts
            // unchecked raises CheckedChanged, which reloads and rewrites the config file with the
            // value it already holds; assigning false to an unchecked box raises nothing.
            ManageSessionPasswordsCheckBox.Checked = CTLocalSettings.AllowSessionPasswords;
            RemoveParagraphTagsFromEmailBodyCheckBox.Checked = CTLocalSettings.RemoveParagraphTagsFromEmailBody;
        }
        #endregion Ctor

        /// <summary>
        /// Wired to ClearButton.Click and calls straight into PasswordsCache, with no confirmation
        /// step.
        /// </summary>
        private void clearPasswordsCacheButton_Click(object sender, EventArgs e)
        {
            PasswordsCache.ClearPasswordsCache();
        }

        /// <summary>
        /// Wired to ManageSessionPasswordsCheckBox.CheckedChanged in InitializeComponent; the
        /// option is stored as the SaveSessionPasswords value, "1" or "0".
        /// </summary>
        private void AllowSavingPasswordsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Edit local settings
            var localCellSettingsDocument = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // The file is reloaded on every toggle and only one value is set before saving, so
            // other values already on disk are written back as they are.
            var rootNode = localCellSettingsDocument.SelectSingleNode("root");

            if (ManageSessionPasswordsCheckBox.Checked)
            {
                SafeXML.SetValue(rootNode, "SaveSessionPasswords", "1");
                CTLocalSettings.AllowSessionPasswords = true;
            }
            else
            {
                SafeXML.SetValue(rootNode, "SaveSessionPasswords", "0");
                CTLocalSettings.AllowSessionPasswords = false;
            }
            // The static property is set before this save, so if SaveXML throws, the in-memory
            // setting already holds the new state while the file does not.
            SafeXML.SaveXML(localCellSettingsDocument, CTLocalSettings.GetLocalConfigPath());
        }

        /// <summary>
        /// Same load-set-save sequence as the session-password handler, for the
        /// RemoveParagraphTagsFromEmailBody value.
        /// </summary>
        private void RemoveParagraphTagsFromEmailBodyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Edit local settings
            var localCellSettingsDocument = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            var rootNode = localCellSettingsDocument.SelectSingleNode("root");

            if (RemoveParagraphTagsFromEmailBodyCheckBox.Checked)
            {
                SafeXML.SetValue(rootNode, "RemoveParagraphTagsFromEmailBody", "1");
                CTLocalSettings.RemoveParagraphTagsFromEmailBody = true;
            }
            else
            {
                SafeXML.SetValue(rootNode, "RemoveParagraphTagsFromEmailBody", "0");
                CTLocalSettings.RemoveParagraphTagsFromEmailBody = false;
            }
            SafeXML.SaveXML(localCellSettingsDocument, CTLocalSettings.GetLocalConfigPath());
        }

        /// <summary>
        /// Merges profiles from a chosen XML file into the local configuration, matching first on
        /// type and then on name; the configuration is written only after the whole merge loop
        /// finishes.
        /// </summary>
        private void importProfilesButton_Click(object sender, EventArgs e)
        {
            // Only profiles whose type attribute equals one of these nine strings exactly are
            // merged, and profiles of any other type in the imported file are ignored. The XPath
            // comparison is case-sensitive, so "PDF" would not match "pdf".
            List<string> typesArr = new List<string>() { "pdf", "word", "excel", "powerpoint", "xml", "xps", "detached", "openoffice", "pdf envelope" };
            var baseXML = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            XmlDocument importFileXML = null;
            string importFileName = string.Empty;

            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "XML files *.xml|*.xml";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // A locked file ends the handler with a message, and no merge takes place.
                        if (new System.IO.FileInfo(ofd.FileName).IsFileLocked())
                        {
                            MessageBox.Show("The file is in use by another application");
                            return;
                        }
                        importFileXML = SafeXML.LoadXML(ofd.FileName);
                        importFileName = ofd.FileName;
                    }
                    catch (Exception ex)
                    {
                        logger.AuditError(string.Format("Error openning XML file - {0}: {1}", ofd.FileName, ex));
                        MessageBox.Show("Error opening XML file - " + ofd.FileName);
                    }
                }
            }

            // Null here means the dialog was cancelled or loading threw; in both cases the handler
            // ends without touching the configuration.
            if (importFileXML == null)
                return;

            try
            {
                foreach (string profileType in typesArr)
                {
                    // The "//" prefix finds profile elements at any depth in both documents, not
                    // only directly under the root.
                    XmlNodeList importFileProfilesList = importFileXML.SelectNodes("//profile[@type='" + profileType + "']");
                    XmlNodeList baseProfilesList = baseXML.SelectNodes("//profile[@type='" + profileType + "']");
                    foreach (XmlNode profile in importFileProfilesList)
                    {
                        string profileName = string.Empty;
                        bool nameFound = false;
                        // Profiles whose name attribute is missing, empty or whitespace-only are
                        // skipped. Example: name=" Sales " becomes "Sales" after Trim and matches
                        // an existing "sales", because both sides are lower-cased; the existing
                        // name is not trimmed, so " sales" would not match.
                        if (profile.Attributes != null && profile.Attributes["name"] != null && !string.IsNullOrWhiteSpace(profile.Attributes["name"].Value))
                        {
                            profileName = profile.Attributes["name"].Value.Trim();
                            foreach (XmlNode checkProfile in baseProfilesList)
                            {
                                if (checkProfile.Attributes != null && checkProfile.Attributes["name"] != null && !string.IsNullOrWhiteSpace(checkProfile.Attributes["name"].Value))
                                {
                                    if (checkProfile.Attributes["name"].Value.ToLower() == profileName.ToLower())
                                    {
                                        // Replacing InnerXml swaps out the children of the
                                        // existing profile but keeps that profile's own
                                        // attributes, name and type included.
                                        checkProfile.InnerXml = profile.InnerXml;
                                        nameFound = true;
                                        break;
                                    }
                                }
                            }
                            if (!nameFound)
                            {
                                // ImportNode with deep=true copies the profile and its subtree
                                // into baseXML, because a node from another XmlDocument cannot be
                                // appended directly. New profiles always go under the document
                                // element, whatever depth the matched ones sit at.
                                XmlNode impXmlNode = baseXML.ImportNode(profile, true);
                                baseXML.DocumentElement.AppendChild(impXmlNode);
                            }
                        }
                    }
                }
                // There is a single save after every type has been processed. An exception earlier
                // in the loop skips this save, so the file on disk stays as it was.
                SafeXML.SaveXML(baseXML, CTLocalSettings.GetLocalConfigPath());
                MessageBox.Show("Import of profiles from file " + importFileName + " was successful");
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, "Import of profiles from file " + importFileName + " error");
                MessageBox.Show("Import of profiles from file " + importFileName + " error");
            }
        }

        /// <summary>
        /// Writes every profile that is a direct child of root into a fresh document with its own
        /// root element, then saves that document to a path the user chooses.
        /// </summary>
        private void exportProfilesButton_Click(object sender, EventArgs e)
        {
            var baseXML = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // Unlike import's "//" query, "root/profile" picks only profiles directly under the
            // root element.
            XmlNodeList rootProfilesList = baseXML.SelectNodes("root/profile");
            XmlDocument newDocument = new XmlDocument();
            newDocument.AppendChild(newDocument.CreateElement("root"));
            foreach (XmlNode node in rootProfilesList)
            {
                // Each profile is deep-copied into newDocument, because nodes cannot move between
                // XmlDocument instances.
                newDocument.DocumentElement.AppendChild(newDocument.ImportNode(node, true));
            }
            // The export document is built before the dialog opens, so cancelling simply discards
            // it.
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "XML files *.xml|*.xml";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // A locked target aborts the export before anything is written.
                        if (new System.IO.FileInfo(saveFileDialog.FileName).IsFileLocked())
                        {
                            MessageBox.Show("The file is in use by another application");
                            return;
                        }
                        SafeXML.SaveXML(newDocument, saveFileDialog.FileName);
                        // The success text is the EXPORT_PROFILES_SUCCESS resource string, with
                        // the chosen path as its single format argument.
                        SpecialMessageBox.ShowDialog(
                            "Export profile",
                            string.Format(Program.s_ResourceManager.GetString("EXPORT_PROFILES_SUCCESS"), saveFileDialog.FileName),
                            string.Empty,
                            "OK",
                            string.Empty,
                            Resources1.green_check128);
                    }
                    catch (Exception ex)
                    {
                        logger.AuditError(string.Format("Export of profiles to file {0} error: {1}", saveFileDialog.FileName, ex));
                        MessageBox.Show("Export of profiles to file " + saveFileDialog.FileName + " error");
                    }
                }
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not on a finalizer
            // pass.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Designer
        #region Components/Ctor declarations
        private System.ComponentModel.IContainer components;
        private Label GeneralSettingsLabel;
        private Button ClearButton;
        private Label ClearPasswordsCacheLabel;
        private FlowLayoutPanel ClearFlowLayoutPanel;
        private CheckBox ManageSessionPasswordsCheckBox;
        private FlowLayoutPanel importExportFlowLayoutPanel;
        private Label importExportProfilesLabel;
        private Button importProfilesButton;
        private Button exportProfilesButton;
        private CheckBox RemoveParagraphTagsFromEmailBodyCheckBox;
        #endregion Components/Ctor declarations

        #region InitializeComponent
        /// <summary>
        /// Builds, places and wires the controls. SuspendLayout and ResumeLayout hold back layout
        /// passes until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.GeneralSettingsLabel = new System.Windows.Forms.Label();
            this.ClearButton = new System.Windows.Forms.Button();
            this.ClearPasswordsCacheLabel = new System.Windows.Forms.Label();
            this.ClearFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ManageSessionPasswordsCheckBox = new System.Windows.Forms.CheckBox();
            this.importExportFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.importExportProfilesLabel = new System.Windows.Forms.Label();
            this.importProfilesButton = new System.Windows.Forms.Button();
            this.exportProfilesButton = new System.Windows.Forms.Button();
            this.RemoveParagraphTagsFromEmailBodyCheckBox = new System.Windows.Forms.CheckBox();
            this.ClearFlowLayoutPanel.SuspendLayout();
            this.importExportFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // GeneralSettingsLabel
            // 
            this.GeneralSettingsLabel.BackColor = Color.FromArgb(2, 110, 149);
            this.GeneralSettingsLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.GeneralSettingsLabel.ForeColor = System.Drawing.Color.White;
            this.GeneralSettingsLabel.Location = new System.Drawing.Point(20, 11);
            this.GeneralSettingsLabel.Name = "GeneralSettingsLabel";
            this.GeneralSettingsLabel.Size = new System.Drawing.Size(511, 23);
            this.GeneralSettingsLabel.TabIndex = 52;
            this.GeneralSettingsLabel.Text = "General Settings";
            this.GeneralSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ClearButton
            // 
            this.ClearButton.BackColor = System.Drawing.Color.Transparent;
            this.ClearButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.ClearButton.ForeColor = System.Drawing.Color.Black;
            this.ClearButton.Location = new System.Drawing.Point(136, 3);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 23);
            this.ClearButton.TabIndex = 63;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = false;
            this.ClearButton.Click += new System.EventHandler(this.clearPasswordsCacheButton_Click);
            // 
            // ClearPasswordsCacheLabel
            // 
            this.ClearPasswordsCacheLabel.Location = new System.Drawing.Point(3, 0);
            this.ClearPasswordsCacheLabel.Name = "ClearPasswordsCacheLabel";
            this.ClearPasswordsCacheLabel.Size = new System.Drawing.Size(127, 26);
            this.ClearPasswordsCacheLabel.TabIndex = 62;
            this.ClearPasswordsCacheLabel.Text = "Clear Passwords Cache";
            this.ClearPasswordsCacheLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ClearFlowLayoutPanel
            // 
            this.ClearFlowLayoutPanel.Controls.Add(this.ClearPasswordsCacheLabel);
            this.ClearFlowLayoutPanel.Controls.Add(this.ClearButton);
            this.ClearFlowLayoutPanel.Location = new System.Drawing.Point(19, 108);
            this.ClearFlowLayoutPanel.Name = "ClearFlowLayoutPanel";
            this.ClearFlowLayoutPanel.Size = new System.Drawing.Size(512, 30);
            this.ClearFlowLayoutPanel.TabIndex = 61;
            //
            // ManageSessionPasswordsCheckBox
            //
            this.ManageSessionPasswordsCheckBox.Location = new Point(19, 56);
            this.ManageSessionPasswordsCheckBox.Name = "ManageSessionPasswordsCheckBox";
            this.ManageSessionPasswordsCheckBox.Size = new Size(512, 20);
            this.ManageSessionPasswordsCheckBox.TabIndex = 59;
            this.ManageSessionPasswordsCheckBox.Text = "Allow managing session passwords";
            this.ManageSessionPasswordsCheckBox.UseVisualStyleBackColor = true;
            this.ManageSessionPasswordsCheckBox.CheckedChanged += AllowSavingPasswordsCheckBox_CheckedChanged;
            // 
            // importExportFlowLayoutPanel
            // 
            this.importExportFlowLayoutPanel.Controls.Add(this.importExportProfilesLabel);
            this.importExportFlowLayoutPanel.Controls.Add(this.importProfilesButton);
            this.importExportFlowLayoutPanel.Controls.Add(this.exportProfilesButton);
            this.importExportFlowLayoutPanel.Location = new System.Drawing.Point(18, 146);
            this.importExportFlowLayoutPanel.Name = "importExportFlowLayoutPanel";
            this.importExportFlowLayoutPanel.Size = new System.Drawing.Size(512, 30);
            this.importExportFlowLayoutPanel.TabIndex = 64;
            // 
            // importExportProfilesLabel
            // 
            this.importExportProfilesLabel.Location = new System.Drawing.Point(3, 0);
            this.importExportProfilesLabel.Name = "importExportProfilesLabel";
            this.importExportProfilesLabel.Size = new System.Drawing.Size(127, 26);
            this.importExportProfilesLabel.TabIndex = 65;
            this.importExportProfilesLabel.Text = "Import/Export All Profiles";
            this.importExportProfilesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // importProfilesButton
            // 
            this.importProfilesButton.BackColor = System.Drawing.Color.Transparent;
            this.importProfilesButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.importProfilesButton.ForeColor = System.Drawing.Color.Black;
            this.importProfilesButton.Location = new System.Drawing.Point(136, 3);
            this.importProfilesButton.Name = "importProfilesButton";
            this.importProfilesButton.Size = new System.Drawing.Size(75, 23);
            this.importProfilesButton.TabIndex = 66;
            this.importProfilesButton.Text = "Import";
            this.importProfilesButton.UseVisualStyleBackColor = false;
            this.importProfilesButton.Click += new System.EventHandler(this.importProfilesButton_Click);
            // 
            // exportProfilesButton
            // 
            this.exportProfilesButton.BackColor = System.Drawing.Color.Transparent;
            this.exportProfilesButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.exportProfilesButton.ForeColor = System.Drawing.Color.Black;
            this.exportProfilesButton.Location = new System.Drawing.Point(217, 3);
            this.exportProfilesButton.Name = "exportProfilesButton";
            this.exportProfilesButton.Size = new System.Drawing.Size(75, 23);
            this.exportProfilesButton.TabIndex = 67;
            this.exportProfilesButton.Text = "Export";
            this.exportProfilesButton.UseVisualStyleBackColor = false;
            this.exportProfilesButton.Click += new System.EventHandler(this.exportProfilesButton_Click);
            //
            // RemoveParagraphTagsFromEmailBodyCheckBox
            //
            this.RemoveParagraphTagsFromEmailBodyCheckBox.Location = new Point(18, 82);
            this.RemoveParagraphTagsFromEmailBodyCheckBox.Name = "RemoveParagraphTagsFromEmailBodyCheckBox";
            this.RemoveParagraphTagsFromEmailBodyCheckBox.Size = new Size(512, 20);
            this.RemoveParagraphTagsFromEmailBodyCheckBox.TabIndex = 60;
            this.RemoveParagraphTagsFromEmailBodyCheckBox.Text = "Remove paragraph tags from email body";
            this.RemoveParagraphTagsFromEmailBodyCheckBox.UseVisualStyleBackColor = true;
            this.RemoveParagraphTagsFromEmailBodyCheckBox.CheckedChanged += new System.EventHandler(this.RemoveParagraphTagsFromEmailBodyCheckBox_CheckedChanged);
            // 
            // GeneralSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.RemoveParagraphTagsFromEmailBodyCheckBox);
            this.Controls.Add(this.importExportFlowLayoutPanel);
            this.Controls.Add(this.ManageSessionPasswordsCheckBox);
            this.Controls.Add(this.ClearFlowLayoutPanel);
            this.Controls.Add(this.GeneralSettingsLabel);
            this.Name = "GeneralSettings";
            this.Size = new System.Drawing.Size(548, 398);
            this.ClearFlowLayoutPanel.ResumeLayout(false);
            this.importExportFlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion InitializeComponent
        #endregion Designer
    }
}
