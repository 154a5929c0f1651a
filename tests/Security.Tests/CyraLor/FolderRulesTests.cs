/*
 * Drives the folder rules dialog without showing it: reflection sets its private text boxes and
 * combo box and calls its click handlers directly. One test saves a rule and reads it back both
 * through FolderSignRule.GetRule and in a fresh dialog's list. Another checks the error shown for
 * a bad name and for each missing folder. The last answers the unsaved-changes prompt and checks
 * that a failing rule keeps the dialog open. xUnit builds a new instance per test, so each test
 * gets its own ConfigSnapshot, disposed after it.
 */
using CyraLor;
using CyraLor.classes;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests.CyraLor
{
    /// <summary>
    /// The folder rules editor: what it refuses, and a rule it saves coming back.
    /// </summary>
    public class FolderRulesTests : IDisposable
    {
        readonly ConfigSnapshot config = new ConfigSnapshot();

        public void Dispose() => config.Dispose();

        /// <summary>
        /// Looks up the field by its exact private name; if the field is renamed, GetField returns
        /// null and the call throws.
        /// </summary>
        static T Field<T>(EditFolder form, string name) => (T)typeof(EditFolder).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Runs a private event handler by name with a null sender and EventArgs.Empty.
        /// </summary>
        static void Click(EditFolder form, string handler) => typeof(EditFolder).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// A new folder with a unique name under the temp folder, so it already exists when a rule
        /// names it.
        /// </summary>
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"))).FullName;

        static void Fill(EditFolder form, string name, string input, string output)
        {
            Field<TextBox>(form, "ruleNameTextBox").Text = name;
            Field<TextBox>(form, "InputFolderTextBox").Text = input;
            Field<TextBox>(form, "outputFolderTextBox").Text = output;
            Field<ComboBox>(form, "typeCombo").SelectedItem = "pdf";
        }

        [Fact]
        public void ARuleIsSavedAndShownAgain()
        {
            // A profile must exist for the rule to use; the saved rule comes back with this
            // profile's name.
            new PDFProfileXML { name = "Default" }.Save();
            string input = NewFolder(), output = NewFolder();
            using (var form = new EditFolder())
            {
                Fill(form, "Scans", input, output);
                Click(form, "addButton_Click");
                Click(form, "okButton_Click");
            }

            FolderSignRule rule = FolderSignRule.GetRule("Scans");
            Assert.Equal(new[] { input, output, "pdf", "Default" }, new[] { rule.inputFolder, rule.outputFolder, rule.type, rule.profile });
            using (var form = new EditFolder())
                Assert.Contains(Field<ListView>(form, "rulesListView").Items.Cast<ListViewItem>(), item => item.Text == "Scans");
        }

        [Fact]
        public void MissingFoldersAndABadNameAreRefused()
        {
            string folder = NewFolder();
            using (var form = new EditFolder())
            {
                var errors = Field<ErrorProvider>(form, "folderRulesErrorProvider");
                Fill(form, "Bad/Name", folder, folder);
                Click(form, "addButton_Click");
                // Expected texts go through Translator, so the checks hold in any interface
                // language.
                Assert.Equal(Translator.TranslateWord("INVALID_CHARACHTERS"), errors.GetError(Field<TextBox>(form, "ruleNameTextBox")));

                Fill(form, "Missing", Path.Combine(folder, "none"), folder);
                Click(form, "addButton_Click");
                Assert.Equal(Translator.TranslateWord("INPUT_FOLDER_NOT_EXISTS"), errors.GetError(Field<TextBox>(form, "InputFolderTextBox")));

                Fill(form, "Missing", folder, Path.Combine(folder, "none"));
                Click(form, "addButton_Click");
                Assert.Equal(Translator.TranslateWord("OUTPUT_FOLDER_NOT_EXISTS"), errors.GetError(Field<TextBox>(form, "outputFolderTextBox")));
                Assert.Empty(Field<ListView>(form, "rulesListView").Items.Cast<ListViewItem>().Where(item => item.Text == "Missing"));
            }
        }

        [Fact]
        public void OkWithAnUnsavedRuleThatFailsValidationKeepsTheDialogOpen()
        {
            string folder = NewFolder();
            using (var form = new EditFolder())
            using (var timer = new Timer { Interval = 200 })
            {
                Fill(form, "Scans", Path.Combine(folder, "none"), folder);
                // Answers Yes to "The changes to this rule are not saved. Save them now?".
                timer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) box.DialogResult = DialogResult.Yes; };
                timer.Start();
                Click(form, "okButton_Click");
                // Saving fails because the input folder is missing, so OK must leave the dialog
                // open.
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }
    }
}
