namespace CyraLor
{
    partial class EditFolder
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
            this.InputFolderLabel = new System.Windows.Forms.Label();
            this.InputFolderTextBox = new System.Windows.Forms.TextBox();
            this.BrowseInputFolderButton = new System.Windows.Forms.Button();
            this.OutputFolderLabel = new System.Windows.Forms.Label();
            this.outputFolderTextBox = new System.Windows.Forms.TextBox();
            this.BrowseOutputFolderButton = new System.Windows.Forms.Button();
            this.RuleGroupBox = new System.Windows.Forms.GroupBox();
            this.rulesTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.ruleNameTextBox = new System.Windows.Forms.TextBox();
            this.RuleNameLabel = new System.Windows.Forms.Label();
            this.TypeLabel = new System.Windows.Forms.Label();
            this.typeCombo = new System.Windows.Forms.ComboBox();
            this.ProfileLabel = new System.Windows.Forms.Label();
            this.profileCombo = new System.Windows.Forms.ComboBox();
            this.continueSigningCheckBox = new System.Windows.Forms.CheckBox();
            this.errorFolderLabel = new System.Windows.Forms.Label();
            this.browseErrorFolderButton = new System.Windows.Forms.Button();
            this.errorFolderTextBox = new System.Windows.Forms.TextBox();
            this.DeleteRuleButton = new System.Windows.Forms.Button();
            this.SaveAddNewRuleButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.rulesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.InputFolderColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.OutputFolderColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.FilesTypeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ProfileColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ContinueSigningColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ErrorFolderColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.folderRulesErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.RuleGroupBox.SuspendLayout();
            this.rulesTableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.folderRulesErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // InputFolderLabel
            // 
            this.InputFolderLabel.Location = new System.Drawing.Point(3, 33);
            this.InputFolderLabel.Name = "InputFolderLabel";
            this.InputFolderLabel.Size = new System.Drawing.Size(100, 23);
            this.InputFolderLabel.TabIndex = 0;
            this.InputFolderLabel.Text = "Input Folder";
            this.InputFolderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InputFolderTextBox
            // 
            this.rulesTableLayout.SetColumnSpan(this.InputFolderTextBox, 3);
            this.InputFolderTextBox.Location = new System.Drawing.Point(120, 36);
            this.InputFolderTextBox.Name = "InputFolderTextBox";
            this.InputFolderTextBox.Size = new System.Drawing.Size(336, 20);
            this.InputFolderTextBox.TabIndex = 2;
            this.InputFolderTextBox.TextChanged += new System.EventHandler(this.FormDataChanged);
            // 
            // BrowseInputFolderButton
            // 
            this.BrowseInputFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.BrowseInputFolderButton.BackgroundImage = Resources1.button_grad;
            this.BrowseInputFolderButton.ForeColor = System.Drawing.Color.Black;
            this.BrowseInputFolderButton.Location = new System.Drawing.Point(462, 36);
            this.BrowseInputFolderButton.Name = "BrowseInputFolderButton";
            this.BrowseInputFolderButton.Size = new System.Drawing.Size(24, 20);
            this.BrowseInputFolderButton.TabIndex = 3;
            this.BrowseInputFolderButton.Text = "...";
            this.BrowseInputFolderButton.UseVisualStyleBackColor = false;
            this.BrowseInputFolderButton.Click += new System.EventHandler(this.browseInputFolderButton_Click);
            // 
            // OutputFolderLabel
            // 
            this.OutputFolderLabel.Location = new System.Drawing.Point(3, 66);
            this.OutputFolderLabel.Name = "OutputFolderLabel";
            this.OutputFolderLabel.Size = new System.Drawing.Size(100, 23);
            this.OutputFolderLabel.TabIndex = 3;
            this.OutputFolderLabel.Text = "Output Folder";
            this.OutputFolderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // outputFolderTextBox
            // 
            this.rulesTableLayout.SetColumnSpan(this.outputFolderTextBox, 3);
            this.outputFolderTextBox.Location = new System.Drawing.Point(120, 69);
            this.outputFolderTextBox.Name = "outputFolderTextBox";
            this.outputFolderTextBox.Size = new System.Drawing.Size(336, 20);
            this.outputFolderTextBox.TabIndex = 4;
            this.outputFolderTextBox.TextChanged += new System.EventHandler(this.FormDataChanged);
            // 
            // BrowseOutputFolderButton
            // 
            this.BrowseOutputFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.BrowseOutputFolderButton.BackgroundImage = Resources1.button_grad;
            this.BrowseOutputFolderButton.ForeColor = System.Drawing.Color.Black;
            this.BrowseOutputFolderButton.Location = new System.Drawing.Point(462, 69);
            this.BrowseOutputFolderButton.Name = "BrowseOutputFolderButton";
            this.BrowseOutputFolderButton.Size = new System.Drawing.Size(24, 20);
            this.BrowseOutputFolderButton.TabIndex = 5;
            this.BrowseOutputFolderButton.Text = "...";
            this.BrowseOutputFolderButton.UseVisualStyleBackColor = false;
            this.BrowseOutputFolderButton.Click += new System.EventHandler(this.browseOutputFolderButton_Click);
            // 
            // RuleGroupBox
            // 
            this.RuleGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.RuleGroupBox.Controls.Add(this.rulesTableLayout);
            this.RuleGroupBox.Location = new System.Drawing.Point(12, 12);
            this.RuleGroupBox.Name = "RuleGroupBox";
            this.RuleGroupBox.Size = new System.Drawing.Size(509, 238);
            this.RuleGroupBox.TabIndex = 6;
            this.RuleGroupBox.TabStop = false;
            this.RuleGroupBox.Text = "Rule";
            // 
            // rulesTableLayout
            // 
            this.rulesTableLayout.ColumnCount = 5;
            this.rulesTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.3871F));
            this.rulesTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.6129F));
            this.rulesTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.rulesTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            this.rulesTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.rulesTableLayout.Controls.Add(this.outputFolderTextBox, 1, 2);
            this.rulesTableLayout.Controls.Add(this.OutputFolderLabel, 0, 2);
            this.rulesTableLayout.Controls.Add(this.InputFolderTextBox, 1, 1);
            this.rulesTableLayout.Controls.Add(this.InputFolderLabel, 0, 1);
            this.rulesTableLayout.Controls.Add(this.ruleNameTextBox, 1, 0);
            this.rulesTableLayout.Controls.Add(this.RuleNameLabel, 0, 0);
            this.rulesTableLayout.Controls.Add(this.BrowseInputFolderButton, 4, 1);
            this.rulesTableLayout.Controls.Add(this.BrowseOutputFolderButton, 4, 2);
            this.rulesTableLayout.Controls.Add(this.TypeLabel, 0, 5);
            this.rulesTableLayout.Controls.Add(this.typeCombo, 1, 5);
            this.rulesTableLayout.Controls.Add(this.ProfileLabel, 2, 5);
            this.rulesTableLayout.Controls.Add(this.profileCombo, 3, 5);
            this.rulesTableLayout.Controls.Add(this.continueSigningCheckBox, 0, 3);
            this.rulesTableLayout.Controls.Add(this.errorFolderLabel, 0, 4);
            this.rulesTableLayout.Controls.Add(this.browseErrorFolderButton, 4, 4);
            this.rulesTableLayout.Controls.Add(this.errorFolderTextBox, 1, 4);
            this.rulesTableLayout.Location = new System.Drawing.Point(6, 19);
            this.rulesTableLayout.Name = "rulesTableLayout";
            this.rulesTableLayout.RowCount = 6;
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.rulesTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rulesTableLayout.Size = new System.Drawing.Size(497, 204);
            this.rulesTableLayout.TabIndex = 12;
            // 
            // ruleNameTextBox
            // 
            this.ruleNameTextBox.Location = new System.Drawing.Point(120, 3);
            this.ruleNameTextBox.Name = "ruleNameTextBox";
            this.ruleNameTextBox.Size = new System.Drawing.Size(119, 20);
            this.ruleNameTextBox.TabIndex = 1;
            this.ruleNameTextBox.TextChanged += new System.EventHandler(this.FormDataChanged);
            // 
            // RuleNameLabel
            // 
            this.RuleNameLabel.Location = new System.Drawing.Point(3, 0);
            this.RuleNameLabel.Name = "RuleNameLabel";
            this.RuleNameLabel.Size = new System.Drawing.Size(99, 23);
            this.RuleNameLabel.TabIndex = 6;
            this.RuleNameLabel.Text = "Rule Name";
            this.RuleNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TypeLabel
            // 
            this.TypeLabel.Location = new System.Drawing.Point(3, 165);
            this.TypeLabel.Name = "TypeLabel";
            this.TypeLabel.Size = new System.Drawing.Size(100, 24);
            this.TypeLabel.TabIndex = 2;
            this.TypeLabel.Text = "Type";
            this.TypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // typeCombo
            // 
            this.typeCombo.FormattingEnabled = true;
            this.typeCombo.Items.AddRange(new object[] {
            "pdf",
            "word",
            "excel",
            "detached",
            "pdf envelope"});
            this.typeCombo.Location = new System.Drawing.Point(120, 168);
            this.typeCombo.Name = "typeCombo";
            this.typeCombo.Size = new System.Drawing.Size(119, 21);
            this.typeCombo.TabIndex = 9;
            this.typeCombo.SelectedIndexChanged += new System.EventHandler(this.typeCombo_SelectedIndexChanged);
            // 
            // ProfileLabel
            // 
            this.ProfileLabel.Location = new System.Drawing.Point(245, 165);
            this.ProfileLabel.Name = "ProfileLabel";
            this.ProfileLabel.Size = new System.Drawing.Size(53, 24);
            this.ProfileLabel.TabIndex = 3;
            this.ProfileLabel.Text = "Profile";
            this.ProfileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profileCombo
            // 
            this.profileCombo.FormattingEnabled = true;
            this.profileCombo.Location = new System.Drawing.Point(330, 168);
            this.profileCombo.Name = "profileCombo";
            this.profileCombo.Size = new System.Drawing.Size(125, 21);
            this.profileCombo.TabIndex = 10;
            this.profileCombo.SelectedIndexChanged += new System.EventHandler(this.FormDataChanged);
            // 
            // continueSigningCheckBox
            // 
            this.continueSigningCheckBox.AutoSize = true;
            this.rulesTableLayout.SetColumnSpan(this.continueSigningCheckBox, 4);
            this.continueSigningCheckBox.Location = new System.Drawing.Point(3, 102);
            this.continueSigningCheckBox.Name = "continueSigningCheckBox";
            this.continueSigningCheckBox.Size = new System.Drawing.Size(171, 17);
            this.continueSigningCheckBox.TabIndex = 6;
            this.continueSigningCheckBox.Text = "Continue signing if error occurs";
            this.continueSigningCheckBox.UseVisualStyleBackColor = true;
            this.continueSigningCheckBox.CheckedChanged += new System.EventHandler(this.continueSigningCheckBox_CheckedChanged);
            // 
            // errorFolderLabel
            // 
            this.errorFolderLabel.Location = new System.Drawing.Point(3, 132);
            this.errorFolderLabel.Name = "errorFolderLabel";
            this.errorFolderLabel.Size = new System.Drawing.Size(97, 23);
            this.errorFolderLabel.TabIndex = 14;
            this.errorFolderLabel.Text = "Error Folder";
            this.errorFolderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // browseErrorFolderButton
            // 
            this.browseErrorFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.browseErrorFolderButton.BackgroundImage = Resources1.button_grad;
            this.browseErrorFolderButton.ForeColor = System.Drawing.Color.Black;
            this.browseErrorFolderButton.Location = new System.Drawing.Point(462, 135);
            this.browseErrorFolderButton.Name = "browseErrorFolderButton";
            this.browseErrorFolderButton.Size = new System.Drawing.Size(24, 20);
            this.browseErrorFolderButton.TabIndex = 8;
            this.browseErrorFolderButton.Text = "...";
            this.browseErrorFolderButton.UseVisualStyleBackColor = false;
            this.browseErrorFolderButton.Click += new System.EventHandler(this.BrowseErrorFolderButton_Click);
            // 
            // errorFolderTextBox
            // 
            this.rulesTableLayout.SetColumnSpan(this.errorFolderTextBox, 3);
            this.errorFolderTextBox.Location = new System.Drawing.Point(120, 135);
            this.errorFolderTextBox.Name = "errorFolderTextBox";
            this.errorFolderTextBox.Size = new System.Drawing.Size(336, 20);
            this.errorFolderTextBox.TabIndex = 7;
            // 
            // DeleteRuleButton
            // 
            this.DeleteRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteRuleButton.BackgroundImage = Resources1.button_grad;
            this.DeleteRuleButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteRuleButton.Location = new System.Drawing.Point(139, 265);
            this.DeleteRuleButton.Name = "DeleteRuleButton";
            this.DeleteRuleButton.Size = new System.Drawing.Size(116, 23);
            this.DeleteRuleButton.TabIndex = 12;
            this.DeleteRuleButton.Text = "Delete Rule";
            this.DeleteRuleButton.UseVisualStyleBackColor = false;
            this.DeleteRuleButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // SaveAddNewRuleButton
            // 
            this.SaveAddNewRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveAddNewRuleButton.BackgroundImage = Resources1.button_grad;
            this.SaveAddNewRuleButton.ForeColor = System.Drawing.Color.Black;
            this.SaveAddNewRuleButton.Location = new System.Drawing.Point(12, 265);
            this.SaveAddNewRuleButton.Name = "SaveAddNewRuleButton";
            this.SaveAddNewRuleButton.Size = new System.Drawing.Size(121, 23);
            this.SaveAddNewRuleButton.TabIndex = 11;
            this.SaveAddNewRuleButton.Text = "Save/Add New Rule";
            this.SaveAddNewRuleButton.UseVisualStyleBackColor = false;
            this.SaveAddNewRuleButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.BackgroundImage = Resources1.button_grad;
            this.OkButton.ForeColor = System.Drawing.Color.Black;
            this.OkButton.Location = new System.Drawing.Point(12, 493);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(121, 23);
            this.OkButton.TabIndex = 13;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.CancelButton.BackgroundImage = Resources1.button_grad;
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.ForeColor = System.Drawing.Color.Black;
            this.CancelButton.Location = new System.Drawing.Point(139, 493);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(116, 23);
            this.CancelButton.TabIndex = 14;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // rulesListView
            // 
            this.rulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.InputFolderColumnHeader,
            this.OutputFolderColumnHeader,
            this.FilesTypeColumnHeader,
            this.ProfileColumnHeader,
            this.ContinueSigningColumnHeader,
            this.ErrorFolderColumnHeader});
            this.rulesListView.FullRowSelect = true;
            this.rulesListView.GridLines = true;
            this.rulesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.rulesListView.Location = new System.Drawing.Point(12, 294);
            this.rulesListView.Name = "rulesListView";
            this.rulesListView.Size = new System.Drawing.Size(509, 181);
            this.rulesListView.TabIndex = 9;
            this.rulesListView.UseCompatibleStateImageBehavior = false;
            this.rulesListView.View = System.Windows.Forms.View.Details;
            this.rulesListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rulesListView_MouseClick);
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Name";
            this.NameColumnHeader.Width = 65;
            // 
            // InputFolderColumnHeader
            // 
            this.InputFolderColumnHeader.Text = "Input Folder";
            this.InputFolderColumnHeader.Width = 130;
            // 
            // OutputFolderColumnHeader
            // 
            this.OutputFolderColumnHeader.Text = "Output Folder";
            this.OutputFolderColumnHeader.Width = 127;
            // 
            // FilesTypeColumnHeader
            // 
            this.FilesTypeColumnHeader.Text = "Files Type";
            this.FilesTypeColumnHeader.Width = 72;
            // 
            // ProfileColumnHeader
            // 
            this.ProfileColumnHeader.Text = "Profile";
            // 
            // ContinueSigningColumnHeader
            // 
            this.ContinueSigningColumnHeader.Text = "Continue on error";
            // 
            // ErrorFolderColumnHeader
            // 
            this.ErrorFolderColumnHeader.Text = "Error Folder";
            // 
            // folderRulesErrorProvider
            // 
            this.folderRulesErrorProvider.ContainerControl = this;
            // 
            // EditFolder
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(533, 531);
            this.Controls.Add(this.rulesListView);
            this.Controls.Add(this.SaveAddNewRuleButton);
            this.Controls.Add(this.DeleteRuleButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.RuleGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(508, 507);
            this.Name = "EditFolder";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manage Folder Rules";
            this.RuleGroupBox.ResumeLayout(false);
            this.rulesTableLayout.ResumeLayout(false);
            this.rulesTableLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.folderRulesErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label InputFolderLabel;
        private System.Windows.Forms.TextBox InputFolderTextBox;
        private System.Windows.Forms.Button BrowseInputFolderButton;
        private System.Windows.Forms.Label OutputFolderLabel;
        private System.Windows.Forms.TextBox outputFolderTextBox;
        private System.Windows.Forms.Button BrowseOutputFolderButton;
        private System.Windows.Forms.GroupBox RuleGroupBox;
        private System.Windows.Forms.Button DeleteRuleButton;
        private System.Windows.Forms.Button SaveAddNewRuleButton;
        private System.Windows.Forms.Label ProfileLabel;
        private System.Windows.Forms.Label TypeLabel;
        private System.Windows.Forms.ComboBox typeCombo;
        private System.Windows.Forms.Button OkButton;
        private new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ListView rulesListView;
        private System.Windows.Forms.TextBox ruleNameTextBox;
        private System.Windows.Forms.Label RuleNameLabel;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader InputFolderColumnHeader;
        private System.Windows.Forms.ColumnHeader OutputFolderColumnHeader;
        private System.Windows.Forms.ColumnHeader FilesTypeColumnHeader;
        private System.Windows.Forms.ColumnHeader ProfileColumnHeader;
        private System.Windows.Forms.ErrorProvider folderRulesErrorProvider;
        private System.Windows.Forms.TableLayoutPanel rulesTableLayout;
        private System.Windows.Forms.CheckBox continueSigningCheckBox;
        private System.Windows.Forms.Label errorFolderLabel;
        private System.Windows.Forms.TextBox errorFolderTextBox;
        private System.Windows.Forms.Button browseErrorFolderButton;
        private System.Windows.Forms.ComboBox profileCombo;
        private System.Windows.Forms.ColumnHeader ContinueSigningColumnHeader;
        private System.Windows.Forms.ColumnHeader ErrorFolderColumnHeader;
    }
}
