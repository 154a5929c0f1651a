/*
 * A user control that edits the logging database settings kept in the LogSettings node of the
 * local config XML: local DB or MSSQL, server, database, Windows authentication, username and
 * password. The constructor translates captions, creates the node with defaults if it is missing,
 * and fills the controls. Setting the controls fires the CheckedChanged handlers, which keep each
 * field enabled only when it applies. Save rewrites the whole node, with the password stored as a
 * machine-scope DPAPI blob in base64. Test Connection opens a SqlClient connection on a pool
 * thread and reports the result on the UI thread.
 */
using CyraLor.classes;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CyraLor.userControls
{
    public partial class LogSettings : UserControl
    {
        public LogSettings()
        {
            // Must run first, because the controls that are translated and filled below are
            // created here.
            InitializeComponent();
            Translator.TranslateControl(this.LogSettingsLabel, "LOG_SETTINGS");
            Translator.TranslateControl(this.UseLocalDBRadioButton, "USE_LOCAL_DB");
            Translator.TranslateControl(this.UseMSSQLRadioButton, "USE_MSSQL");
            Translator.TranslateControl(this.MSSQLSettingsGroupBox, "MSSQL_SETTINGS");
            Translator.TranslateControl(this.SqlServerLabel, "SQL_SERVER");
            Translator.TranslateControl(this.DatabaseLabel, "DATABASE");
            Translator.TranslateControl(this.UseWindowsAuthenticationCheckBox, "USE_WINDOWS_AUTHENTICATION");
            Translator.TranslateControl(this.UsernameLabel, "USERNAME");
            Translator.TranslateControl(this.PasswordLabel, "PASSWORD");
            Translator.TranslateControl(this.TestConnectionButton, "TEST_CONNECTION");
            Translator.TranslateControl(this.SaveButton, "SAVE");

            // get the log settings from the local config file
            var xmlDoc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());

            // get the LogSettings node
            var logSettingsNode = xmlDoc.SelectSingleNode("//LogSettings");
            if (logSettingsNode == null)
            {
                // Defaults are local DB, Integrated "0" and empty strings. The document is
                // reloaded from the config path so the node just written becomes visible in
                // xmlDoc.
                ProfileXML.RecreateNode("//LogSettings", "//root", "LogSettings", new string[0], new string[0]
                                , new string[] { "DBType", "SQLServer", "SQLDatabase", "Integrated", "Username", "Password" }
                                , new string[] { "local", "", "", "0", "", "" });

                xmlDoc.Load(CTLocalSettings.GetLocalConfigPath());
                logSettingsNode = xmlDoc.SelectSingleNode("//LogSettings");
            }

            // A path starting with "//" searches the whole document, not just logSettingsNode, so
            // the first DBType anywhere is used. The same holds for the lookups below.
            var logSettingsDBTypeNode = logSettingsNode.SelectSingleNode("//DBType");
            if (logSettingsDBTypeNode != null)
            {
                // Any value other than "local", such as "sql", selects MSSQL. Setting Checked
                // fires the matching CheckedChanged handler, which sets which fields are enabled.
                // If the node is absent, neither radio button is checked.
                if (logSettingsDBTypeNode.InnerXml.Trim() == "local")
                {
                    UseLocalDBRadioButton.Checked = true;
                }
                else
                {
                    UseMSSQLRadioButton.Checked = true;
                }
            }

            var logSettingsServerNameNode = logSettingsNode.SelectSingleNode("//SQLServer");
            if (logSettingsServerNameNode != null)
            {
                ServerTextBox.Text = logSettingsServerNameNode.InnerXml.Trim();
            }

            var logSettingsDatabaseNameNode = logSettingsNode.SelectSingleNode("//SQLDatabase");
            if (logSettingsDatabaseNameNode != null)
            {
                DatabaseTextBox.Text = logSettingsDatabaseNameNode.InnerXml.Trim();
            }

            var logSettingsIsIntegratedNode = logSettingsNode.SelectSingleNode("//Integrated");
            if (logSettingsIsIntegratedNode != null)
            {
                // Only exactly "0" clears the box. Any other value, including "1" or an empty
                // string, checks it.
                if (logSettingsIsIntegratedNode.InnerXml.Trim() == "0")
                {
                    UseWindowsAuthenticationCheckBox.Checked = false;
                }
                else
                {
                    UseWindowsAuthenticationCheckBox.Checked = true;
                }
            }

            var logSettingsUsernameNode = logSettingsNode.SelectSingleNode("//Username");
            if (logSettingsUsernameNode != null)
            {
                UsernameTextBox.Text = logSettingsUsernameNode.InnerXml.Trim();
            }

            var logSettingsPasswordNode = logSettingsNode.SelectSingleNode("//Password");
            if (logSettingsPasswordNode != null)
            {
                try
                {
                    var logSettingsPasswordNodeText = logSettingsPasswordNode.InnerXml.Trim();
                    // An empty stored password leaves the box empty. Otherwise the text is decoded
                    // as the reverse of Save: base64, then a LocalMachine DPAPI unprotect, then
                    // ASCII.
                    if (!String.IsNullOrEmpty(logSettingsPasswordNodeText))
                    {
                        var protectedPassword = Convert.FromBase64String(logSettingsPasswordNodeText);
                        var unprotectedPassword = ProtectedData.Unprotect(protectedPassword, null, DataProtectionScope.LocalMachine);
                        PasswordTextBox.Text = System.Text.Encoding.ASCII.GetString(unprotectedPassword);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Acts only on the radio button that became checked. The one being unchecked also raises
        /// this event, and that case is left to the other handler.
        /// </summary>
        private void USE_LOCAL_DB__Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (UseLocalDBRadioButton.Checked)
            {
                ServerTextBox.Enabled = false;
                DatabaseTextBox.Enabled = false;
                UseWindowsAuthenticationCheckBox.Enabled = false;
                UsernameTextBox.Enabled = false;
                PasswordTextBox.Enabled = false;
            }
        }

        private void USE_MSSQL__Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (UseMSSQLRadioButton.Checked)
            {
                ServerTextBox.Enabled = true;
                DatabaseTextBox.Enabled = true;
                UseWindowsAuthenticationCheckBox.Enabled = true;
                // The credential boxes are usable only for SQL authentication, meaning MSSQL with
                // Windows authentication off.
                if (UseWindowsAuthenticationCheckBox.Checked)
                {
                    UsernameTextBox.Enabled = false;
                    PasswordTextBox.Enabled = false;
                }
                else
                {
                    UsernameTextBox.Enabled = true;
                    PasswordTextBox.Enabled = true;
                }
            }
        }

        private void USE_WINDOWS_AUTHENTICATION__Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // While local DB is selected, neither branch runs, so the credential boxes stay
            // disabled.
            if (UseWindowsAuthenticationCheckBox.Checked && UseMSSQLRadioButton.Checked)
            {
                UsernameTextBox.Enabled = false;
                PasswordTextBox.Enabled = false;
            }
            else if (UseMSSQLRadioButton.Checked)
            {
                UsernameTextBox.Enabled = true;
                PasswordTextBox.Enabled = true;
            }
        }

        private void SAVE__Button_Click(object sender, EventArgs e)
        {
            // Every field is saved, including disabled ones, so switching to local DB keeps the
            // last MSSQL values in the file.
            var dbType = "local";
            if (UseMSSQLRadioButton.Checked)
                dbType = "sql";

            var integrated = "0";
            if (UseWindowsAuthenticationCheckBox.Checked)
                integrated = "1";

            // The password is ASCII-encoded and protected with machine scope, so any user on this
            // machine can unprotect it, but it cannot be read on another machine. An empty
            // password still produces a non-empty blob.
            var protectedPassword = ProtectedData.Protect(System.Text.Encoding.ASCII.GetBytes(PasswordTextBox.Text), null, DataProtectionScope.LocalMachine);
            ProfileXML.RecreateNode("//LogSettings", "//root", "LogSettings", new string[0], new string[0]
                            , new string[] { "DBType", "SQLServer", "SQLDatabase", "Integrated", "Username", "Password" }
                            , new string[] { dbType, ServerTextBox.Text, DatabaseTextBox.Text, integrated, UsernameTextBox.Text, Convert.ToBase64String(protectedPassword) });
        }

        private void TEST_CONNECTION__Button_Click(object sender, EventArgs e)
        {
            // The button is disabled so tests cannot overlap. The finally block below re-enables
            // it.
            TestConnectionButton.Enabled = false;

            ErrorProvider.SetIconAlignment(TestConnectionButton, ErrorIconAlignment.MiddleRight);
            ErrorProvider.SetIconPadding(TestConnectionButton, 2);

            var connStringBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();
            connStringBuilder.DataSource = ServerTextBox.Text;
            connStringBuilder.InitialCatalog = DatabaseTextBox.Text;

            // With Windows authentication, no user ID or password goes into the connection string.
            if (UseWindowsAuthenticationCheckBox.Checked)
            {
                connStringBuilder.IntegratedSecurity = true;
            }
            else
            {
                connStringBuilder.UserID = UsernameTextBox.Text;
                connStringBuilder.Password = PasswordTextBox.Text;
            }

            // Open blocks, so it runs on a pool thread. The controls may be touched only on the UI
            // thread, which is why each update goes through Invoke.
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // The connection is disposed right after a successful Open. Only the ability
                    // to connect is tested.
                    using (var conn = new System.Data.SqlClient.SqlConnection(connStringBuilder.ToString()))
                    {
                        conn.Open();

                        this.Invoke(new Action(() =>
                        {
                            ErrorProvider.Clear();
                            TestResultPicture.Visible = true;
                        }));
                    }
                }
                catch(Exception exc)
                {
                    this.Invoke(new Action(() =>
                    {
                        TestResultPicture.Visible = false;
                        ErrorProvider.SetError(TestConnectionButton, "Connection is invalid: " + exc.Message);
                    }));
                }
                finally
                {
                    // Runs after both success and failure, so the button always comes back.
                    this.Invoke(new Action(() =>
                    {
                        TestConnectionButton.Enabled = true;
                    }));
                }
            });
        }
    }
}
