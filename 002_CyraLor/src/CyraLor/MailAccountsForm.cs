/*
 * Edits a set of outgoing mail accounts that are stored as `mail` elements, with nested `mailRule`
 * recipient entries, in the local XML config file. The constructor reads every account into
 * mailsListView: the row's eight subitems hold name, SMTP server, from, subject, port, SSL, body
 * and Outlook flag, and a MailExtra in its Tag holds username, DPAPI-decrypted password and rules.
 * Selecting a row copies it into the edit controls, user edits raise ChangesMade through
 * formDataChanged, and Update validates, writes the controls back to the row and rewrites that
 * account's XML node. Most other actions first offer to save pending edits by calling the update
 * handler and then reading m_validationPassed. Recipients can be edited in the MailRules dialog or
 * imported and exported as ClosedXML worksheets, and a test message goes out through MailKit SMTP
 * or Outlook COM.
 */
using ClosedXML.Excel;
using CyraLor.classes;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Office.Interop.Outlook;
using MimeKit;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using Microsoft.Ink;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;
using Match = System.Text.RegularExpressions.Match;
using Panel = System.Windows.Forms.Panel;

namespace CyraLor
{
    public class MailAccountsForm : Form
    {
        /// <summary>
        /// Backing field for ChangesMade; write it only through the property so the Undo, Update
        /// and New buttons stay in step with it.
        /// </summary>
        private bool m_changesMade;
        /// <summary>
        /// Designer component container; Dispose releases it, and with it the ErrorProvider
        /// registered on it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// One row per account, with subitem indices fixed everywhere in this class: 0 name, 1
        /// smtp, 2 from, 3 subject, 4 port, 5 ssl, 6 body, 7 useOutlook; Tag always holds the row's
        /// MailExtra.
        /// </summary>
        private ListView mailsListView;
        private ColumnHeader AccountName;
        private ColumnHeader Smtp;
        private ColumnHeader From;
        private ColumnHeader Subject;
        private Button UpdateEmailAccountButton;
        private Button DeleteEmailAccountButton;
        private Button OkButton;
        private GroupBox EmailAccountGroupBox;
        private Label FromLabel;
        private TextBox smtpServerTextBox;
        private Label SmtpServerLabel;
        private CheckBox UseSSLCheckBox;
        private Label SubjectLabel;
        private TextBox subjectTextBox;
        private Label EmailBodyLabel;
        private TextBox emailAccountNameTextBox;
        private Label NameLabel;
        private ColumnHeader Port;
        private ColumnHeader SSL;
        private ColumnHeader MailBody;
        private TableLayoutPanel NameTableLayoutPanel;
        private TableLayoutPanel UsernameTableLayoutPanel;
        private TableLayoutPanel PortTableLayoutPanel;
        private TableLayoutPanel SmtpServerTableLayoutPanel;
        private TableLayoutPanel UseSSLTableLayoutPanel;
        private TableLayoutPanel EmailBodyTableLayoutPanel;
        private TableLayoutPanel SubjectTableLayoutPanel;
        private Label testSendLabel;
        private PictureBox statusPicture;
        private TextBox testAddrTextBox;
        private Label AddressLabel;
        private CheckBox UseOutlookCheckBox;
        private ColumnHeader useOutlook;
        private ErrorProvider mailAccountErrorProvider;
        private Button cancelButton;
        private TextBox fromMailTextBox;
        /// <summary>
        /// Shows the rules of the selected account only; loadRecipients rebuilds it from the
        /// MailExtra each time, so it is never the source of truth.
        /// </summary>
        private ListView mailRecipientsListView;
        private ColumnHeader NameColumnHeader;
        private ColumnHeader EmailColumnHeader;
        private Button EditRecipientsButton;
        private Label RecipientsLabel;
        private TextBox passwordTextBox;
        private Label PasswordLabel;
        private TextBox usernameTextBox;
        private Label UsernameLabel;
        private TextBox portTextBox;
        private Label PortLabel;
        private Button ExportToExcelButton;
        private Button SampleOfExcelButton;
        private Button ImportFromExcelButton;
        private Button NewEmailAccountButton;
        private Button UndoEmailAccountButton;
        /// <summary>
        /// Body editor; its Html becomes subitem 6 and the `body` attribute, and the constructor
        /// hooks its inner browser and toolstrip to mark edits.
        /// </summary>
        private UIEditors.HtmlEditor htmlEditor1;

        /// <summary>
        /// Single dirty flag for the edit panel; the setter also drives button state, so assigning
        /// it has visible side effects.
        /// </summary>
        public bool ChangesMade
        {
            get
            {
                return m_changesMade;
            }
            set
            {
                // When true, Undo and Update are enabled and New is disabled; when false it is the
                // reverse, so Update is not offered with nothing pending.
                m_changesMade = value;
                UndoEmailAccountButton.Enabled = value;
                UpdateEmailAccountButton.Enabled = value;
                NewEmailAccountButton.Enabled = !value;
            }
        }

        /// <summary>
        /// True between a New click and the next run of the Shown handler; the update handler then
        /// ignores the current selection so the panel's contents become a new row instead of
        /// overwriting the selected one.
        /// </summary>
        public bool AddingNewEmail { get; set; }

        /// <summary>
        /// Write-only switch: true disables Delete and the seven field panels, false enables them.
        /// </summary>
        public bool NoMailRecords
        {
            set
            {
                DeleteEmailAccountButton.Enabled = !value;
                setLayoutPanels(!value);
            }
        }

        /// <summary>
        /// Result of the latest isFormValid call; the update handler returns void, so every caller
        /// that saves through it reads this afterwards to learn whether the save happened.
        /// </summary>
        private bool m_validationPassed { get; set; }
        
        public MailAccountsForm()
        {
            // Must run first because it creates the controls and the designer code already
            // subscribes formDataChanged to the text boxes.
            InitializeComponent();
            try
            {
                // Detaching here and reattaching in the finally block leaves exactly one
                // subscription per control, and keeps any field changes made while loading from
                // marking the form dirty.
                removeEventListeners();

                // Replaces design-time captions with translated text looked up by key.
                Translator.TranslateControl(NameLabel, "NAME");
                Translator.TranslateControl(SmtpServerLabel, "SMTP_SERVER");
                Translator.TranslateControl(PortLabel, "PORT");
                Translator.TranslateControl(UsernameLabel, "USERNAME");
                Translator.TranslateControl(SubjectLabel, "SUBJECT");
                Translator.TranslateControl(EmailBodyLabel, "EMAIL_BODY");
                Translator.TranslateControl(UseSSLCheckBox, "USE_SSL");
                Translator.TranslateControl(UseOutlookCheckBox, "USE_OUTLOOK");
                Translator.TranslateControl(FromLabel, "EMAIL_FROM");
                Translator.TranslateControl(RecipientsLabel, "EMAIL_TO_MANY");
                Translator.TranslateControl(PasswordLabel, "PASSWORD");
                Translator.TranslateControl(NewEmailAccountButton, "NEW");
                Translator.TranslateControl(UpdateEmailAccountButton, "UPDATE");
                Translator.TranslateControl(UndoEmailAccountButton, "UNDO_CHANGES");
                Translator.TranslateControl(DeleteEmailAccountButton, "DELETE");
                Translator.TranslateControl(OkButton, "OK");
                Translator.TranslateControl(cancelButton, "CANCEL");

                Translator.TranslateControl(EmailAccountGroupBox, "EMAIL_ACCOUNT");
                Translator.TranslateControl(EditRecipientsButton, "EDIT_RECIPIENTS");
                Translator.TranslateControl(ImportFromExcelButton, "IMPORT_FROM_EXCEL");
                Translator.TranslateControl(ExportToExcelButton, "EXPORT_TO_EXCEL");
                Translator.TranslateControl(SampleOfExcelButton, "SAMPLE_OF_EXCEL");

                // Applies the translated reading direction to each field row and to the recipients
                // list.
                Translator.TranslateDirection(NameTableLayoutPanel);
                Translator.TranslateDirection(SmtpServerTableLayoutPanel);
                Translator.TranslateDirection(PortTableLayoutPanel);
                Translator.TranslateDirection(UsernameTableLayoutPanel);
                Translator.TranslateDirection(SubjectTableLayoutPanel);
                Translator.TranslateDirection(EmailBodyTableLayoutPanel);
                Translator.TranslateDirection(UseSSLTableLayoutPanel);

                Translator.TranslateLayout(mailRecipientsListView);
                Translator.TranslateDirection(mailRecipientsListView);

                ((htmlEditor1.Controls[0] as WebBrowser)).PreviewKeyDown += htmlEditor_PreviewKeyDown;
                ((htmlEditor1.Controls[1] as ToolStrip)).Click += htmlEditor_Click;
                
                // The two visible recipient columns show the rule name and the recipient address.
                mailRecipientsListView.Columns[0].Text = Translator.TranslateWord("RULE_NAME");
                mailRecipientsListView.Columns[1].Text = Translator.TranslateWord("EMAIL_TO");

                // These fields hold server names, addresses and credentials, so they are forced to
                // left-to-right even when the translated layout is right-to-left.
                smtpServerTextBox.RightToLeft = RightToLeft.No;
                fromMailTextBox.RightToLeft = RightToLeft.No;
                usernameTextBox.RightToLeft = RightToLeft.No;
                passwordTextBox.RightToLeft = RightToLeft.No;
                
                // Column 5 (SSL) is not retitled here and keeps its design-time caption.
                mailsListView.Columns[0].Text = Translator.TranslateWord("NAME");
                mailsListView.Columns[1].Text = Translator.TranslateWord("SMTP_SERVER");
                mailsListView.Columns[2].Text = Translator.TranslateWord("FROM");
                mailsListView.Columns[3].Text = Translator.TranslateWord("SUBJECT");
                mailsListView.Columns[4].Text = Translator.TranslateWord("PORT");
                mailsListView.Columns[6].Text = Translator.TranslateWord("EMAIL_BODY");
                mailsListView.Columns[7].Text = Translator.TranslateWord("USE_OUTLOOK");

                // Every `mail` element anywhere in the config becomes one row; the name, smtp,
                // from, subject, port, ssl, body, username and password attributes must be
                // present, since indexing a missing attribute yields null and reading its Value
                // throws out of the constructor.
                foreach (XmlNode node in global::CyraLor.classes.SafeXML.LoadXML(global::CyraLor.classes.CTLocalSettings.GetLocalConfigPath()).SelectNodes("//mail"))
                {
                    ListViewItem itm = new ListViewItem(node.Attributes["name"].Value);
                    itm.SubItems.Add(node.Attributes["smtp"].Value);
                    itm.SubItems.Add(node.Attributes["from"].Value);
                    itm.SubItems.Add(node.Attributes["subject"].Value);
                    itm.SubItems.Add(node.Attributes["port"].Value);
                    itm.SubItems.Add(node.Attributes["ssl"].Value);
                    itm.SubItems.Add(node.Attributes["body"].Value);

                    // The Outlook flag is optional and defaults to "false", so every row ends up
                    // with exactly eight subitems and index 7 is always readable.
                    if (node.Attributes.GetNamedItem("useOutlook") != null)
                    {
                        itm.SubItems.Add(node.Attributes["useOutlook"].Value);
                    }
                    else
                    {
                        itm.SubItems.Add("false");
                    }

                    // Holds the per-account data that is not shown as list columns.
                    MailExtra mailExtra = new MailExtra();
                    
                    mailExtra.Username = node.Attributes["username"].Value;

                    // The stored password is Base64 text of a DPAPI blob tied to the current
                    // Windows user; only that user on that machine can decrypt it.
                    string encodedPassword = node.Attributes["password"].Value;

                    // An empty attribute leaves Password null, and the save path writes an empty
                    // attribute back for a null or empty password.
                    if (!string.IsNullOrEmpty(encodedPassword))
                    {
                        // A decryption failure is logged and the account still loads, just without
                        // a password.
                        try
                        {
                            byte[] encryptedPassword = ProtectedData.Unprotect(Convert.FromBase64String(encodedPassword), null, DataProtectionScope.CurrentUser);

                            // Decoded as ASCII to mirror the Encoding.ASCII.GetBytes used when the
                            // password is saved.
                            mailExtra.Password = Encoding.ASCII.GetString(encryptedPassword);
                        }
                        catch (Exception ex)
                        {
                            logger.AuditError(ex, "Could not load password");
                        }
                    }

                    // Child `mailRule` elements become the account's rules in document order,
                    // which is also the order the change check in the recipients editor compares.
                    foreach (XmlNode curRule in node.SelectNodes("mailRule"))
                    {
                        MailRules.Rule rule = new MailRules.Rule();
                        
                        if (curRule.Attributes["name"] != null)
                        {
                            rule.Name = curRule.Attributes["name"].Value;
                        }
                        else
                        {
                            // A rule without a name gets a generated one such as "rule48213", from
                            // Next(10000, 190000), so values run from 10000 to 189999; it reaches
                            // the file only when the account node is rewritten.
                            rule.Name = "rule" + new Random().Next(10000, 190000);
                        }

                        // Email, expression and value are each optional; a missing attribute
                        // leaves that rule property unset.
                        if (curRule.Attributes["email"] != null)
                        {
                            rule.Email = curRule.Attributes["email"].Value;
                        }

                        if (curRule.Attributes["expression"] != null)
                        {
                            rule.Expression = curRule.Attributes["expression"].Value;
                        }

                        if (curRule.Attributes["value"] != null)
                        {
                            rule.Value = curRule.Attributes["value"].Value;
                        }
                        
                        mailExtra.Rules.Add(rule);
                    }

                    // The Tag links the visible row to its extras; every later read casts it back
                    // to MailExtra.
                    itm.Tag = mailExtra;
                    mailsListView.Items.Add(itm);
                }

                // Sets the starting button state: Update and Undo off, New on.
                ChangesMade = false;
            }
            finally
            {
                // Reattaches the change listeners even if loading the config throws.
                addEventListeners();
            }
        }

