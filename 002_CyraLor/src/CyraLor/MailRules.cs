/*
 * Edits the mail rules of one mail account. The list view shows a filtered and sorted view of
 * Rules, and selecting a row copies its four columns into the editor text boxes, whose TextChanged
 * events set ChangesMade. Update validates the editor, then writes the rule to Rules, to the list
 * row and to the local config XML file. Delete removes it from all three. Whenever code, not the
 * user, fills the text boxes, it detaches the change handlers first so the fill does not count as
 * an edit. Leaving a rule, starting a new one or closing with pending edits prompts to save
 * through the same update handler, and m_validationPassed tells the caller whether that save
 * passed validation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    public partial class MailRules : Form
    {
        /// <summary>
        /// Set only by validateData, false on entry and true after every check passes; callers that
        /// invoke updateMailRuleButton_Click directly read it, since that handler returns nothing.
        /// </summary>
        private bool m_validationPassed { get; set; }
        /// <summary>
        /// Used in the window title and to find this account's mail element in the config XML.
        /// </summary>
        private string m_mailAccountName { get; }
        /// <summary>
        /// Set after each successful update to the name now shown in the updated row.
        /// </summary>
        public string SelectedRuleName;
        /// <summary>
        /// The constructor replaces this with a new list holding the caller's rules, so adds and
        /// removes here do not change the caller's list. Updates replace elements rather than
        /// changing Rule objects.
        /// </summary>
        public List<Rule> Rules = new List<Rule>();

        /// <summary>
        /// Backing field for ChangesMade; the setter also drives the enabled state of the buttons.
        /// </summary>
        private bool m_changesMadeInternal;

        /// <summary>
        /// The rule the editor was last filled from. When the selection moves, the pending edits
        /// are saved to this rule, as the selection has already left it.
        /// </summary>
        private ListViewItem m_editedItem;

        /// <summary>
        /// Shared by all instances; used to record failures of update and config writes.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// True while the editor holds edits that have not been saved. Setting it enables Undo and
        /// Update and disables New, or the reverse.
        /// </summary>
        public bool ChangesMade
        {
            get
            {
                return m_changesMadeInternal;
            }
            set
            {
                m_changesMadeInternal = value;
                UndoRuleButton.Enabled = value;
                UpdateRuleButton.Enabled = value;
                NewRuleButton.Enabled = !value;
            }
        }

        /// <summary>
        /// Write-only. True means the list has no rows: Delete and the four editor rows are
        /// disabled.
        /// </summary>
        public bool NoMailRecords
        {
            set
            {
                DeleteRuleButton.Enabled = !value;
                setLayoutPanels(!value);
            }
        }
        /// <summary>
        /// While true, Update ignores the selection and adds the editor as a new rule.
        /// mailRules_Shown and a row selection set it back to false.
        /// </summary>
        public bool AddingNewRule { get; set; }

        /// <summary>
        /// Translates labels and column headers, loads all rules unfiltered, selects the requested
        /// rule or else the first one, and opens with no pending edits.
        /// </summary>
        public MailRules(string emailAccountName, string selectedRuleName, List<Rule> rules)
        {
            InitializeComponent();
            Translator.TranslateControl(RuleNameLabel, "RULE_NAME");
            Translator.TranslateControl(RegexLabel, "EXPRESSION");
            Translator.TranslateControl(ValueLabel, "FILE_NAME_PATTERN");
            Translator.TranslateControl(EmailToLabel, "EMAIL_TO");

            Translator.TranslateControl(NewRuleButton, "NEW");
            Translator.TranslateControl(UpdateRuleButton, "UPDATE");
            Translator.TranslateControl(DeleteRuleButton, "DELETE");
            Translator.TranslateControl(UndoRuleButton, "UNDO_CHANGES");

            Translator.TranslateControl(RuleDefinitionGroupbox, "RULE_DEFINITION");

            Translator.TranslateControl(RulesFilterLabel, "RULES_FILTER");
            Translator.TranslateControl(OkButton, "OK");
            
            Translator.TranslateControl(testRegexBtn, "TEST_REGEX");
            Translator.TranslateControl(cancelButton, "CANCEL");

            Translator.TranslateControl(RuleNameFilterLabel, "RULE_NAME_FILTER");
            Translator.TranslateControl(EmailFilterLabel, "EMAIL_FILTER");
            Translator.TranslateControl(ChooseButton, "CHOOSE");

            Translator.TranslateDirection(RuleNameTableLayoutPanel);
            Translator.TranslateDirection(RegexTableLayoutPanel);

            Translator.TranslateDirection(ValueTableLayoutPanel);
            Translator.TranslateDirection(EmailTableLayoutPanel);
            Translator.TranslateDirection(RuleFilterTableLayoutPanel);
            Translator.TranslateDirection(EmailFilterTableLayoutPanel);
            Translator.TranslateDirection(ButtonsTableLayoutPanel);

            Translator.TranslateLayout(mailRulesListView);
            Translator.TranslateDirection(mailRulesListView);
            mailRulesListView.Columns[0].Text = Translator.TranslateWord("RULE_NAME");
            mailRulesListView.Columns[1].Text = Translator.TranslateWord("EXPRESSION");
            mailRulesListView.Columns[2].Text = Translator.TranslateWord("FILE_NAME_PATTERN");
            mailRulesListView.Columns[3].Text = Translator.TranslateWord("EMAIL_TO");

            this.Text = string.Format(Translator.TranslateWord("MAIL_RULES"), emailAccountName);
            m_mailAccountName = emailAccountName;
            // These boxes hold patterns, file names and addresses, so they stay left-to-right even
            // when TranslateDirection mirrors the panels around them.
            expressionTextBox.RightToLeft = RightToLeft.No;
            valueTextBox.RightToLeft = RightToLeft.No;
            emailTextBox.RightToLeft = RightToLeft.No;

            // Must be set before loadRules, which reads only this field.
            Rules = new List<Rule>(rules);
            loadRules(String.Empty, String.Empty);
            if (!string.IsNullOrWhiteSpace(selectedRuleName))
            {
                // FindItemWithText returns the first item whose text begins with the given value,
                // ignoring case, so a name that is a prefix of another rule's name can match that
                // rule instead.
                var ruleToSelect = mailRulesListView.FindItemWithText(selectedRuleName);
                if (ruleToSelect != null)
                {
                    ruleToSelect.Selected = true;
                    mailRulesListView.EnsureVisible(ruleToSelect.Index);
                }
            }
            else
            {
                if (mailRulesListView.Items.Count > 0)
                {
                    mailRulesListView.Items[0].Selected = true;
                    mailRulesListView.Select();
                    mailRulesListView.EnsureVisible(0);
                }
            }

            // Selecting rows above fires the selection handler, which fills the editor with
            // listeners detached. Resetting here also overrides the designer, which leaves Update
            // and Undo enabled.
            ChangesMade = false;
        }

        /// <summary>
        /// Rebuilds the list from Rules, keeping rules whose name and email both start with the
        /// trimmed, lower-cased filters. An empty filter keeps every rule. For example, the filter
        /// " Inv " becomes "inv", which keeps "Invoices" but not "My invoices".
        /// </summary>
        private void loadRules(string ruleNameFilterText, string emailFilterText)
        {
            string ruleNameFilter = ruleNameFilterText.Trim().ToLower();
            string emailFilter = emailFilterText.Trim().ToLower();

            mailRulesListView.Items.Clear();

            foreach (var rr in Rules)
            {
                if (String.IsNullOrEmpty(ruleNameFilter) || rr.Name.ToLower().StartsWith(ruleNameFilter))
                {
                    if (String.IsNullOrEmpty(emailFilterText.Trim().ToLower()) || rr.Email.ToLower().StartsWith(emailFilter))
                    {
                        // Columns are filled in header order: name, expression, value, email.
                        // Other code reads them back by sub item indexes 0 to 3.
                        var lvi = new ListViewItem();
                        lvi.SubItems[0].Text = rr.Name;

                        var lvsi = new ListViewItem.ListViewSubItem(lvi, rr.Expression);
                        lvi.SubItems.Add(lvsi);

                        lvsi = new ListViewItem.ListViewSubItem(lvi, rr.Value);
                        lvi.SubItems.Add(lvsi);

                        lvsi = new ListViewItem.ListViewSubItem(lvi, rr.Email);
                        lvi.SubItems.Add(lvsi);
                        mailRulesListView.Items.Add(lvi);

                    }
                }
            }
            // An empty name makes sortMailRules select the first row, if there is one.
            sortMailRules(String.Empty);
            // Prompts about pending edits, then refills the editor from the selection, or clears
            // it when no rows remain after filtering.
            mailRulesListViewItemChangedHousekeeping();
            // Called directly, not as an event, to refresh NoMailRecords and make sure a row is
            // selected.
            mailRules_Shown(null, null);
        }

        public bool IsEmailValid(string emailaddress)
        {
            try
            {
                var eml = new MailAddress(emailaddress);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, marking the field through the
        /// error provider or showing a dialog. An empty recipientName skips the duplicate-name
        /// check; Update passes empty when the name is unchanged.
        /// </summary>
        private bool validateData(string recipientName)
        {
            mailRulesErrorProvider.Clear();

            m_validationPassed = false;

            if (recipientNameTextBox.Text.Trim().Length == 0)
            {
                mailRulesErrorProvider.SetError(recipientNameTextBox, Translator.TranslateWord("ENTER_RULE_NAME"));
                return false;
            }

            // Expression and value must be given together or left empty together.
            if (expressionTextBox.Text.Trim().Length == 0 && valueTextBox.Text.Trim().Length > 0)
            {
                mailRulesErrorProvider.SetError(expressionTextBox, Translator.TranslateWord("ENTER_EXPRESSION"));
                return false;
            }

            if (valueTextBox.Text.Trim().Length == 0 && expressionTextBox.Text.Trim().Length > 0)
            {
                mailRulesErrorProvider.SetError(valueTextBox, Translator.TranslateWord("ENTER_VALUE"));
                return false;
            }

            try
            {
                if (!string.IsNullOrEmpty(expressionTextBox.Text))
                {
                    // Only compiles the pattern: an invalid pattern throws here and is reported by
                    // the catch below.
                    var regex = new Regex(expressionTextBox.Text);
                    // Matches a literal dot followed by a word character. In ^(.{1,})\.pdf$ the
                    // dot inside the group is followed by '{', so the first match is the dot of
                    // "\.pdf".
                    Regex regexExtension = new Regex(@"[.]\b");
                    if (!regexExtension.IsMatch(expressionTextBox.Text))
                    {
                        SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"),
                            Program.s_ResourceManager.GetString("ENTER_EXPRESSION") + ": " + Program.s_ResourceManager.GetString("MATCH_NOT_FOUND"), "",
                            Translator.TranslateWord("OK"), "", Resources1.stop);
                        return false;
                    }

                    // Continuing the example, the suffix after that dot is "pdf$", and the
                    // trailing '$' is cut, giving "pdf". It can't be empty, because the dot is
                    // followed by a word character.
                    int matchIndex = regexExtension.Match(expressionTextBox.Text).Index;
                    string expressionExtension = expressionTextBox.Text.Substring(matchIndex + 1);
                    if (expressionExtension[expressionExtension.Length - 1] == '$')
                    {
                        expressionExtension = expressionExtension.Remove(expressionExtension.Length - 1);
                    }
                    if (!string.IsNullOrEmpty(expressionExtension))
                    {
                        Regex rx = new Regex(expressionTextBox.Text, RegexOptions.IgnoreCase);
                        // Builds a sample file name from the value and the suffix. For example,
                        // value "report" gives "report.pdf", which is matched without regard to
                        // case.
                        var matches = rx.Match(valueTextBox.Text + '.' + expressionExtension);
                        bool match = false;
                        // Groups.Count is the number of groups in the pattern plus one, even when
                        // the match fails. A pattern with no capture group therefore always fails
                        // the check below.
                        if (matches.Groups.Count > 1)
                        {
                            for (int i = 1; i < matches.Groups.Count; i++)
                            {
                                // Some capture group must equal the value exactly, with case. For
                                // the example, group 1 is "report", so the rule passes; for value
                                // "rep0rt" with ^(\D{1,})\.pdf$ there is no match, every group is
                                // empty, and the rule fails.
                                if (matches.Groups[i].Value == valueTextBox.Text)
                                {
                                    match = true;
                                    break;
                                }

                            }
                            if (!match)
                            {
                                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"),
                                Program.s_ResourceManager.GetString("ENTER_EXPRESSION") + ": " + Program.s_ResourceManager.GetString("MATCH_NOT_FOUND"), "",
                                Translator.TranslateWord("OK"), "", Resources1.stop);
                                return false;
                            }
                        }
                        else
                        {
                            SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"),
                                Program.s_ResourceManager.GetString("ENTER_EXPRESSION") + ": " + Program.s_ResourceManager.GetString("MATCH_NOT_FOUND"), "",
                                Translator.TranslateWord("OK"), "", Resources1.stop);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"),
                    Program.s_ResourceManager.GetString("ENTER_EXPRESSION") + ": " + ex.Message, "",
                    Translator.TranslateWord("OK"), "", Resources1.stop);
                mailRulesErrorProvider.SetError(expressionTextBox, Translator.TranslateWord("ENTER_EXPRESSION"));
                return false;
            }

            // The address is required and must parse as a mail address after trimming.
            if (emailTextBox.Text.Trim().Length == 0)
            {
                mailRulesErrorProvider.SetError(emailTextBox, Translator.TranslateWord("ENTER_EMAIL"));
                return false;
            }
            if (!IsEmailValid(emailTextBox.Text.Trim()))
            {
                mailRulesErrorProvider.SetError(emailTextBox, Translator.TranslateWord("WRONG_EMAIL_FORMAT"));
                return false;
            }
            // The duplicate check compares names case-insensitively against all the rules, also
            // those the filters hide from the list view.
            if (Rules.Count > 0 && !string.IsNullOrEmpty(recipientName))
            {
                Rule src;
                if ((src = Rules.Where(x => x.Name.ToLower() == recipientName.ToLower()).FirstOrDefault()) != null)
                {
                    mailRulesErrorProvider.SetError(recipientNameTextBox, Translator.TranslateWord("DUPLICATE_NAME_FOUND"));
                    return false;
                }
            }

            m_validationPassed = true;
            return true;
        }

        /// <summary>
        /// Builds a Rule from the editor, with only the name trimmed. When editing, the target is
        /// the row last loaded into the editor, or else the selected row, and prevRuleName is its
        /// current name. Otherwise the target is a fresh item and prevRuleName stays empty, which
        /// means "add".
        /// </summary>
        private void updateMailRuleButton_Click(object sender, EventArgs e)
        {
            mailRulesErrorProvider.Clear();
            string prevRuleName = string.Empty;
            var selectedMailRule = new ListViewItem();
            string newRuleName = recipientNameTextBox.Text.Trim();

            try
            {
                var newRule = new Rule(newRuleName, expressionTextBox.Text, valueTextBox.Text, emailTextBox.Text);
                if (!AddingNewRule && mailRulesListView.Items.Count > 0 && mailRulesListView.SelectedItems.Count > 0)
                {
                    // See m_editedItem: when called from the selection handler, SelectedItems
                    // already points at the newly chosen row.
                    selectedMailRule = m_editedItem ?? mailRulesListView.SelectedItems[0];
                    prevRuleName = selectedMailRule.SubItems[0].Text;
                }

                // Compared without case, so keeping a name or only changing its case, such as
                // "Invoices" to "invoices", does not flag the rule as a duplicate of itself.
                if (prevRuleName.ToLower() == newRuleName.ToLower())
                {
                    if (!validateData(string.Empty))
                        return;
                }
                else if (!validateData(newRuleName))
                    return;


                // A fresh ListViewItem starts with only the name sub item; this makes indexes 1 to
                // 3 exist before they are written.
                for (int i = 0; i < 4; i++)
                {
                    selectedMailRule.SubItems.Add(new ListViewItem.ListViewSubItem(selectedMailRule, ""));
                }

                selectedMailRule.SubItems[0].Text = newRuleName;
                selectedMailRule.SubItems[1].Text = expressionTextBox.Text;
                selectedMailRule.SubItems[2].Text = valueTextBox.Text;
                selectedMailRule.SubItems[3].Text = emailTextBox.Text;

                // New rules are appended to the list and to Rules. Existing rules are replaced in
                // Rules at the first name match, ignoring case. The row is already updated,
                // because selectedMailRule is the row object itself.
                if (string.IsNullOrEmpty(prevRuleName))
                {
                    mailRulesListView.Items.Add(selectedMailRule);
                    Rules.Add(newRule);
                }
                else
                {
                    for (int i = 0; i < Rules.Count; i++)
                    {
                        if (Rules[i].Name.ToLower() == prevRuleName.ToLower())
                        {
                            Rules[i] = newRule;
                            break;
                        }
                    }
                }

                // Reset before sorting, because selecting rows fires the selection handler, which
                // would otherwise prompt again about unsaved changes.
                ChangesMade = false;

                // prevRuleName locates the old XML node; an empty prevRuleName means the node is
                // added instead.
                updateRuleInConfigXmlFile(m_mailAccountName, prevRuleName, newRuleName, selectedMailRule);

                // Rows are ordered by name, so a re-sort is needed only after a rename; it also
                // reselects the renamed rule.
                if (prevRuleName != newRuleName)
                {
                    sortMailRules(newRuleName);
                }

                SelectedRuleName = selectedMailRule.SubItems[0].Text;

                mailRules_Shown(null, null);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, "Failure updating email rule");
                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), "Failure updating email rule", "", Translator.TranslateWord("OK"), "", Resources1.stop);
            }
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character. The value is wrapped in single
        /// quotes, or in double quotes if it holds a single quote, or otherwise split with concat.
        /// Example: O'Brien "x" becomes concat('O',"'",'Brien "x"'). Null becomes ''.
        /// </summary>
        private static string toXPathLiteral(string value)
        {
            value = value ?? string.Empty;
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Loads the config file on each call and finds the rule node by account name and
        /// prevRuleName. A previous name with an empty new name deletes that node. Otherwise a new
        /// mailRule element built from the item's columns replaces the old node in place, or is
        /// appended to the account. Errors are logged and shown but not rethrown, so Rules and the
        /// list keep their changes.
        /// </summary>
        private void updateRuleInConfigXmlFile(string curMaleAccountName, string prevRuleName, string newRuleName, ListViewItem ruleItemForCRUD)
        {
            try
            {
                var configDoc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

                // For a new rule prevRuleName is empty, so this looks for a rule whose name
                // attribute is empty; when none exists, the node is appended further down.
                XmlNode curRuleXmlNode = configDoc.SelectSingleNode("//mail[@name=" + toXPathLiteral(curMaleAccountName) + "]/mailRule[@name=" + toXPathLiteral(prevRuleName) + "]");

                if (!string.IsNullOrWhiteSpace(prevRuleName) && string.IsNullOrWhiteSpace(newRuleName))
                {
                    if (curRuleXmlNode != null)
                    {
                        curRuleXmlNode.ParentNode.RemoveChild(curRuleXmlNode);
                        SafeXML.SaveXML(configDoc, CTLocalSettings.GetLocalConfigPath());
                    }
                    return;
                }

                // Without an item, the row is looked up by exact, case-sensitive name.
                if (ruleItemForCRUD == null)
                {
                    for (int i = 0; i < mailRulesListView.Items.Count; i++)
                    {
                        if (mailRulesListView.Items[i].SubItems[0].Text.Equals(newRuleName))
                        {
                            ruleItemForCRUD = mailRulesListView.Items[i];
                            break;
                        }
                    }
                }

                if (ruleItemForCRUD == null)
                    return;

                XmlNode newRuleNode = configDoc.CreateElement("mailRule");

                XmlAttribute nameAttribute = configDoc.CreateAttribute("name");
                // ListViewItem.Text is the text of sub item 0, the rule name.
                nameAttribute.Value = ruleItemForCRUD.Text;

                XmlAttribute expressionAttribute = configDoc.CreateAttribute("expression");
                expressionAttribute.Value = ruleItemForCRUD.SubItems[1].Text;

                XmlAttribute valueAttribute = configDoc.CreateAttribute("value");
                valueAttribute.Value = ruleItemForCRUD.SubItems[2].Text;

                XmlAttribute subjectAttribute = configDoc.CreateAttribute("email");
                subjectAttribute.Value = ruleItemForCRUD.SubItems[3].Text;

                newRuleNode.Attributes.Append(nameAttribute);
                newRuleNode.Attributes.Append(expressionAttribute);
                newRuleNode.Attributes.Append(valueAttribute);
                newRuleNode.Attributes.Append(subjectAttribute);

                // If no mail element has this account name, the call below throws, and the catch
                // reports it.
                XmlNode mailAccountXmlNode = configDoc.SelectSingleNode("//mail[@name=" + toXPathLiteral(curMaleAccountName) + "]");

                if (curRuleXmlNode != null)
                {
                    mailAccountXmlNode.ReplaceChild(newRuleNode, curRuleXmlNode);
                }
                else
                {
                    mailAccountXmlNode.AppendChild(newRuleNode);
                }

                SafeXML.SaveXML(configDoc, CTLocalSettings.GetLocalConfigPath());
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, "Failure restructuring config file (recipient)");
                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), "Failure restructuring config file (recipient)", "",
                    Translator.TranslateWord("OK"), "", Resources1.stop);
            }
        }

        /// <summary>
        /// Asks for confirmation, then removes each selected row, the first Rule with that name
        /// ignoring case, and the XML node; an empty new name makes updateRuleInConfigXmlFile
        /// delete. MultiSelect is off, so there is at most one row.
        /// </summary>
        private void deleteRuleButton_Click(object sender, EventArgs e)
        {
            mailRulesErrorProvider.Clear();

            if (mailRulesListView.Items.Count > 0 && mailRulesListView.SelectedItems.Count > 0)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("DELETE_ARE_YOU_SURE"), string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"),
                    Resources1.question_mark_64px) == DialogResult.Cancel)
                    return;

                // Pending edits are dropped without a prompt, because the rule they belong to is
                // being removed.
                ChangesMade = false;

                foreach (ListViewItem emailRuleItemToDelete in mailRulesListView.SelectedItems)
                {
                    mailRulesListView.Items.Remove(emailRuleItemToDelete);
                    Rule ruleToDelete;
                    if ((ruleToDelete = Rules.FirstOrDefault(a => a.Name.ToLower() == emailRuleItemToDelete.SubItems[0].Text.ToLower())) != null)
                    {
                        Rules.Remove(ruleToDelete);
                    }

                    updateRuleInConfigXmlFile(m_mailAccountName, emailRuleItemToDelete.SubItems[0].Text, string.Empty, null);
                }
            }
            // With no selection left, the editor is cleared only if the list is now empty.
            // mailRules_Shown then selects the first row, which refills the editor through the
            // selection handler.
            mailRulesListViewItemChangedHousekeeping();
            mailRules_Shown(null, null);
        }

        /// <summary>
        /// Setting DialogResult on the modal form starts closing. Abort is then refused in
        /// mailRules_FormClosing, so the dialog stays open until the edits are updated or undone.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (ChangesMade)
            {
                SpecialMessageBox.ShowDialog("", Translator.TranslateWord("UPDATE_OR_UNDO"), "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                DialogResult = DialogResult.Abort;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The four editor rows only; the buttons are handled elsewhere.
        /// </summary>
        private void setLayoutPanels(bool enabled)
        {
            RuleNameTableLayoutPanel.Enabled = enabled;
            RegexTableLayoutPanel.Enabled = enabled;
            ValueTableLayoutPanel.Enabled = enabled;
            EmailTableLayoutPanel.Enabled = enabled;
        }

        /// <summary>
        /// Any pending edits are handled in mailRules_FormClosing, which offers to save them.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// If the editor has pending edits, offers to save them first. A failed save returns and
        /// leaves the user's text in place, while declining discards the edits. Then, with
        /// listeners detached, it fills the editor from the selected row, or clears it when the
        /// list is empty. If there are rows but none selected, the editor is left as it is.
        /// </summary>
        private void mailRulesListViewItemChangedHousekeeping()
        {
            if (ChangesMade)
            {
                var dr = SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_RULE_NOT_SAVED"),
                    string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px);

                if (dr == DialogResult.OK)
                {
                    // Validation runs inside this call; its result is read from
                    // m_validationPassed.
                    updateMailRuleButton_Click(null, null);
                    if (!m_validationPassed)
                        return;
                    ChangesMade = false;
                }
            }
            try
            {
                // Removing before filling, and adding back in finally, keeps exactly one
                // subscription per box. Removing a delegate that is not subscribed does nothing.
                removeEventListeners();

                if (mailRulesListView.SelectedItems != null && mailRulesListView.SelectedItems.Count > 0)
                {
                    // Remembered so a later update writes back to this row even after the
                    // selection moves.
                    var selectedItem = m_editedItem = mailRulesListView.SelectedItems[0];
                    // Choosing a rule to edit ends a new rule that was started and not saved.
                    AddingNewRule = false;
                    recipientNameTextBox.Text = selectedItem.SubItems[0].Text;
                    expressionTextBox.Text = selectedItem.SubItems[1].Text;
                    valueTextBox.Text = selectedItem.SubItems[2].Text;
                    emailTextBox.Text = selectedItem.SubItems[3].Text;
                }
                else if (mailRulesListView.Items.Count == 0)
                {
                    recipientNameTextBox.Text = expressionTextBox.Text =
                        valueTextBox.Text = emailTextBox.Text = string.Empty;
                }
            }
            finally
            {
                addEventListeners();
            }
        }

        /// <summary>
        /// Deselection also raises this event, for the row being left; only the newly selected row
        /// triggers housekeeping.
        /// </summary>
        private void mailRulesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                mailRulesListViewItemChangedHousekeeping();
            }
        }

        /// <summary>
        /// Maps the choice made in RegexForm to one of three fixed patterns, and any value other
        /// than 1 or 2 gets the last one. Each pattern has a capture group before "\.pdf", so it
        /// can pass validateData. Setting the text marks the editor as changed.
        /// </summary>
        private void chooseRegexButton_Click(object sender, EventArgs e)
        {
            var regexForm = new RegexForm();
            if (regexForm.ShowDialog() == DialogResult.OK)
            {
                switch (regexForm.selectedRegex)
                {
                    case 1:
                        expressionTextBox.Text = @"^(.{1,})\.pdf$";
                        break;
                    case 2:
                        expressionTextBox.Text = @"^(.*(12345).*)\.pdf$";
                        break;
                    default:
                        expressionTextBox.Text = @"^(\D{1,})\.pdf$";
                        break;
                }
            }
        }

        private void regexValueChanged(object sender, EventArgs e)
        {
            var r = new Regex(expressionTextBox.Text);
            if (r.IsMatch(valueTextBox.Text))
                valueTextBox.ForeColor = Color.Black;
            else
                valueTextBox.ForeColor = Color.Red;
            formDataChanged(sender, e);
        }

        /// <summary>
        /// Wired to the four editor text boxes; any typing marks pending edits.
        /// </summary>
        private void formDataChanged(object sender, EventArgs e)
        {
            ChangesMade = true;
        }

        /// <summary>
        /// Used with addEventListeners around programmatic fills, so that filling the editor does
        /// not set ChangesMade.
        /// </summary>
        private void removeEventListeners()
        {
            recipientNameTextBox.TextChanged -= new System.EventHandler(formDataChanged);
            expressionTextBox.TextChanged -= new System.EventHandler(formDataChanged);
            valueTextBox.TextChanged -= new System.EventHandler(formDataChanged);
            emailTextBox.TextChanged -= new System.EventHandler(formDataChanged);
            
        }


        private void addEventListeners()
        {
            recipientNameTextBox.TextChanged += new System.EventHandler(formDataChanged);
            expressionTextBox.TextChanged += new System.EventHandler(formDataChanged);
            valueTextBox.TextChanged += new System.EventHandler(formDataChanged);
            emailTextBox.TextChanged += new System.EventHandler(formDataChanged);
        }

        /// <summary>
        /// Acts only when there are pending edits. Abort, set by the OK button, keeps the dialog
        /// open. Cancel, set by the Cancel button, offers to save. A successful save closes with
        /// OK, and a failed one keeps the dialog open. Declining closes with Cancel and drops the
        /// edits.
        /// </summary>
        private void mailRules_FormClosing(object sender, FormClosingEventArgs e)
        {

            if (ChangesMade)
            {
                if (this.DialogResult == DialogResult.Abort)
                {
                    e.Cancel = true;
                    return;
                }
                if (this.DialogResult == DialogResult.Cancel)
                {
                    var dr = SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_RULE_NOT_SAVED"), 
                        string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px);

                    if (dr == DialogResult.OK)
                    {
                        updateMailRuleButton_Click(null, null);
                        if (!m_validationPassed)
                        {
                            e.Cancel = true;
                            return;
                        }
                        this.DialogResult = DialogResult.OK;
                    }
                }
            }
            
        }

        /// <summary>
        /// loadRules selects the list view, which moves focus there, so focus goes back to the
        /// filter box being typed in.
        /// </summary>
        private void filtersChanged(object sender, EventArgs e)
        {
            loadRules(RuleNameFilterTextBox.Text, EmailFilterTextBox.Text);
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// Also called directly after loads, updates and deletes. It refreshes NoMailRecords,
        /// selects the first row if none is selected, scrolls the selection into view, and always
        /// clears AddingNewRule, even on the early return.
        /// </summary>
        private void mailRules_Shown(object sender, EventArgs e)
        {
            NoMailRecords = mailRulesListView.Items.Count == 0;

            try
            {
                if (mailRulesListView.Items.Count > 0)
                {
                    if (mailRulesListView.SelectedItems.Count == 0)
                    {
                        mailRulesListView.Items[0].Selected = true;
                        mailRulesListView.Select();
                        mailRulesListView.EnsureVisible(0);
                        return;
                    }
                    else
                    {
                        var itemFound = mailRulesListView.SelectedItems[0];
                        itemFound.Selected = true;
                        mailRulesListView.Select();
                        mailRulesListView.EnsureVisible(itemFound.Index);
                    }
                }
            }
            finally
            {
                AddingNewRule = false;
            }
        }

        /// <summary>
        /// Sorts by the name column when there are two or more rows. It then selects the named
        /// rule, using the prefix match of FindItemWithText, or the first row when the name is
        /// empty or not found.
        /// </summary>
        private void sortMailRules(string ruleName)
        {
            if (mailRulesListView.Items.Count > 1)
            {
                mailRulesListView.ListViewItemSorter = new ListViewItemComparer(0);
                mailRulesListView.Sort();
            }

            if (!string.IsNullOrEmpty(ruleName))
            {
                var ruleFound = mailRulesListView.FindItemWithText(ruleName);
                if (ruleFound != null)
                {
                    ruleFound.Selected = true;
                    mailRulesListView.EnsureVisible(ruleFound.Index);
                }
                else
                {
                    if (mailRulesListView.Items.Count > 0)
                    {
                        mailRulesListView.Items[0].Selected = true;
                        mailRulesListView.Select();
                        mailRulesListView.EnsureVisible(0);
                    }
                }
            }
            else if (mailRulesListView.Items.Count > 0)
            {
                mailRulesListView.Items[0].Selected = true;
                mailRulesListView.Select();
                mailRulesListView.EnsureVisible(0);
            }
        }

        /// <summary>
        /// Enables the editor rows, which are disabled when the list is empty. Pending edits must
        /// first be saved, and declining cancels the new rule. If a row is selected, the user
        /// chooses whether to keep its expression, value and email as a template. Choosing No
        /// clears all four boxes; Yes clears only the name.
        /// </summary>
        private void newRuleButton_Click(object sender, EventArgs e)
        {
            setLayoutPanels(true);
            mailRulesErrorProvider.Clear();

            if (ChangesMade)
            {
                var dr = SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_RULE_NOT_SAVED"),
                    string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px);

                if (dr == DialogResult.OK)
                {
                    updateMailRuleButton_Click(null, null);
                    if (!m_validationPassed)
                        return;

                    ChangesMade = false;
                }
                else
                    return;
            }

            AddingNewRule = true;

            if (mailRulesListView.Items.Count > 0 && mailRulesListView.SelectedItems.Count > 0)
            {
                var dr = SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("USE_CURRENT_ACCOUNT_DATA"),
                    string.Empty, Translator.TranslateWord("Yes"), Translator.TranslateWord("No"), Resources1.question_mark_64px);
                // The second button of SpecialMessageBox is read as Cancel, here meaning No.
                if (dr == DialogResult.Cancel)
                {
                    try
                    {
                        removeEventListeners();
                        recipientNameTextBox.Text = expressionTextBox.Text =
                        valueTextBox.Text = emailTextBox.Text = string.Empty;

                        // The boxes were cleared with listeners detached, so ChangesMade stays
                        // false and its setter has not set the buttons.
                        NewRuleButton.Enabled = false;
                        UndoRuleButton.Enabled = true;
                    }
                    finally
                    {
                        addEventListeners();
                    }
                }
                else
                {
                    // Listeners stay attached, so clearing the name sets ChangesMade and the
                    // buttons follow it.
                    recipientNameTextBox.Text = string.Empty;
                }
            }
            // Set explicitly because ChangesMade may still be false, and Update must be usable for
            // the new rule.
            NewRuleButton.Enabled = false;
            UndoRuleButton.Enabled = true;
            UpdateRuleButton.Enabled = true;
            recipientNameTextBox.Focus();
        }

        /// <summary>
        /// Drops pending edits and any rule being added, since mailRules_Shown clears
        /// AddingNewRule. If no row was selected, mailRules_Shown selects the first one, whose
        /// selection event refills the editor without a prompt, because ChangesMade is already
        /// false. Otherwise the editor is refilled from the captured row with listeners detached.
        /// </summary>
        private void undoRuleButton_Click(object sender, EventArgs e)
        {
            mailRulesErrorProvider.Clear();

            ChangesMade = false;

            ListViewItem selectedListViewItem = null;

            if (mailRulesListView.Items.Count > 0 && mailRulesListView.SelectedItems.Count > 0)
            {
                selectedListViewItem = m_editedItem = mailRulesListView.SelectedItems[0];
            }

            mailRules_Shown(null,null);

            try
            {
                removeEventListeners();
                if (selectedListViewItem == null)
                {
                    if (mailRulesListView.Items.Count == 0)
                    {
                        recipientNameTextBox.Text = expressionTextBox.Text =
                            valueTextBox.Text = emailTextBox.Text = string.Empty;
                    }
                }
                else
                {
                    recipientNameTextBox.Text = selectedListViewItem.SubItems[0].Text;
                    expressionTextBox.Text = selectedListViewItem.SubItems[1].Text;
                    valueTextBox.Text = selectedListViewItem.SubItems[2].Text;
                    emailTextBox.Text = selectedListViewItem.SubItems[3].Text;
                }
            }
            finally
            {
                addEventListeners();
            }
        }

        /// <summary>
        /// Does nothing unless both the expression and the value are non-blank.
        /// </summary>
        private void testRegexBtn_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(expressionTextBox.Text) && !string.IsNullOrWhiteSpace(valueTextBox.Text))
            {
                var form = new TestRegexForm();
                form.SetRegexText(expressionTextBox.Text, valueTextBox.Text);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Plain holder of one rule. Its fields match the list columns and the name, expression,
        /// value and email attributes of a mailRule element.
        /// </summary>
        public class Rule
        {
            public string Name;
            public string Expression;
            public string Value;
            public string Email;

            public Rule()
            {
            }

            public Rule(string _name, string _expression, string _value, string _email)
            {
                Name = _name;
                Expression = _expression;
                Value = _value;
                Email = _email;
            }
        }
    }
}
