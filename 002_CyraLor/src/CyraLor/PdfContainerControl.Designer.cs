namespace CyraLor
{
    partial class PdfContainerControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ProfileNameLabel = new System.Windows.Forms.Label();
            this.profileTextBox = new System.Windows.Forms.TextBox();
            this.ProfileTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PdfContainserLabel = new System.Windows.Forms.Label();
            this.BasePdfTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PdfContainerBaseLabel = new System.Windows.Forms.Label();
            this.containerProfilesCombo = new System.Windows.Forms.ComboBox();
            this.PdfTextTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pdfTextTextBox = new System.Windows.Forms.TextBox();
            this.PdfTextLabel = new System.Windows.Forms.Label();
            this.AttachmentTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.attachmentDescTextBox = new System.Windows.Forms.TextBox();
            this.AttachmentDescriptionLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ProfileTableLayoutPanel.SuspendLayout();
            this.BasePdfTableLayoutPanel.SuspendLayout();
            this.PdfTextTableLayoutPanel.SuspendLayout();
            this.AttachmentTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this.DeleteButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteButton.BackgroundImage = Resources1.button_grad;
            this.DeleteButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteButton.Location = new System.Drawing.Point(161, 440);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(138, 23);
            this.DeleteButton.TabIndex = 62;
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.UseVisualStyleBackColor = false;
            this.DeleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = Resources1.button_grad;
            this.SaveButton.ForeColor = System.Drawing.Color.Black;
            this.SaveButton.Location = new System.Drawing.Point(11, 440);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(138, 23);
            this.SaveButton.TabIndex = 61;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ProfileNameLabel
            // 
            this.ProfileNameLabel.Location = new System.Drawing.Point(3, 0);
            this.ProfileNameLabel.Name = "ProfileNameLabel";
            this.ProfileNameLabel.Size = new System.Drawing.Size(104, 23);
            this.ProfileNameLabel.TabIndex = 60;
            this.ProfileNameLabel.Text = "Profile Name";
            this.ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profileTextBox
            // 
            this.profileTextBox.Location = new System.Drawing.Point(127, 3);
            this.profileTextBox.Name = "profileTextBox";
            this.profileTextBox.Size = new System.Drawing.Size(150, 22);
            this.profileTextBox.TabIndex = 59;
            // 
            // ProfileTableLayoutPanel
            // 
            this.ProfileTableLayoutPanel.ColumnCount = 3;
            this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.3662F));
            this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.6338F));
            this.ProfileTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 243F));
            this.ProfileTableLayoutPanel.Controls.Add(this.profileTextBox, 1, 0);
            this.ProfileTableLayoutPanel.Controls.Add(this.ProfileNameLabel, 0, 0);
            this.ProfileTableLayoutPanel.Location = new System.Drawing.Point(15, 46);
            this.ProfileTableLayoutPanel.Name = "ProfileTableLayoutPanel";
            this.ProfileTableLayoutPanel.RowCount = 1;
            this.ProfileTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ProfileTableLayoutPanel.Size = new System.Drawing.Size(524, 29);
            this.ProfileTableLayoutPanel.TabIndex = 73;
            // 
            // PdfContainserLabel
            // 
            this.PdfContainserLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
            this.PdfContainserLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.PdfContainserLabel.ForeColor = System.Drawing.Color.White;
            this.PdfContainserLabel.Location = new System.Drawing.Point(11, 10);
            this.PdfContainserLabel.Name = "PdfContainserLabel";
            this.PdfContainserLabel.Size = new System.Drawing.Size(528, 23);
            this.PdfContainserLabel.TabIndex = 51;
            this.PdfContainserLabel.Text = "Pdf Container Profile";
            this.PdfContainserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BasePdfTableLayoutPanel
            // 
            this.BasePdfTableLayoutPanel.ColumnCount = 3;
            this.BasePdfTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.3662F));
            this.BasePdfTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.6338F));
            this.BasePdfTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 241F));
            this.BasePdfTableLayoutPanel.Controls.Add(this.PdfContainerBaseLabel, 0, 0);
            this.BasePdfTableLayoutPanel.Controls.Add(this.containerProfilesCombo, 1, 0);
            this.BasePdfTableLayoutPanel.Location = new System.Drawing.Point(15, 81);
            this.BasePdfTableLayoutPanel.Name = "BasePdfTableLayoutPanel";
            this.BasePdfTableLayoutPanel.RowCount = 1;
            this.BasePdfTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.BasePdfTableLayoutPanel.Size = new System.Drawing.Size(524, 29);
            this.BasePdfTableLayoutPanel.TabIndex = 74;
            // 
            // PdfContainerBaseLabel
            // 
            this.PdfContainerBaseLabel.Location = new System.Drawing.Point(3, 0);
            this.PdfContainerBaseLabel.Name = "PdfContainerBaseLabel";
            this.PdfContainerBaseLabel.Size = new System.Drawing.Size(119, 23);
            this.PdfContainerBaseLabel.TabIndex = 60;
            this.PdfContainerBaseLabel.Text = "Base pdf profile";
            this.PdfContainerBaseLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // containerProfilesCombo
            // 
            this.containerProfilesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.containerProfilesCombo.FormattingEnabled = true;
            this.containerProfilesCombo.Location = new System.Drawing.Point(128, 3);
            this.containerProfilesCombo.Name = "containerProfilesCombo";
            this.containerProfilesCombo.Size = new System.Drawing.Size(151, 24);
            this.containerProfilesCombo.TabIndex = 61;
            // 
            // PdfTextTableLayoutPanel
            // 
            this.PdfTextTableLayoutPanel.ColumnCount = 3;
            this.PdfTextTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.37838F));
            this.PdfTextTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.62162F));
            this.PdfTextTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 89F));
            this.PdfTextTableLayoutPanel.Controls.Add(this.pdfTextTextBox, 1, 0);
            this.PdfTextTableLayoutPanel.Controls.Add(this.PdfTextLabel, 0, 0);
            this.PdfTextTableLayoutPanel.Location = new System.Drawing.Point(15, 116);
            this.PdfTextTableLayoutPanel.Name = "PdfTextTableLayoutPanel";
            this.PdfTextTableLayoutPanel.RowCount = 1;
            this.PdfTextTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PdfTextTableLayoutPanel.Size = new System.Drawing.Size(524, 139);
            this.PdfTextTableLayoutPanel.TabIndex = 75;
            // 
            // pdfTextTextBox
            // 
            this.pdfTextTextBox.Location = new System.Drawing.Point(126, 3);
            this.pdfTextTextBox.Multiline = true;
            this.pdfTextTextBox.Name = "pdfTextTextBox";
            this.pdfTextTextBox.Size = new System.Drawing.Size(305, 127);
            this.pdfTextTextBox.TabIndex = 77;
            // 
            // PdfTextLabel
            // 
            this.PdfTextLabel.Location = new System.Drawing.Point(3, 0);
            this.PdfTextLabel.Name = "PdfTextLabel";
            this.PdfTextLabel.Size = new System.Drawing.Size(117, 23);
            this.PdfTextLabel.TabIndex = 60;
            this.PdfTextLabel.Text = "Pdf Text";
            this.PdfTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AttachmentTableLayoutPanel
            // 
            this.AttachmentTableLayoutPanel.ColumnCount = 3;
            this.AttachmentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.15315F));
            this.AttachmentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.84685F));
            this.AttachmentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.AttachmentTableLayoutPanel.Controls.Add(this.attachmentDescTextBox, 1, 0);
            this.AttachmentTableLayoutPanel.Controls.Add(this.AttachmentDescriptionLabel, 0, 0);
            this.AttachmentTableLayoutPanel.Location = new System.Drawing.Point(15, 261);
            this.AttachmentTableLayoutPanel.Name = "AttachmentTableLayoutPanel";
            this.AttachmentTableLayoutPanel.RowCount = 1;
            this.AttachmentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.AttachmentTableLayoutPanel.Size = new System.Drawing.Size(524, 29);
            this.AttachmentTableLayoutPanel.TabIndex = 76;
            // 
            // attachmentDescTextBox
            // 
            this.attachmentDescTextBox.Location = new System.Drawing.Point(125, 3);
            this.attachmentDescTextBox.Multiline = true;
            this.attachmentDescTextBox.Name = "attachmentDescTextBox";
            this.attachmentDescTextBox.Size = new System.Drawing.Size(305, 23);
            this.attachmentDescTextBox.TabIndex = 78;
            // 
            // AttachmentDescriptionLabel
            // 
            this.AttachmentDescriptionLabel.Location = new System.Drawing.Point(3, 0);
            this.AttachmentDescriptionLabel.Name = "AttachmentDescriptionLabel";
            this.AttachmentDescriptionLabel.Size = new System.Drawing.Size(116, 23);
            this.AttachmentDescriptionLabel.TabIndex = 60;
            this.AttachmentDescriptionLabel.Text = "Attachment Description";
            this.AttachmentDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // PdfContainerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.AttachmentTableLayoutPanel);
            this.Controls.Add(this.PdfTextTableLayoutPanel);
            this.Controls.Add(this.BasePdfTableLayoutPanel);
            this.Controls.Add(this.ProfileTableLayoutPanel);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.PdfContainserLabel);
            this.Name = "PdfContainerControl";
            this.Size = new System.Drawing.Size(548, 475);
            this.ProfileTableLayoutPanel.ResumeLayout(false);
            this.ProfileTableLayoutPanel.PerformLayout();
            this.BasePdfTableLayoutPanel.ResumeLayout(false);
            this.PdfTextTableLayoutPanel.ResumeLayout(false);
            this.PdfTextTableLayoutPanel.PerformLayout();
            this.AttachmentTableLayoutPanel.ResumeLayout(false);
            this.AttachmentTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label ProfileNameLabel;
        private System.Windows.Forms.TextBox profileTextBox;
        private System.Windows.Forms.Label PdfContainserLabel;
        private System.Windows.Forms.TableLayoutPanel ProfileTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel BasePdfTableLayoutPanel;
        private System.Windows.Forms.Label PdfContainerBaseLabel;
        private System.Windows.Forms.ComboBox containerProfilesCombo;
        private System.Windows.Forms.TableLayoutPanel PdfTextTableLayoutPanel;
        private System.Windows.Forms.TextBox pdfTextTextBox;
        private System.Windows.Forms.Label PdfTextLabel;
        private System.Windows.Forms.TableLayoutPanel AttachmentTableLayoutPanel;
        private System.Windows.Forms.TextBox attachmentDescTextBox;
        private System.Windows.Forms.Label AttachmentDescriptionLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