        /// <summary>
        /// Any click on the editor's toolstrip counts as an edit, whether or not the body actually
        /// changed.
        /// </summary>
        private void htmlEditor_Click(object sender, EventArgs e)
        {
            ChangesMade = true;
        }

        /// <summary>
        /// Only key values inside the listed ranges, or equal to one of the three single values,
        /// mark the form dirty; any other key leaves ChangesMade as it was.
        /// </summary>
        private void htmlEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (
                (e.KeyValue >= 65 && e.KeyValue <= 90) ||
                (e.KeyValue >= 48 && e.KeyValue <= 57) ||
                (e.KeyValue >= 96 && e.KeyValue <= 105) ||
                (e.KeyValue >= 186 && e.KeyValue <= 192) ||
                (e.KeyValue >= 219 && e.KeyValue <= 222) ||
                e.KeyValue == 32 || e.KeyValue == 8 || e.KeyValue == 46)
            {
                ChangesMade = true;
            }
        }

        /// <summary>
        /// Also called directly with null arguments after update, delete and undo to resynchronise
        /// selection, panel and button state.
        /// </summary>
        private void mailAccountsForm_Shown(object sender, EventArgs e)
        {
            // Computed first so the field panels and Delete are disabled whenever the list is
            // empty.
            NoMailRecords = mailsListView.Items.Count == 0;

            try
            {
                if (mailsListView.Items.Count > 0)
                {
                    // Selecting the first row raises ItemSelectionChanged, whose handler loads
                    // that account into the fields and its rules into the recipients list.
                    if (mailsListView.SelectedItems.Count == 0)
                    {
                        mailsListView.Items[0].Selected = true;
                        mailsListView.Select();
                        mailsListView.EnsureVisible(0);
                    }
                    else
                    {
                        // Re-asserts the existing selection, gives the list focus and scrolls the
                        // row into view.
                        ListViewItem itm = mailsListView.SelectedItems[0];
                        itm.Selected = true;
                        mailsListView.Select();
                        mailsListView.EnsureVisible(itm.Index);
                    }
                }
                else
                {
                    // With no accounts the recipient buttons are disabled and any leftover
                    // recipient rows are removed.
                    EditRecipientsButton.Enabled = false;
                    ExportToExcelButton.Enabled = false;
                    ImportFromExcelButton.Enabled = false;
                    mailRecipientsListView.Items.Clear();
                }
            }
            finally
            {
                // Ends New mode in every case, so a later Update edits the selected row again.
                AddingNewEmail = false;
            }
        }

