/*
 * Shows the current license state in a WinForms dialog and lets the user export a license request,
 * paste or import a new license, deactivate, and edit registration details. The constructor reads
 * the license status once from CLicense, translates labels and layout direction through
 * Translator, and fills the status area through UpdateLicenseData. Each handler that changes the
 * license then reads a fresh status and calls UpdateLicenseData again, so labels and button states
 * follow it. CLicense.Instance() is the shared license state that every handler reads or changes.
 * InitializeComponent must run first, because every later step touches the controls it creates.
 */
using CyraLor.classes;
using CyraLor.license;
using LMS;
using NLog;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CyraLor
{
    public class LicenseForm : Form
    {
        private string m_deactivationString = string.Empty;
        /// <summary>
        /// Status read once in the constructor and checked again by LicenseForm_Shown. The handlers
        /// declare locals with the same name, so their refreshes leave this field as it was at
        /// construction.
        /// </summary>
        private LicenseTypeStatus licenseType = LicenseTypeStatus.DEACTIVATED;

        /// <summary>
        /// Builds the controls, reads the license status, localizes the dialog and fills every
        /// value label before the form is shown.
        /// </summary>
        public LicenseForm()
        {
            // Must come first: the controls are null until this runs, and every line below uses
            // them.
            InitializeComponent();
            // Only the constructor uses the network-time check; the action handlers later re-read
            // the status with the offline check.
            licenseType = CLicense.GetLicenseTypeStatus(CheckLicenseOnlineOrOffline.ConnectedToTheNetworkTimePresenceCheck);
            // Clears the read-only flag that InitializeComponent sets on the unlock box, so the
            // user can paste a license into it.
            unlockTextBox.ReadOnly = false;

            Translator.TranslateControl(StatusLabel, "STATUS");
            Translator.TranslateControl(SignaturesLeftLabel, "SIGNATURES_LEFT");
            Translator.TranslateControl(SubscriptionEndsAtLabel, "SUBSCRIPTION_ENDS_AT");
            Translator.TranslateControl(LicenseTypeLabel, "LICENSE_TYPE");
            Translator.TranslateControl(LicenseRequestLabel, "LICENSE_REQUEST");
            Translator.TranslateControl(NewLicenseLabel, "NEW_LICENSE");
            Translator.TranslateControl(UnlockKeyLabel, "UNLOCK_KEY");
            Translator.TranslateControl(ActivationKeyLabel, "ACTIVATION_KEY");
            Translator.TranslateControl(ExportToFileButton, "EXPORT_TO_FILE");
            Translator.TranslateControl(ImportFromFileButton, "IMPORT_FROM_FILE");
            Translator.TranslateControl(DeactivationButton, "DEACTIVATION");
            Translator.TranslateControl(ApplyNewLicenseButton, "APPLY_NEW_LICENSE");
            Translator.TranslateControl(CloseButton, "CLOSE");

            // Mirrors each table panel's layout direction to match the active language, after the
            // label texts are set.
            Translator.TranslateDirection(TopTableLayoutPanel);
            Translator.TranslateDirection(LicenseRequestTableLayoutPanel);
            Translator.TranslateDirection(NewLicenseTableLayoutPanel);
            Translator.TranslateDirection(ActivationTableLayoutPanel);
            Translator.TranslateDirection(ApplyLicenseTableLayoutPanel);
            Translator.TranslateDirection(CloseTableLayoutPanel);

            this.Text = Translator.TranslateWord("LICENSE");

            UpdateLicenseData(licenseType);

            // This text becomes the license request that exportButton_Click writes to a file.
            systemInfoTextBox.Text = CLicense.Instance().GetSystemInfo();

            customerEmailLbl.Text = Translator.TranslateWord("CUSTOMER_REGISTERED_EMAIL") + " - " + UserInformation.ReadUserInfoValue("Email");
        }

        /// <summary>
        /// Runs once the form is visible, so the deactivation dialog opens on top of it rather than
        /// during construction. It opens only for a deactivated, non-evaluation license, with a
        /// code from GetDeactivationCode(..., false).
        /// </summary>
        private void LicenseForm_Shown(object sender, EventArgs e)
        {
            if (licenseType == LicenseTypeStatus.DEACTIVATED && !CLicense.Instance().IsEvaluation())
            {
                DeactivationForm deactivationForm = new DeactivationForm();
                deactivationForm.SetDeactivation(CLicense.Instance().GetDeactivationCode(CLicense.Instance().GetCurrentLicense(), false));
                deactivationForm.ShowDialog();
            }
        }

        /// <summary>
        /// Rewrites the status labels and enables or disables the license buttons for the given
        /// status. The parameter hides the field of the same name, so callers choose which status
        /// is shown.
        /// </summary>
        private void UpdateLicenseData(LicenseTypeStatus licenseType)
        {
            // Cleared on each refresh so that an offline-retry message from an earlier call does
            // not remain when the connection state has changed.
            labelFiller.Text = "";

            // Because && binds before ||, this reads as (today up to the cutoff AND EXPIRED) OR
            // DEACTIVATED. DEACTIVATED therefore takes this branch on any date, while EXPIRED
            // takes it only up to the cutoff and falls to the switch after it.
            if (DateTime.Today <= new DateTime(2026, 1, 1) && licenseType == LicenseTypeStatus.EXPIRED || licenseType == LicenseTypeStatus.DEACTIVATED)
            {
                StatusValueLabel.Text = "";
                SignaturesLeftValueLabel.Text = "";
                SubscriptionEndsValueLabel.Text = "";
                LicenseTypeValueLabel.ForeColor = Color.BlueViolet;
                LicenseTypeValueLabel.Text = "Temporary License";
                DeactivationButton.Enabled = true;
                ImportFromFileButton.Enabled = true;
                ApplyNewLicenseButton.Enabled = true;
            }
            else
            {
                // Every paid or evaluation type shares one path: Deactivate is enabled, while
                // Import and Apply are disabled until the license expires or is deactivated.
                switch (licenseType)
                {
                    case LicenseTypeStatus.EVALUATION:
                    case LicenseTypeStatus.BASIC:
                    case LicenseTypeStatus.PROFESSIONAL:
                    case LicenseTypeStatus.AUTOMATION:
                    case LicenseTypeStatus.ALLCERTS:
                    case LicenseTypeStatus.BASIC_ALL_CERTS:
                    case LicenseTypeStatus.PROFESSIONAL_ALL_CERTS:
                    case LicenseTypeStatus.AUTOMATION_ALL_CERTS:
                    case LicenseTypeStatus.LAWYERS:
                    case LicenseTypeStatus.AUTOMATION_LAWYERS:
                        // The unlock-key label shows only when offline, and the check-license
                        // button (button1) shows only when online, so exactly one of the two is
                        // visible.
                        UnlockKeyLabel.Visible = !CLicense.ConnectedToTheNetwork;
                        DeactivationButton.Visible = true;
                        DeactivationButton.Enabled = true;
                        ImportFromFileButton.Enabled = false;
                        ApplyNewLicenseButton.Enabled = false;

                        button1.Visible = CLicense.ConnectedToTheNetwork;
                        button1.Text = Translator.TranslateWord("CheckLicense");

                        // CanSign picks between the active display, with a green subscription
                        // date, and the "OUT OF SIGNS" display below.
                        if (CLicense.Instance().CanSign())
                        {
                            SubscriptionEndsValueLabel.ForeColor = Color.Green;// green
                            SubscriptionEndsValueLabel.Text = CLicense.Instance().SubscriptionDate();

                            if (CLicense.ConnectedToTheNetwork)
                            {
                                int online = 0, inEvery = 0, days, hours, minutes;
                                // Fills in the remaining time before the next online attempt. The
                                // message appears only if any of days, hours or minutes is
                                // positive; for example 0, 3 and 0 shows it, while 0, 0 and 0
                                // leaves the filler empty. The count is shown as inEvery + 1.
                                CLicense.Instance().NextAttemptToConnectOnlineInterval(out online, out inEvery, out days, out hours, out minutes);
                                if (days > 0 || hours > 0 || minutes > 0)
                                {
                                    labelFiller.Text = string.Format(Translator.TranslateWord("AttemptsLeftWithoutNetworkConnection"), inEvery + 1, online, days, hours, minutes);
                                    labelFiller.ForeColor = Color.DarkOrange;
                                }
                            }

                            if (!CLicense.Instance().IsEvaluation())
                            {
                                LicenseTypeValueLabel.Text = CLicense.GetLicenseTypeName();
                                StatusValueLabel.ForeColor = Color.Green;
                                StatusValueLabel.Text = Translator.TranslateWord("Activated");

                                // The count is turned into a string and compared with the string
                                // for -5. A count of -5 displays "Unlimited"; any other count,
                                // such as 12, displays "12", followed by " (ResetsOn <date>)" when
                                // GetSignResetsEvery returns a non-empty value.
                                string state = CLicense.Instance().SignaturesLeft().ToString();
                                if (state == (-5).ToString())
                                {
                                    SignaturesLeftValueLabel.Text = Translator.TranslateWord("Unlimited");
                                }
                                else
                                {
                                    SignaturesLeftValueLabel.Text = state.ToString();
                                    string resetDate = CLicense.GetSignResetsEvery();
                                    if (!string.IsNullOrEmpty(resetDate))
                                    {
                                        SignaturesLeftValueLabel.Text += " (" + Translator.TranslateWord("ResetsOn") + " " + resetDate + ")";
                                    }
                                }
                            }
                            else
                            {
                                // An evaluation license that can still sign is shown as not
                                // activated but with unlimited signatures.
                                LicenseTypeValueLabel.Text = "Evaluation";
                                StatusValueLabel.ForeColor = Color.Red;
                                StatusValueLabel.Text = Translator.TranslateWord("NOT_ACTIVATED");
                                SignaturesLeftValueLabel.Text = Translator.TranslateWord("Unlimited");
                            }
                        }
                        else
                        {
                            StatusValueLabel.ForeColor = Color.Red;
                            StatusValueLabel.Text = Translator.TranslateWord("NOT_ACTIVATED");

                            // The count is rewritten only when it is zero or below; a positive
                            // count keeps whatever text the label had before this call.
                            if (CLicense.Instance().SignaturesLeft() <= 0)
                            {
                                button1.Visible = CLicense.ConnectedToTheNetwork;
                                button1.Text = Translator.TranslateWord("CheckLicense");
                                SignaturesLeftValueLabel.Text = "0";
                                string resetDate = CLicense.GetSignResetsEvery();
                                if (!string.IsNullOrEmpty(resetDate))
                                {
                                    SignaturesLeftValueLabel.Text += " (" + Translator.TranslateWord("ResetsOn") + " " + resetDate + ")";
                                }
                            }

                            // In this branch the subscription label always reads "OUT OF SIGNS",
                            // whatever the signature count.
                            SubscriptionEndsValueLabel.ForeColor = Color.Red;
                            SubscriptionEndsValueLabel.Text = "OUT OF SIGNS";

                            LicenseTypeValueLabel.Text = CLicense.GetLicenseTypeName();
                        }
                        break;
                    // An expired license can no longer be deactivated; Import and Apply stay
                    // enabled so that a new license can be loaded.
                    case LicenseTypeStatus.EXPIRED:
                        StatusValueLabel.ForeColor = Color.Red;
                        StatusValueLabel.Text = Translator.TranslateWord("NOT_ACTIVATED");
                        SignaturesLeftValueLabel.Text = "-";
                        SubscriptionEndsValueLabel.Text = "EXPIRED";
                        if (!CLicense.Instance().IsEvaluation())
                        {
                            LicenseTypeValueLabel.Text = "-";
                        }
                        else
                        {
                            LicenseTypeValueLabel.Text = "Evaluation period expired";
                        }
                        DeactivationButton.Enabled = false;
                        ImportFromFileButton.Enabled = true;
                        ApplyNewLicenseButton.Enabled = true;
                        break;
                    case LicenseTypeStatus.DEACTIVATED:
                        StatusValueLabel.ForeColor = Color.Red;
                        StatusValueLabel.Text = Translator.TranslateWord("DEACTIVATED");
                        SignaturesLeftValueLabel.Text = "-";
                        SubscriptionEndsValueLabel.Text = "-";
                        if (!CLicense.Instance().IsEvaluation())
                        {
                            LicenseTypeValueLabel.Text = "License was deactivated";
                        }
                        else
                        {
                            LicenseTypeValueLabel.Text = "Evaluation license was deactivated";
                        }
                        DeactivationButton.Enabled = false;
                        ImportFromFileButton.Enabled = true;
                        ApplyNewLicenseButton.Enabled = true;
                        break;
                }
            }

            // Translated on every refresh as well as at construction, because this method is the
            // only place that sets this button's text.
            SubmitButton.Text = Translator.TranslateWord("SUBMIT_A_REQUEST");
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult to OK before closing lets a caller using ShowDialog tell a
            // normal close apart from the window's close box.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Writes the system info from the read-only box to a text file the user picks. Line breaks
        /// are removed first, so the request is saved as a single line.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            saveFileDialog.FileName = "request.txt";
            saveFileDialog.Filter = "Text files (*.txt)|*.txt";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StreamWriter w = new StreamWriter(saveFileDialog.FileName);
                w.WriteLine(systemInfoTextBox.Text.Replace("\n", "").Replace("\r", ""));
                w.Close();
            }
        }

        /// <summary>
        /// Applies the text in the unlock box as a new license. Text that is empty or whitespace
        /// sends an empty string; other text is sent untrimmed but with its line breaks removed. On
        /// success, the status is re-read offline and the labels are refreshed.
        /// </summary>
        private void applyNewLicenseButton_Click(object sender, EventArgs e)
        {
            String licenseString = string.Empty;
            if (unlockTextBox.Text.Trim().Length > 0)
            {
                licenseString = unlockTextBox.Text.Replace("\r", "").Replace("\n", "");
            }

            if (CLicense.Instance().ApplyNewLicense(licenseString, "", ""))
            {
                LicenseTypeStatus licenseType = CLicense.GetLicenseTypeStatus(CheckLicenseOnlineOrOffline.OfflineCheck);
                UpdateLicenseData(licenseType);
            }
            else
            {
                // On failure the labels are left unchanged and only this message is shown.
                Message.Show("Failed to apply license");
            }
        }

        /// <summary>
        /// Loads a license file into the unlock box and applies it straight away. If reading fails,
        /// the error is logged and shown, and the apply step still runs with whatever text the box
        /// already held.
        /// </summary>
        private void IMPORT_FROM_FILE__Button_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = "Text files *.txt | *.txt";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    unlockTextBox.Text = File.ReadAllText(openFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    logger.AuditError(ex);
                    Error2Message.ShowError(ErrorNumbers.CorruptedLicenseFile);
                }
                applyNewLicenseButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Asks for confirmation, then gets a deactivation code with GetDeactivationCode(license,
        /// true) and refreshes the labels from the status kept in local storage. For a non-trial
        /// license, it finally shows the code in DeactivationForm.
        /// </summary>
        private void deactivateButton_Click(object sender, EventArgs e)
        {
            UsageInformation license = CLicense.Instance().GetCurrentLicense();
            // With no current license it logs the condition and returns without asking the user
            // anything.
            if (license == null)
            {
                logger.AuditError("License not found");
                return;
            }

            // Only Cancel stops here; any other result from the dialog goes on to deactivation.
            if (SpecialMessageBox.ShowDialog("", Translator.TranslateWord("DEACTIVATION_CONFIRM"), string.Empty, Translator.TranslateWord("OK"), Translator.TranslateWord("CANCEL"), Resources1.question_mark_64px) == DialogResult.Cancel)
            {
                return;
            }

            // The code is fetched before the refresh, so the form shows the status that local
            // storage holds after that call.
            string deativationCode = CLicense.Instance().GetDeactivationCode(license, true);
            LicenseTypeStatus licenseType = CLicense.Instance().GetLocalStorageLicenseType();
            UpdateLicenseData(licenseType);
            if (!license.IsTrial)
            {
                DeactivationForm deactivationForm = new DeactivationForm();
                deactivationForm.SetDeactivation(deativationCode);
                deactivationForm.ShowDialog();
            }
        }

        /// <summary>
        /// Hooked to the panel's Paint event in InitializeComponent; deleting this handler means
        /// removing that subscription too. The same applies to the empty handlers below.
        /// </summary>
        private void LicenseRequestTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void NewLicenseTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Opens the registration dialog. Only an OK result re-reads the stored email and rebuilds
        /// the label in the same format the constructor uses.
        /// </summary>
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            UserInformation userInformationForm = new UserInformation();
            if (userInformationForm.ShowDialog() == DialogResult.OK)
            {
                customerEmailLbl.Text = Translator.TranslateWord("CUSTOMER_REGISTERED_EMAIL") + " - " + UserInformation.ReadUserInfoValue("Email");
            }
        }

        /// <summary>
        /// Re-reads the status with the offline check, shows the status name in a message box, then
        /// refreshes the labels with it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            LicenseTypeStatus licenseType = CLicense.GetLicenseTypeStatus(CheckLicenseOnlineOrOffline.OfflineCheck);

            MessageBox.Show(licenseType.ToString());
            UpdateLicenseData(licenseType);
        }
        private void systemInfoTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void CloseTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void unlockTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {

        }

        private void LicenseRequestLabel_Click(object sender, EventArgs e)
        {

        }

        private void SubscriptionEndsValueLabel_Click(object sender, EventArgs e)
        {

        }

        private void TopTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void LicenseTypeValueLabel_Click(object sender, EventArgs e)
        {

        }

        private void StatusValueLabel_Click(object sender, EventArgs e)
        {

        }

        private void LicenseTypeLabel_Click(object sender, EventArgs e)
        {

        }

        private void SubscriptionEndsAtLabel_Click(object sender, EventArgs e)
        {

        }

        private void SignaturesLeftLabel_Click(object sender, EventArgs e)
        {

        }

        private void StatusLabel_Click(object sender, EventArgs e)
        {

        }

        private void UnlockKeyLabel_Click(object sender, EventArgs e)
        {

        }

        private void NewLicenseLabel_Click(object sender, EventArgs e)
        {

        }

        private void ActivationKeyLabel_Click(object sender, EventArgs e)
        {

        }

        private void ActivationTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ApplyLicenseTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void SignaturesLeftValueLabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base Form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets its position, style and default text, places it in its table
        /// panel, and hooks up its event handlers. Layout is suspended on the panels and the form
        /// while this happens and resumed at the end. Several default texts here are placeholders
        /// that the constructor and UpdateLicenseData overwrite.
        /// </summary>
        private void InitializeComponent()
        {
            systemInfoTextBox = new TextBox();
            CloseTableLayoutPanel = new TableLayoutPanel();
            customerEmailLbl = new Label();
            ApplyNewLicenseButton = new Button();
            CloseButton = new Button();
            unlockTextBox = new TextBox();
            saveFileDialog = new SaveFileDialog();
            ExportToFileButton = new Button();
            LicenseRequestLabel = new Label();
            LicenseRequestTableLayoutPanel = new TableLayoutPanel();
            SubmitButton = new Button();
            SubscriptionEndsValueLabel = new Label();
            SignaturesLeftValueLabel = new Label();
            LicenseTypeValueLabel = new Label();
            StatusValueLabel = new Label();
            LicenseTypeLabel = new Label();
            SubscriptionEndsAtLabel = new Label();
            SignaturesLeftLabel = new Label();
            StatusLabel = new Label();
            TopTableLayoutPanel = new TableLayoutPanel();
            button1 = new Button();
            labelFiller = new Label();
            ActivationKeyLabel = new Label();
            NewLicenseLabel = new Label();
            NewLicenseTableLayoutPanel = new TableLayoutPanel();
            ImportFromFileButton = new Button();
            UnlockKeyLabel = new Label();
            ActivationTableLayoutPanel = new TableLayoutPanel();
            DeactivationButton = new Button();
            ApplyLicenseTableLayoutPanel = new TableLayoutPanel();
            CloseTableLayoutPanel.SuspendLayout();
            LicenseRequestTableLayoutPanel.SuspendLayout();
            TopTableLayoutPanel.SuspendLayout();
            NewLicenseTableLayoutPanel.SuspendLayout();
            ActivationTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // systemInfoTextBox
            // 
            systemInfoTextBox.BackColor = Color.White;
            systemInfoTextBox.Location = new Point(12, 246);
            systemInfoTextBox.Multiline = true;
            systemInfoTextBox.Name = "systemInfoTextBox";
            systemInfoTextBox.ReadOnly = true;
            systemInfoTextBox.Size = new Size(592, 47);
            systemInfoTextBox.TabIndex = 0;
            systemInfoTextBox.TextChanged += new EventHandler(systemInfoTextBox_TextChanged);
            // 
            // CloseTableLayoutPanel
            // 
            CloseTableLayoutPanel.BackColor = Color.Transparent;
            CloseTableLayoutPanel.ColumnCount = 3;
            CloseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 31.37255F));
            CloseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 47.05882F));
            CloseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 21.56863F));
            CloseTableLayoutPanel.Controls.Add(customerEmailLbl, 1, 0);
            CloseTableLayoutPanel.Controls.Add(ApplyNewLicenseButton, 0, 0);
            CloseTableLayoutPanel.Controls.Add(CloseButton, 2, 0);
            CloseTableLayoutPanel.Location = new Point(12, 477);
            CloseTableLayoutPanel.Name = "CloseTableLayoutPanel";
            CloseTableLayoutPanel.RowCount = 1;
            CloseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            CloseTableLayoutPanel.Size = new Size(592, 31);
            CloseTableLayoutPanel.TabIndex = 23;
            CloseTableLayoutPanel.Paint += new PaintEventHandler(CloseTableLayoutPanel_Paint);
            // 
            // customerEmailLbl
            // 
            customerEmailLbl.Location = new Point(188, 0);
            customerEmailLbl.Name = "customerEmailLbl";
            customerEmailLbl.Size = new Size(256, 26);
            customerEmailLbl.TabIndex = 17;
            customerEmailLbl.Text = "customerName@domain.com";
            customerEmailLbl.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ApplyNewLicenseButton
            // 
            ApplyNewLicenseButton.BackColor = Color.Transparent;
            ApplyNewLicenseButton.BackgroundImage = Resources1.button_grad;
            ApplyNewLicenseButton.FlatAppearance.BorderSize = 0;
            ApplyNewLicenseButton.ForeColor = Color.Black;
            ApplyNewLicenseButton.Location = new Point(3, 3);
            ApplyNewLicenseButton.Name = "ApplyNewLicenseButton";
            ApplyNewLicenseButton.Size = new Size(168, 23);
            ApplyNewLicenseButton.TabIndex = 5;
            ApplyNewLicenseButton.Text = "Apply new license";
            ApplyNewLicenseButton.UseVisualStyleBackColor = false;
            ApplyNewLicenseButton.Click += new EventHandler(applyNewLicenseButton_Click);
            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.Transparent;
            CloseButton.BackgroundImage = Resources1.button_grad;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.ForeColor = Color.Black;
            CloseButton.Location = new Point(466, 3);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(115, 23);
            CloseButton.TabIndex = 6;
            CloseButton.Text = "Close";
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += new EventHandler(closeButton_Click);
            // 
            // unlockTextBox
            // 
            unlockTextBox.BackColor = Color.White;
            unlockTextBox.Location = new Point(10, 351);
            unlockTextBox.Multiline = true;
            unlockTextBox.Name = "unlockTextBox";
            unlockTextBox.ReadOnly = true;
            unlockTextBox.Size = new Size(592, 43);
            unlockTextBox.TabIndex = 4;
            unlockTextBox.TextChanged += new EventHandler(unlockTextBox_TextChanged);
            // 
            // saveFileDialog
            // 
            saveFileDialog.FileOk += new CancelEventHandler(saveFileDialog_FileOk);
            // 
            // ExportToFileButton
            // 
            ExportToFileButton.BackColor = Color.Transparent;
            ExportToFileButton.BackgroundImage = Resources1.button_grad;
            ExportToFileButton.FlatAppearance.BorderSize = 0;
            ExportToFileButton.ForeColor = Color.Black;
            ExportToFileButton.Location = new Point(351, 3);
            ExportToFileButton.Name = "ExportToFileButton";
            ExportToFileButton.Size = new Size(106, 23);
            ExportToFileButton.TabIndex = 2;
            ExportToFileButton.Text = "Export to file";
            ExportToFileButton.UseVisualStyleBackColor = false;
            ExportToFileButton.Click += new EventHandler(exportButton_Click);
            // 
            // LicenseRequestLabel
            // 
            LicenseRequestLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            LicenseRequestLabel.Location = new Point(3, 0);
            LicenseRequestLabel.Name = "LicenseRequestLabel";
            LicenseRequestLabel.Size = new Size(186, 32);
            LicenseRequestLabel.TabIndex = 1;
            LicenseRequestLabel.Text = "License Request";
            LicenseRequestLabel.TextAlign = ContentAlignment.MiddleLeft;
            LicenseRequestLabel.Click += new EventHandler(LicenseRequestLabel_Click);
            // 
            // LicenseRequestTableLayoutPanel
            // 
            LicenseRequestTableLayoutPanel.BackColor = Color.Transparent;
            LicenseRequestTableLayoutPanel.ColumnCount = 4;
            LicenseRequestTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75.72254F));
            LicenseRequestTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 24.27746F));
            LicenseRequestTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 112F));
            LicenseRequestTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 131F));
            LicenseRequestTableLayoutPanel.Controls.Add(LicenseRequestLabel, 0, 0);
            LicenseRequestTableLayoutPanel.Controls.Add(ExportToFileButton, 2, 0);
            LicenseRequestTableLayoutPanel.Controls.Add(SubmitButton, 3, 0);
            LicenseRequestTableLayoutPanel.Location = new Point(12, 207);
            LicenseRequestTableLayoutPanel.Name = "LicenseRequestTableLayoutPanel";
            LicenseRequestTableLayoutPanel.RowCount = 1;
            LicenseRequestTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            LicenseRequestTableLayoutPanel.Size = new Size(592, 32);
            LicenseRequestTableLayoutPanel.TabIndex = 19;
            LicenseRequestTableLayoutPanel.Paint += new PaintEventHandler(LicenseRequestTableLayoutPanel_Paint);
            // 
            // SubmitButton
            // 
            SubmitButton.BackColor = Color.Transparent;
            SubmitButton.BackgroundImage = Resources1.button_grad;
            SubmitButton.FlatAppearance.BorderSize = 0;
            SubmitButton.ForeColor = Color.Black;
            SubmitButton.Location = new Point(463, 3);
            SubmitButton.Name = "SubmitButton";
            SubmitButton.Size = new Size(113, 23);
            SubmitButton.TabIndex = 3;
            SubmitButton.Text = "Submit a request";
            SubmitButton.UseVisualStyleBackColor = false;
            SubmitButton.Click += new EventHandler(SubmitButton_Click);
            // 
            // SubscriptionEndsValueLabel
            // 
            SubscriptionEndsValueLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            SubscriptionEndsValueLabel.ForeColor = Color.Green;
            SubscriptionEndsValueLabel.Location = new Point(152, 124);
            SubscriptionEndsValueLabel.Name = "SubscriptionEndsValueLabel";
            SubscriptionEndsValueLabel.Size = new Size(311, 23);
            SubscriptionEndsValueLabel.TabIndex = 12;
            SubscriptionEndsValueLabel.Text = "3-4-2011";
            SubscriptionEndsValueLabel.TextAlign = ContentAlignment.MiddleLeft;
            SubscriptionEndsValueLabel.Click += new EventHandler(SubscriptionEndsValueLabel_Click);
            // 
            // SignaturesLeftValueLabel
            // 
            SignaturesLeftValueLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            SignaturesLeftValueLabel.ForeColor = Color.Green;
            SignaturesLeftValueLabel.Location = new Point(152, 96);
            SignaturesLeftValueLabel.Name = "SignaturesLeftValueLabel";
            SignaturesLeftValueLabel.Size = new Size(311, 23);
            SignaturesLeftValueLabel.TabIndex = 10;
            SignaturesLeftValueLabel.Text = "-";
            SignaturesLeftValueLabel.TextAlign = ContentAlignment.MiddleLeft;
            SignaturesLeftValueLabel.Click += new EventHandler(SignaturesLeftValueLabel_Click);
            // 
            // LicenseTypeValueLabel
            // 
            LicenseTypeValueLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            LicenseTypeValueLabel.ForeColor = Color.Green;
            LicenseTypeValueLabel.Location = new Point(152, 160);
            LicenseTypeValueLabel.Name = "LicenseTypeValueLabel";
            LicenseTypeValueLabel.Size = new Size(311, 20);
            LicenseTypeValueLabel.TabIndex = 14;
            LicenseTypeValueLabel.Text = "Basic";
            LicenseTypeValueLabel.TextAlign = ContentAlignment.MiddleLeft;
            LicenseTypeValueLabel.Click += new EventHandler(LicenseTypeValueLabel_Click);
            // 
            // StatusValueLabel
            // 
            StatusValueLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            StatusValueLabel.Location = new Point(152, 0);
            StatusValueLabel.Name = "StatusValueLabel";
            StatusValueLabel.Size = new Size(311, 23);
            StatusValueLabel.TabIndex = 8;
            StatusValueLabel.Text = "Activated";
            StatusValueLabel.TextAlign = ContentAlignment.MiddleLeft;
            StatusValueLabel.Click += new EventHandler(StatusValueLabel_Click);
            // 
            // LicenseTypeLabel
            // 
            LicenseTypeLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            LicenseTypeLabel.Location = new Point(3, 160);
            LicenseTypeLabel.Name = "LicenseTypeLabel";
            LicenseTypeLabel.Size = new Size(133, 20);
            LicenseTypeLabel.TabIndex = 13;
            LicenseTypeLabel.Text = "License type:";
            LicenseTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            LicenseTypeLabel.Click += new EventHandler(LicenseTypeLabel_Click);
            // 
            // SubscriptionEndsAtLabel
            // 
            SubscriptionEndsAtLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            SubscriptionEndsAtLabel.Location = new Point(3, 124);
            SubscriptionEndsAtLabel.Name = "SubscriptionEndsAtLabel";
            SubscriptionEndsAtLabel.Size = new Size(133, 23);
            SubscriptionEndsAtLabel.TabIndex = 11;
            SubscriptionEndsAtLabel.Text = "Subscription ends at:";
            SubscriptionEndsAtLabel.TextAlign = ContentAlignment.MiddleLeft;
            SubscriptionEndsAtLabel.Click += new EventHandler(SubscriptionEndsAtLabel_Click);
            // 
            // SignaturesLeftLabel
            // 
            SignaturesLeftLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            SignaturesLeftLabel.Location = new Point(3, 96);
            SignaturesLeftLabel.Name = "SignaturesLeftLabel";
            SignaturesLeftLabel.Size = new Size(133, 23);
            SignaturesLeftLabel.TabIndex = 9;
            SignaturesLeftLabel.Text = "Signatures left:";
            SignaturesLeftLabel.TextAlign = ContentAlignment.MiddleLeft;
            SignaturesLeftLabel.Click += new EventHandler(SignaturesLeftLabel_Click);
            // 
            // StatusLabel
            // 
            StatusLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            StatusLabel.Location = new Point(3, 0);
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Size = new Size(133, 23);
            StatusLabel.TabIndex = 7;
            StatusLabel.Text = "Status:";
            StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            StatusLabel.Click += new EventHandler(StatusLabel_Click);
            // 
            // TopTableLayoutPanel
            // 
            TopTableLayoutPanel.BackColor = Color.Transparent;
            TopTableLayoutPanel.ColumnCount = 3;
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30.53279F));
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 69.46721F));
            TopTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 101F));
            TopTableLayoutPanel.Controls.Add(StatusLabel, 0, 0);
            TopTableLayoutPanel.Controls.Add(StatusValueLabel, 1, 0);
            TopTableLayoutPanel.Controls.Add(button1, 2, 0);
            TopTableLayoutPanel.Controls.Add(LicenseTypeLabel, 0, 4);
            TopTableLayoutPanel.Controls.Add(LicenseTypeValueLabel, 1, 4);
            TopTableLayoutPanel.Controls.Add(SubscriptionEndsAtLabel, 0, 3);
            TopTableLayoutPanel.Controls.Add(SubscriptionEndsValueLabel, 1, 3);
            TopTableLayoutPanel.Controls.Add(SignaturesLeftLabel, 0, 2);
            TopTableLayoutPanel.Controls.Add(SignaturesLeftValueLabel, 1, 2);
            TopTableLayoutPanel.Controls.Add(labelFiller, 1, 1);
            TopTableLayoutPanel.Location = new Point(12, 12);
            TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            TopTableLayoutPanel.RowCount = 5;
            TopTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            TopTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 65F));
            TopTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            TopTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 35F));
            TopTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            TopTableLayoutPanel.Size = new Size(592, 189);
            TopTableLayoutPanel.TabIndex = 18;
            TopTableLayoutPanel.Paint += new PaintEventHandler(TopTableLayoutPanel_Paint);
            // 
            // button1
            // 
            button1.BackColor = Color.Transparent;
            button1.BackgroundImage = Resources1.button_grad;
            button1.FlatAppearance.BorderSize = 0;
            button1.ForeColor = Color.Black;
            button1.Location = new Point(493, 3);
            button1.Name = "button1";
            button1.Size = new Size(87, 21);
            button1.TabIndex = 15;
            button1.Text = "Check license";
            button1.UseVisualStyleBackColor = false;
            button1.Click += new EventHandler(button1_Click);
            // 
            // labelFiller
            // 
            labelFiller.AutoSize = true;
            labelFiller.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            labelFiller.ForeColor = Color.Green;
            labelFiller.Location = new Point(152, 28);
            labelFiller.Name = "labelFiller";
            labelFiller.Size = new Size(0, 16);
            labelFiller.TabIndex = 16;
            labelFiller.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ActivationKeyLabel
            // 
            ActivationKeyLabel.Location = new Point(3, 30);
            ActivationKeyLabel.Name = "ActivationKeyLabel";
            ActivationKeyLabel.Size = new Size(229, 16);
            ActivationKeyLabel.TabIndex = 16;
            ActivationKeyLabel.Text = "Activation key";
            ActivationKeyLabel.TextAlign = ContentAlignment.MiddleLeft;
            ActivationKeyLabel.Click += new EventHandler(UnlockKeyLabel_Click);
            // 
            // NewLicenseLabel
            // 
            NewLicenseLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            NewLicenseLabel.Location = new Point(3, 0);
            NewLicenseLabel.Name = "NewLicenseLabel";
            NewLicenseLabel.Size = new Size(229, 23);
            NewLicenseLabel.TabIndex = 3;
            NewLicenseLabel.Text = "New License";
            NewLicenseLabel.TextAlign = ContentAlignment.MiddleLeft;
            NewLicenseLabel.Click += new EventHandler(NewLicenseLabel_Click);
            // 
            // NewLicenseTableLayoutPanel
            // 
            NewLicenseTableLayoutPanel.BackColor = Color.Transparent;
            NewLicenseTableLayoutPanel.ColumnCount = 2;
            NewLicenseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42.63862F));
            NewLicenseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 57.36138F));
            NewLicenseTableLayoutPanel.Controls.Add(NewLicenseLabel, 0, 0);
            NewLicenseTableLayoutPanel.Controls.Add(ActivationKeyLabel, 0, 1);
            NewLicenseTableLayoutPanel.Controls.Add(ImportFromFileButton, 1, 0);
            NewLicenseTableLayoutPanel.Location = new Point(12, 300);
            NewLicenseTableLayoutPanel.Name = "NewLicenseTableLayoutPanel";
            NewLicenseTableLayoutPanel.RowCount = 2;
            NewLicenseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 65.21739F));
            NewLicenseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 34.78261F));
            NewLicenseTableLayoutPanel.Size = new Size(592, 46);
            NewLicenseTableLayoutPanel.TabIndex = 20;
            NewLicenseTableLayoutPanel.Paint += new PaintEventHandler(NewLicenseTableLayoutPanel_Paint);
            // 
            // ImportFromFileButton
            // 
            ImportFromFileButton.BackColor = Color.Transparent;
            ImportFromFileButton.BackgroundImage = Resources1.button_grad;
            ImportFromFileButton.FlatAppearance.BorderSize = 0;
            ImportFromFileButton.ForeColor = Color.Black;
            ImportFromFileButton.Location = new Point(255, 3);
            ImportFromFileButton.Name = "ImportFromFileButton";
            ImportFromFileButton.Size = new Size(190, 24);
            ImportFromFileButton.TabIndex = 21;
            ImportFromFileButton.Text = "Import from file";
            ImportFromFileButton.UseVisualStyleBackColor = false;
            ImportFromFileButton.Click += new EventHandler(IMPORT_FROM_FILE__Button_Click);
            // 
            // UnlockKeyLabel
            // 
            UnlockKeyLabel.Location = new Point(3, 0);
            UnlockKeyLabel.Name = "UnlockKeyLabel";
            UnlockKeyLabel.Size = new Size(227, 26);
            UnlockKeyLabel.TabIndex = 17;
            UnlockKeyLabel.Text = "Unlock Key";
            UnlockKeyLabel.TextAlign = ContentAlignment.MiddleLeft;
            UnlockKeyLabel.Visible = false;
            UnlockKeyLabel.Click += new EventHandler(ActivationKeyLabel_Click);
            // 
            // ActivationTableLayoutPanel
            // 
            ActivationTableLayoutPanel.BackColor = Color.Transparent;
            ActivationTableLayoutPanel.ColumnCount = 2;
            ActivationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 41.98473F));
            ActivationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58.01527F));
            ActivationTableLayoutPanel.Controls.Add(DeactivationButton, 0, 0);
            ActivationTableLayoutPanel.Controls.Add(UnlockKeyLabel, 0, 0);
            ActivationTableLayoutPanel.Location = new Point(12, 402);
            ActivationTableLayoutPanel.Name = "ActivationTableLayoutPanel";
            ActivationTableLayoutPanel.RowCount = 1;
            ActivationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            ActivationTableLayoutPanel.Size = new Size(592, 30);
            ActivationTableLayoutPanel.TabIndex = 21;
            ActivationTableLayoutPanel.Paint += new PaintEventHandler(ActivationTableLayoutPanel_Paint);
            // 
            // DeactivationButton
            // 
            DeactivationButton.BackColor = Color.Transparent;
            DeactivationButton.BackgroundImage = Resources1.button_grad;
            DeactivationButton.FlatAppearance.BorderColor = Color.Black;
            DeactivationButton.FlatAppearance.BorderSize = 0;
            DeactivationButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            DeactivationButton.ForeColor = Color.Black;
            DeactivationButton.Location = new Point(251, 3);
            DeactivationButton.Name = "DeactivationButton";
            DeactivationButton.Size = new Size(191, 23);
            DeactivationButton.TabIndex = 22;
            DeactivationButton.Text = "Deactivate";
            DeactivationButton.TextAlign = ContentAlignment.TopCenter;
            DeactivationButton.TextImageRelation = TextImageRelation.TextBeforeImage;
            DeactivationButton.UseVisualStyleBackColor = false;
            DeactivationButton.Click += new EventHandler(deactivateButton_Click);
            // 
            // ApplyLicenseTableLayoutPanel
            // 
            ApplyLicenseTableLayoutPanel.BackColor = Color.Transparent;
            ApplyLicenseTableLayoutPanel.ColumnCount = 2;
            ApplyLicenseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 51.37844F));
            ApplyLicenseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48.62156F));
            ApplyLicenseTableLayoutPanel.Location = new Point(12, 440);
            ApplyLicenseTableLayoutPanel.Name = "ApplyLicenseTableLayoutPanel";
            ApplyLicenseTableLayoutPanel.RowCount = 1;
            ApplyLicenseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            ApplyLicenseTableLayoutPanel.Size = new Size(592, 29);
            ApplyLicenseTableLayoutPanel.TabIndex = 22;
            ApplyLicenseTableLayoutPanel.Paint += new PaintEventHandler(ApplyLicenseTableLayoutPanel_Paint);
            // 
            // LicenseForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(608, 516);
            this.Controls.Add(TopTableLayoutPanel);
            this.Controls.Add(CloseTableLayoutPanel);
            this.Controls.Add(systemInfoTextBox);
            this.Controls.Add(LicenseRequestTableLayoutPanel);
            this.Controls.Add(ApplyLicenseTableLayoutPanel);
            this.Controls.Add(NewLicenseTableLayoutPanel);
            this.Controls.Add(unlockTextBox);
            this.Controls.Add(ActivationTableLayoutPanel);
            this.MaximizeBox = false;
            this.Name = "LicenseForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "LicenseForm";
            this.Shown += new EventHandler(LicenseForm_Shown);
            CloseTableLayoutPanel.ResumeLayout(false);
            LicenseRequestTableLayoutPanel.ResumeLayout(false);
            TopTableLayoutPanel.ResumeLayout(false);
            TopTableLayoutPanel.PerformLayout();
            NewLicenseTableLayoutPanel.ResumeLayout(false);
            ActivationTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Shared logger for the form; the import and deactivate handlers write audit errors to it.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("LicenseForm");

        /// <summary>
        /// Checked for null in Dispose before it is disposed.
        /// </summary>
        private IContainer components;
        private TextBox systemInfoTextBox;
        private TableLayoutPanel CloseTableLayoutPanel;
        private Button ApplyNewLicenseButton;
        private Button CloseButton;
        private TextBox unlockTextBox;
        private SaveFileDialog saveFileDialog;
        private Button ExportToFileButton;
        private Label LicenseRequestLabel;
        private TableLayoutPanel LicenseRequestTableLayoutPanel;
        private Button SubmitButton;
        private Label SubscriptionEndsValueLabel;
        private Label SignaturesLeftValueLabel;
        private Label LicenseTypeValueLabel;
        private Label StatusValueLabel;
        private Label LicenseTypeLabel;
        private Label SubscriptionEndsAtLabel;
        private Label SignaturesLeftLabel;
        private Label StatusLabel;
        private TableLayoutPanel TopTableLayoutPanel;
        /// <summary>
        /// Check-license button; its visibility and translated text are set in UpdateLicenseData,
        /// and clicks go to button1_Click.
        /// </summary>
        private Button button1;
        private Label ActivationKeyLabel;
        private Label NewLicenseLabel;
        private TableLayoutPanel NewLicenseTableLayoutPanel;
        private Button ImportFromFileButton;
        private Label UnlockKeyLabel;
        private TableLayoutPanel ActivationTableLayoutPanel;
        private Button DeactivationButton;
        private TableLayoutPanel ApplyLicenseTableLayoutPanel;
        /// <summary>
        /// Shows the offline-retry message; it is cleared at the start of each UpdateLicenseData
        /// call.
        /// </summary>
        private Label labelFiller;
        private Label customerEmailLbl;
    }
}
