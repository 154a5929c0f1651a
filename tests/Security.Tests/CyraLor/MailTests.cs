/*
 * Exercises mail sending and the mail account and rule forms end to end against a local SMTP
 * listener, with the settings written straight into the user's config.xml. SetAccount replaces one
 * named mail element with fixed server attributes and the given rules, so each test starts from a
 * known account. Field and Call reach private controls and click handlers by reflection.
 * DialogDriver polls on a timer for open modal forms, so message boxes and file dialogs raised
 * inside those handlers are answered instead of blocking the test. All tests share the one config
 * file, so each test uses its own account name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CyraLor;
using CyraLor.classes;
using MimeKit;
using Xunit;

namespace Security.Tests.CyraLor
{
    public class MailTests
    {
        /// <summary>
        /// Each row is name, expression, value and email, the order SetAccount writes them as
        /// mailRule attributes and the import test reads them back. The send test expects
        /// "acme_17.pdf" to reach the first and third rows, whose values are "acme" and "17", and
        /// expects no mail for "gamma_2.pdf".
        /// </summary>
        static readonly string[][] Rules =
        {
            new[] { "acme", @"^(\w+)_(\d+)\.pdf$", "acme", "acme@example.test" },
            new[] { "beta", @"^(\w+)_(\d+)\.pdf$", "beta", "beta@example.test" },
            new[] { "number 17", @"^(\w+)_(\d+)\.pdf$", "17", "seventeen@example.test" },
        };

        // The user's config.xml in the shared throwaway user folder.
        static string Config()
        {
            // Init runs before every lookup of the config path.
            UserFolder.Init();
            return CTLocalSettings.GetLocalConfigPath();
        }

        // Writes the account into the user's config.xml as MailAccountsForm saves it.
        static void SetAccount(string name, int port, params string[][] rules)
        {
            string path = Config();
            XmlDocument doc = SafeXML.LoadXML(path);
            // Every existing mail element of this name is removed first, so a second SetAccount
            // for the same name leaves one account, not two.
            foreach (XmlNode old in doc.SelectNodes("//mail[@name='" + name + "']"))
                old.ParentNode.RemoveChild(old);
            XmlElement mail = doc.CreateElement("mail");
            // A flat list of attribute name and value pairs, read two at a time below; the empty
            // credentials and ssl False suit the plain local listener.
            string[] attributes = { "name", name, "smtp", "127.0.0.1", "port", port.ToString(), "ssl", "False", "from", "signer@example.test",
                "subject", "Signed file", "body", "<p>Attached.</p>", "username", "", "password", "", "useOutlook", "False" };
            for (int i = 0; i < attributes.Length; i += 2)
                mail.SetAttribute(attributes[i], attributes[i + 1]);
            // With no rules passed, params gives an empty array and the account has no mailRule
            // children, as the "import" and "choice" accounts need.
            foreach (string[] r in rules)
            {
                XmlElement rule = doc.CreateElement("mailRule");
                rule.SetAttribute("name", r[0]);
                rule.SetAttribute("expression", r[1]);
                rule.SetAttribute("value", r[2]);
                rule.SetAttribute("email", r[3]);
                mail.AppendChild(rule);
            }
            // The new element goes under the document's root element, which this lookup expects
            // config.xml to have.
            doc.SelectSingleNode("//root").AppendChild(mail);
            SafeXML.SaveXML(doc, path);
        }

        /// <summary>
        /// Reads a private instance field by its name; if no such field exists, GetField returns
        /// null and the call throws.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        /// <summary>
        /// Invokes a private event handler on the test thread with a null sender and
        /// EventArgs.Empty, as a click would, so any dialog it opens must be answered by a
        /// DialogDriver.
        /// </summary>
        static void Call(object o, string handler) => o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, System.EventArgs.Empty });

        [Fact]
        public void SignedFileIsMailedWithItsAttachmentToTheRecipientsTheRulesChoose()
        {
            LicenceTests.Licence();   // registered; the trial licence decides CanSendMail

            // The listener keeps each delivered message with its envelope recipients; it is
            // disposed at the end of the block.
            using (var smtp = new SmtpListener())
            {
                SetAccount("rules", smtp.Port, Rules);
                byte[] signed = { 37, 80, 68, 70 };
                // The file is given with a full temp path, yet the attachment is expected to carry
                // only the name "acme_17.pdf".
                new MailSender().SendMail(Path.Combine(Path.GetTempPath(), "acme_17.pdf"), new MemoryStream(signed), "rules");
                new MailSender().SendMail("gamma_2.pdf", new MemoryStream(signed), "rules");   // no rule's value: nothing is sent

                // Assert.Single shows that "gamma_2.pdf" sent nothing and that "acme_17.pdf" sent
                // one mail, not one per matching rule, with both recipients in a single To list in
                // rule order.
                var mail = Assert.Single(smtp.Mails);
                Assert.Equal(new[] { "acme@example.test", "seventeen@example.test" }, mail.To);
                Assert.Equal("Signed file", mail.Message.Subject);
                Assert.Contains("Attached.", mail.Message.HtmlBody);
                MimePart attachment = Assert.Single(mail.Message.Attachments.OfType<MimePart>());
                Assert.Equal("acme_17.pdf", attachment.FileName);
                // Decoding the attachment back to bytes shows the content survives the transfer
                // encoding unchanged.
                var content = new MemoryStream();
                attachment.Content.DecodeTo(content);
                Assert.Equal(signed, content.ToArray());
            }
        }

        [Fact]
        public void NoCopyOfTheMailedFileIsLeftInTheTempFolder()
        {
            LicenceTests.Licence();
            using (var smtp = new SmtpListener())
            {
                SetAccount("cleanup", smtp.Port, Rules);
                // The tick count makes the name unique, so a file left behind by an earlier run
                // cannot match the check below.
                string name = "acme_" + System.DateTime.Now.Ticks + ".pdf";
                new MailSender().SendMail(name, new MemoryStream(new byte[] { 37, 80, 68, 70 }), "cleanup");

                Assert.Single(smtp.Mails);
                // Only the direct subfolders of the temp folder are searched for a file of that
                // name.
                Assert.DoesNotContain(Directory.GetDirectories(Path.GetTempPath()), d => File.Exists(Path.Combine(d, name)));
            }
        }

        [Fact]
        public void AccountFormRefusesAnEmptyServerOrSubjectAndSendsTheTestMail()
        {
            // Called only so that the user folder is set up before the form reads it.
            Config();
            using (var smtp = new SmtpListener())
            using (var form = new MailAccountsForm())
            using (new DialogDriver(null))   // a failed test mail shows a message box: answered, not waited on
            {
                form.Show();
                var error = Field<ErrorProvider>(form, "mailAccountErrorProvider");
                Field<TextBox>(form, "emailAccountNameTextBox").Text = "local";
                // The empty server makes the first click stop at validation, with the error set on
                // the server box.
                Field<TextBox>(form, "smtpServerTextBox").Text = "";
                Field<TextBox>(form, "portTextBox").Text = smtp.Port.ToString();
                Field<TextBox>(form, "fromMailTextBox").Text = "signer@example.test";
                Field<TextBox>(form, "testAddrTextBox").Text = "to@example.test";
                Field<TextBox>(form, "subjectTextBox").Text = "Hello";

                Call(form, "testSendLabel_Click");
                // The expected text comes from the same Translator lookup, so the check holds in
                // any language.
                Assert.Equal(Translator.TranslateWord("SMTP_CANNOT_BE_EMPTY"), error.GetError(Field<TextBox>(form, "smtpServerTextBox")));

                Field<TextBox>(form, "smtpServerTextBox").Text = "127.0.0.1";
                // A single space must count as an empty subject.
                Field<TextBox>(form, "subjectTextBox").Text = " ";
                Call(form, "testSendLabel_Click");
                Assert.Equal(Translator.TranslateWord("SUBJECT_CANNOT_BE_EMPTY"), error.GetError(Field<TextBox>(form, "subjectTextBox")));
                // Neither refused click reached the listener.
                Assert.Empty(smtp.Mails);

                Field<TextBox>(form, "subjectTextBox").Text = "Hello";
                // With every field valid, the test mail goes to the test address box, not to any
                // rule's recipient.
                Call(form, "testSendLabel_Click");
                var mail = Assert.Single(smtp.Mails);
                Assert.Equal(new[] { "to@example.test" }, mail.To);
                Assert.Equal("Hello", mail.Message.Subject);
            }
        }

        [Fact]
        public void RecipientsExportedToExcelImportBackTheSame()
        {
            // Port 25 is never contacted here; the "export" account has the three rules and
            // "import" starts with none.
            SetAccount("export", 25, Rules);
            SetAccount("import", 25);
            // DialogDriver types this same path into both the save dialog and the open dialog.
            string xlsx = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".xlsx");
            using (var form = new MailAccountsForm())
            using (var driver = new DialogDriver(xlsx))
            {
                form.Show();
                ListView accounts = Field<ListView>(form, "mailsListView");
                // The selected item decides which account the button works on.
                accounts.Items.Cast<ListViewItem>().First(i => i.Text == "export").Selected = true;
                Call(form, "exportToExcelButton_Click");
                accounts.Items.Cast<ListViewItem>().First(i => i.Text == "import").Selected = true;
                Call(form, "importFromExcelButton_Click");
                // The success message contains the file path, and Shown holds the label text of
                // each message box answered.
                Assert.Contains(string.Format(Program.s_ResourceManager.GetString("IMPORT_RECIPIENTS_SUCCESS"), xlsx), driver.Shown);
            }
            // Read after the form is disposed, from config.xml, where the import must have written
            // the rules.
            XmlNodeList imported = SafeXML.LoadXML(Config()).SelectNodes("//mail[@name='import']/mailRule");
            // Comparing all four attributes of each imported rule, in order, with Rules shows that
            // count, order and values survive the round trip.
            Assert.Equal(Rules, imported.Cast<XmlNode>().Select(r => new[] { "name", "expression", "value", "email" }.Select(a => r.Attributes[a].Value).ToArray()));
        }

        [Fact]
        public void RuleFormTakesTheChosenExpressionAndRefusesAValueItDoesNotCaptureOrABadEmail()
        {
            SetAccount("choice", 25);
            using (var driver = new DialogDriver(null))
            using (var form = new MailRules("choice", "", new List<MailRules.Rule>()))
            {
                form.Show();
                Call(form, "newRuleButton_Click");
                Field<TextBox>(form, "recipientNameTextBox").Text = "acme";
                // DialogDriver answers the RegexForm with its accept button, which takes the first
                // choice.
                Call(form, "chooseRegexButton_Click");   // RegexForm, first choice
                Assert.Equal(@"^(.{1,})\.pdf$", Field<TextBox>(form, "expressionTextBox").Text);
                Field<TextBox>(form, "valueTextBox").Text = "invoice";
                // An address without "@", so Update must stop at the email check.
                Field<TextBox>(form, "emailTextBox").Text = "acme.example.test";
                Call(form, "updateMailRuleButton_Click");
                Assert.Equal(Translator.TranslateWord("WRONG_EMAIL_FORMAT"), Field<ErrorProvider>(form, "mailRulesErrorProvider").GetError(Field<TextBox>(form, "emailTextBox")));

                Field<TextBox>(form, "emailTextBox").Text = "acme@example.test";
                Field<TextBox>(form, "expressionTextBox").Text = Rules[0][1];   // "invoice.pdf" has no _number
                Call(form, "updateMailRuleButton_Click");
                // The MATCH_NOT_FOUND message was shown, and the rule was not added.
                Assert.Contains(driver.Shown, s => s.Contains(Program.s_ResourceManager.GetString("MATCH_NOT_FOUND")));
                Assert.Empty(form.Rules);

                // Choosing the expression again keeps the value and email, so this Update saves
                // the rule checked below.
                Call(form, "chooseRegexButton_Click");
                Call(form, "updateMailRuleButton_Click");
            }
            XmlNode saved = SafeXML.LoadXML(Config()).SelectSingleNode("//mail[@name='choice']/mailRule");
            // The three attributes are joined with "|" so one comparison checks them all.
            Assert.Equal(@"^(.{1,})\.pdf$|invoice|acme@example.test", saved.Attributes["expression"].Value + "|" + saved.Attributes["value"].Value + "|" + saved.Attributes["email"].Value);
        }

        [Fact]
        public void EditsAreSavedToTheRuleTheEditorHoldsAndNamesStayUnique()
        {
            string[][] rules = { new[] { "acme", @"^(.{1,})\.pdf$", "acme", "acme@example.test" }, new[] { "beta", @"^(.{1,})\.pdf$", "beta", "beta@example.test" } };
            SetAccount("switch", 25, rules);
            using (new DialogDriver(null))
            using (var form = new MailRules("switch", "", rules.Select(r => new MailRules.Rule(r[0], r[1], r[2], r[3])).ToList()))
            {
                form.Show();
                var list = Field<ListView>(form, "mailRulesListView");
                list.Items[1].Selected = true;
                list.Items[0].Selected = true;
                // An edit to acme's email that is not saved with Update.
                Field<TextBox>(form, "emailTextBox").Text = "acme2@example.test";
                list.Items[1].Selected = true;   // the save prompt is answered OK

                // A new rule is started, then an existing rule chosen instead: Update edits that rule.
                list.SelectedItems.Clear();
                Call(form, "newRuleButton_Click");
                list.Items[1].Selected = true;
                Field<TextBox>(form, "recipientNameTextBox").Text = "beta2";
                // Per the expected result, this Update renames beta to beta2 rather than adding a
                // new rule.
                Call(form, "updateMailRuleButton_Click");

                // A name the filter hides is a duplicate all the same.
                Field<TextBox>(form, "RuleNameFilterTextBox").Text = "ac";
                // The filter "ac" hides beta2, yet naming the new rule beta2 must be refused, so
                // exactly two rules are saved.
                Call(form, "newRuleButton_Click");   // "use the current rule's data" is answered yes
                Field<TextBox>(form, "recipientNameTextBox").Text = "beta2";
                Call(form, "updateMailRuleButton_Click");
            }
            var saved = SafeXML.LoadXML(Config()).SelectNodes("//mail[@name='switch']/mailRule").Cast<XmlElement>().Select(r => r.GetAttribute("name") + " " + r.GetAttribute("email"));
            // acme keeps the edited email and beta keeps its own email under the new name, so
            // switching the selection saved the edit to the rule the editor held.
            Assert.Equal(new[] { "acme acme2@example.test", "beta2 beta@example.test" }, saved);
        }

        // Answers the modal dialogs the forms open: a file dialog gets the file name and Save/Open,
        // a message box OK (its text is kept in Shown).
        sealed class DialogDriver : System.IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread's message loop, which a modal dialog
            /// keeps pumping, so the timer still fires while a handler is blocked in ShowDialog.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 100 };
            public readonly List<string> Shown = new List<string>();

            /// <summary>
            /// Yields all descendants of c depth first, but not c itself.
            /// </summary>
            static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

            public DialogDriver(string fileName)
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied first because clicking a button closes a form and changes
                    // OpenForms while the loop runs.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        List<Control> all = All(f).ToList();
                        // An exact ComboBox in DropDown style is taken to be a file dialog's name
                        // box; the exact-type check excludes subclasses.
                        ComboBox name = all.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                        if (name != null)
                            name.Text = fileName;
                        else
                            Shown.Add(string.Join(" ", all.OfType<Label>().Select(l => l.Text)));
                        ((f.AcceptButton as Button) ?? all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open")).PerformClick();
                    }
                };
                timer.Start();
            }

            /// <summary>
            /// Disposing stops the timer, so no dialog opened after the block is answered.
            /// </summary>
            public void Dispose() { timer.Dispose(); }
        }
    }
}