        public bool IsEmailValid(string emailaddress)
        {
            try
            {
                if (string.IsNullOrEmpty(emailaddress))
                {
                    return false;
                }
                
                System.Net.Mail.MailAddress m = new System.Net.Mail.MailAddress(emailaddress);

                return true;
            }
            catch (FormatException ex)
            {
                logger.AuditError(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure, showing one ErrorProvider
        /// message; when Outlook is used the SMTP, port and from checks are skipped. A non-empty
        /// accountName also triggers a case-insensitive duplicate check against every row,
        /// including the selected one, so callers pass an empty string when the name is unchanged.
        /// </summary>
        private bool isFormValid(string accountName)
        {
            // Clears old error marks and resets the flag first, so any early return leaves
            // m_validationPassed false.
            mailAccountErrorProvider.Clear();
            m_validationPassed = false;

            if (emailAccountNameTextBox.Text.Trim().Length == 0)
            {
                mailAccountErrorProvider.SetError(emailAccountNameTextBox, Translator.TranslateWord("NAME_CANNOT_BE_EMPTY"));
                return false;
            }

            if (subjectTextBox.Text.Trim().Length == 0)
            {
                mailAccountErrorProvider.SetError(subjectTextBox, Translator.TranslateWord("SUBJECT_CANNOT_BE_EMPTY"));
                return false;
            }

            if (!UseOutlookCheckBox.Checked)
            {
                if (smtpServerTextBox.Text.Trim().Length == 0)
                {
                    mailAccountErrorProvider.SetError(smtpServerTextBox, Translator.TranslateWord("SMTP_CANNOT_BE_EMPTY"));
                    return false;
                }

                int portNumber;
                // Any text that int.TryParse accepts passes, e.g. "587"; "587a" or an empty box
                // fails.
                if (!int.TryParse(portTextBox.Text, out portNumber))
                {
                    mailAccountErrorProvider.SetError(portTextBox, Translator.TranslateWord("WRONG_PORT_NUMBER"));
                    return false;
                }

                // The from address is checked only in SMTP mode, since Outlook sends from its own
                // profile.
                if (!IsEmailValid(fromMailTextBox.Text))
                {
                    mailAccountErrorProvider.SetError(fromMailTextBox, Translator.TranslateWord("WRONG_EMAIL_FORMAT"));
                    return false;
                }
            }

            if (mailsListView.Items.Count > 0 && !string.IsNullOrEmpty(accountName))
            {
                // Compares lowercased names, e.g. entering "Work" when a row "work" exists fails
                // with the duplicate message.
                if (mailsListView.Items.Cast<ListViewItem>().Where(x => x.SubItems[0].Text.ToLower() == accountName.ToLower()).FirstOrDefault() != null)
                {
                    mailAccountErrorProvider.SetError(emailAccountNameTextBox, Translator.TranslateWord("DUPLICATE_NAME_FOUND"));
                    return false;
                }
            }

            m_validationPassed = true;
            return true;
        }

        /// <summary>
        /// Saves the edit panel either over the selected row or as a new row, then persists that
        /// account to the config file; other handlers call it with null arguments and read
        /// m_validationPassed afterwards.
        /// </summary>
        private void updateEmailAccountButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();
            
            string prevAccountName = string.Empty;
            ListViewItem selectedItem = null;

            // A previous name is taken only when not in New mode and a row is selected; otherwise
            // the save creates a new account.
            if (!AddingNewEmail && mailsListView.Items.Count > 0 && mailsListView.SelectedItems.Count > 0)
            {
                prevAccountName = mailsListView.SelectedItems[0].SubItems[0].Text;
                
                selectedItem = mailsListView.SelectedItems[0];
            }

            // If the trimmed name matches the selected row's name case-insensitively, e.g. "Work"
            // edited to "WORK", validation skips the duplicate check, which would otherwise match
            // the row itself; a renamed or new account is checked for duplicates.
            if (!string.IsNullOrEmpty(prevAccountName) && prevAccountName.ToLower() == emailAccountNameTextBox.Text.Trim().ToLower())
            {
                if (!isFormValid(string.Empty))
                {
                    return;
                }

                ChangesMade = false;
            }
            else
            {
                if (!isFormValid(emailAccountNameTextBox.Text.Trim()))
                {
                    return;
                }
            }

            MailExtra mailExtra;
            
            // A new row starts with its default first subitem, and seven more are added, giving
            // the eight indices 0 to 7 written below.
            if (string.IsNullOrEmpty(prevAccountName) && selectedItem == null)
            {
                selectedItem = new ListViewItem();

                for (int i = 0; i < 7; ++i)
                {
                    selectedItem.SubItems.Add(new ListViewItem.ListViewSubItem(selectedItem, ""));
                }
            }

            // Values are copied as typed, untrimmed, and the two check boxes are stored as "True"
            // or "False" from bool.ToString.
            selectedItem.SubItems[0].Text = emailAccountNameTextBox.Text;
            selectedItem.SubItems[1].Text = smtpServerTextBox.Text;
            selectedItem.SubItems[2].Text = fromMailTextBox.Text;
            selectedItem.SubItems[3].Text = subjectTextBox.Text;
            selectedItem.SubItems[4].Text = portTextBox.Text;
            selectedItem.SubItems[5].Text = UseSSLCheckBox.Checked.ToString();
            selectedItem.SubItems[6].Text = htmlEditor1.Html;
            selectedItem.SubItems[7].Text = UseOutlookCheckBox.Checked.ToString();

            // A new account gets a fresh MailExtra with no rules; an existing one keeps its Tag so
            // its rules survive the edit.
            if (string.IsNullOrEmpty(prevAccountName))
            {
                mailExtra = new MailExtra();
            }
            else
            {
                mailExtra = selectedItem.Tag as MailExtra;
            }

            mailExtra.Username = usernameTextBox.Text;
            mailExtra.Password = passwordTextBox.Text;

            selectedItem.Tag = mailExtra;

            // After a save the panel is clean and the recipient and Excel buttons become usable
            // for this account.
            ChangesMade = false;
            
            EditRecipientsButton.Enabled = true;

            ExportToExcelButton.Enabled = true;
            ImportFromExcelButton.Enabled = true;

            // Writes the config before a new row is added to the list; the item is passed
            // directly, so the lookup by name inside is not needed here.
            updateEmailWithRulesInConfigXmlFile(prevAccountName, emailAccountNameTextBox.Text, selectedItem);
            
            //The mail name may have been changed, select it anyway in listView
            if (prevAccountName != emailAccountNameTextBox.Text)
            {
                // A blank previous name means this is a new account whose row is not in the list
                // yet.
                if (string.IsNullOrWhiteSpace(prevAccountName))
                {
                    mailsListView.Items.Add(selectedItem);
                }

                string value = emailAccountNameTextBox.Text;

                // Sorts and reselects the recipients list and refreshes its label; the account row
                // is then located with FindItemWithText, which returns the first row whose text
                // starts with the given value.
                sortAndSelectMailRules();

                ListViewItem curItm = mailsListView.FindItemWithText(value);

                if (curItm != null)
                {
                    curItm.Selected = true;
                    mailsListView.EnsureVisible(curItm.Index);
                }
            }

            // Re-runs the Shown logic to settle selection and button state and to end New mode.
            mailAccountsForm_Shown(null, null);
        }

        private void deleteEmailAccountButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();
            
            if (mailsListView.Items.Count > 0 && mailsListView.SelectedItems.Count > 0)
            {
                // The confirmation's Cancel result aborts the delete before anything changes.
                if (SpecialMessageBox.ShowDialog
                        (Translator.TranslateWord("DELETE_EMAIL_ACCOUNT"), Translator.TranslateWord("DELETE_ARE_YOU_SURE"), string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px)
                        == DialogResult.Cancel) return;

                // Cleared first so the housekeeping call below does not offer to save edits that
                // belong to the account being deleted.
                ChangesMade = false;
                
                // MultiSelect is off, so this loop handles at most one row.
                foreach (ListViewItem itm in mailsListView.SelectedItems)
                {
                    mailsListView.Items.Remove(itm);

                    // An empty new name selects the removal path of the config writer.
                    updateEmailWithRulesInConfigXmlFile(itm.SubItems[0].Text, string.Empty, null);
                }
            }

            // With no selection left, this clears the fields when the list is now empty; otherwise
            // the Shown call below selects the first row, which loads it.
            mailsListViewItemChangedHousekeeping();

            mailAccountsForm_Shown(null, null);
        }

        /// <summary>
        /// Rewrites one account in the config file: a non-blank previous name with a blank new name
        /// removes that node; otherwise a fresh `mail` element is built from the row (found by
        /// exact new name when null is passed) and either replaces the node matched by the previous
        /// name or is appended under root. The file is loaded and saved in full each time; errors
        /// are logged and shown but not rethrown.
        /// </summary>
        private void updateEmailWithRulesInConfigXmlFile(string prevMailAccountName, string newMailAccountName, ListViewItem mailAccountItemForCRUD)
        {
            try
            {
                XmlDocument xmlDoc = CyraLor.classes.SafeXML.LoadXML(CyraLor.classes.CTLocalSettings.GetLocalConfigPath());

                XmlNode nodeToUpdate = null;

                // The first node whose name matches exactly, case-sensitively, is the one replaced
                // or removed.
                foreach (XmlNode curMailNode in xmlDoc.SelectNodes("//mail"))
                {
                    if (curMailNode.Attributes["name"] != null && curMailNode.Attributes["name"].Value == prevMailAccountName)
                    {
                        nodeToUpdate = curMailNode;

                        break;
                    }
                }

                // Removal saves only if a node was found; either way no new node is written.
                if (!string.IsNullOrWhiteSpace(prevMailAccountName) && string.IsNullOrWhiteSpace(newMailAccountName))
                {
                    if (nodeToUpdate != null)
                    {
                        nodeToUpdate.ParentNode.RemoveChild(nodeToUpdate);

                        CyraLor.classes.SafeXML.SaveXML(xmlDoc, CyraLor.classes.CTLocalSettings.GetLocalConfigPath());
                    }

                    return;
                }

                // Rule edits and imports pass null, so the row is looked up by exact name in the
                // list.
                if (mailAccountItemForCRUD == null)
                {
                    for (int i = 0; i < mailsListView.Items.Count; ++i)
                    {
                        if (mailsListView.Items[i].SubItems[0].Text.Equals(newMailAccountName))
                        {
                            mailAccountItemForCRUD = mailsListView.Items[i];
                            
                            break;
                        }
                    }
                }

                // With no matching row there is nothing to write, and the file is left untouched.
                if (mailAccountItemForCRUD == null)
                {
                    return;
                }

                // The node is rebuilt from scratch, so any attribute or child of the old node that
                // is not written below is dropped when it is replaced.
                XmlNode mailNode = xmlDoc.CreateElement("mail");

                XmlAttribute name = xmlDoc.CreateAttribute("name");
                name.Value = mailAccountItemForCRUD.Text;

                XmlAttribute smtp = xmlDoc.CreateAttribute("smtp");
                smtp.Value = mailAccountItemForCRUD.SubItems[1].Text;

                XmlAttribute from = xmlDoc.CreateAttribute("from");
                from.Value = mailAccountItemForCRUD.SubItems[2].Text;

                XmlAttribute subject = xmlDoc.CreateAttribute("subject");
                subject.Value = mailAccountItemForCRUD.SubItems[3].Text;

                XmlAttribute port = xmlDoc.CreateAttribute("port");
                port.Value = mailAccountItemForCRUD.SubItems[4].Text;

                XmlAttribute ssl = xmlDoc.CreateAttribute("ssl");
                ssl.Value = mailAccountItemForCRUD.SubItems[5].Text;

                XmlAttribute body = xmlDoc.CreateAttribute("body");
                body.Value = mailAccountItemForCRUD.SubItems[6].Text;

                XmlAttribute username = xmlDoc.CreateAttribute("username");
                username.Value = (mailAccountItemForCRUD.Tag as MailExtra).Username;

                XmlAttribute useOutlook = xmlDoc.CreateAttribute("useOutlook");
                // The Outlook flag comes from the check box, not from subitem 7; callers reach
                // this with the panel showing the same account.
                useOutlook.Value = UseOutlookCheckBox.Checked.ToString();

                string encodedPassword = string.Empty;

                // The password is encoded the reverse way of the constructor: ASCII bytes, DPAPI
                // protection for the current user, then Base64; a null or empty password is stored
                // as an empty attribute.
                string curPassword = (mailAccountItemForCRUD.Tag as MailExtra).Password;

                if (!string.IsNullOrEmpty(curPassword))
                {
                    encodedPassword = Convert.ToBase64String(ProtectedData.Protect(Encoding.ASCII.GetBytes(curPassword), null, DataProtectionScope.CurrentUser));
                }

                XmlAttribute password = xmlDoc.CreateAttribute("password");
                password.Value = encodedPassword;

                mailNode.Attributes.Append(name);
                mailNode.Attributes.Append(smtp);
                mailNode.Attributes.Append(from);
                mailNode.Attributes.Append(subject);
                mailNode.Attributes.Append(port);
                mailNode.Attributes.Append(ssl);
                mailNode.Attributes.Append(body);
                mailNode.Attributes.Append(username);
                mailNode.Attributes.Append(password);
                mailNode.Attributes.Append(useOutlook);

                // Each rule becomes a `mailRule` child carrying name, expression, value and email,
                // in list order.
                foreach (MailRules.Rule curRule in (mailAccountItemForCRUD.Tag as MailExtra).Rules)
                {
                    XmlNode mailRuleNode = xmlDoc.CreateElement("mailRule");

                    XmlAttribute expression = xmlDoc.CreateAttribute("expression");
                    expression.InnerText = curRule.Expression;

                    XmlAttribute value = xmlDoc.CreateAttribute("value");
                    value.InnerText = curRule.Value;

                    XmlAttribute email = xmlDoc.CreateAttribute("email");
                    email.InnerText = curRule.Email;

                    XmlAttribute namerule = xmlDoc.CreateAttribute("name");
                    namerule.InnerText = curRule.Name;

                    mailRuleNode.Attributes.Append(namerule);
                    mailRuleNode.Attributes.Append(expression);
                    mailRuleNode.Attributes.Append(value);
                    mailRuleNode.Attributes.Append(email);
                    
                    mailNode.AppendChild(mailRuleNode);
                }

                // Accounts are attached to the root element; ReplaceChild needs the old node to be
                // a direct child of it, and a failure here is caught below.
                XmlNode config = xmlDoc.SelectSingleNode("//root");

                if (nodeToUpdate != null)
                {
                    config.ReplaceChild(mailNode, nodeToUpdate);
                }
                else
                {
                    config.AppendChild(mailNode);
                }

                CyraLor.classes.SafeXML.SaveXML(xmlDoc, CyraLor.classes.CTLocalSettings.GetLocalConfigPath());
            }
            catch (Exception ex)
            {
                // The log and the dialog report the same failure, and the config file stays as it
                // was before this call.
                logger.AuditError(ex, "Failure restructuring config file (email account)");
                
                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), "Failure restructuring config file (email account)", "",
                    Translator.TranslateWord("OK"), "", Resources1.stop);

                return;
            }
        }

        /// <summary>
        /// Pending edits trigger a save prompt: OK saves, and a failed validation keeps the dialog
        /// open; declining still closes with OK, and FormClosing does not prompt again for an OK
        /// result, so those edits are discarded.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
            }

            // Setting DialogResult on a modal form closes it, which raises FormClosing.
            this.DialogResult = DialogResult.OK;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closing with Cancel lets FormClosing offer to save any pending edits.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens the rules editor for the selected account; pending field edits must be saved first
        /// or the action is abandoned, and changed rules are written to the config immediately.
        /// </summary>
        private void editRecipientsMailButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();
            
            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
                else
                {
                    return;
                }
            }

            ListViewItem itm = null;
            if (mailsListView.SelectedItems.Count > 0) itm = mailsListView.SelectedItems[0];

            // Assumes an account is selected; the same list is handed to the dialog and afterwards
            // compared with the dialog's Rules.
            List<MailRules.Rule> rulesBackup = (mailsListView.SelectedItems[0].Tag as MailExtra).Rules;

            // Passes the account name, the currently highlighted recipient name or an empty
            // string, and the account's rules.
            using (MailRules rulesForm = new MailRules(itm.SubItems[0].Text, mailRecipientsListView.SelectedItems.Count > 0 ? mailRecipientsListView.SelectedItems[0].Text : string.Empty, rulesBackup))
            {
                rulesForm.ShowDialog();
                
                bool hasChanged = false;

                // A change is a different count or any position where name, email, expression or
                // value differ, so a pure reordering also counts as a change.
                if (rulesBackup.Count != rulesForm.Rules.Count)
                {
                    hasChanged = true;
                }
                else
                {
                    for (int i = 0; i < rulesBackup.Count; ++i)
                    {
                        if (rulesBackup[i].Name != rulesForm.Rules[i].Name || rulesBackup[i].Email != rulesForm.Rules[i].Email ||
                            rulesBackup[i].Expression != rulesForm.Rules[i].Expression || rulesBackup[i].Value != rulesForm.Rules[i].Value)
                        {
                            hasChanged = true;

                            break;
                        }
                    }
                }

                if (hasChanged)
                {
                    (mailsListView.SelectedItems[0].Tag as MailExtra).Rules = rulesForm.Rules;

                    // RulesOnly true keeps formDataChanged from setting ChangesMade, because the
                    // rules are saved straight away below.
                    ChangesTypeEventArgs args = new ChangesTypeEventArgs(true);

                    formDataChanged(null, args);
                    
                    // Old and new names are the same, so the account node is replaced in place;
                    // the name box matches the saved name because pending edits were saved first.
                    updateEmailWithRulesInConfigXmlFile(emailAccountNameTextBox.Text, emailAccountNameTextBox.Text, null);

                    loadRecipients();

                    // Reselects the rule the dialog reports as selected, or the first rule when it
                    // reports none.
                    if (!string.IsNullOrWhiteSpace(rulesForm.SelectedRuleName))
                    {
                        ListViewItem curItm = mailRecipientsListView.FindItemWithText(rulesForm.SelectedRuleName);
                        
                        if (curItm != null)
                        {
                            curItm.Selected = true;
                            mailRecipientsListView.EnsureVisible(curItm.Index);
                        }
                    }
                    else if (mailRecipientsListView.Items.Count > 0)
                    {
                        mailRecipientsListView.Items[0].Selected = true;
                        mailRecipientsListView.Select();
                        mailRecipientsListView.EnsureVisible(0);
                    }

                    // The resource text is a format string that receives the recipient count, e.g.
                    // a list of 3 rules formats it with 3.
                    RecipientsLabel.Text = string.Format(Program.s_ResourceManager.GetString("EMAIL_TO_MANY"), mailRecipientsListView.Items.Count);
                }
            }

            // Restores selection and focus on the account row after the modal dialog.
            if (itm != null)
            {
                itm.Selected = true;
                mailsListView.Select();
                mailsListView.EnsureVisible(itm.Index);
            }
        }

        /// <summary>
        /// Any event data other than ChangesTypeEventArgs with RulesOnly true marks the form dirty;
        /// plain TextChanged and CheckedChanged events pass ordinary EventArgs, so they always do.
        /// </summary>
        private void formDataChanged(object sender, EventArgs e)
        {
            if (!(e is ChangesTypeEventArgs) || !(e as ChangesTypeEventArgs).RulesOnly)
            {
                ChangesMade = true;
            }
        }

        /// <summary>
        /// Toggles all seven field rows together; the Username panel also holds the recipients list
        /// and the Excel buttons.
        /// </summary>
        private void setLayoutPanels(bool enabled)
        {
            NameTableLayoutPanel.Enabled = enabled;
            SmtpServerTableLayoutPanel.Enabled = enabled;
            PortTableLayoutPanel.Enabled = enabled;
            UsernameTableLayoutPanel.Enabled = enabled;
            SubjectTableLayoutPanel.Enabled = enabled;
            EmailBodyTableLayoutPanel.Enabled = enabled;
            UseSSLTableLayoutPanel.Enabled = enabled;
        }

        /// <summary>
        /// Starts entry of a new account; the panels are enabled first so the fields are usable
        /// even when the list is empty.
        /// </summary>
        private void newEmailAccountButton_Click(object sender, EventArgs e)
        {
            setLayoutPanels(true);

            // Pending edits must be saved or the new entry is abandoned.
            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
                else
                {
                    return;
                }
            }

            // Set before the fields are touched so the next Update creates a row instead of
            // overwriting the selected one.
            AddingNewEmail = true;

            if (mailsListView.Items.Count > 0 && mailsListView.SelectedItems.Count > 0)
            {
                // Yes and No map to OK and Cancel; No clears every field with listeners detached
                // so nothing is marked dirty, while Yes keeps the current values as a template and
                // clears only the name, which does mark the form dirty.
                if (SpecialMessageBox.ShowDialog("", Translator.TranslateWord("USE_CURRENT_ACCOUNT_DATA"), string.Empty, Translator.TranslateWord("Yes"), Translator.TranslateWord("No"), Resources1.question_mark_64px) == DialogResult.Cancel)
                {
                    try
                    {
                        removeEventListeners();
                        
                        emailAccountNameTextBox.Text = smtpServerTextBox.Text = fromMailTextBox.Text = subjectTextBox.Text = portTextBox.Text = usernameTextBox.Text = passwordTextBox.Text = htmlEditor1.Html = string.Empty;

                        UseSSLCheckBox.Checked = false;
                        UseOutlookCheckBox.Checked = false;
                    }
                    finally
                    {
                        addEventListeners();
                    }
                }
                else
                {
                    emailAccountNameTextBox.Text = string.Empty;
                }

                // The recipients list is emptied because a new account is saved with a fresh,
                // empty rule list.
                mailRecipientsListView.Items.Clear();
            }

            // Buttons are set directly rather than through ChangesMade, so Update and Undo are on
            // even while the dirty flag may still be false.
            NewEmailAccountButton.Enabled = false;
            UndoEmailAccountButton.Enabled = true;
            UpdateEmailAccountButton.Enabled = true;

            EditRecipientsButton.Enabled = false;

            ExportToExcelButton.Enabled = false;
            ImportFromExcelButton.Enabled = false;

            emailAccountNameTextBox.Focus();            
        }

        /// <summary>
        /// Detaches the change handlers so programmatic field loads do not set ChangesMade; always
        /// pair it with addEventListeners in a finally block. The body editor is not covered
        /// because it reacts only to key presses and toolstrip clicks.
        /// </summary>
        private void removeEventListeners()
        {
            emailAccountNameTextBox.TextChanged -= formDataChanged;
            fromMailTextBox.TextChanged -= formDataChanged;
            subjectTextBox.TextChanged -= formDataChanged;
            portTextBox.TextChanged -= formDataChanged;
            UseSSLCheckBox.CheckedChanged -= formDataChanged;
            UseOutlookCheckBox.CheckedChanged -= useOutlookCheckBox_CheckedChanged;
            smtpServerTextBox.TextChanged -= formDataChanged;
            usernameTextBox.TextChanged -= formDataChanged;
            passwordTextBox.TextChanged -= formDataChanged;
        }

        /// <summary>
        /// Calling this twice without removeEventListeners in between would subscribe each handler
        /// twice.
        /// </summary>
        private void addEventListeners()
        {
            emailAccountNameTextBox.TextChanged += formDataChanged;
            fromMailTextBox.TextChanged += formDataChanged;
            subjectTextBox.TextChanged += formDataChanged;
            portTextBox.TextChanged += formDataChanged;
            UseSSLCheckBox.CheckedChanged += formDataChanged;
            UseOutlookCheckBox.CheckedChanged += useOutlookCheckBox_CheckedChanged;
            smtpServerTextBox.TextChanged += formDataChanged;
            usernameTextBox.TextChanged += formDataChanged;
            passwordTextBox.TextChanged += formDataChanged;            
        }

        /// <summary>
        /// Runs when an account is selected or double-clicked: it first offers to save pending
        /// edits, where declining discards them as the fields are overwritten and a failed save
        /// stops here, then loads the selected row into the fields with listeners detached.
        /// </summary>
        private void mailsListViewItemChangedHousekeeping()
        {
            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
            }

            try
            {
                removeEventListeners();

                if (mailsListView.SelectedItems != null && mailsListView.SelectedItems.Count > 0)
                {
                    ListViewItem itm = mailsListView.SelectedItems[0];

                    emailAccountNameTextBox.Text = itm.SubItems[0].Text;
                    smtpServerTextBox.Text = itm.SubItems[1].Text;
                    fromMailTextBox.Text = itm.SubItems[2].Text;
                    subjectTextBox.Text = itm.SubItems[3].Text;
                    portTextBox.Text = itm.SubItems[4].Text;
                    // Compared case-insensitively because the stored text is "True" or "False"
                    // from bool.ToString, while the config may hold lowercase values.
                    UseSSLCheckBox.Checked = itm.SubItems[5].Text.ToLower().Equals("true");
                    htmlEditor1.Html = itm.SubItems[6].Text;
                    UseOutlookCheckBox.Checked = itm.SubItems[7].Text.ToLower().Equals("true");

                    MailExtra extra = (MailExtra)itm.Tag;

                    usernameTextBox.Text = extra.Username;
                    passwordTextBox.Text = extra.Password;

                    // A null sender makes the handler pass RulesOnly true, so it only syncs the
                    // enabled state of the SMTP fields without marking the form dirty.
                    useOutlookCheckBox_CheckedChanged(null, null);
                }
                else
                {
                    // With no selection the fields are cleared only when the list is empty;
                    // otherwise they keep their current contents.
                    if (mailsListView.Items.Count == 0)
                    {
                        emailAccountNameTextBox.Text = smtpServerTextBox.Text = fromMailTextBox.Text = subjectTextBox.Text = portTextBox.Text = htmlEditor1.Html = usernameTextBox.Text = string.Empty;

                        UseSSLCheckBox.Checked = false;
                        UseOutlookCheckBox.Checked = false;
                    }
                }
            }
            finally
            {
                addEventListeners();
            }

            // Recipients and the recipient buttons are refreshed only when a row is actually
            // selected.
            if (mailsListView.Items.Count > 0 && mailsListView.SelectedItems != null && mailsListView.SelectedItems.Count > 0)
            {
                loadRecipients();

                EditRecipientsButton.Enabled = true;

                ExportToExcelButton.Enabled = true;
                ImportFromExcelButton.Enabled = true;
            }
        }

        private void mailsListView_DoubleClick(object sender, EventArgs e)
        {
            mailsListViewItemChangedHousekeeping();
        }

        /// <summary>
        /// The event fires for the row losing selection as well as the one gaining it; only the
        /// gain is handled, so housekeeping runs once per switch.
        /// </summary>
        private void mailsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                mailsListViewItemChangedHousekeeping();
            }
        }

        private void sortAndSelectMailRules()
        {
            // Sorting needs at least two rows; the comparer comes from outside this class.
            if (mailRecipientsListView.Items.Count > 1)
            {
                // Create the comparer, passing its constructor the
                // index of the subitem you want to sort on.
                mailRecipientsListView.ListViewItemSorter = new ListViewItemComparer(0);

                mailRecipientsListView.Sort();
            }

            if (mailRecipientsListView.Items.Count > 0)
            {
                // Highlights the first recipient, then returns focus to the accounts list.
                mailRecipientsListView.Items[0].Selected = true;
                mailRecipientsListView.Select();
                mailRecipientsListView.EnsureVisible(0);
            }

            mailsListView.Focus();
            
            // Refreshes the recipient count shown in the label.
            RecipientsLabel.Text = string.Format(Program.s_ResourceManager.GetString("EMAIL_TO_MANY"), mailRecipientsListView.Items.Count);
        }

        /// <summary>
        /// Requires a selected account; builds one row per rule with subitems name, email,
        /// expression and value, though the list shows only its first two columns.
        /// </summary>
        private void loadRecipients()
        {
            mailRecipientsListView.Items.Clear();
            
            List<MailRules.Rule> rules = (mailsListView.SelectedItems[0].Tag as MailExtra).Rules;
            
            foreach (MailRules.Rule curRule in rules)
            {
                ListViewItem itm = new ListViewItem();

                itm.SubItems[0].Text = curRule.Name;

                ListViewItem.ListViewSubItem subitm = new ListViewItem.ListViewSubItem(itm, curRule.Email);

                itm.SubItems.Add(subitm);

                subitm = new ListViewItem.ListViewSubItem(itm, curRule.Expression);

                itm.SubItems.Add(subitm);

                subitm = new ListViewItem.ListViewSubItem(itm, curRule.Value);

                itm.SubItems.Add(subitm);

                mailRecipientsListView.Items.Add(itm);
            }
            
            sortAndSelectMailRules();
        }

        /// <summary>
        /// Sends one test message using the panel's current values, not the saved ones, and shows
        /// success or failure in the status picture.
        /// </summary>
        private void testSendLabel_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs without the duplicate-name check, since the account may not be
                // saved under this name.
                if (!isFormValid(string.Empty))
                {
                    return;
                }

                if (!UseOutlookCheckBox.Checked)
                {
                    string server = smtpServerTextBox.Text;
                    // Safe to parse here because isFormValid has already accepted the port in SMTP
                    // mode.
                    int port = int.Parse(portTextBox.Text);
                    string username = usernameTextBox.Text;
                    string password = passwordTextBox.Text;
                    string fromAddr = fromMailTextBox.Text;

                    string toAddr = testAddrTextBox.Text;

                    // With the setting on, every tag is removed with the pattern `<[^>]*>`, e.g.
                    // "<p>Hi</p>" becomes "Hi"; the result is still sent as an HTML part.
                    string body = CTLocalSettings.RemoveParagraphTagsFromEmailBody ? Regex.Replace(htmlEditor1.Html, "<[^>]*>", string.Empty) : htmlEditor1.Html;

                    MimeMessage message = new MimeMessage();
                    message.From.Add(new MailboxAddress(fromAddr.Split('@')[0], fromAddr));
                    message.To.Add(new MailboxAddress(testAddrTextBox.Text, toAddr));

                    message.Subject = subjectTextBox.Text;

                    TextPart tmp = new TextPart("html");
                    tmp.Text = body;

                    message.Body = tmp;

                    using (SmtpClient client = new SmtpClient())
                    {
                        // Only when username, password and SSL are all set does the client connect
                        // with Auto security, require a secure channel and authenticate; otherwise
                        // it connects unencrypted and never sends the credentials.
                        if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && UseSSLCheckBox.Checked)
                        {
                            client.Connect(server, port, SecureSocketOptions.Auto);
                            // The InvalidOperationException goes to the outer catch, which shows
                            // its message and marks the test as failed.
                            if (!client.IsSecure)
                                throw new InvalidOperationException("A secure connection to the SMTP server could not be established.");

                            client.Authenticate(username, password);
                        }
                        else
                        {
                            client.Connect(server, port, SecureSocketOptions.None);
                        }
                        
                        client.Send(message);

                        // Disconnect(true) ends the session politely before the client is
                        // disposed.
                        client.Disconnect(true);
                    }
                }
                else
                {
                    try
                    {
                        // Starts or attaches to Outlook through COM by its CLSID; the message is
                        // sent from Outlook's own profile, so the SMTP fields are ignored.
                        Application outlookApp = (Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));

                        MailItem mailItem = (MailItem)outlookApp.CreateItem(OlItemType.olMailItem);

                        mailItem.HTMLBody = CTLocalSettings.RemoveParagraphTagsFromEmailBody ? Regex.Replace(htmlEditor1.Html, "<[^>]*>", string.Empty) : htmlEditor1.Html;

                        mailItem.Subject = subjectTextBox.Text;

                        // Adds the test address as a recipient and resolves it against Outlook's
                        // address book before sending.
                        Recipient recipient = (Recipient)mailItem.Recipients.Add(testAddrTextBox.Text);

                        recipient.Resolve();

                        mailItem.Send();

                        outlookApp = null;
                    }
                    catch (Exception ex)
                    {
                        // Outlook failures are handled here with their own hint and return early,
                        // so the outer catch does not run for them.
                        logger.AuditError(ex);

                        Message.Show("Please make sure MS Outlook is running and can be instantiated by third party applications");

                        statusPicture.Image = Resources1.sendFail;

                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers validation-time and SMTP failures, showing the exception text to the
                // user.
                logger.AuditError(ex);

                Message.Show("Send test email failed: " + ex.Message);
                statusPicture.Image = Resources1.sendFail;
                return;
            }

            // Reached only when no exception occurred and no early return was taken.
            statusPicture.Image = Resources1.sendSuccess;
        }

        /// <summary>
        /// A real CheckedChanged (non-null sender) marks the form dirty; housekeeping's direct call
        /// with null does not. In both cases the SMTP-only controls are disabled while Outlook is
        /// chosen and enabled otherwise.
        /// </summary>
        private void useOutlookCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                ChangesTypeEventArgs args = new ChangesTypeEventArgs(false);

                formDataChanged(sender, args);
            }
            else
            {
                ChangesTypeEventArgs args = new ChangesTypeEventArgs(true);

                formDataChanged(sender, args);
            }
           
            smtpServerTextBox.Enabled = !UseOutlookCheckBox.Checked;
            portTextBox.Enabled = !UseOutlookCheckBox.Checked;
            fromMailTextBox.Enabled = !UseOutlookCheckBox.Checked;
            usernameTextBox.Enabled = !UseOutlookCheckBox.Checked;
            passwordTextBox.Enabled = !UseOutlookCheckBox.Checked;
            UseSSLCheckBox.Enabled = !UseOutlookCheckBox.Checked;
            SmtpServerLabel.Enabled = !UseOutlookCheckBox.Checked;
            PortLabel.Enabled = !UseOutlookCheckBox.Checked;
            UsernameLabel.Enabled = !UseOutlookCheckBox.Checked;
            PasswordLabel.Enabled = !UseOutlookCheckBox.Checked;
        }

        /// <summary>
        /// Imports recipient rules for the selected account from the first worksheet of an .xlsx
        /// file, reading name, expression, value and email from columns A to D starting at row 2.
        /// Pending edits must be saved first, invalid rows are skipped, counted and logged, and the
        /// config is rewritten once at the end if anything was added.
        /// </summary>
        private void importFromExcelButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();

            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
                else
                {
                    return;
                }
            }

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Excel files *.xlsx|*.xlsx";
                
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The file is checked by FileUtils before opening, and the import stops
                        // with an in-use message if it is reported locked.
                        if (FileUtils.IsFileLocked(new FileInfo(dlg.FileName)))
                        {
                            SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("FILE_IN_USE"), "",
                                    Translator.TranslateWord("OK"), "", Resources1.stop);

                            return;
                        }

                        int recipientsErrorCount = 0;
                        int recipientsTotalCount = 0;

                        using (XLWorkbook workbook = new XLWorkbook(dlg.FileName))
                        {
                            IXLWorksheet worksheet = workbook.Worksheets.First();

                            // Row 1 is the header written by the export and sample buttons.
                            int curRow = 2;
                            
                            // Reading stops at the first row whose column A is blank, so a gap in
                            // the name column ends the import.
                            while (!string.IsNullOrWhiteSpace(string.Format("{0}", worksheet.Cell(curRow, 1).Value)))
                            {
                                recipientsTotalCount++;

                                // The confirmation appears once, before the first data row; Cancel
                                // leaves the rules untouched, and an empty sheet shows no prompt.
                                if (recipientsTotalCount == 1)//confirm import
                                {
                                    if (SpecialMessageBox.ShowDialog
                                            ("", string.Format(Translator.TranslateWord("ARE_YOU_SURE_TO_IMPORT_RECORDS"), dlg.FileName), string.Empty, Translator.TranslateWord("OK"),
                                                Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.Cancel)
                                    {
                                        return;
                                    }
                                }

                                // Cells are read through string.Format; the name is kept as is
                                // while the other three are trimmed.
                                MailRules.Rule recipient = new MailRules.Rule
                                {
                                    Name = string.Format("{0}", worksheet.Cell(curRow, 1).Value),
                                    Expression = string.Format("{0}", worksheet.Cell(curRow, 2).Value).Trim(),
                                    Value = string.Format("{0}", worksheet.Cell(curRow, 3).Value).Trim(),
                                    Email = string.Format("{0}", worksheet.Cell(curRow, 4).Value).Trim()
                                };

                                if (string.IsNullOrWhiteSpace(recipient.Name))
                                {
                                    logger.AuditError(string.Format("No recipient name at row: {0}, skipping...", curRow));

                                    ++curRow;
                                    ++recipientsErrorCount;
                                }
                                else if (string.IsNullOrWhiteSpace(recipient.Expression))
                                {
                                    logger.AuditError(string.Format("No expression at row: {0}, skipping...", curRow));

                                    ++curRow;
                                    ++recipientsErrorCount;
                                }
                                else if ((mailsListView.SelectedItems[0].Tag as MailExtra).Rules.FirstOrDefault(curR => curR.Name.ToLower() == recipient.Name.ToLower()) != null)
                                {
                                    logger.AuditError(string.Format("Recipient name: {0} already exists, skipping row: {1}", recipient.Name, curRow));

                                    ++curRow;
                                    ++recipientsErrorCount;
                                }
                                else
                                {  
                                    try
                                    {
                                        // The expression must compile as a .NET Regex; e.g. "[0-9"
                                        // throws and the row is skipped.
                                        Regex r = new Regex(recipient.Expression);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.AuditError(string.Format("Wrong expression {0} at row: {1} - {2}, skipping...", recipient.Expression, curRow, ex.Message));

                                        ++curRow;
                                        ++recipientsErrorCount;
                                        // The row counter was already advanced, so continue moves
                                        // on to the next row.
                                        continue;
                                    }

                                    if (string.IsNullOrWhiteSpace(recipient.Email))
                                    {
                                        logger.AuditError(string.Format("No Email at row: {0}, skipping...", curRow));

                                        ++curRow;
                                        ++recipientsErrorCount;
                                    }
                                    else if (!IsEmailValid(recipient.Email.Trim()))
                                    {
                                        logger.AuditError(string.Format("Wrong Email {0} at row: {1}, skipping...", recipient.Email, curRow));

                                        ++curRow;
                                        ++recipientsErrorCount;
                                    }
                                    else
                                    {
                                        (mailsListView.SelectedItems[0].Tag as MailExtra).Rules.Add(recipient);

                                        ++curRow;
                                    }
                                }
                            }
                        }
                        
                        // The config is rewritten only if at least one row was added; RulesOnly
                        // true leaves ChangesMade untouched because the save happens right here.
                        if (recipientsTotalCount - recipientsErrorCount > 0)
                        {
                            ChangesTypeEventArgs args = new ChangesTypeEventArgs(true);

                            formDataChanged(null, args);

                            updateEmailWithRulesInConfigXmlFile(emailAccountNameTextBox.Text, emailAccountNameTextBox.Text, null);

                            loadRecipients();
                        }

                        // The result message depends on counts, e.g. 10 rows with 3 skipped
                        // reports 7 of 10 imported, no skips reports success, and no rows reports
                        // an empty file.
                        if (recipientsErrorCount == 0)
                        {
                            if (recipientsTotalCount == 0)
                            {
                                SpecialMessageBox.ShowDialog("", string.Format(Program.s_ResourceManager.GetString("NO_RECORDS_FOUND_IN_FILE"), dlg.FileName), "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                            }
                            else
                            {
                                SpecialMessageBox.ShowDialog("", string.Format(Program.s_ResourceManager.GetString("IMPORT_RECIPIENTS_SUCCESS"), dlg.FileName), "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                            }
                        }
                        else
                        {
                            SpecialMessageBox.ShowDialog
                                ("", string.Format(Program.s_ResourceManager.GetString("IMPORT_RECIPIENTS_PARTLY"), dlg.FileName, recipientsTotalCount - recipientsErrorCount, recipientsTotalCount), "", Translator.TranslateWord("OK"), "",
                                Resources1.green_check128);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while reading ends the import; rules added before it stay
                        // in memory but are not written to the config by this call.
                        logger.AuditError(string.Format("Import of Email recipients from file '{0}' failed: {1}", dlg.FileName, ex));
                        SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), "Import of Email recipients failed", "",
                                Translator.TranslateWord("OK"), "", Resources1.stop);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected account's rules to a new workbook in the column layout that the
        /// import reads; pending edits must be saved first, and an account with no rules gets an
        /// error before any file dialog opens.
        /// </summary>
        private void exportToExcelButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();

            if (ChangesMade)
            {
                if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                        Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                {
                    updateEmailAccountButton_Click(null, null);

                    if (!m_validationPassed)
                    {
                        return;
                    }

                    ChangesMade = false;
                }
                else
                {
                    return;
                }
            }

            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet worksheet = workbook.Worksheets.Add("Recipients");

                if (!(mailsListView.SelectedItems[0].Tag as MailExtra).Rules.Any())
                {
                    SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("RECIPIENTS_NOT_FOUND"), "", Translator.TranslateWord("OK"), "", Resources1.stop);
                    return;
                }

                worksheet.Cell(1, 1).Value = "Rule Name";
                worksheet.Cell(1, 2).Value = "Regular Expression";
                worksheet.Cell(1, 3).Value = "Value";
                worksheet.Cell(1, 4).Value = "Email";

                // Rows 1 to 4 of the header row get a background fill.
                worksheet.Row(1).Cells("1:4").Style.Fill.BackgroundColor = XLColor.BlanchedAlmond;

                List<MailRules.Rule> rules = (mailsListView.SelectedItems[0].Tag as MailExtra).Rules;

                // Data starts at row 2, so rule index i - 2 lands on sheet row i, e.g. 3 rules
                // fill rows 2 to 4.
                for (int i = 2; i <= rules.Count + 1; ++i)
                {
                    worksheet.Cell(i, 1).Value = rules[i - 2].Name;
                    
                    worksheet.Cell(i, 2).Value = rules[i - 2].Expression;
                    
                    worksheet.Cell(i, 3).Value = rules[i - 2].Value;
                    
                    worksheet.Cell(i, 4).Value = rules[i - 2].Email;
                }

                // Widens each column to fit its longest value before saving.
                worksheet.Columns().AdjustToContents();

                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "Excel files *.xlsx|*.xlsx";

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Stops with an in-use message when FileUtils reports the chosen file
                            // locked, so an open workbook is not overwritten.
                            if (FileUtils.IsFileLocked(new FileInfo(dlg.FileName)))
                            {
                                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("FILE_IN_USE"), "",
                                        Translator.TranslateWord("OK"), "", Resources1.stop);

                                return;
                            }

                            workbook.SaveAs(dlg.FileName);

                            SpecialMessageBox.ShowDialog("", Translator.TranslateWord("EXPORT_EMAILS_SUCCESS"), "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                        }
                        catch (Exception ex)
                        {
                            logger.AuditError(string.Format("Export of Email recipients failed: {0}", ex));
                            SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("EXPORT_EMAILS_FAILURE"), "", Translator.TranslateWord("OK"), "", Resources1.stop);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a workbook with only the header row, giving the column order (name, expression,
        /// value, email) that the import expects from row 2 on; it does not depend on any account
        /// being selected.
        /// </summary>
        private void sampleOfExcelButton_Click(object sender, EventArgs e)
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet worksheet = workbook.Worksheets.Add("Recipients");

                worksheet.Cell(1, 1).Value = "Rule Name";
                worksheet.Cell(1, 2).Value = "Regular Expression";
                worksheet.Cell(1, 3).Value = "Value";
                worksheet.Cell(1, 4).Value = "Email";

                worksheet.Row(1).Cells("1:4").Style.Fill.BackgroundColor = XLColor.BlanchedAlmond;

                worksheet.Columns().AdjustToContents();

                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "Excel files *.xlsx|*.xlsx";

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            if (FileUtils.IsFileLocked(new FileInfo(dlg.FileName)))
                            {
                                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("FILE_IN_USE"), "",
                                        Translator.TranslateWord("OK"), "", Resources1.stop);

                                return;
                            }

                            workbook.SaveAs(dlg.FileName);

                            SpecialMessageBox.ShowDialog("", Translator.TranslateWord("CREATE_RECIPIENTS_SAMPLE_SUCCESS"), "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                        }
                        catch (Exception ex)
                        {
                            logger.AuditError(string.Format("Excel email recipients form sample creation failed: {0}", ex));
                            SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), Translator.TranslateWord("CREATE_RECIPIENTS_SAMPLE_FAILURE"), "", Translator.TranslateWord("OK"), "", Resources1.stop);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while edits are pending: an Abort result cancels the close, and a Cancel
        /// result, from the Cancel button or the window's close box, offers to save. A failed save
        /// keeps the form open, a successful one turns the result into OK, and declining closes
        /// with the edits discarded.
        /// </summary>
        private void mailAccountsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ChangesMade)
            {
                if (DialogResult == DialogResult.Abort)
                {
                    e.Cancel = true;
                }
                else if (DialogResult == DialogResult.Cancel)
                {
                    if (SpecialMessageBox.ShowDialog("", Program.s_ResourceManager.GetString("CHANGES_FOR_MAIL_NOT_SAVED"), string.Empty,
                            Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.OK)
                    {
                        updateEmailAccountButton_Click(null, null);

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
        /// Discards pending edits by reloading the selected row into the fields with listeners
        /// detached; when nothing is selected, the Shown call selects the first row, which loads
        /// it, or the fields are cleared if the list is empty.
        /// </summary>
        private void undoEmailAccountButton_Click(object sender, EventArgs e)
        {
            mailAccountErrorProvider.Clear();
            
            // Cleared before the Shown call so any selection change it triggers does not prompt to
            // save.
            ChangesMade = false;
            
            ListViewItem itm = null;

            if (mailsListView.Items.Count > 0 && mailsListView.SelectedItems.Count > 0)
            {
                itm = mailsListView.SelectedItems[0];
            }

            // Resyncs selection and buttons, and ends New mode if it was active.
            mailAccountsForm_Shown(null, null);

            try
            {
                removeEventListeners();

                if (itm == null)
                {
                    if (mailsListView.Items.Count == 0)
                    {
                        emailAccountNameTextBox.Text = smtpServerTextBox.Text = fromMailTextBox.Text = subjectTextBox.Text = portTextBox.Text = usernameTextBox.Text = passwordTextBox.Text = htmlEditor1.Html = string.Empty;
                        
                        UseSSLCheckBox.Checked = false;
                        UseOutlookCheckBox.Checked = false;
                    }
                }
                else
                {
                    emailAccountNameTextBox.Text = itm.SubItems[0].Text;

                    smtpServerTextBox.Text = itm.SubItems[1].Text;

                    fromMailTextBox.Text = itm.SubItems[2].Text;

                    subjectTextBox.Text = itm.SubItems[3].Text;

                    portTextBox.Text = itm.SubItems[4].Text;

                    UseSSLCheckBox.Checked = itm.SubItems[5].Text.ToLower().Equals("true");

                    htmlEditor1.Html = itm.SubItems[6].Text;

                    UseOutlookCheckBox.Checked = itm.SubItems[7].Text.ToLower().Equals("true");

                    MailExtra extra = (MailExtra)itm.Tag;

                    usernameTextBox.Text = extra.Username;
                    passwordTextBox.Text = extra.Password;

                    // Safe because itm is the selected row, which loadRecipients reads through
                    // SelectedItems.
                    loadRecipients();
                }
            }
            finally
            {
                addEventListeners();
            }
        }

        /// <summary>
        /// Per-account data kept in the row's Tag: credentials and the recipient rules; the
        /// password is held here as plain text and encrypted only when written to the file.
        /// </summary>
        private class MailExtra
        {
            public string Username;

            public string Password;

            /// <summary>
            /// Starts as an empty list so the parameterless constructor never leaves Rules null.
            /// </summary>
            public List<MailRules.Rule> Rules = new List<MailRules.Rule>();

            public MailExtra()
            {
                
            }

            /// <summary>
            /// Stores the given list as is, so later changes through either reference affect the
            /// same rules.
            /// </summary>
            public MailExtra(string username, string password, List<MailRules.Rule> rules)
            {
                Username = username;
                Password = password;
                Rules = rules;
            }
        }

        /// <summary>
        /// Event data telling formDataChanged whether a change touched only rules or programmatic
        /// state (RulesOnly true, flag not set) or a user-edited field (false, flag set).
        /// </summary>
        private class ChangesTypeEventArgs : EventArgs
        {
            private readonly bool _rulesOnly;

            public ChangesTypeEventArgs(bool rulesOnly)
            {
                _rulesOnly = rulesOnly;
            }

            public bool RulesOnly
            {
                get
                {
                    return _rulesOnly;
                }
            }
        }

        /// <summary>
        /// One static logger shared by every instance of this form.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, never from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailAccountsForm));
            this.mailsListView = new System.Windows.Forms.ListView();
            this.AccountName = new System.Windows.Forms.ColumnHeader();
            this.Smtp = new System.Windows.Forms.ColumnHeader();
            this.From = new System.Windows.Forms.ColumnHeader();
            this.Subject = new System.Windows.Forms.ColumnHeader();
            this.Port = new System.Windows.Forms.ColumnHeader();
            this.SSL = new System.Windows.Forms.ColumnHeader();
            this.MailBody = new System.Windows.Forms.ColumnHeader();
            this.useOutlook = new System.Windows.Forms.ColumnHeader();
            this.UpdateEmailAccountButton = new System.Windows.Forms.Button();
            this.DeleteEmailAccountButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.EmailAccountGroupBox = new System.Windows.Forms.GroupBox();
            this.UndoEmailAccountButton = new System.Windows.Forms.Button();
            this.NewEmailAccountButton = new System.Windows.Forms.Button();
            this.UseSSLTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.UseSSLCheckBox = new System.Windows.Forms.CheckBox();
            this.testSendLabel = new System.Windows.Forms.Label();
            this.statusPicture = new System.Windows.Forms.PictureBox();
            this.AddressLabel = new System.Windows.Forms.Label();
            this.testAddrTextBox = new System.Windows.Forms.TextBox();
            this.EmailBodyTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.EmailBodyLabel = new System.Windows.Forms.Label();
            this.htmlEditor1 = new CyraLor.UIEditors.HtmlEditor();
            this.SubjectTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SubjectLabel = new System.Windows.Forms.Label();
            this.subjectTextBox = new System.Windows.Forms.TextBox();
            this.UsernameTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SampleOfExcelButton = new System.Windows.Forms.Button();
            this.ImportFromExcelButton = new System.Windows.Forms.Button();
            this.ExportToExcelButton = new System.Windows.Forms.Button();
            this.RecipientsLabel = new System.Windows.Forms.Label();
            this.EditRecipientsButton = new System.Windows.Forms.Button();
            this.mailRecipientsListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.EmailColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.PortTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.UsernameLabel = new System.Windows.Forms.Label();
            this.SmtpServerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.portTextBox = new System.Windows.Forms.TextBox();
            this.PortLabel = new System.Windows.Forms.Label();
            this.fromMailTextBox = new System.Windows.Forms.TextBox();
            this.SmtpServerLabel = new System.Windows.Forms.Label();
            this.smtpServerTextBox = new System.Windows.Forms.TextBox();
            this.FromLabel = new System.Windows.Forms.Label();
            this.NameTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.NameLabel = new System.Windows.Forms.Label();
            this.emailAccountNameTextBox = new System.Windows.Forms.TextBox();
            this.UseOutlookCheckBox = new System.Windows.Forms.CheckBox();
            this.mailAccountErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.EmailAccountGroupBox.SuspendLayout();
            this.UseSSLTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusPicture)).BeginInit();
            this.EmailBodyTableLayoutPanel.SuspendLayout();
            this.SubjectTableLayoutPanel.SuspendLayout();
            this.UsernameTableLayoutPanel.SuspendLayout();
            this.PortTableLayoutPanel.SuspendLayout();
            this.SmtpServerTableLayoutPanel.SuspendLayout();
            this.NameTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mailAccountErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mailsListView
            // 
            this.mailsListView.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.mailsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.AccountName,
            this.Smtp,
            this.From,
            this.Subject,
            this.Port,
            this.SSL,
            this.MailBody,
            this.useOutlook});
            this.mailsListView.FullRowSelect = true;
            this.mailsListView.GridLines = true;
            this.mailsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mailsListView.HideSelection = false;
            this.mailsListView.Location = new System.Drawing.Point(12, 12);
            this.mailsListView.MultiSelect = false;
            this.mailsListView.Name = "mailsListView";
            this.mailsListView.Size = new System.Drawing.Size(834, 199);
            this.mailsListView.TabIndex = 12;
            this.mailsListView.UseCompatibleStateImageBehavior = false;
            this.mailsListView.View = System.Windows.Forms.View.Details;
            this.mailsListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.mailsListView_ItemSelectionChanged);
            this.mailsListView.DoubleClick += new System.EventHandler(this.mailsListView_DoubleClick);
            // 
            // AccountName
            // 
            this.AccountName.Text = "Name";
            this.AccountName.Width = 140;
            // 
            // Smtp
            // 
            this.Smtp.Text = "Smtp Server";
            this.Smtp.Width = 130;
            // 
            // From
            // 
            this.From.Text = "From";
            this.From.Width = 125;
            // 
            // Subject
            // 
            this.Subject.Text = "Subject";
            this.Subject.Width = 100;
            // 
            // Port
            // 
            this.Port.Text = "Port";
            // 
            // SSL
            // 
            this.SSL.Text = "SSL";
            // 
            // MailBody
            // 
            this.MailBody.Text = "Mail Body";
            this.MailBody.Width = 95;
            // 
            // useOutlook
            // 
            this.useOutlook.Width = 85;
            // 
            // UpdateEmailAccountButton
            // 
            this.UpdateEmailAccountButton.BackColor = System.Drawing.Color.Transparent;
            this.UpdateEmailAccountButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.UpdateEmailAccountButton.ForeColor = System.Drawing.Color.Black;
            this.UpdateEmailAccountButton.Location = new System.Drawing.Point(538, 449);
            this.UpdateEmailAccountButton.Name = "UpdateEmailAccountButton";
            this.UpdateEmailAccountButton.Size = new System.Drawing.Size(94, 23);
            this.UpdateEmailAccountButton.TabIndex = 10;
            this.UpdateEmailAccountButton.Text = "Update";
            this.UpdateEmailAccountButton.UseVisualStyleBackColor = false;
            this.UpdateEmailAccountButton.Click += new System.EventHandler(this.updateEmailAccountButton_Click);
            // 
            // DeleteEmailAccountButton
            // 
            this.DeleteEmailAccountButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteEmailAccountButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.DeleteEmailAccountButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteEmailAccountButton.Location = new System.Drawing.Point(736, 449);
            this.DeleteEmailAccountButton.Name = "DeleteEmailAccountButton";
            this.DeleteEmailAccountButton.Size = new System.Drawing.Size(94, 23);
            this.DeleteEmailAccountButton.TabIndex = 11;
            this.DeleteEmailAccountButton.Text = "Delete";
            this.DeleteEmailAccountButton.UseVisualStyleBackColor = false;
            this.DeleteEmailAccountButton.Click += new System.EventHandler(this.deleteEmailAccountButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.OkButton.ForeColor = System.Drawing.Color.Black;
            this.OkButton.Location = new System.Drawing.Point(12, 717);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(147, 23);
            this.OkButton.TabIndex = 13;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // EmailAccountGroupBox
            // 
            this.EmailAccountGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.EmailAccountGroupBox.Controls.Add(this.UndoEmailAccountButton);
            this.EmailAccountGroupBox.Controls.Add(this.NewEmailAccountButton);
            this.EmailAccountGroupBox.Controls.Add(this.UseSSLTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.EmailBodyTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.DeleteEmailAccountButton);
            this.EmailAccountGroupBox.Controls.Add(this.UpdateEmailAccountButton);
            this.EmailAccountGroupBox.Controls.Add(this.SubjectTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.UsernameTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.PortTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.SmtpServerTableLayoutPanel);
            this.EmailAccountGroupBox.Controls.Add(this.NameTableLayoutPanel);
            this.EmailAccountGroupBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.EmailAccountGroupBox.Location = new System.Drawing.Point(12, 217);
            this.EmailAccountGroupBox.Name = "EmailAccountGroupBox";
            this.EmailAccountGroupBox.Size = new System.Drawing.Size(835, 483);
            this.EmailAccountGroupBox.TabIndex = 11;
            this.EmailAccountGroupBox.TabStop = false;
            this.EmailAccountGroupBox.Text = "eMail Account";
            // 
            // UndoEmailAccountButton
            // 
            this.UndoEmailAccountButton.BackColor = System.Drawing.Color.Transparent;
            this.UndoEmailAccountButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.UndoEmailAccountButton.ForeColor = System.Drawing.Color.Black;
            this.UndoEmailAccountButton.Location = new System.Drawing.Point(637, 449);
            this.UndoEmailAccountButton.Name = "UndoEmailAccountButton";
            this.UndoEmailAccountButton.Size = new System.Drawing.Size(94, 23);
            this.UndoEmailAccountButton.TabIndex = 27;
            this.UndoEmailAccountButton.Text = "Undo Changes";
            this.UndoEmailAccountButton.UseVisualStyleBackColor = false;
            this.UndoEmailAccountButton.Click += new System.EventHandler(this.undoEmailAccountButton_Click);
            // 
            // NewEmailAccountButton
            // 
            this.NewEmailAccountButton.BackColor = System.Drawing.Color.Transparent;
            this.NewEmailAccountButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.NewEmailAccountButton.ForeColor = System.Drawing.Color.Black;
            this.NewEmailAccountButton.Location = new System.Drawing.Point(439, 449);
            this.NewEmailAccountButton.Name = "NewEmailAccountButton";
            this.NewEmailAccountButton.Size = new System.Drawing.Size(94, 23);
            this.NewEmailAccountButton.TabIndex = 26;
            this.NewEmailAccountButton.Text = "New";
            this.NewEmailAccountButton.UseVisualStyleBackColor = false;
            this.NewEmailAccountButton.Click += new System.EventHandler(this.newEmailAccountButton_Click);
            // 
            // UseSSLTableLayoutPanel
            // 
            this.UseSSLTableLayoutPanel.ColumnCount = 5;
            this.UseSSLTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.UseSSLTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.15385F));
            this.UseSSLTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.UseSSLTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 210F));
            this.UseSSLTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.UseSSLTableLayoutPanel.Controls.Add(this.UseSSLCheckBox, 0, 0);
            this.UseSSLTableLayoutPanel.Controls.Add(this.testSendLabel, 1, 0);
            this.UseSSLTableLayoutPanel.Controls.Add(this.statusPicture, 4, 0);
            this.UseSSLTableLayoutPanel.Controls.Add(this.AddressLabel, 2, 0);
            this.UseSSLTableLayoutPanel.Controls.Add(this.testAddrTextBox, 3, 0);
            this.UseSSLTableLayoutPanel.Location = new System.Drawing.Point(12, 446);
            this.UseSSLTableLayoutPanel.Name = "UseSSLTableLayoutPanel";
            this.UseSSLTableLayoutPanel.RowCount = 1;
            this.UseSSLTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.UseSSLTableLayoutPanel.Size = new System.Drawing.Size(421, 29);
            this.UseSSLTableLayoutPanel.TabIndex = 25;
            // 
            // UseSSLCheckBox
            // 
            this.UseSSLCheckBox.Location = new System.Drawing.Point(3, 3);
            this.UseSSLCheckBox.Name = "UseSSLCheckBox";
            this.UseSSLCheckBox.Size = new System.Drawing.Size(90, 23);
            this.UseSSLCheckBox.TabIndex = 9;
            this.UseSSLCheckBox.Text = "Use SSL";
            this.UseSSLCheckBox.UseVisualStyleBackColor = true;
            this.UseSSLCheckBox.CheckedChanged += new System.EventHandler(this.formDataChanged);
            // 
            // testSendLabel
            // 
            this.testSendLabel.BackColor = System.Drawing.Color.White;
            this.testSendLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.testSendLabel.Location = new System.Drawing.Point(99, 0);
            this.testSendLabel.Name = "testSendLabel";
            this.testSendLabel.Size = new System.Drawing.Size(37, 29);
            this.testSendLabel.TabIndex = 11;
            this.testSendLabel.Text = "Test";
            this.testSendLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.testSendLabel.Click += new System.EventHandler(this.testSendLabel_Click);
            // 
            // statusPicture
            // 
            this.statusPicture.Location = new System.Drawing.Point(391, 3);
            this.statusPicture.Name = "statusPicture";
            this.statusPicture.Size = new System.Drawing.Size(26, 23);
            this.statusPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusPicture.TabIndex = 12;
            this.statusPicture.TabStop = false;
            // 
            // AddressLabel
            // 
            this.AddressLabel.Location = new System.Drawing.Point(144, 0);
            this.AddressLabel.Name = "AddressLabel";
            this.AddressLabel.Size = new System.Drawing.Size(30, 26);
            this.AddressLabel.TabIndex = 17;
            this.AddressLabel.Text = "Addr";
            this.AddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // testAddrTextBox
            // 
            this.testAddrTextBox.Location = new System.Drawing.Point(181, 3);
            this.testAddrTextBox.Name = "testAddrTextBox";
            this.testAddrTextBox.Size = new System.Drawing.Size(204, 20);
            this.testAddrTextBox.TabIndex = 13;
            this.testAddrTextBox.Text = "test@test.com";
            // 
            // EmailBodyTableLayoutPanel
            // 
            this.EmailBodyTableLayoutPanel.ColumnCount = 2;
            this.EmailBodyTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.62791F));
            this.EmailBodyTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 88.37209F));
            this.EmailBodyTableLayoutPanel.Controls.Add(this.EmailBodyLabel, 0, 0);
            this.EmailBodyTableLayoutPanel.Controls.Add(this.htmlEditor1, 1, 0);
            this.EmailBodyTableLayoutPanel.Location = new System.Drawing.Point(13, 301);
            this.EmailBodyTableLayoutPanel.Name = "EmailBodyTableLayoutPanel";
            this.EmailBodyTableLayoutPanel.RowCount = 1;
            this.EmailBodyTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.EmailBodyTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.EmailBodyTableLayoutPanel.Size = new System.Drawing.Size(817, 140);
            this.EmailBodyTableLayoutPanel.TabIndex = 24;
            // 
            // EmailBodyLabel
            // 
            this.EmailBodyLabel.Location = new System.Drawing.Point(3, 0);
            this.EmailBodyLabel.Name = "EmailBodyLabel";
            this.EmailBodyLabel.Size = new System.Drawing.Size(88, 24);
            this.EmailBodyLabel.TabIndex = 13;
            this.EmailBodyLabel.Text = "eMail Body";
            this.EmailBodyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // htmlEditor1
            // 
            this.htmlEditor1.BodyHtml = null;
            this.htmlEditor1.BodyText = null;
            this.htmlEditor1.DocumentText = resources.GetString("htmlEditor1.DocumentText");
            this.htmlEditor1.EditorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.htmlEditor1.EditorForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.htmlEditor1.FontSize = CyraLor.UIEditors.FontSize.Three;
            this.htmlEditor1.Html = null;
            this.htmlEditor1.Location = new System.Drawing.Point(98, 3);
            this.htmlEditor1.Name = "htmlEditor1";
            this.htmlEditor1.Size = new System.Drawing.Size(716, 134);
            this.htmlEditor1.TabIndex = 14;
            // 
            // SubjectTableLayoutPanel
            // 
            this.SubjectTableLayoutPanel.ColumnCount = 2;
            this.SubjectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.50551F));
            this.SubjectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 88.49449F));
            this.SubjectTableLayoutPanel.Controls.Add(this.SubjectLabel, 0, 0);
            this.SubjectTableLayoutPanel.Controls.Add(this.subjectTextBox, 1, 0);
            this.SubjectTableLayoutPanel.Location = new System.Drawing.Point(13, 269);
            this.SubjectTableLayoutPanel.Name = "SubjectTableLayoutPanel";
            this.SubjectTableLayoutPanel.RowCount = 1;
            this.SubjectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SubjectTableLayoutPanel.Size = new System.Drawing.Size(817, 28);
            this.SubjectTableLayoutPanel.TabIndex = 23;
            // 
            // SubjectLabel
            // 
            this.SubjectLabel.Location = new System.Drawing.Point(3, 0);
            this.SubjectLabel.Name = "SubjectLabel";
            this.SubjectLabel.Size = new System.Drawing.Size(88, 28);
            this.SubjectLabel.TabIndex = 11;
            this.SubjectLabel.Text = "Subject";
            this.SubjectLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // subjectTextBox
            // 
            this.subjectTextBox.Location = new System.Drawing.Point(97, 3);
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.Size = new System.Drawing.Size(700, 20);
            this.subjectTextBox.TabIndex = 7;
            this.subjectTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // UsernameTableLayoutPanel
            // 
            this.UsernameTableLayoutPanel.ColumnCount = 3;
            this.UsernameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.UsernameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 540F));
            this.UsernameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 165F));
            this.UsernameTableLayoutPanel.Controls.Add(this.SampleOfExcelButton, 2, 1);
            this.UsernameTableLayoutPanel.Controls.Add(this.ImportFromExcelButton, 0, 1);
            this.UsernameTableLayoutPanel.Controls.Add(this.ExportToExcelButton, 1, 1);
            this.UsernameTableLayoutPanel.Controls.Add(this.RecipientsLabel, 0, 0);
            this.UsernameTableLayoutPanel.Controls.Add(this.EditRecipientsButton, 2, 0);
            this.UsernameTableLayoutPanel.Controls.Add(this.mailRecipientsListView, 1, 0);
            this.UsernameTableLayoutPanel.Location = new System.Drawing.Point(12, 115);
            this.UsernameTableLayoutPanel.Name = "UsernameTableLayoutPanel";
            this.UsernameTableLayoutPanel.RowCount = 2;
            this.UsernameTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.UsernameTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.UsernameTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.UsernameTableLayoutPanel.Size = new System.Drawing.Size(815, 148);
            this.UsernameTableLayoutPanel.TabIndex = 22;
            // 
            // SampleOfExcelButton
            // 
            this.SampleOfExcelButton.BackColor = System.Drawing.Color.Transparent;
            this.SampleOfExcelButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.SampleOfExcelButton.ForeColor = System.Drawing.Color.Black;
            this.SampleOfExcelButton.Location = new System.Drawing.Point(653, 125);
            this.SampleOfExcelButton.Name = "SampleOfExcelButton";
            this.SampleOfExcelButton.Size = new System.Drawing.Size(115, 20);
            this.SampleOfExcelButton.TabIndex = 30;
            this.SampleOfExcelButton.Text = "Sample of Excel";
            this.SampleOfExcelButton.UseVisualStyleBackColor = false;
            this.SampleOfExcelButton.Click += new System.EventHandler(this.sampleOfExcelButton_Click);
            // 
            // ImportFromExcelButton
            // 
            this.ImportFromExcelButton.BackColor = System.Drawing.Color.Transparent;
            this.ImportFromExcelButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.ImportFromExcelButton.Enabled = false;
            this.ImportFromExcelButton.ForeColor = System.Drawing.Color.Black;
            this.ImportFromExcelButton.Location = new System.Drawing.Point(3, 125);
            this.ImportFromExcelButton.Name = "ImportFromExcelButton";
            this.ImportFromExcelButton.Size = new System.Drawing.Size(104, 20);
            this.ImportFromExcelButton.TabIndex = 29;
            this.ImportFromExcelButton.Text = "Import from Excel";
            this.ImportFromExcelButton.UseVisualStyleBackColor = false;
            this.ImportFromExcelButton.Click += new System.EventHandler(this.importFromExcelButton_Click);
            // 
            // ExportToExcelButton
            // 
            this.ExportToExcelButton.BackColor = System.Drawing.Color.Transparent;
            this.ExportToExcelButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.ExportToExcelButton.Enabled = false;
            this.ExportToExcelButton.ForeColor = System.Drawing.Color.Black;
            this.ExportToExcelButton.Location = new System.Drawing.Point(113, 125);
            this.ExportToExcelButton.Name = "ExportToExcelButton";
            this.ExportToExcelButton.Size = new System.Drawing.Size(115, 20);
            this.ExportToExcelButton.TabIndex = 28;
            this.ExportToExcelButton.Text = "Export to Excel";
            this.ExportToExcelButton.UseVisualStyleBackColor = false;
            this.ExportToExcelButton.Click += new System.EventHandler(this.exportToExcelButton_Click);
            // 
            // RecipientsLabel
            // 
            this.RecipientsLabel.Location = new System.Drawing.Point(3, 0);
            this.RecipientsLabel.Name = "RecipientsLabel";
            this.RecipientsLabel.Size = new System.Drawing.Size(104, 49);
            this.RecipientsLabel.TabIndex = 21;
            this.RecipientsLabel.Text = "Recipients";
            // 
            // EditRecipientsButton
            // 
            this.EditRecipientsButton.BackColor = System.Drawing.Color.Transparent;
            this.EditRecipientsButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.EditRecipientsButton.Enabled = false;
            this.EditRecipientsButton.ForeColor = System.Drawing.Color.Black;
            this.EditRecipientsButton.Location = new System.Drawing.Point(653, 3);
            this.EditRecipientsButton.Name = "EditRecipientsButton";
            this.EditRecipientsButton.Size = new System.Drawing.Size(115, 24);
            this.EditRecipientsButton.TabIndex = 19;
            this.EditRecipientsButton.Text = "Edit Recipients";
            this.EditRecipientsButton.UseVisualStyleBackColor = false;
            this.EditRecipientsButton.Click += new System.EventHandler(this.editRecipientsMailButton_Click);
            // 
            // mailRecipientsListView
            // 
            this.mailRecipientsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mailRecipientsListView.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.mailRecipientsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.EmailColumnHeader});
            this.mailRecipientsListView.FullRowSelect = true;
            this.mailRecipientsListView.GridLines = true;
            this.mailRecipientsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mailRecipientsListView.HideSelection = false;
            this.mailRecipientsListView.Location = new System.Drawing.Point(113, 3);
            this.mailRecipientsListView.MultiSelect = false;
            this.mailRecipientsListView.Name = "mailRecipientsListView";
            this.mailRecipientsListView.Size = new System.Drawing.Size(534, 116);
            this.mailRecipientsListView.TabIndex = 27;
            this.mailRecipientsListView.UseCompatibleStateImageBehavior = false;
            this.mailRecipientsListView.View = System.Windows.Forms.View.Details;
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Name";
            this.NameColumnHeader.Width = 230;
            // 
            // EmailColumnHeader
            // 
            this.EmailColumnHeader.Text = "Email";
            this.EmailColumnHeader.Width = 280;
            // 
            // PortTableLayoutPanel
            // 
            this.PortTableLayoutPanel.ColumnCount = 4;
            this.PortTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.PortTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 189F));
            this.PortTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.PortTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 468F));
            this.PortTableLayoutPanel.Controls.Add(this.passwordTextBox, 3, 0);
            this.PortTableLayoutPanel.Controls.Add(this.PasswordLabel, 2, 0);
            this.PortTableLayoutPanel.Controls.Add(this.usernameTextBox, 1, 0);
            this.PortTableLayoutPanel.Controls.Add(this.UsernameLabel, 0, 0);
            this.PortTableLayoutPanel.Location = new System.Drawing.Point(12, 84);
            this.PortTableLayoutPanel.Name = "PortTableLayoutPanel";
            this.PortTableLayoutPanel.RowCount = 1;
            this.PortTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PortTableLayoutPanel.Size = new System.Drawing.Size(558, 26);
            this.PortTableLayoutPanel.TabIndex = 21;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(352, 3);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(174, 20);
            this.passwordTextBox.TabIndex = 6;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.Location = new System.Drawing.Point(287, 0);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(59, 23);
            this.PasswordLabel.TabIndex = 21;
            this.PasswordLabel.Text = "Password";
            this.PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.Location = new System.Drawing.Point(98, 3);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(183, 20);
            this.usernameTextBox.TabIndex = 5;
            this.usernameTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // UsernameLabel
            // 
            this.UsernameLabel.Location = new System.Drawing.Point(3, 0);
            this.UsernameLabel.Name = "UsernameLabel";
            this.UsernameLabel.Size = new System.Drawing.Size(80, 26);
            this.UsernameLabel.TabIndex = 19;
            this.UsernameLabel.Text = "Username";
            this.UsernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SmtpServerTableLayoutPanel
            // 
            this.SmtpServerTableLayoutPanel.ColumnCount = 6;
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.SmtpServerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 255F));
            this.SmtpServerTableLayoutPanel.Controls.Add(this.portTextBox, 5, 0);
            this.SmtpServerTableLayoutPanel.Controls.Add(this.PortLabel, 4, 0);
            this.SmtpServerTableLayoutPanel.Controls.Add(this.fromMailTextBox, 1, 0);
            this.SmtpServerTableLayoutPanel.Controls.Add(this.SmtpServerLabel, 2, 0);
            this.SmtpServerTableLayoutPanel.Controls.Add(this.smtpServerTextBox, 3, 0);
            this.SmtpServerTableLayoutPanel.Controls.Add(this.FromLabel, 0, 0);
            this.SmtpServerTableLayoutPanel.Location = new System.Drawing.Point(12, 49);
            this.SmtpServerTableLayoutPanel.Name = "SmtpServerTableLayoutPanel";
            this.SmtpServerTableLayoutPanel.RowCount = 1;
            this.SmtpServerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SmtpServerTableLayoutPanel.Size = new System.Drawing.Size(815, 30);
            this.SmtpServerTableLayoutPanel.TabIndex = 20;
            // 
            // portTextBox
            // 
            this.portTextBox.Location = new System.Drawing.Point(563, 3);
            this.portTextBox.Name = "portTextBox";
            this.portTextBox.Size = new System.Drawing.Size(110, 20);
            this.portTextBox.TabIndex = 4;
            this.portTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // PortLabel
            // 
            this.PortLabel.Location = new System.Drawing.Point(483, 0);
            this.PortLabel.Name = "PortLabel";
            this.PortLabel.Size = new System.Drawing.Size(47, 26);
            this.PortLabel.TabIndex = 28;
            this.PortLabel.Text = "Port";
            this.PortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fromMailTextBox
            // 
            this.fromMailTextBox.Location = new System.Drawing.Point(98, 3);
            this.fromMailTextBox.Name = "fromMailTextBox";
            this.fromMailTextBox.Size = new System.Drawing.Size(184, 20);
            this.fromMailTextBox.TabIndex = 2;
            this.fromMailTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // SmtpServerLabel
            // 
            this.SmtpServerLabel.Location = new System.Drawing.Point(288, 0);
            this.SmtpServerLabel.Name = "SmtpServerLabel";
            this.SmtpServerLabel.Size = new System.Drawing.Size(59, 26);
            this.SmtpServerLabel.TabIndex = 0;
            this.SmtpServerLabel.Text = "SMTP Server";
            this.SmtpServerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // smtpServerTextBox
            // 
            this.smtpServerTextBox.Location = new System.Drawing.Point(353, 3);
            this.smtpServerTextBox.Name = "smtpServerTextBox";
            this.smtpServerTextBox.Size = new System.Drawing.Size(124, 20);
            this.smtpServerTextBox.TabIndex = 3;
            this.smtpServerTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // FromLabel
            // 
            this.FromLabel.Location = new System.Drawing.Point(3, 0);
            this.FromLabel.Name = "FromLabel";
            this.FromLabel.Size = new System.Drawing.Size(89, 23);
            this.FromLabel.TabIndex = 3;
            this.FromLabel.Text = "From";
            this.FromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NameTableLayoutPanel
            // 
            this.NameTableLayoutPanel.ColumnCount = 3;
            this.NameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.NameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this.NameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 472F));
            this.NameTableLayoutPanel.Controls.Add(this.NameLabel, 0, 0);
            this.NameTableLayoutPanel.Controls.Add(this.emailAccountNameTextBox, 1, 0);
            this.NameTableLayoutPanel.Controls.Add(this.UseOutlookCheckBox, 2, 0);
            this.NameTableLayoutPanel.Location = new System.Drawing.Point(12, 19);
            this.NameTableLayoutPanel.Name = "NameTableLayoutPanel";
            this.NameTableLayoutPanel.RowCount = 1;
            this.NameTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.NameTableLayoutPanel.Size = new System.Drawing.Size(817, 25);
            this.NameTableLayoutPanel.TabIndex = 19;
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(3, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(76, 20);
            this.NameLabel.TabIndex = 14;
            this.NameLabel.Text = "Name";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // emailAccountNameTextBox
            // 
            this.emailAccountNameTextBox.Location = new System.Drawing.Point(98, 3);
            this.emailAccountNameTextBox.Name = "emailAccountNameTextBox";
            this.emailAccountNameTextBox.Size = new System.Drawing.Size(207, 20);
            this.emailAccountNameTextBox.TabIndex = 0;
            this.emailAccountNameTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // UseOutlookCheckBox
            // 
            this.UseOutlookCheckBox.Location = new System.Drawing.Point(348, 3);
            this.UseOutlookCheckBox.Name = "UseOutlookCheckBox";
            this.UseOutlookCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.UseOutlookCheckBox.Size = new System.Drawing.Size(134, 19);
            this.UseOutlookCheckBox.TabIndex = 1;
            this.UseOutlookCheckBox.Text = "Use Microsoft Outlook";
            this.UseOutlookCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UseOutlookCheckBox.UseVisualStyleBackColor = true;
            this.UseOutlookCheckBox.CheckedChanged += new System.EventHandler(this.useOutlookCheckBox_CheckedChanged);
            // 
            // mailAccountErrorProvider
            // 
            this.mailAccountErrorProvider.ContainerControl = this;
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.cancelButton.ForeColor = System.Drawing.Color.Black;
            this.cancelButton.Location = new System.Drawing.Point(171, 717);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(147, 23);
            this.cancelButton.TabIndex = 14;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // MailAccountsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = global::CyraLor.Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(870, 746);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.mailsListView);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.EmailAccountGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(504, 654);
            this.Name = "MailAccountsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "eMail Accounts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.mailAccountsForm_FormClosing);
            this.Shown += new System.EventHandler(this.mailAccountsForm_Shown);
            this.EmailAccountGroupBox.ResumeLayout(false);
            this.UseSSLTableLayoutPanel.ResumeLayout(false);
            this.UseSSLTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusPicture)).EndInit();
            this.EmailBodyTableLayoutPanel.ResumeLayout(false);
            this.SubjectTableLayoutPanel.ResumeLayout(false);
            this.SubjectTableLayoutPanel.PerformLayout();
            this.UsernameTableLayoutPanel.ResumeLayout(false);
            this.PortTableLayoutPanel.ResumeLayout(false);
            this.PortTableLayoutPanel.PerformLayout();
            this.SmtpServerTableLayoutPanel.ResumeLayout(false);
            this.SmtpServerTableLayoutPanel.PerformLayout();
            this.NameTableLayoutPanel.ResumeLayout(false);
            this.NameTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mailAccountErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
