namespace CyraLor
{
    partial class XpsProfileControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label ProfileNameLabel;
        private System.Windows.Forms.TextBox profileTextBox;
        private System.Windows.Forms.Label ChooseCertificateLabel;
        private System.Windows.Forms.Label XpsSignatureLabel;
        private System.Windows.Forms.Button EmailAccountsButton;
        private System.Windows.Forms.ComboBox mailAccountsCombo;
        private System.Windows.Forms.CheckBox SendByMailLabel;
        private System.Windows.Forms.TableLayoutPanel TopTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel EmailTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel TsaTableLayoutPanel;
        private System.Windows.Forms.CheckBox TsaCheckBox;
        private System.Windows.Forms.TextBox tsaServerTextBox;
        private System.Windows.Forms.Label IntentLabel;
        private System.Windows.Forms.ComboBox sigLevelCombo;
        private System.Windows.Forms.Label SiglevelLabel;
        private System.Windows.Forms.TextBox intentTextBox;
        private System.Windows.Forms.Label RestrictionLabel;
        private System.Windows.Forms.Label LocationLabel;
        private System.Windows.Forms.TextBox locationTextBox;
        private System.Windows.Forms.ComboBox restrictionsComboBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private TorreliaUserControls.ComboBoxEx certificatesCombo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ProfileNameLabel = new System.Windows.Forms.Label();
            this.profileTextBox = new System.Windows.Forms.TextBox();
            this.ChooseCertificateLabel = new System.Windows.Forms.Label();
            this.XpsSignatureLabel = new System.Windows.Forms.Label();
            this.EmailAccountsButton = new System.Windows.Forms.Button();
            this.mailAccountsCombo = new System.Windows.Forms.ComboBox();
            this.SendByMailLabel = new System.Windows.Forms.CheckBox();
            this.TopTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.restrictionsComboBox = new System.Windows.Forms.ComboBox();
            this.RestrictionLabel = new System.Windows.Forms.Label();
            this.intentTextBox = new System.Windows.Forms.TextBox();
            this.SiglevelLabel = new System.Windows.Forms.Label();
            this.sigLevelCombo = new System.Windows.Forms.ComboBox();
            this.IntentLabel = new System.Windows.Forms.Label();
            this.LocationLabel = new System.Windows.Forms.Label();
            this.locationTextBox = new System.Windows.Forms.TextBox();
            this.certificatesCombo = new TorreliaUserControls.ComboBoxEx();
            this.EmailTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.TsaTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.TsaCheckBox = new System.Windows.Forms.CheckBox();
            this.tsaServerTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.TopTableLayoutPanel.SuspendLayout();
            this.EmailTableLayoutPanel.SuspendLayout();
            this.TsaTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this.DeleteButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteButton.BackgroundImage = Resources1.button_grad;
            this.DeleteButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteButton.Location = new System.Drawing.Point(155, 358);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(138, 23);
            this.DeleteButton.TabIndex = 60;
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.UseVisualStyleBackColor = false;
            this.DeleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = Resources1.button_grad;
            this.SaveButton.ForeColor = System.Drawing.Color.Black;
            this.SaveButton.Location = new System.Drawing.Point(15, 358);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(134, 23);
            this.SaveButton.TabIndex = 59;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ProfileNameLabel
            // 
            this.ProfileNameLabel.Location = new System.Drawing.Point(3, 0);
            this.ProfileNameLabel.Name = "ProfileNameLabel";
            this.ProfileNameLabel.Size = new System.Drawing.Size(155, 24);
            this.ProfileNameLabel.TabIndex = 58;
            this.ProfileNameLabel.Text = "Profile Name";
            this.ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profileTextBox
            // 
            this.profileTextBox.Location = new System.Drawing.Point(165, 3);
            this.profileTextBox.Name = "profileTextBox";
            this.profileTextBox.Size = new System.Drawing.Size(159, 22);
            this.profileTextBox.TabIndex = 57;
            // 
            // ChooseCertificateLabel
            // 
            this.ChooseCertificateLabel.Location = new System.Drawing.Point(3, 28);
            this.ChooseCertificateLabel.Name = "ChooseCertificateLabel";
            this.ChooseCertificateLabel.Size = new System.Drawing.Size(155, 24);
            this.ChooseCertificateLabel.TabIndex = 52;
            this.ChooseCertificateLabel.Text = "Choose a Certificate";
            this.ChooseCertificateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // XpsSignatureLabel
            // 
            this.XpsSignatureLabel.BackColor = System.Drawing.Color.FromArgb(2, 110, 149);
            this.XpsSignatureLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.XpsSignatureLabel.ForeColor = System.Drawing.Color.White;
            this.XpsSignatureLabel.Location = new System.Drawing.Point(15, 13);
            this.XpsSignatureLabel.Name = "XpsSignatureLabel";
            this.XpsSignatureLabel.Size = new System.Drawing.Size(524, 23);
            this.XpsSignatureLabel.TabIndex = 50;
            this.XpsSignatureLabel.Text = "XPS Signature Profile";
            this.XpsSignatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // EmailAccountsButton
            // 
            this.EmailAccountsButton.BackColor = System.Drawing.Color.Transparent;
            this.EmailAccountsButton.BackgroundImage = Resources1.button_grad;
            this.EmailAccountsButton.ForeColor = System.Drawing.Color.Black;
            this.EmailAccountsButton.Location = new System.Drawing.Point(348, 301);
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
            this.mailAccountsCombo.Location = new System.Drawing.Point(166, 3);
            this.mailAccountsCombo.Name = "mailAccountsCombo";
            this.mailAccountsCombo.Size = new System.Drawing.Size(156, 24);
            this.mailAccountsCombo.TabIndex = 77;
            // 
            // SendByMailLabel
            // 
            this.SendByMailLabel.Location = new System.Drawing.Point(3, 3);
            this.SendByMailLabel.Name = "SendByMailLabel";
            this.SendByMailLabel.Size = new System.Drawing.Size(155, 24);
            this.SendByMailLabel.TabIndex = 76;
            this.SendByMailLabel.Text = "Send by eMail";
            this.SendByMailLabel.UseVisualStyleBackColor = true;
            // 
            // TopTableLayoutPanel
            // 
            this.TopTableLayoutPanel.ColumnCount = 2;
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.91603F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 69.08397F));
            this.TopTableLayoutPanel.Controls.Add(this.restrictionsComboBox, 1, 5);
            this.TopTableLayoutPanel.Controls.Add(this.RestrictionLabel, 0, 5);
            this.TopTableLayoutPanel.Controls.Add(this.intentTextBox, 1, 3);
            this.TopTableLayoutPanel.Controls.Add(this.SiglevelLabel, 0, 2);
            this.TopTableLayoutPanel.Controls.Add(this.sigLevelCombo, 1, 2);
            this.TopTableLayoutPanel.Controls.Add(this.IntentLabel, 0, 3);
            this.TopTableLayoutPanel.Controls.Add(this.ProfileNameLabel, 0, 0);
            this.TopTableLayoutPanel.Controls.Add(this.profileTextBox, 1, 0);
            this.TopTableLayoutPanel.Controls.Add(this.ChooseCertificateLabel, 0, 1);
            this.TopTableLayoutPanel.Controls.Add(this.LocationLabel, 0, 4);
            this.TopTableLayoutPanel.Controls.Add(this.locationTextBox, 1, 4);
            this.TopTableLayoutPanel.Controls.Add(this.certificatesCombo, 1, 1);
            this.TopTableLayoutPanel.Location = new System.Drawing.Point(15, 52);
            this.TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            this.TopTableLayoutPanel.RowCount = 6;
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TopTableLayoutPanel.Size = new System.Drawing.Size(524, 159);
            this.TopTableLayoutPanel.TabIndex = 79;
            // 
            // restrictionsComboBox
            // 
            this.restrictionsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.restrictionsComboBox.FormattingEnabled = true;
            this.restrictionsComboBox.Items.AddRange(new object[] {
            "None",
            "CoreMetadata",
            "Annotations",
            "SignatureOrigin"});
            this.restrictionsComboBox.Location = new System.Drawing.Point(165, 146);
            this.restrictionsComboBox.Name = "restrictionsComboBox";
            this.restrictionsComboBox.Size = new System.Drawing.Size(159, 24);
            this.restrictionsComboBox.TabIndex = 92;
            // 
            // RestrictionLabel
            // 
            this.RestrictionLabel.Location = new System.Drawing.Point(3, 143);
            this.RestrictionLabel.Name = "RestrictionLabel";
            this.RestrictionLabel.Size = new System.Drawing.Size(153, 20);
            this.RestrictionLabel.TabIndex = 90;
            this.RestrictionLabel.Text = "Restriction";
            this.RestrictionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // intentTextBox
            // 
            this.intentTextBox.Location = new System.Drawing.Point(165, 90);
            this.intentTextBox.Name = "intentTextBox";
            this.intentTextBox.Size = new System.Drawing.Size(159, 22);
            this.intentTextBox.TabIndex = 88;
            // 
            // SiglevelLabel
            // 
            this.SiglevelLabel.Location = new System.Drawing.Point(3, 57);
            this.SiglevelLabel.Name = "SiglevelLabel";
            this.SiglevelLabel.Size = new System.Drawing.Size(153, 24);
            this.SiglevelLabel.TabIndex = 87;
            this.SiglevelLabel.Text = "Signature Level";
            this.SiglevelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sigLevelCombo
            // 
            this.sigLevelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sigLevelCombo.FormattingEnabled = true;
            this.sigLevelCombo.Items.AddRange(new object[] {
            "XMLDsig",
            "XADES_EPES",
            "XADES_T",
            "XADES_C",
            "XAdES_X",
            "XAdES_X_L"});
            this.sigLevelCombo.Location = new System.Drawing.Point(165, 60);
            this.sigLevelCombo.Name = "sigLevelCombo";
            this.sigLevelCombo.Size = new System.Drawing.Size(159, 24);
            this.sigLevelCombo.TabIndex = 86;
            this.sigLevelCombo.SelectedIndexChanged += new System.EventHandler(this.sigLevelCombo_SelectedIndexChanged);
            // 
            // IntentLabel
            // 
            this.IntentLabel.Location = new System.Drawing.Point(3, 87);
            this.IntentLabel.Name = "IntentLabel";
            this.IntentLabel.Size = new System.Drawing.Size(153, 24);
            this.IntentLabel.TabIndex = 83;
            this.IntentLabel.Text = "Intent";
            this.IntentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LocationLabel
            // 
            this.LocationLabel.Location = new System.Drawing.Point(3, 115);
            this.LocationLabel.Name = "LocationLabel";
            this.LocationLabel.Size = new System.Drawing.Size(153, 20);
            this.LocationLabel.TabIndex = 89;
            this.LocationLabel.Text = "Location";
            this.LocationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // locationTextBox
            // 
            this.locationTextBox.Location = new System.Drawing.Point(165, 118);
            this.locationTextBox.Name = "locationTextBox";
            this.locationTextBox.Size = new System.Drawing.Size(159, 22);
            this.locationTextBox.TabIndex = 91;
            // 
            // certificatesCombo
            // 
            this.certificatesCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.certificatesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certificatesCombo.FormattingEnabled = true;
            this.certificatesCombo.Location = new System.Drawing.Point(165, 31);
            this.certificatesCombo.Name = "certificatesCombo";
            this.certificatesCombo.Size = new System.Drawing.Size(157, 23);
            this.certificatesCombo.TabIndex = 93;
            this.certificatesCombo.Click += new System.EventHandler(this.FillCertificatesValues);
            // 
            // EmailTableLayoutPanel
            // 
            this.EmailTableLayoutPanel.ColumnCount = 2;
            this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.15385F));
            this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.84615F));
            this.EmailTableLayoutPanel.Controls.Add(this.SendByMailLabel, 0, 0);
            this.EmailTableLayoutPanel.Controls.Add(this.mailAccountsCombo, 1, 0);
            this.EmailTableLayoutPanel.Location = new System.Drawing.Point(15, 298);
            this.EmailTableLayoutPanel.Name = "EmailTableLayoutPanel";
            this.EmailTableLayoutPanel.RowCount = 1;
            this.EmailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.EmailTableLayoutPanel.Size = new System.Drawing.Size(325, 30);
            this.EmailTableLayoutPanel.TabIndex = 81;
            // 
            // TsaTableLayoutPanel
            // 
            this.TsaTableLayoutPanel.ColumnCount = 2;
            this.TsaTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.10687F));
            this.TsaTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 68.89313F));
            this.TsaTableLayoutPanel.Controls.Add(this.TsaCheckBox, 0, 0);
            this.TsaTableLayoutPanel.Controls.Add(this.tsaServerTextBox, 1, 0);
            this.TsaTableLayoutPanel.Location = new System.Drawing.Point(15, 257);
            this.TsaTableLayoutPanel.Name = "TsaTableLayoutPanel";
            this.TsaTableLayoutPanel.RowCount = 1;
            this.TsaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TsaTableLayoutPanel.Size = new System.Drawing.Size(524, 24);
            this.TsaTableLayoutPanel.TabIndex = 84;
            // 
            // TsaCheckBox
            // 
            this.TsaCheckBox.Location = new System.Drawing.Point(3, 3);
            this.TsaCheckBox.Name = "TsaCheckBox";
            this.TsaCheckBox.Size = new System.Drawing.Size(155, 18);
            this.TsaCheckBox.TabIndex = 81;
            this.TsaCheckBox.Text = "Support TimeStamp";
            this.TsaCheckBox.UseVisualStyleBackColor = true;
            // 
            // tsaServerTextBox
            // 
            this.tsaServerTextBox.Location = new System.Drawing.Point(166, 3);
            this.tsaServerTextBox.Name = "tsaServerTextBox";
            this.tsaServerTextBox.Size = new System.Drawing.Size(281, 22);
            this.tsaServerTextBox.TabIndex = 82;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // XpsProfileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.TsaTableLayoutPanel);
            this.Controls.Add(this.TopTableLayoutPanel);
            this.Controls.Add(this.EmailTableLayoutPanel);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.XpsSignatureLabel);
            this.Controls.Add(this.EmailAccountsButton);
            this.Name = "XpsProfileControl";
            this.Size = new System.Drawing.Size(548, 409);
            this.TopTableLayoutPanel.ResumeLayout(false);
            this.TopTableLayoutPanel.PerformLayout();
            this.EmailTableLayoutPanel.ResumeLayout(false);
            this.TsaTableLayoutPanel.ResumeLayout(false);
            this.TsaTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
