/*
 * Drives the logs form and the general settings form through their private click handlers, with a
 * timer answering the file dialog each handler opens. Each test instance reads config.xml when it
 * is built and writes it back in Dispose. The log test writes sign entries through NLog, opens
 * LogForm, looks for the newest file name in the grid's DataTable, then exports to xlsx and reads
 * that file back with ClosedXML. The profile test exports two profiles, swaps in a config with one
 * differently cased profile, imports the export and checks the merged result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using CyraLor;
using CyraLor.classes;
using NLog;
using Xunit;

namespace Security.Tests.CyraLor
{
    // The logs screen and the profile import / export of the general settings, each driven through
    // its button with its file dialog answered. The event log is kept in the user folder
    // (MONO_EVENTLOG_TYPE).
    public class LogsAndSettingsTests : IDisposable
    {
        static readonly string Temp = UserFolder.Init();
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the config as it was just
        /// before that test.
        /// </summary>
        readonly string m_config = File.ReadAllText(CTLocalSettings.GetLocalConfigPath());

        // Other tests read the shipped settings: put them back.
        public void Dispose()
        {
            WriteConfig(m_config);
            ProfileXML.ClearCache();
        }

        static void WriteConfig(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());
        }

        // Clicks a button handler; the file dialog it opens is answered with path, any other
        // dialog is closed.
        static void Click(object target, string handler, string path)
        {
            // A WinForms timer ticks through the message loop that a modal dialog runs, so it
            // fires while the handler is still blocked on its dialog.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault();
                // Only the first dialog with an accept button gets the path; clearing path means
                // any later dialog, such as a message box, is closed on the next tick.
                if (top != null && path != null && top.AcceptButton is Button ok)
                {
                    // The file-name box is taken to be the one plain ComboBox whose text can be
                    // edited; First throws if the dialog has none.
                    Controls(top).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    path = null;
                    ok.PerformClick();
                }
                else top?.Close();
            };
            timer.Start();
            try
            {
                // The handler must be a non-public instance method taking (sender, EventArgs); it
                // gets a null sender.
                target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
            }
            finally
            {
                // Stopped even when the handler throws, so no later test's form is closed by this
                // timer.
                timer.Stop();
            }
        }

        static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c)) yield return child;
            }
        }

        [Fact]
        public void LogScreenShowsSignEntriesAndExportsThem()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Temp, "eventlog"));
            LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration(Path.Combine(Temp, "nlog.config"));
            WriteConfig("<root />");
            // A GUID in the name keeps an entry from an earlier run from satisfying the assertion.
            string file = "signed-" + Guid.NewGuid() + ".pdf";
            // More entries than the screen lists come first: the newest is shown all the same.
            for (int i = 0; i < 1000; i++)
                LogManager.GetLogger("PdfSlot").Sign("older.pdf", "CN=Tester", "Default", "", 1.5);
            LogManager.GetLogger("PdfSlot").Sign(file, "CN=Tester", "Default", "", 1.5);
            LogManager.Flush();

            using (var form = new LogForm())
            {
                var grid = (DataGridView)form.Controls.Find("SignLogDataGrid", true)[0];
                Assert.Contains(((DataTable)grid.DataSource).Rows.Cast<DataRow>(), r => (string)r["File"] == file);
                string xlsx = Path.Combine(Temp, Guid.NewGuid() + ".xlsx");
                Click(form, "ExportButton_Click", xlsx);
                using (var book = new XLWorkbook(xlsx))
                    Assert.Contains(book.Worksheet("SignLog").RowsUsed(), r => r.Cell(4).GetString() == file && r.Cell(6).GetString() == "Default");
            }
        }

        [Fact]
        public void ProfilesExportAndImportBack()
        {
            WriteConfig("<root><profile type=\"pdf\" name=\"Default\"><page>1</page></profile><profile type=\"detached\" name=\"Plain\"><signMode>Detached</signMode></profile></root>");
            string file = Path.Combine(Temp, Guid.NewGuid() + ".xml");
            using (var settings = new GeneralSettings())
                Click(settings, "exportProfilesButton_Click", file);

            // Same name in another case is replaced, a missing profile is added.
            WriteConfig("<root><profile type=\"pdf\" name=\"default\"><page>9</page></profile></root>");
            using (var settings = new GeneralSettings())
                Click(settings, "importProfilesButton_Click", file);

            XmlDocument config = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // Page 1 rather than 9 shows that the exported profile replaced the one named
            // "default".
            Assert.Equal("1", config.SelectSingleNode("//profile[@type='pdf']").InnerText);
            Assert.Equal("Detached", config.SelectSingleNode("//profile[@type='detached'][@name='Plain']/signMode").InnerText);
            Assert.Single(config.SelectNodes("//profile[@type='pdf']").Cast<XmlNode>());
        }
    }
}
