/*
 * Shows the entries of the local "CyraLor" event log in three read-only grids and exports them to
 * an Excel workbook. Each Get…Table method reads the log afresh, keeps one InstanceId, and splits
 * each pipe-delimited message into the string columns of a new DataTable whose Date column holds
 * the entry's TimeGenerated. LoadData binds those tables to the grids when the form is built and
 * again on Refresh, and the binding-complete handlers then size the columns and make them
 * sortable. Export does not use the grids: it reads all three logs again, fills three named sheets
 * of an embedded template in memory, and writes the result only if the user confirms the save
 * dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Cell = DocumentFormat.OpenXml.Spreadsheet.Cell;
using Path = System.IO.Path;
using CyraLor.classes;
using NLog;
using System.Data;


namespace CyraLor
{
    public partial class LogForm : Form
    {
        public static bool logEnabled = true;
        private static Logger logger = LogManager.GetLogger("LogForm");
        /// <summary>
        /// Tables last bound to the grids; every LoadData call replaces all three with freshly read
        /// copies.
        /// </summary>
        private DataTable m_auditLogTable;
        private DataTable m_signLogTable;
        private DataTable m_emailLogTable;

        private DataTable GetAuditLogTable()
        {
            var auditLogTable = new DataTable();
            // The Date column is typed DateTime; the other columns get no DataType, so they default
            // to string.
            auditLogTable.Columns.Add(new DataColumn("Date", typeof(DateTime)));
            auditLogTable.Columns.Add(new DataColumn("Level"));
            auditLogTable.Columns.Add(new DataColumn("Source"));
            auditLogTable.Columns.Add(new DataColumn("Message"));

            // A new EventLog on the local machine (".") is opened on every call, so each refresh
            // or export rereads the whole log.
            var eventLog = new EventLog("CyraLor",".","CyraLor");
            // Only entries with InstanceId 2 are read as audit records, capped at the newest 1000,
            // kept in log order. Each message is split on '|', and field 0 is skipped. A message with
            // fewer than four fields makes s[3] throw IndexOutOfRangeException, which stops the
            // whole load.
            eventLog.Entries.Cast<EventLogEntry>().Where(entry => entry.InstanceId == 2).Reverse().Take(1000).Reverse().ToList().ForEach(e =>
            {
                var s = e.Message.Split('|');
                // Argument order must match the Add calls above: TimeGenerated goes to the
                // DateTime column, then s[1] to s[3] fill Level, Source and Message.
                auditLogTable.Rows.Add(e.TimeGenerated, s[1], s[2], s[3]);
            });


            return auditLogTable;
        }

        private DataTable GetEmailLogTable()
        {
            var emailLogTable = new DataTable();
            emailLogTable.Columns.Add(new DataColumn("Date", typeof(DateTime)));
            emailLogTable.Columns.Add(new DataColumn("Level"));
            emailLogTable.Columns.Add(new DataColumn("Source"));
            emailLogTable.Columns.Add(new DataColumn("File"));
            emailLogTable.Columns.Add(new DataColumn("To"));
            emailLogTable.Columns.Add(new DataColumn("From"));
            emailLogTable.Columns.Add(new DataColumn("Result"));
            emailLogTable.Columns.Add(new DataColumn("Error"));

            var eventLog = new EventLog("CyraLor", ".", "CyraLor");
            // Email records are entries with InstanceId 4. With 1500 matching entries, the first
            // Reverse and Take keep the last 1000, and the second Reverse restores log order,
            // giving entries 501 to 1500.
            eventLog.Entries.Cast<EventLogEntry>().Where(entry => entry.InstanceId == 4).Reverse().Take(1000).Reverse().ToList().ForEach(e =>
            {
                var s = e.Message.Split('|');
                // A message needs at least eight '|'-separated fields. For "x|a|b|c|d|e|f|g",
                // Level is "a" and Error is "g", and any fields after the eighth are ignored. A
                // shorter message throws and aborts the load.
                emailLogTable.Rows.Add(e.TimeGenerated, s[1], s[2], s[3], s[4], s[5], s[6], s[7]);
            });


            return emailLogTable;
        }

        private DataTable GetSignLogTable()
        {
            var signLogTable = new DataTable();
            signLogTable.Columns.Add(new DataColumn("Date", typeof(DateTime)));
            signLogTable.Columns.Add(new DataColumn("Level"));
            signLogTable.Columns.Add(new DataColumn("Source"));
            signLogTable.Columns.Add(new DataColumn("File"));
            signLogTable.Columns.Add(new DataColumn("Certificate"));
            signLogTable.Columns.Add(new DataColumn("Profile"));
            signLogTable.Columns.Add(new DataColumn("Error"));
            signLogTable.Columns.Add(new DataColumn("Signing Time"));

            var eventLog = new EventLog("CyraLor", ".", "CyraLor");
            // Sign records are entries with InstanceId 3, parsed with the same eight-field rule as
            // the email log.
            eventLog.Entries.Cast<EventLogEntry>().Where(entry => entry.InstanceId == 3).Reverse().Take(1000).Reverse().ToList().ForEach(e =>
            {
                var s = e.Message.Split('|');
                // "Signing Time" is a plain string column, so unlike Date it sorts as text.
                signLogTable.Rows.Add(e.TimeGenerated, s[1], s[2], s[3], s[4], s[5], s[6], s[7]);
            });


            return signLogTable;
        }


        private void LoadData()
        {
            m_auditLogTable = GetAuditLogTable();
            this.AuditLogDataGrid.AutoGenerateColumns = true;
            // The audit table goes through AuditLogDataSource, the BindingSource its navigator is
            // attached to, so the navigator's position and count follow this grid.
            this.AuditLogDataSource.DataSource = m_auditLogTable;

            this.AuditLogDataGrid.Columns.CollectionChanged += Columns_CollectionChanged;
            AuditLogDataGrid.DataBindingComplete += AuditLogDataGrid_DataBindingComplete;



            m_signLogTable = GetSignLogTable();
            this.SignLogDataGrid.AutoGenerateColumns = true;
            // The sign table is assigned to the grid directly rather than through
            // SignLogDataSource.
            this.SignLogDataGrid.DataSource = m_signLogTable;

            this.SignLogDataGrid.Columns.CollectionChanged += Columns_CollectionChanged;
            SignLogDataGrid.DataBindingComplete += SignLogDataGrid_DataBindingComplete;

            m_emailLogTable = GetEmailLogTable();
            this.EmailsLogDataGrid.AutoGenerateColumns = true;
            this.EmailsLogDataGrid.DataSource = m_emailLogTable;

            this.EmailsLogDataGrid.Columns.CollectionChanged += Columns_CollectionChanged;
            EmailsLogDataGrid.DataBindingComplete += EmailsLogDataGrid_DataBindingComplete;


        }

        private void EmailsLogDataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Columns are addressed by index. Index 0 is Date and index 1 is Level because
            // auto-generation follows the table's column order, so reordering the Add calls shifts
            // which column these widths hit.
            EmailsLogDataGrid.Columns[0].MinimumWidth = 150;
            EmailsLogDataGrid.Columns[1].Width = 60;

            foreach (DataGridViewColumn col in EmailsLogDataGrid.Columns)
            {
                // Automatic sort mode lets a header click sort the bound table. Date sorts
                // chronologically because it is typed DateTime, while every other column sorts as
                // text.
                EmailsLogDataGrid.Columns[col.Name].SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }

        private void SignLogDataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            SignLogDataGrid.Columns[0].MinimumWidth = 150;
            SignLogDataGrid.Columns[1].Width = 60;
            
            foreach (DataGridViewColumn col in SignLogDataGrid.Columns)
            {
                SignLogDataGrid.Columns[col.Name].SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }

        private void AuditLogDataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // The audit table has four columns: Date, Level, Source and Message. Message (index 3)
            // gets the widest minimum width.
            AuditLogDataGrid.Columns[0].MinimumWidth = 150;
            AuditLogDataGrid.Columns[1].Width = 100;
            AuditLogDataGrid.Columns[2].Width = 200;
            AuditLogDataGrid.Columns[3].MinimumWidth = 300;

            foreach (DataGridViewColumn col in AuditLogDataGrid.Columns)
            {
                AuditLogDataGrid.Columns[col.Name].SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }


        /// <summary>
        /// Handles column additions and refreshes for all three grids. A text column named "Date"
        /// triggers the date format.
        /// </summary>
        private void Columns_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            if (e.Action == System.ComponentModel.CollectionChangeAction.Add ||
                e.Action == System.ComponentModel.CollectionChangeAction.Refresh)
            {
                var column = e.Element as DataGridViewTextBoxColumn;
                if (column != null && column.Name == "Date")
                {
                    // The format puts day before month and uses a 24-hour clock with seconds. The
                    // target is the audit grid's Date column, whichever grid raised the event.
                    this.AuditLogDataGrid.Columns["Date"].DefaultCellStyle.Format = "dd/MM/yyyy HH:mm:ss";
                }
            }
        }

        public LogForm()
        {
            // Must run first, because every Translator call below works on controls that
            // InitializeComponent creates.
            InitializeComponent();
            Translator.TranslateControl(ExportToFileButton, "EXPORT_TO_FILE");
            Translator.TranslateControl(RefreshButton, "REFRESH");
            Translator.TranslateDirection(TopFlowLayoutPanel);
            Translator.TranslateDirection(AuditLogDataGrid);
            Translator.TranslateDirection(SignLogDataGrid);
            Translator.TranslateDirection(EmailsLogDataGrid);

            Translator.TranslateLayout(LogTabControl);
            Translator.TranslateDirection(LogTabControl);
            Translator.TranslateLayout(AuditLogTabPage);
            Translator.TranslateLayout(EmailsLogTabPage);
            Translator.TranslateLayout(SignLogTabPage);
            Text = Program.s_ResourceManager.GetString("LOG");
            // Tab indices follow the order the tabs were added in InitializeComponent: 0 is Sign,
            // 1 is Audit and 2 is Emails.
            LogTabControl.TabPages[0].Text = Program.s_ResourceManager.GetString("SIGN_LOG");
            LogTabControl.TabPages[1].Text = Program.s_ResourceManager.GetString("AUDIT_LOG");
            LogTabControl.TabPages[2].Text = Program.s_ResourceManager.GetString("EMAILS_LOG");

            SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

            // Loading happens inside the constructor, so an exception from a malformed log entry
            // propagates out of the form's construction.
            LoadData();
        }

        public static void InitLog()
        {
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            var xml = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            XmlNode logNode = xml.SelectSingleNode("//log");
            SafeXML.SaveXML(xml,CTLocalSettings.GetLocalConfigPath());
            this.Close();
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Refresh re-runs the full load, rereading the event log and rebinding all three
            // grids.
            LoadData();
        }

        /// <summary>
        /// Stores the text as an inline string inside the cell instead of in the shared-string
        /// table, so each value is written as text even when it is a date.
        /// </summary>
        private static Cell CreateTextCell(string header, string text, int index)
        {
            var c = new Cell();
            c.DataType = CellValues.InlineString;
            // No cell reference: the callers pass no column letter or row number, and a cell
            // without one takes the next column of its row.

            var inlineString = new InlineString();
            var t = new Text();
            t.Text = text;
            inlineString.AppendChild(t);
            c.AppendChild(inlineString);
            return c;
        }

        /// <summary>
        /// Finds the sheet by its display name and then resolves the relationship id stored on the
        /// Sheet element to the WorksheetPart that holds its rows. Returns null when no sheet has
        /// that name.
        /// </summary>
        private static WorksheetPart GetWorksheetPartByName(SpreadsheetDocument document, string sheetName)
        {
            var sheets =
            document.WorkbookPart.Workbook.GetFirstChild<Sheets>().
              Elements<Sheet>().Where(s => (string)s.Name == sheetName);

            if (sheets.Count() == 0)
            {
                // The specified worksheet does not exist.
                return null;
            }

            string relationshipId = sheets.First().Id.Value;
            // Only the first sheet with a matching name is used.
            return (WorksheetPart)document.WorkbookPart.GetPartById(relationshipId);
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            // Export uses fresh reads of the log, so it reflects the log at export time, not the
            // grids' current contents or sort order.
            var d = GetAuditLogTable();


            // An expandable MemoryStream is used because the package is opened for editing and may
            // grow beyond the template's size.
            var stream = new System.IO.MemoryStream();
            stream.Write(Resources1.template, 0, Resources1.template.Length);
            // Rewinds to the start so SpreadsheetDocument can read the package from its beginning.
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            using (var xl = SpreadsheetDocument.Open(stream, true))
            {
                var workbookPart = xl.WorkbookPart;
                // The template must contain sheets named AuditLog, SignLog and EmailsLog. A
                // missing one yields null here, and dereferencing it throws.
                var worksheetPart = GetWorksheetPartByName(xl, "AuditLog");
                var sd = worksheetPart.Worksheet.GetFirstChild<SheetData>();
                // Every existing row is removed, including any header row in the template, so each
                // sheet ends up with data rows only.
                sd.RemoveAllChildren<Row>();
                foreach (DataRow tr in d.Rows)
                {
                    var r = new Row();
                    var i = 0;
                    foreach (Object o in tr.ItemArray)
                    {
                        // Each value becomes a text cell via ToString, so DateTime values are
                        // written in the current culture's format rather than as Excel dates.
                        var c = CreateTextCell("header", o.ToString(), i++);
                        r.Append(c);
                    }
                    sd.Append(r);
                }
                worksheetPart.Worksheet.Save();

                d = GetSignLogTable();
                var sheet = GetWorksheetPartByName(xl, "SignLog");
                sd = sheet.Worksheet.GetFirstChild<SheetData>();
                sd.RemoveAllChildren<Row>();
                foreach (DataRow tr in d.Rows)
                {
                    var r = new Row();
                    var i = 0;
                    foreach (Object o in tr.ItemArray)
                    {
                        var c = CreateTextCell("header", o.ToString(), i++);
                        r.Append(c);
                    }
                    sd.Append(r);
                }
                sheet.Worksheet.Save();

                d = GetEmailLogTable();
                var emailsLogSheet = GetWorksheetPartByName(xl, "EmailsLog");
                sd = emailsLogSheet.Worksheet.GetFirstChild<SheetData>();
                sd.RemoveAllChildren<Row>();
                foreach (DataRow tr in d.Rows)
                {
                    var r = new Row();
                    var i = 0;
                    foreach (Object o in tr.ItemArray)
                    {
                        var c = CreateTextCell("header", o.ToString(), i++);
                        r.Append(c);
                    }
                    sd.Append(r);
                }
                emailsLogSheet.Worksheet.Save();

                // Closing the package writes all changes back into the memory stream, which must
                // happen before its bytes are copied out below.
                xl.Close();
            }

            var f = new SaveFileDialog();
            f.Filter = "Excel workbook *.xlsx| *.xlsx";
            f.FileName = "log.xlsx";
            // If the dialog is cancelled, the built workbook is discarded and no file is written.
            if (f.ShowDialog() == DialogResult.OK)
            {
                // Rewinds the stream and copies its full length into a buffer. WriteAllBytes
                // overwrites any existing file at the chosen path.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                var buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                System.IO.File.WriteAllBytes(f.FileName, buffer);
            }
        }
    }
}
