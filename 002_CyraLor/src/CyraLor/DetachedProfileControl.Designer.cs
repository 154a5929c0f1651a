using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CyraLor
{
    partial class DetachedProfileControl : UserControl
    {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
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
			this.SignOrVerifyGroupBox = new System.Windows.Forms.GroupBox();
			this.SignVerifyTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.VerifyRadioButton = new System.Windows.Forms.RadioButton();
			this.SignFilesRadioButton = new System.Windows.Forms.RadioButton();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.SaveButton = new System.Windows.Forms.Button();
			this.ProfileNameLabel = new System.Windows.Forms.Label();
			this.profileTextBox = new System.Windows.Forms.TextBox();
			this.ChooseCertificateLabel = new System.Windows.Forms.Label();
			this.Pkcs7SignatureLabel = new System.Windows.Forms.Label();
			this.EmailAccountsButton = new System.Windows.Forms.Button();
			this.mailAccountsCombo = new System.Windows.Forms.ComboBox();
			this.SendByMailCheckBox = new System.Windows.Forms.CheckBox();
			this.ProfileTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ChooseCertTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.certificatesCombo = new TorreliaUserControls.ComboBoxEx();
			this.EmailTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.digestComboBox = new System.Windows.Forms.ComboBox();
			this.FileAndSignaturePropertiesGroupBox = new System.Windows.Forms.GroupBox();
			this.SigPositionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.positionComboBox = new System.Windows.Forms.ComboBox();
			this.SignaturePositionLabel = new System.Windows.Forms.Label();
			this.DigestAlgTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.DigestAlgorithmLabel = new System.Windows.Forms.Label();
			this.SupportTSATableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.TsaCheckBox = new System.Windows.Forms.CheckBox();
			this.tsaServerTextBox = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.SignOrVerifyGroupBox.SuspendLayout();
			this.SignVerifyTableLayoutPanel.SuspendLayout();
			this.ProfileTableLayoutPanel.SuspendLayout();
			this.ChooseCertTableLayoutPanel.SuspendLayout();
			this.EmailTableLayoutPanel.SuspendLayout();
			this.FileAndSignaturePropertiesGroupBox.SuspendLayout();
			this.SigPositionTableLayoutPanel.SuspendLayout();
			this.DigestAlgTableLayoutPanel.SuspendLayout();
			this.SupportTSATableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// SignOrVerifyGroupBox
			// 
			this.SignOrVerifyGroupBox.Controls.Add(this.SignVerifyTableLayoutPanel);
			this.SignOrVerifyGroupBox.Location = new System.Drawing.Point(20, 124);
			this.SignOrVerifyGroupBox.Name = "SignOrVerifyGroupBox";
			this.SignOrVerifyGroupBox.Size = new System.Drawing.Size(513, 41);
			this.SignOrVerifyGroupBox.TabIndex = 45;
			this.SignOrVerifyGroupBox.TabStop = false;
			this.SignOrVerifyGroupBox.Text = "Sign or Verify";
			// 
			// SignVerifyTableLayoutPanel
			// 
			this.SignVerifyTableLayoutPanel.ColumnCount = 3;
			this.SignVerifyTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.12782F));
			this.SignVerifyTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.87218F));
			this.SignVerifyTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 286F));
			this.SignVerifyTableLayoutPanel.Controls.Add(this.VerifyRadioButton, 1, 0);
			this.SignVerifyTableLayoutPanel.Controls.Add(this.SignFilesRadioButton, 0, 0);
			this.SignVerifyTableLayoutPanel.Location = new System.Drawing.Point(9, 12);
			this.SignVerifyTableLayoutPanel.Name = "SignVerifyTableLayoutPanel";
			this.SignVerifyTableLayoutPanel.RowCount = 1;
			this.SignVerifyTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.SignVerifyTableLayoutPanel.Size = new System.Drawing.Size(498, 23);
			this.SignVerifyTableLayoutPanel.TabIndex = 0;
			// 
			// VerifyRadioButton
			// 
			this.VerifyRadioButton.Location = new System.Drawing.Point(111, 3);
			this.VerifyRadioButton.Name = "VerifyRadioButton";
			this.VerifyRadioButton.Size = new System.Drawing.Size(97, 17);
			this.VerifyRadioButton.TabIndex = 1;
			this.VerifyRadioButton.TabStop = true;
			this.VerifyRadioButton.Text = "Verify";
			this.VerifyRadioButton.UseVisualStyleBackColor = true;
			this.VerifyRadioButton.CheckedChanged += new System.EventHandler(this.verifyRadioButton_CheckedChanged);
			// 
			// SignFilesRadioButton
			// 
			this.SignFilesRadioButton.Location = new System.Drawing.Point(3, 3);
			this.SignFilesRadioButton.Name = "SignFilesRadioButton";
			this.SignFilesRadioButton.Size = new System.Drawing.Size(102, 17);
			this.SignFilesRadioButton.TabIndex = 0;
			this.SignFilesRadioButton.TabStop = true;
			this.SignFilesRadioButton.Text = "Sign Files";
			this.SignFilesRadioButton.UseVisualStyleBackColor = true;
			this.SignFilesRadioButton.CheckedChanged += new System.EventHandler(this.signRadioButton_CheckedChanged);
			// 
			// DeleteButton
			// 
			this.DeleteButton.BackColor = System.Drawing.Color.Transparent;
			this.DeleteButton.BackgroundImage = Resources1.button_grad;
			this.DeleteButton.ForeColor = System.Drawing.Color.Black;
			this.DeleteButton.Location = new System.Drawing.Point(110, 345);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(92, 23);
			this.DeleteButton.TabIndex = 40;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.UseVisualStyleBackColor = false;
			this.DeleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// SaveButton
			// 
			this.SaveButton.BackColor = System.Drawing.Color.Transparent;
			this.SaveButton.BackgroundImage = Resources1.button_grad;
			this.SaveButton.ForeColor = System.Drawing.Color.Black;
			this.SaveButton.Location = new System.Drawing.Point(20, 345);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(84, 23);
			this.SaveButton.TabIndex = 39;
			this.SaveButton.Text = "Save";
			this.SaveButton.UseVisualStyleBackColor = false;
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// ProfileNameLabel
			// 
			this.ProfileNameLabel.Location = new System.Drawing.Point(3, 0);
			this.ProfileNameLabel.Name = "ProfileNameLabel";
			this.ProfileNameLabel.Size = new System.Drawing.Size(108, 26);
			this.ProfileNameLabel.TabIndex = 38;
			this.ProfileNameLabel.Text = "Profile Name";
			this.ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// profileTextBox
			// 
			this.profileTextBox.Location = new System.Drawing.Point(119, 3);
			this.profileTextBox.Name = "profileTextBox";
			this.profileTextBox.Size = new System.Drawing.Size(149, 20);
			this.profileTextBox.TabIndex = 37;
			// 
			// ChooseCertificateLabel
			// 
			this.ChooseCertificateLabel.Location = new System.Drawing.Point(3, 0);
			this.ChooseCertificateLabel.Name = "ChooseCertificateLabel";
			this.ChooseCertificateLabel.Size = new System.Drawing.Size(110, 27);
			this.ChooseCertificateLabel.TabIndex = 34;
			this.ChooseCertificateLabel.Text = "Choose a Certificate";
			this.ChooseCertificateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Pkcs7SignatureLabel
			// 
			this.Pkcs7SignatureLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
			this.Pkcs7SignatureLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.Pkcs7SignatureLabel.ForeColor = System.Drawing.Color.White;
			this.Pkcs7SignatureLabel.Location = new System.Drawing.Point(20, 11);
			this.Pkcs7SignatureLabel.Name = "Pkcs7SignatureLabel";
			this.Pkcs7SignatureLabel.Size = new System.Drawing.Size(513, 23);
			this.Pkcs7SignatureLabel.TabIndex = 32;
			this.Pkcs7SignatureLabel.Text = "PKCS7 Signature Profile";
			this.Pkcs7SignatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// EmailAccountsButton
			// 
			this.EmailAccountsButton.BackColor = System.Drawing.Color.Transparent;
			this.EmailAccountsButton.BackgroundImage = Resources1.button_grad;
			this.EmailAccountsButton.ForeColor = System.Drawing.Color.Black;
			this.EmailAccountsButton.Location = new System.Drawing.Point(313, 3);
			this.EmailAccountsButton.Name = "EmailAccountsButton";
			this.EmailAccountsButton.Size = new System.Drawing.Size(117, 23);
			this.EmailAccountsButton.TabIndex = 78;
			this.EmailAccountsButton.Text = "eMail Accounts";
			this.EmailAccountsButton.UseVisualStyleBackColor = false;
			this.EmailAccountsButton.Click += new System.EventHandler(this.mailAccountsButton_Click);
			// 
			// mailAccountsCombo
			// 
			this.mailAccountsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mailAccountsCombo.FormattingEnabled = true;
			this.mailAccountsCombo.Location = new System.Drawing.Point(154, 3);
			this.mailAccountsCombo.Name = "mailAccountsCombo";
			this.mailAccountsCombo.Size = new System.Drawing.Size(153, 21);
			this.mailAccountsCombo.TabIndex = 77;
			// 
			// SendByMailCheckBox
			// 
			this.SendByMailCheckBox.Location = new System.Drawing.Point(3, 3);
			this.SendByMailCheckBox.Name = "SendByMailCheckBox";
			this.SendByMailCheckBox.Size = new System.Drawing.Size(115, 19);
			this.SendByMailCheckBox.TabIndex = 76;
			this.SendByMailCheckBox.Text = "Send by eMail";
			this.SendByMailCheckBox.UseVisualStyleBackColor = true;
			// 
			// ProfileTableLayoutPanel
			// 
			this.ProfileTableLayoutPanel.ColumnCount = 3;
			this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 42.95774F));
			this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 57.04226F));
			this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 241F));
			this.ProfileTableLayoutPanel.Controls.Add(this.ProfileNameLabel, 0, 0);
			this.ProfileTableLayoutPanel.Controls.Add(this.profileTextBox, 1, 0);
			this.ProfileTableLayoutPanel.Location = new System.Drawing.Point(20, 47);
			this.ProfileTableLayoutPanel.Name = "ProfileTableLayoutPanel";
			this.ProfileTableLayoutPanel.RowCount = 1;
			this.ProfileTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.ProfileTableLayoutPanel.Size = new System.Drawing.Size(513, 26);
			this.ProfileTableLayoutPanel.TabIndex = 79;
			// 
			// ChooseCertTableLayoutPanel
			// 
			this.ChooseCertTableLayoutPanel.ColumnCount = 3;
			this.ChooseCertTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 43.00699F));
			this.ChooseCertTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56.99301F));
			this.ChooseCertTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 241F));
			this.ChooseCertTableLayoutPanel.Controls.Add(this.ChooseCertificateLabel, 0, 0);
			this.ChooseCertTableLayoutPanel.Controls.Add(this.certificatesCombo, 1, 0);
			this.ChooseCertTableLayoutPanel.Location = new System.Drawing.Point(20, 79);
			this.ChooseCertTableLayoutPanel.Name = "ChooseCertTableLayoutPanel";
			this.ChooseCertTableLayoutPanel.RowCount = 1;
			this.ChooseCertTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.ChooseCertTableLayoutPanel.Size = new System.Drawing.Size(513, 27);
			this.ChooseCertTableLayoutPanel.TabIndex = 80;
			// 
			// certificatesCombo
			// 
			this.certificatesCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.certificatesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.certificatesCombo.FormattingEnabled = true;
			this.certificatesCombo.Location = new System.Drawing.Point(119, 3);
			this.certificatesCombo.Name = "certificatesCombo";
			this.certificatesCombo.Size = new System.Drawing.Size(149, 21);
			this.certificatesCombo.TabIndex = 35;
			this.certificatesCombo.Click += new System.EventHandler(this.FillCertificatesValues);
			// 
			// EmailTableLayoutPanel
			// 
			this.EmailTableLayoutPanel.ColumnCount = 4;
			this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.58934F));
			this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.41066F));
			this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 126F));
			this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 76F));
			this.EmailTableLayoutPanel.Controls.Add(this.mailAccountsCombo, 1, 0);
			this.EmailTableLayoutPanel.Controls.Add(this.SendByMailCheckBox, 0, 0);
			this.EmailTableLayoutPanel.Controls.Add(this.EmailAccountsButton, 2, 0);
			this.EmailTableLayoutPanel.Location = new System.Drawing.Point(20, 304);
			this.EmailTableLayoutPanel.Name = "EmailTableLayoutPanel";
			this.EmailTableLayoutPanel.RowCount = 1;
			this.EmailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.EmailTableLayoutPanel.Size = new System.Drawing.Size(513, 35);
			this.EmailTableLayoutPanel.TabIndex = 81;
			// 
			// digestComboBox
			// 
			this.digestComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.digestComboBox.FormattingEnabled = true;
			this.digestComboBox.Items.AddRange(new object[] {
            "SHA1",
            "SHA256",
            "SHA512"});
			this.digestComboBox.Location = new System.Drawing.Point(144, 3);
			this.digestComboBox.Name = "digestComboBox";
			this.digestComboBox.Size = new System.Drawing.Size(111, 21);
			this.digestComboBox.TabIndex = 82;
			// 
			// FileAndSignaturePropertiesGroupBox
			// 
			this.FileAndSignaturePropertiesGroupBox.Controls.Add(this.SigPositionTableLayoutPanel);
			this.FileAndSignaturePropertiesGroupBox.Controls.Add(this.DigestAlgTableLayoutPanel);
			this.FileAndSignaturePropertiesGroupBox.Location = new System.Drawing.Point(20, 171);
			this.FileAndSignaturePropertiesGroupBox.Name = "FileAndSignaturePropertiesGroupBox";
			this.FileAndSignaturePropertiesGroupBox.Size = new System.Drawing.Size(513, 97);
			this.FileAndSignaturePropertiesGroupBox.TabIndex = 83;
			this.FileAndSignaturePropertiesGroupBox.TabStop = false;
			this.FileAndSignaturePropertiesGroupBox.Text = "File && Signature properties";
			// 
			// SigPositionTableLayoutPanel
			// 
			this.SigPositionTableLayoutPanel.ColumnCount = 3;
			this.SigPositionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.64684F));
			this.SigPositionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.35316F));
			this.SigPositionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 238F));
			this.SigPositionTableLayoutPanel.Controls.Add(this.positionComboBox, 1, 0);
			this.SigPositionTableLayoutPanel.Controls.Add(this.SignaturePositionLabel, 0, 0);
			this.SigPositionTableLayoutPanel.Location = new System.Drawing.Point(9, 19);
			this.SigPositionTableLayoutPanel.Name = "SigPositionTableLayoutPanel";
			this.SigPositionTableLayoutPanel.RowCount = 1;
			this.SigPositionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.SigPositionTableLayoutPanel.Size = new System.Drawing.Size(498, 23);
			this.SigPositionTableLayoutPanel.TabIndex = 87;
			// 
			// positionComboBox
			// 
			this.positionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.positionComboBox.FormattingEnabled = true;
			this.positionComboBox.Items.AddRange(new object[] {
            "Attached",
            "Detached",
            "Enveloping",
            "XML",
            "Code"});
			this.positionComboBox.Location = new System.Drawing.Point(145, 3);
			this.positionComboBox.Name = "positionComboBox";
			this.positionComboBox.Size = new System.Drawing.Size(111, 21);
			this.positionComboBox.TabIndex = 85;
			this.positionComboBox.SelectedIndexChanged += new System.EventHandler(this.positionComboBox_SelectedIndexChanged);
			// 
			// SignaturePositionLabel
			// 
			this.SignaturePositionLabel.Location = new System.Drawing.Point(3, 0);
			this.SignaturePositionLabel.Name = "SignaturePositionLabel";
			this.SignaturePositionLabel.Size = new System.Drawing.Size(136, 23);
			this.SignaturePositionLabel.TabIndex = 84;
			this.SignaturePositionLabel.Text = "Signature position";
			this.SignaturePositionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DigestAlgTableLayoutPanel
			// 
			this.DigestAlgTableLayoutPanel.ColumnCount = 3;
			this.DigestAlgTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.64684F));
			this.DigestAlgTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.35316F));
			this.DigestAlgTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 239F));
			this.DigestAlgTableLayoutPanel.Controls.Add(this.DigestAlgorithmLabel, 0, 0);
			this.DigestAlgTableLayoutPanel.Controls.Add(this.digestComboBox, 1, 0);
			this.DigestAlgTableLayoutPanel.Location = new System.Drawing.Point(9, 58);
			this.DigestAlgTableLayoutPanel.Name = "DigestAlgTableLayoutPanel";
			this.DigestAlgTableLayoutPanel.RowCount = 1;
			this.DigestAlgTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.DigestAlgTableLayoutPanel.Size = new System.Drawing.Size(498, 23);
			this.DigestAlgTableLayoutPanel.TabIndex = 86;
			// 
			// DigestAlgorithmLabel
			// 
			this.DigestAlgorithmLabel.Location = new System.Drawing.Point(3, 0);
			this.DigestAlgorithmLabel.Name = "DigestAlgorithmLabel";
			this.DigestAlgorithmLabel.Size = new System.Drawing.Size(135, 23);
			this.DigestAlgorithmLabel.TabIndex = 83;
			this.DigestAlgorithmLabel.Text = "Digest Algorithm";
			this.DigestAlgorithmLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SupportTSATableLayoutPanel
			// 
			this.SupportTSATableLayoutPanel.ColumnCount = 3;
			this.SupportTSATableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.05618F));
			this.SupportTSATableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.94382F));
			this.SupportTSATableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
			this.SupportTSATableLayoutPanel.Controls.Add(this.TsaCheckBox, 0, 0);
			this.SupportTSATableLayoutPanel.Controls.Add(this.tsaServerTextBox, 1, 0);
			this.SupportTSATableLayoutPanel.Location = new System.Drawing.Point(20, 274);
			this.SupportTSATableLayoutPanel.Name = "SupportTSATableLayoutPanel";
			this.SupportTSATableLayoutPanel.RowCount = 1;
			this.SupportTSATableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.SupportTSATableLayoutPanel.Size = new System.Drawing.Size(513, 24);
			this.SupportTSATableLayoutPanel.TabIndex = 84;
			// 
			// TsaCheckBox
			// 
			this.TsaCheckBox.Location = new System.Drawing.Point(3, 3);
			this.TsaCheckBox.Name = "TsaCheckBox";
			this.TsaCheckBox.Size = new System.Drawing.Size(145, 18);
			this.TsaCheckBox.TabIndex = 81;
			this.TsaCheckBox.Text = "Support TimeStamp";
			this.TsaCheckBox.UseVisualStyleBackColor = true;
			// 
			// tsaServerTextBox
			// 
			this.tsaServerTextBox.Location = new System.Drawing.Point(154, 3);
			this.tsaServerTextBox.Name = "tsaServerTextBox";
			this.tsaServerTextBox.Size = new System.Drawing.Size(274, 20);
			this.tsaServerTextBox.TabIndex = 82;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DetachedProfileControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.SupportTSATableLayoutPanel);
			this.Controls.Add(this.FileAndSignaturePropertiesGroupBox);
			this.Controls.Add(this.EmailTableLayoutPanel);
			this.Controls.Add(this.ChooseCertTableLayoutPanel);
			this.Controls.Add(this.ProfileTableLayoutPanel);
			this.Controls.Add(this.SignOrVerifyGroupBox);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.Pkcs7SignatureLabel);
			this.Name = "DetachedProfileControl";
			this.Size = new System.Drawing.Size(548, 416);
			this.SignOrVerifyGroupBox.ResumeLayout(false);
			this.SignVerifyTableLayoutPanel.ResumeLayout(false);
			this.ProfileTableLayoutPanel.ResumeLayout(false);
			this.ProfileTableLayoutPanel.PerformLayout();
			this.ChooseCertTableLayoutPanel.ResumeLayout(false);
			this.EmailTableLayoutPanel.ResumeLayout(false);
			this.FileAndSignaturePropertiesGroupBox.ResumeLayout(false);
			this.SigPositionTableLayoutPanel.ResumeLayout(false);
			this.DigestAlgTableLayoutPanel.ResumeLayout(false);
			this.SupportTSATableLayoutPanel.ResumeLayout(false);
			this.SupportTSATableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		private GroupBox SignOrVerifyGroupBox;
		private Label SignaturePositionLabel;
		private RadioButton VerifyRadioButton;
		private RadioButton SignFilesRadioButton;
		private Button DeleteButton;
		private Button SaveButton;
		private Label ProfileNameLabel;
		private TextBox profileTextBox;
		private Label ChooseCertificateLabel;
		private Label Pkcs7SignatureLabel;
		private Button EmailAccountsButton;
		private ComboBox mailAccountsCombo;
		private CheckBox SendByMailCheckBox;
		private TableLayoutPanel ProfileTableLayoutPanel;
		private TableLayoutPanel ChooseCertTableLayoutPanel;
		private TableLayoutPanel EmailTableLayoutPanel;
		private ComboBox digestComboBox;
		private GroupBox FileAndSignaturePropertiesGroupBox;
		private ComboBox positionComboBox;
		private Label DigestAlgorithmLabel;
		private TableLayoutPanel DigestAlgTableLayoutPanel;
		private TableLayoutPanel SigPositionTableLayoutPanel;
		private TableLayoutPanel SignVerifyTableLayoutPanel;
		private TableLayoutPanel SupportTSATableLayoutPanel;
		private CheckBox TsaCheckBox;
		private TextBox tsaServerTextBox;
		private ErrorProvider errorProvider;
		private TorreliaUserControls.ComboBoxEx certificatesCombo;
	}
}
