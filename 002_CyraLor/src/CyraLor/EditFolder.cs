/*
 * Provides a dialog for editing the folder rules stored as `rule` elements in the local XML config
 * file. The constructor loads each rule into a row of `rulesListView`. The edit fields above the
 * list are validated by `addButton_Click` and written back into that list. Only `okButton_Click`
 * rewrites the config file, replacing every rule element with the list's rows. `m_changesMade`
 * ties these steps together: it marks unsaved edits in the fields so that clicking a row or
 * pressing OK can offer to save them first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using CyraLor.classes;

namespace CyraLor
{
    public partial class EditFolder : Form
    {
        /// <summary>
        /// True while the edit fields hold input not yet written into the list. `FormDataChanged`
        /// sets it, and successful validation in `addButton_Click` or loading a row clears it.
        /// Callers of `addButton_Click` read it afterwards to tell whether validation failed.
        /// </summary>
        private bool m_changesMade;

        /// <summary>
        /// Translates every visible caption, then fills the list from the config file with one row
        /// per `rule` element, in document order.
        /// </summary>
        public EditFolder()
        {
            InitializeComponent();

            Translator.TranslateControl(RuleNameLabel, "RULE_NAME");
            Translator.TranslateControl(InputFolderLabel, "INPUT_FOLDER");
            Translator.TranslateControl(OutputFolderLabel, "OUTPUT_FOLDER");
            Translator.TranslateControl(errorFolderLabel, "ERROR_FOLDER");
            Translator.TranslateControl(TypeLabel, "TYPE");
            Translator.TranslateControl(ProfileLabel, "PROFILE");
            Translator.TranslateControl(SaveAddNewRuleButton, "SAVE_ADD_NEW_RULE");
            Translator.TranslateControl(DeleteRuleButton, "DELETE_RULE");
            Translator.TranslateControl(OkButton, "OK");
            Translator.TranslateControl(CancelButton, "CANCEL");
            Translator.TranslateControl(RuleGroupBox, "RULE");
            Translator.TranslateControl(continueSigningCheckBox, "CONTINUE_SIGNING_ON_FAILURE");
            Translator.TranslateDirection(rulesTableLayout);
            


            this.Text = Translator.TranslateWord("MANAGE_FOLDER_RULES");
            rulesListView.Columns[0].Text = Translator.TranslateWord("NAME");
            rulesListView.Columns[1].Text = Translator.TranslateWord("INPUT_FOLDER");
            rulesListView.Columns[2].Text = Translator.TranslateWord("OUTPUT_FOLDER");
            rulesListView.Columns[3].Text = Translator.TranslateWord("FILES_TYPE");
            rulesListView.Columns[4].Text = Translator.TranslateWord("PROFILE");
            rulesListView.Columns[5].Text = Translator.TranslateWord("CONTINUE_SIGNING_ON_FAILURE");
            rulesListView.Columns[6].Text = Translator.TranslateWord("ERROR_FOLDER");

            // Each row gets seven cells in a fixed order, indices 0 to 6: name, input folder,
            // output folder, type, profile, continue-on-error and error folder. Every other method
            // addresses cells by these indices.
            XmlNode root = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            XmlNodeList rules = root.SelectNodes("//rule");
            foreach (XmlNode rule in rules)
            {
                ListViewItem item = new ListViewItem(rule.Attributes["name"].Value);
                item.SubItems.Add(rule.Attributes["inputFolder"].Value);
                item.SubItems.Add(rule.Attributes["outputFolder"].Value);
                item.SubItems.Add(rule.Attributes["type"].Value);
                item.SubItems.Add(rule.Attributes["profile"].Value);
                // A missing or empty continueOnError attribute is shown as "true", so older rules
                // without it continue on error by default.
                if(rule.Attributes["continueOnError"] != null && !string.IsNullOrEmpty(rule.Attributes["continueOnError"].Value))
                {
                    item.SubItems.Add(rule.Attributes["continueOnError"].Value); 
                } else
                {
                    item.SubItems.Add("true");
                }
                // A missing errorFolder attribute becomes an empty cell, so every row still has
                // seven cells.
                if(rule.Attributes["errorFolder"] != null)
                {
                    item.SubItems.Add(rule.Attributes["errorFolder"].Value); 
                } else
                {
                    item.SubItems.Add("");
                }
                
                this.rulesListView.Items.Add(item);
            }
            // Starts with no pending edits, so OK does not prompt unless the user types something.
            this.m_changesMade = false;
        }

        /// <summary>
        /// Accepts the chosen input folder only when it differs from the current output folder and
        /// is not an ancestor of it. With output C:\in\out, choosing C:\in is rejected because the
        /// parent walk reaches C:\in. Paths are compared as exact strings.
        /// </summary>
        private void browseInputFolderButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (this.outputFolderTextBox.Text.Trim().Length != 0)
                {
                    if (this.folderBrowserDialog.SelectedPath.Trim() != this.outputFolderTextBox.Text)
                    {
                        // Walks up from the output folder's parent to the drive root and stops if
                        // any ancestor equals the chosen input path.
                        for (DirectoryInfo parent = Directory.GetParent(outputFolderTextBox.Text); parent != null; parent = parent.Parent)
                        {
                            if (parent.FullName.Trim() == this.folderBrowserDialog.SelectedPath)
                            {
                                Message.Show(Program.s_ResourceManager.GetString("OUTPUT_CANNOT_BE_SUBFOLDER_OF_INPUT"));
                                return;
                            }
                        }
                    }
                    else
                    {
                        Message.Show(Program.s_ResourceManager.GetString("OUTPUT_INPUT_DISTINCT"));
                        return;
                    }
                }
                InputFolderTextBox.Text = this.folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Mirrors the input check from the other side: it walks the parents of the newly chosen
        /// output path and rejects it if any parent equals the current input text. If the input box
        /// is blank, any folder is accepted.
        /// </summary>
        private void browseOutputFolderButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (this.InputFolderTextBox.Text.Trim().Length != 0)
                {                   
                    if (this.folderBrowserDialog.SelectedPath.Trim() != this.InputFolderTextBox.Text)
                    {
                        for (DirectoryInfo parent = Directory.GetParent(folderBrowserDialog.SelectedPath); parent != null; parent = parent.Parent)
                        {
                            if (parent.FullName.Trim() == this.InputFolderTextBox.Text)
                            {
                                Message.Show(Program.s_ResourceManager.GetString("OUTPUT_CANNOT_BE_SUBFOLDER_OF_INPUT"));
                                return;
                            }
                        }
                    }
                    else
                    {
                        Message.Show(Program.s_ResourceManager.GetString("OUTPUT_INPUT_DISTINCT"));
                        return;
                    }
                }
                this.outputFolderTextBox.Text = this.folderBrowserDialog.SelectedPath;
            }
        }
        
        /// <summary>
        /// Reloads the profile list from the config, keeping only `profile` elements whose type
        /// attribute equals the chosen file type. When any exist, it selects the first one. The
        /// call at the end marks the form as changed, because selecting an index here does not go
        /// through the designer wiring for a type change.
        /// </summary>
        private void typeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            String type = (String)this.typeCombo.SelectedItem;

            XmlNodeList profiles = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath()).SelectNodes("//profile[@type='" + type + "']");
            profileCombo.Items.Clear();
            foreach (XmlNode profile in profiles)
            {
                this.profileCombo.Items.Add(profile.Attributes["name"].Value);
            }
            if (profileCombo.Items.Count > 0)
            {
                profileCombo.SelectedIndex = 0;
            }
            FormDataChanged(null, null);
        }

        /// <summary>
        /// Tests write permission by creating a randomly named file with a one-byte buffer and
        /// DeleteOnClose, so disposing it removes the file again. Any exception, whether for a
        /// missing folder, denied access or a bad path, yields false.
        /// </summary>
        private bool hasWriteAccessToFolder(string folderPath)
        {
            try
            {
                using (File.Create(Path.Combine(folderPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                return true;

            }
            catch
            {
                return false;
            }
        }

        // save/add new rule
        private void addButton_Click(object sender, EventArgs e)
        {
            // Checks run in a fixed order and stop at the first failure, showing one error icon.
            // Because a failure returns before the flag is reset, `m_changesMade` stays as it was.
            folderRulesErrorProvider.Clear();
            // Allows letters, combining marks, ASCII digits, spaces and underscores. The `*` would
            // admit an empty name, but the check above already rejects that.
            Regex reg = new Regex(@"^[\p{L}\p{M}0-9 _]*$", RegexOptions.CultureInvariant);
            if (String.IsNullOrEmpty(this.ruleNameTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.ruleNameTextBox, Translator.TranslateWord("PROVIDE_NAME_FOR_RULE"));
                return;
            }
            if (!reg.IsMatch(ruleNameTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.ruleNameTextBox, Translator.TranslateWord("INVALID_CHARACHTERS"));
                return;
            }
            if (!Directory.Exists(this.InputFolderTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.InputFolderTextBox, Translator.TranslateWord("INPUT_FOLDER_NOT_EXISTS"));
                return;
            }
            if (!Directory.Exists(this.outputFolderTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.outputFolderTextBox, Translator.TranslateWord("OUTPUT_FOLDER_NOT_EXISTS"));
                return;
            }
            if (!hasWriteAccessToFolder(InputFolderTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.InputFolderTextBox, Translator.TranslateWord("INPUT_FOLDER_HAS_NO_PERMISSIONS"));
                return;
            }
            if (!hasWriteAccessToFolder(outputFolderTextBox.Text))
            {
                folderRulesErrorProvider.SetError(this.outputFolderTextBox, Translator.TranslateWord("OUTPUT_FOLDER_HAS_NO_PERMISSIONS"));
                return;
            }
            
            // Another rule may not watch the same input folder. A row with the same name is
            // skipped here because that is the rule being edited, so re-saving an unchanged rule
            // passes.
            foreach (ListViewItem item in this.rulesListView.Items)
            {
                if (item.SubItems[0].Text != ruleNameTextBox.Text && item.SubItems[1].Text == this.InputFolderTextBox.Text)
                {
                    folderRulesErrorProvider.SetError(this.InputFolderTextBox, Translator.TranslateWord("INPUT_FOLDER_IS_ALREADY_MONITORED"));
                    return;
                }
            }
            if (typeCombo.SelectedIndex < 0)
            {
                folderRulesErrorProvider.SetError(this.typeCombo,Translator.TranslateWord("PLEASE_SELECT_THE_TYPE_OF_FILES"));
                return;
            }

            // create list view item
            ListViewItem newItem = null;

            // update data if existing
            foreach (ListViewItem item in this.rulesListView.Items)
            {
                // Rule names act as keys: a row whose name matches is overwritten rather than
                // duplicated.
                if (item.SubItems[0].Text == this.ruleNameTextBox.Text)
                {
                    newItem = item;
                    break;
                }
            }

            if (newItem == null)
            {
                // A new `ListViewItem` already holds cell 0 as its own text, so six more cells
                // give the seven indices 0 to 6 set below.
                newItem = new ListViewItem();
                for (var i = 0; i < 6; i++)
                {
                    newItem.SubItems.Add(new ListViewItem.ListViewSubItem(newItem, ""));
                }
            }
            else
            {
                // The existing row is taken out and appended again below, so an edited rule moves
                // to the end of the list.
                this.rulesListView.Items.Remove(newItem);
            }


            // set list view item values
            newItem.SubItems[0].Text = this.ruleNameTextBox.Text;
            newItem.SubItems[1].Text = this.InputFolderTextBox.Text;
            newItem.SubItems[2].Text = this.outputFolderTextBox.Text;
            newItem.SubItems[3].Text = (string)this.typeCombo.SelectedItem;
            newItem.SubItems[4].Text = (string)this.profileCombo.SelectedItem;
            // Writes "true" or "false" in lower case, the same form the constructor's default uses
            // and the one `Boolean.TryParse` reads back when the row is clicked.
            newItem.SubItems[5].Text = this.continueSigningCheckBox.Checked.ToString().ToLower();
            newItem.SubItems[6].Text = this.errorFolderTextBox.Text;

            this.rulesListView.Items.Add(newItem);

            // The fields now match a list row, so no unsaved-edits prompt is needed.
            this.m_changesMade = false;
        }

        /// <summary>
        /// Removes the selected rows from the list only. The config file changes only when OK is
        /// pressed.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.rulesListView.SelectedItems)
            {
                this.rulesListView.Items.Remove(item);
            }
        }

        /// <summary>
        /// If the fields hold unsaved edits and the user answers Yes, they are saved first. When
        /// validation fails, the flag stays true and the dialog stays open so the error icon can be
        /// seen. Answering No discards the edits.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // add current data if any
            if (this.m_changesMade)
            {
                if (MessageBox.Show(Translator.TranslateWord("CHANGES_FOR_RULE_NOT_SAVED"), "",
                              MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    addButton_Click(null, null);
                    if (this.m_changesMade)
                    {
                        return;
                    }
                }
            }
            // save changes to config file
            XmlDocument root = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

            // Removes every existing rule element, so the rows in the list become the complete
            // rule set. Deleted rows therefore disappear from the file.
            XmlNodeList oldRules = root.SelectNodes("//rule");
            foreach (XmlNode oldRule in oldRules)
            {
                oldRule.ParentNode.RemoveChild(oldRule);
            }

            foreach (ListViewItem newItem in this.rulesListView.Items)
            {
                XmlNode rule = root.CreateElement("rule");

                XmlAttribute ruleName = root.CreateAttribute("name");
                // `newItem.Text` is the same value as cell 0, the rule name.
                ruleName.Value = newItem.Text;

                XmlAttribute inputFolder = root.CreateAttribute("inputFolder");
                inputFolder.Value = newItem.SubItems[1].Text;

                XmlAttribute outputFolder = root.CreateAttribute("outputFolder");
                outputFolder.Value = newItem.SubItems[2].Text;

                XmlAttribute type = root.CreateAttribute("type");
                type.Value = newItem.SubItems[3].Text;

                XmlAttribute profile = root.CreateAttribute("profile");
                profile.Value = newItem.SubItems[4].Text;

                XmlAttribute continueSigning = root.CreateAttribute("continueOnError");
                continueSigning.Value = newItem.SubItems[5].Text;

                XmlAttribute errorFolder = root.CreateAttribute("errorFolder");
                errorFolder.Value = newItem.SubItems[6].Text;

                rule.Attributes.Append(ruleName);
                rule.Attributes.Append(inputFolder);
                rule.Attributes.Append(outputFolder);
                rule.Attributes.Append(type);
                rule.Attributes.Append(profile);
                rule.Attributes.Append(continueSigning);
                rule.Attributes.Append(errorFolder);
                // Each rebuilt rule is appended to the `root` element, regardless of where the
                // removed rules had been nested.
                root.SelectSingleNode("//root").AppendChild(rule);
            }
            SafeXML.SaveXML(root, CTLocalSettings.GetLocalConfigPath());

            // Setting `DialogResult` closes the modal dialog and reports OK to the caller.
            this.DialogResult = DialogResult.OK;

        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes without touching the config file, so edits to the list are lost.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Offers to save pending edits with the same rule as OK, then copies the selected row into
        /// the edit fields.
        /// </summary>
        private void rulesListView_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.m_changesMade)
            {
                if (MessageBox.Show(Translator.TranslateWord("CHANGES_FOR_RULE_NOT_SAVED"), "",
                              MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    addButton_Click(null, null);
                    if (this.m_changesMade)
                    {
                        return;
                    }
                }
            }
            ListViewItem item = this.rulesListView.SelectedItems[0];
            this.ruleNameTextBox.Text = item.SubItems[0].Text;
            this.InputFolderTextBox.Text = item.SubItems[1].Text;
            this.outputFolderTextBox.Text = item.SubItems[2].Text;
            // The type must be set before the profile, because changing the type clears and
            // refills `profileCombo` and selects its first entry.
            this.typeCombo.SelectedItem = item.SubItems[3].Text;
            this.profileCombo.SelectedItem = item.SubItems[4].Text;

            bool continueOnError = false;
            // If the cell cannot be parsed, `continueOnError` stays false.
            Boolean.TryParse(item.SubItems[5].Text, out continueOnError);
            continueSigningCheckBox.Checked = continueOnError;
            // Called directly because setting `Checked` to its current value raises no
            // `CheckedChanged` event. Without this call, the error-folder controls could keep a
            // stale enabled state.
            continueSigningCheckBox_CheckedChanged(null, null);
            this.errorFolderTextBox.Text = item.SubItems[6].Text;

            // The assignments above raise text-changed events that set the flag, so it is reset
            // once the fields match the row.
            this.m_changesMade = false;

        }

        /// <summary>
        /// Wired to the rule name, input and output text boxes and the profile combo, and called by
        /// the type handler. Edits to the error folder or the checkbox do not set the flag.
        /// </summary>
        private void FormDataChanged(object sender, EventArgs e)
        {
            this.m_changesMade = true;
        }

        /// <summary>
        /// The error folder only matters when signing continues after an error, so its box and
        /// browse button are enabled only while the box is checked.
        /// </summary>
        private void continueSigningCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.errorFolderTextBox.Enabled = continueSigningCheckBox.Checked;
            this.browseErrorFolderButton.Enabled = continueSigningCheckBox.Checked;
        }

        /// <summary>
        /// Applies the output-folder rule to the error folder: it must differ from the input folder
        /// and must not lie inside it. With input C:\in, choosing C:\in\err is rejected.
        /// </summary>
        private void BrowseErrorFolderButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (this.InputFolderTextBox.Text.Trim().Length != 0)
                {
                    if (this.folderBrowserDialog.SelectedPath.Trim() != this.InputFolderTextBox.Text)
                    {
                        for (DirectoryInfo parent = Directory.GetParent(folderBrowserDialog.SelectedPath); parent != null; parent = parent.Parent)
                        {
                            if (parent.FullName.Trim() == this.InputFolderTextBox.Text)
                            {
                                Message.Show(Program.s_ResourceManager.GetString("ERROR_CANNOT_BE_SUBFOLDER_OF_INPUT"));
                                return;
                            }
                        }
                    }
                    else
                    {
                        Message.Show(Program.s_ResourceManager.GetString("OUTPUT_INPUT_DISTINCT"));
                        return;
                    }
                }
                this.errorFolderTextBox.Text = this.folderBrowserDialog.SelectedPath;
            }
        }
    }
}
