namespace CyraLor
{
    partial class DetachedSign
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

        private void InitializeComponent()
        {
            this.SignOnDetachedLabel = new System.Windows.Forms.Label();
            this.SignButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ProfileButton = new System.Windows.Forms.Label();
            this.profilesComboBox = new System.Windows.Forms.ComboBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SaveFilesToButton = new System.Windows.Forms.Button();
            this.outputFolderTextBox = new System.Windows.Forms.TextBox();
            this.SelectFilesButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.filesListView = new System.Windows.Forms.ListView();
            this.SignFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SaveFilesFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.TopTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ProfileManagerLink = new System.Windows.Forms.LinkLabel();
            this.profileManagerPicture = new System.Windows.Forms.PictureBox();
            this.resultMessageLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_signProfilesBS)).BeginInit();
            this.SignFlowLayoutPanel.SuspendLayout();
            this.SaveFilesFlowLayoutPanel.SuspendLayout();
            this.TopTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.profileManagerPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // SignOnDetachedLabel
            // 
            this.SignOnDetachedLabel.BackColor = System.Drawing.Color.FromArgb(2, 110, 149);
            this.SignOnDetachedLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.SignOnDetachedLabel.ForeColor = System.Drawing.Color.White;
            this.SignOnDetachedLabel.Location = new System.Drawing.Point(15, 9);
            this.SignOnDetachedLabel.Name = "SignOnDetachedLabel";
            this.SignOnDetachedLabel.Size = new System.Drawing.Size(582, 23);
            this.SignOnDetachedLabel.TabIndex = 1;
            this.SignOnDetachedLabel.Text = "Sign Any File With External Signature (Detached)";
            this.SignOnDetachedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SignButton
            // 
            this.SignButton.BackColor = System.Drawing.Color.Transparent;
            this.SignButton.BackgroundImage = Resources1.button_grad;
            this.SignButton.ForeColor = System.Drawing.Color.Black;
            this.SignButton.Location = new System.Drawing.Point(3, 3);
            this.SignButton.Name = "SignButton";
            this.SignButton.Size = new System.Drawing.Size(114, 23);
            this.SignButton.TabIndex = 9;
            this.SignButton.Text = "Sign";
            this.SignButton.UseVisualStyleBackColor = false;
            this.SignButton.Click += new System.EventHandler(this.SignDetached_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Excel 2007 files |*.xlsx";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Select Excel Files to Sign";
            // 
            // ProfileButton
            // 
            this.ProfileButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ProfileButton.Location = new System.Drawing.Point(3, 4);
            this.ProfileButton.Name = "ProfileButton";
            this.ProfileButton.Size = new System.Drawing.Size(62, 24);
            this.ProfileButton.TabIndex = 13;
            this.ProfileButton.Text = "Profile";
            this.ProfileButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profilesComboBox
            // 
            this.profilesComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.profilesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.profilesComboBox.FormattingEnabled = true;
            this.profilesComboBox.Items.AddRange(new object[] {
            "---new---"});
            this.profilesComboBox.Location = new System.Drawing.Point(73, 5);
            this.profilesComboBox.Name = "profilesComboBox";
            this.profilesComboBox.Size = new System.Drawing.Size(129, 21);
            this.profilesComboBox.TabIndex = 14;
            this.profilesComboBox.SelectedIndexChanged += new System.EventHandler(this.profilesComboBox_SelectedIndexChanged);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.BackgroundImage = Resources1.button_grad;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ForeColor = System.Drawing.Color.Black;
            this.CloseButton.Location = new System.Drawing.Point(123, 3);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(118, 23);
            this.CloseButton.TabIndex = 16;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.ExitButton_Click);
            // 
            // SaveFilesToButton
            // 
            this.SaveFilesToButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveFilesToButton.BackgroundImage = Resources1.button_grad;
            this.SaveFilesToButton.ForeColor = System.Drawing.Color.Black;
            this.SaveFilesToButton.Location = new System.Drawing.Point(3, 3);
            this.SaveFilesToButton.Name = "SaveFilesToButton";
            this.SaveFilesToButton.Size = new System.Drawing.Size(169, 23);
            this.SaveFilesToButton.TabIndex = 30;
            this.SaveFilesToButton.Text = "Save files to";
            this.SaveFilesToButton.UseVisualStyleBackColor = false;
            this.SaveFilesToButton.Click += new System.EventHandler(this.selectOuputFolderButton_Click);
            // 
            // outputFolderTextBox
            // 
            this.outputFolderTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.outputFolderTextBox.Location = new System.Drawing.Point(178, 4);
            this.outputFolderTextBox.Name = "outputFolderTextBox";
            this.outputFolderTextBox.ReadOnly = true;
            this.outputFolderTextBox.Size = new System.Drawing.Size(401, 20);
            this.outputFolderTextBox.TabIndex = 29;
            // 
            // SelectFilesButton
            // 
            this.SelectFilesButton.BackColor = System.Drawing.Color.Transparent;
            this.SelectFilesButton.BackgroundImage = Resources1.button_grad;
            this.SelectFilesButton.ForeColor = System.Drawing.Color.Black;
            this.SelectFilesButton.Location = new System.Drawing.Point(247, 3);
            this.SelectFilesButton.Name = "SelectFilesButton";
            this.SelectFilesButton.Size = new System.Drawing.Size(114, 23);
            this.SelectFilesButton.TabIndex = 38;
            this.SelectFilesButton.Text = "Select Files";
            this.SelectFilesButton.UseVisualStyleBackColor = false;
            this.SelectFilesButton.Click += new System.EventHandler(this.selectFileButton_Click);
            // 
            // filesListView
            // 
            this.filesListView.AllowDrop = true;
            this.filesListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.filesListView.HideSelection = false;
            this.filesListView.Location = new System.Drawing.Point(15, 92);
            this.filesListView.Name = "filesListView";
            this.filesListView.Size = new System.Drawing.Size(585, 118);
            this.filesListView.TabIndex = 17;
            this.filesListView.UseCompatibleStateImageBehavior = false;
            // 
            // SignFlowLayoutPanel
            // 
            this.SignFlowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.SignFlowLayoutPanel.Controls.Add(this.SignButton);
            this.SignFlowLayoutPanel.Controls.Add(this.CloseButton);
            this.SignFlowLayoutPanel.Controls.Add(this.SelectFilesButton);
            this.SignFlowLayoutPanel.Controls.Add(this.resultMessageLabel);
            this.SignFlowLayoutPanel.Location = new System.Drawing.Point(15, 215);
            this.SignFlowLayoutPanel.Name = "SignFlowLayoutPanel";
            this.SignFlowLayoutPanel.Size = new System.Drawing.Size(582, 34);
            this.SignFlowLayoutPanel.TabIndex = 44;
            // 
            // SaveFilesFlowLayoutPanel
            // 
            this.SaveFilesFlowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.SaveFilesFlowLayoutPanel.Controls.Add(this.SaveFilesToButton);
            this.SaveFilesFlowLayoutPanel.Controls.Add(this.outputFolderTextBox);
            this.SaveFilesFlowLayoutPanel.Location = new System.Drawing.Point(15, 258);
            this.SaveFilesFlowLayoutPanel.Name = "SaveFilesFlowLayoutPanel";
            this.SaveFilesFlowLayoutPanel.Size = new System.Drawing.Size(585, 32);
            this.SaveFilesFlowLayoutPanel.TabIndex = 45;
            // 
            // TopTableLayoutPanel
            // 
            this.TopTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.TopTableLayoutPanel.ColumnCount = 5;
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.05797F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65.94203F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 307F));
            this.TopTableLayoutPanel.Controls.Add(this.profilesComboBox, 1, 0);
            this.TopTableLayoutPanel.Controls.Add(this.ProfileButton, 0, 0);
            this.TopTableLayoutPanel.Controls.Add(this.ProfileManagerLink, 4, 0);
            this.TopTableLayoutPanel.Controls.Add(this.profileManagerPicture, 3, 0);
            this.TopTableLayoutPanel.Location = new System.Drawing.Point(15, 45);
            this.TopTableLayoutPanel.Name = "TopTableLayoutPanel";
            this.TopTableLayoutPanel.RowCount = 1;
            this.TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TopTableLayoutPanel.Size = new System.Drawing.Size(582, 32);
            this.TopTableLayoutPanel.TabIndex = 49;
            // 
            // ProfileManagerLink
            // 
            this.ProfileManagerLink.BackColor = System.Drawing.Color.Transparent;
            this.ProfileManagerLink.Location = new System.Drawing.Point(277, 0);
            this.ProfileManagerLink.Name = "ProfileManagerLink";
            this.ProfileManagerLink.Size = new System.Drawing.Size(125, 28);
            this.ProfileManagerLink.TabIndex = 34;
            this.ProfileManagerLink.TabStop = true;
            this.ProfileManagerLink.Tag = "PROFILE";
            this.ProfileManagerLink.Text = "Profile Manager";
            this.ProfileManagerLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ProfileManagerLink.Click += new System.EventHandler(this.manageProfilesButton_Click);
            // 
            // profileManagerPicture
            // 
            this.profileManagerPicture.BackColor = System.Drawing.Color.Transparent;
            this.profileManagerPicture.BackgroundImage = Resources1.profile;
            this.profileManagerPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.profileManagerPicture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.profileManagerPicture.Location = new System.Drawing.Point(245, 8);
            this.profileManagerPicture.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.profileManagerPicture.Name = "profileManagerPicture";
            this.profileManagerPicture.Size = new System.Drawing.Size(16, 16);
            this.profileManagerPicture.TabIndex = 33;
            this.profileManagerPicture.TabStop = false;
            this.profileManagerPicture.Tag = "LOG";
            // 
            // resultMessageLabel
            // 
            this.resultMessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resultMessageLabel.Location = new System.Drawing.Point(367, 0);
            this.resultMessageLabel.Name = "resultMessageLabel";
            this.resultMessageLabel.Size = new System.Drawing.Size(207, 29);
            this.resultMessageLabel.TabIndex = 39;
            this.resultMessageLabel.Text = "label1";
            // 
            // DetachedSign
            // 
            this.AcceptButton = this.SignButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(601, 281);
            this.Controls.Add(this.TopTableLayoutPanel);
            this.Controls.Add(this.SaveFilesFlowLayoutPanel);
            this.Controls.Add(this.SignFlowLayoutPanel);
            this.Controls.Add(this.SignOnDetachedLabel);
            this.Controls.Add(this.filesListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(617, 330);
            this.MinimumSize = new System.Drawing.Size(617, 280);
            this.Name = "DetachedSign";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Detached Signature";
            ((System.ComponentModel.ISupportInitialize)(this.m_signProfilesBS)).EndInit();
            this.SignFlowLayoutPanel.ResumeLayout(false);
            this.SaveFilesFlowLayoutPanel.ResumeLayout(false);
            this.SaveFilesFlowLayoutPanel.PerformLayout();
            this.TopTableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.profileManagerPicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label SignOnDetachedLabel;
        private System.Windows.Forms.Button SignButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label ProfileButton;
        private System.Windows.Forms.ComboBox profilesComboBox;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView filesListView;
        private System.Windows.Forms.Button SaveFilesToButton;
        private System.Windows.Forms.TextBox outputFolderTextBox;
        private System.Windows.Forms.Button SelectFilesButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.FlowLayoutPanel SignFlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel SaveFilesFlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel TopTableLayoutPanel;
        private System.Windows.Forms.LinkLabel ProfileManagerLink;
        private System.Windows.Forms.PictureBox profileManagerPicture;
        private System.Windows.Forms.Label resultMessageLabel;
    }
}
