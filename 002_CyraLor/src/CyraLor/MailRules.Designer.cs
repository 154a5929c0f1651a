namespace CyraLor
{
    partial class MailRules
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
            this.expressionTextBox = new System.Windows.Forms.TextBox();
            this.RegexLabel = new System.Windows.Forms.Label();
            this.emailTextBox = new System.Windows.Forms.TextBox();
            this.EmailToLabel = new System.Windows.Forms.Label();
            this.mailRulesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ExpressionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ValueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.EmailColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.UpdateRuleButton = new System.Windows.Forms.Button();
            this.DeleteRuleButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this.ValueLabel = new System.Windows.Forms.Label();
            this.ChooseButton = new System.Windows.Forms.Button();
            this.RuleNameTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.recipientNameTextBox = new System.Windows.Forms.TextBox();
            this.RuleNameLabel = new System.Windows.Forms.Label();
            this.RegexTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ValueTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.testRegexBtn = new System.Windows.Forms.Button();
            this.EmailTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.RuleDefinitionGroupbox = new System.Windows.Forms.GroupBox();
            this.ButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.UndoRuleButton = new System.Windows.Forms.Button();
            this.NewRuleButton = new System.Windows.Forms.Button();
            this.RulesFilterLabel = new System.Windows.Forms.GroupBox();
            this.EmailFilterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.EmailFilterTextBox = new System.Windows.Forms.TextBox();
            this.EmailFilterLabel = new System.Windows.Forms.Label();
            this.RuleFilterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.RuleNameFilterTextBox = new System.Windows.Forms.TextBox();
            this.RuleNameFilterLabel = new System.Windows.Forms.Label();
            this.mailRulesErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.RuleNameTableLayoutPanel.SuspendLayout();
            this.RegexTableLayoutPanel.SuspendLayout();
            this.ValueTableLayoutPanel.SuspendLayout();
            this.EmailTableLayoutPanel.SuspendLayout();
            this.RuleDefinitionGroupbox.SuspendLayout();
            this.ButtonsTableLayoutPanel.SuspendLayout();
            this.RulesFilterLabel.SuspendLayout();
            this.EmailFilterTableLayoutPanel.SuspendLayout();
            this.RuleFilterTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mailRulesErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // expressionTextBox
            // 
            this.expressionTextBox.Location = new System.Drawing.Point(118, 3);
            this.expressionTextBox.Name = "expressionTextBox";
            this.expressionTextBox.Size = new System.Drawing.Size(193, 20);
            this.expressionTextBox.TabIndex = 1;
            this.expressionTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // RegexLabel
            // 
            this.RegexLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RegexLabel.Location = new System.Drawing.Point(3, 0);
            this.RegexLabel.Name = "RegexLabel";
            this.RegexLabel.Size = new System.Drawing.Size(109, 29);
            this.RegexLabel.TabIndex = 16;
            this.RegexLabel.Text = "Regular Expression";
            this.RegexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // emailTextBox
            // 
            this.emailTextBox.Location = new System.Drawing.Point(118, 3);
            this.emailTextBox.Name = "emailTextBox";
            this.emailTextBox.Size = new System.Drawing.Size(193, 20);
            this.emailTextBox.TabIndex = 3;
            this.emailTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // EmailToLabel
            // 
            this.EmailToLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EmailToLabel.Location = new System.Drawing.Point(3, 0);
            this.EmailToLabel.Name = "EmailToLabel";
            this.EmailToLabel.Size = new System.Drawing.Size(109, 29);
            this.EmailToLabel.TabIndex = 18;
            this.EmailToLabel.Text = "eMail";
            this.EmailToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mailRulesListView
            // 
            this.mailRulesListView.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.mailRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.ExpressionColumnHeader,
            this.ValueColumnHeader,
            this.EmailColumnHeader});
            this.mailRulesListView.FullRowSelect = true;
            this.mailRulesListView.GridLines = true;
            this.mailRulesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mailRulesListView.HideSelection = false;
            this.mailRulesListView.Location = new System.Drawing.Point(12, 12);
            this.mailRulesListView.MultiSelect = false;
            this.mailRulesListView.Name = "mailRulesListView";
            this.mailRulesListView.Size = new System.Drawing.Size(437, 292);
            this.mailRulesListView.TabIndex = 6;
            this.mailRulesListView.UseCompatibleStateImageBehavior = false;
            this.mailRulesListView.View = System.Windows.Forms.View.Details;
            this.mailRulesListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.mailRulesListView_ItemSelectionChanged);
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Name";
            this.NameColumnHeader.Width = 92;
            // 
            // ExpressionColumnHeader
            // 
            this.ExpressionColumnHeader.Text = "Expression";
            this.ExpressionColumnHeader.Width = 111;
            // 
            // ValueColumnHeader
            // 
            this.ValueColumnHeader.Text = "Value";
            this.ValueColumnHeader.Width = 119;
            // 
            // EmailColumnHeader
            // 
            this.EmailColumnHeader.Text = "Email";
            this.EmailColumnHeader.Width = 95;
            // 
            // UpdateRuleButton
            // 
            this.UpdateRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.UpdateRuleButton.BackgroundImage = Resources1.button_grad;
            this.UpdateRuleButton.ForeColor = System.Drawing.Color.Black;
            this.UpdateRuleButton.Location = new System.Drawing.Point(106, 3);
            this.UpdateRuleButton.Name = "UpdateRuleButton";
            this.UpdateRuleButton.Size = new System.Drawing.Size(94, 23);
            this.UpdateRuleButton.TabIndex = 4;
            this.UpdateRuleButton.Text = "Update";
            this.UpdateRuleButton.UseVisualStyleBackColor = false;
            this.UpdateRuleButton.Click += new System.EventHandler(this.updateMailRuleButton_Click);
            // 
            // DeleteRuleButton
            // 
            this.DeleteRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteRuleButton.BackgroundImage = Resources1.button_grad;
            this.DeleteRuleButton.ForeColor = System.Drawing.Color.Black;
            this.DeleteRuleButton.Location = new System.Drawing.Point(312, 3);
            this.DeleteRuleButton.Name = "DeleteRuleButton";
            this.DeleteRuleButton.Size = new System.Drawing.Size(94, 23);
            this.DeleteRuleButton.TabIndex = 5;
            this.DeleteRuleButton.Text = "Delete";
            this.DeleteRuleButton.UseVisualStyleBackColor = false;
            this.DeleteRuleButton.Click += new System.EventHandler(this.deleteRuleButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.BackgroundImage = Resources1.button_grad;
            this.OkButton.ForeColor = System.Drawing.Color.Black;
            this.OkButton.Location = new System.Drawing.Point(12, 592);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(121, 23);
            this.OkButton.TabIndex = 7;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new System.Drawing.Point(118, 3);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(193, 20);
            this.valueTextBox.TabIndex = 2;
            this.valueTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // ValueLabel
            // 
            this.ValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValueLabel.Location = new System.Drawing.Point(3, 0);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new System.Drawing.Size(109, 29);
            this.ValueLabel.TabIndex = 25;
            this.ValueLabel.Text = "File Name Pattern";
            this.ValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ChooseButton
            // 
            this.ChooseButton.BackColor = System.Drawing.Color.Transparent;
            this.ChooseButton.BackgroundImage = Resources1.button_grad;
            this.ChooseButton.ForeColor = System.Drawing.Color.Black;
            this.ChooseButton.Location = new System.Drawing.Point(329, 3);
            this.ChooseButton.Name = "ChooseButton";
            this.ChooseButton.Size = new System.Drawing.Size(66, 23);
            this.ChooseButton.TabIndex = 26;
            this.ChooseButton.Text = "Choose";
            this.ChooseButton.UseVisualStyleBackColor = false;
            this.ChooseButton.Click += new System.EventHandler(this.chooseRegexButton_Click);
            // 
            // RuleNameTableLayoutPanel
            // 
            this.RuleNameTableLayoutPanel.ColumnCount = 3;
            this.RuleNameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.29412F));
            this.RuleNameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.70588F));
            this.RuleNameTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.RuleNameTableLayoutPanel.Controls.Add(this.recipientNameTextBox, 1, 0);
            this.RuleNameTableLayoutPanel.Controls.Add(this.RuleNameLabel, 0, 0);
            this.RuleNameTableLayoutPanel.Location = new System.Drawing.Point(6, 19);
            this.RuleNameTableLayoutPanel.Name = "RuleNameTableLayoutPanel";
            this.RuleNameTableLayoutPanel.RowCount = 1;
            this.RuleNameTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RuleNameTableLayoutPanel.Size = new System.Drawing.Size(415, 29);
            this.RuleNameTableLayoutPanel.TabIndex = 28;
            // 
            // recipientNameTextBox
            // 
            this.recipientNameTextBox.Location = new System.Drawing.Point(118, 3);
            this.recipientNameTextBox.Name = "recipientNameTextBox";
            this.recipientNameTextBox.Size = new System.Drawing.Size(193, 20);
            this.recipientNameTextBox.TabIndex = 29;
            this.recipientNameTextBox.TextChanged += new System.EventHandler(this.formDataChanged);
            // 
            // RuleNameLabel
            // 
            this.RuleNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RuleNameLabel.Location = new System.Drawing.Point(3, 0);
            this.RuleNameLabel.Name = "RuleNameLabel";
            this.RuleNameLabel.Size = new System.Drawing.Size(109, 29);
            this.RuleNameLabel.TabIndex = 28;
            this.RuleNameLabel.Text = "Rule Name";
            this.RuleNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RegexTableLayoutPanel
            // 
            this.RegexTableLayoutPanel.ColumnCount = 3;
            this.RegexTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.29412F));
            this.RegexTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.70588F));
            this.RegexTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.RegexTableLayoutPanel.Controls.Add(this.RegexLabel, 0, 0);
            this.RegexTableLayoutPanel.Controls.Add(this.expressionTextBox, 1, 0);
            this.RegexTableLayoutPanel.Controls.Add(this.ChooseButton, 2, 0);
            this.RegexTableLayoutPanel.Location = new System.Drawing.Point(6, 48);
            this.RegexTableLayoutPanel.Name = "RegexTableLayoutPanel";
            this.RegexTableLayoutPanel.RowCount = 1;
            this.RegexTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RegexTableLayoutPanel.Size = new System.Drawing.Size(415, 29);
            this.RegexTableLayoutPanel.TabIndex = 29;
            // 
            // ValueTableLayoutPanel
            // 
            this.ValueTableLayoutPanel.ColumnCount = 3;
            this.ValueTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.29412F));
            this.ValueTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.70588F));
            this.ValueTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.ValueTableLayoutPanel.Controls.Add(this.valueTextBox, 1, 0);
            this.ValueTableLayoutPanel.Controls.Add(this.ValueLabel, 0, 0);
            this.ValueTableLayoutPanel.Controls.Add(this.testRegexBtn, 2, 0);
            this.ValueTableLayoutPanel.Location = new System.Drawing.Point(6, 77);
            this.ValueTableLayoutPanel.Name = "ValueTableLayoutPanel";
            this.ValueTableLayoutPanel.RowCount = 1;
            this.ValueTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ValueTableLayoutPanel.Size = new System.Drawing.Size(415, 29);
            this.ValueTableLayoutPanel.TabIndex = 30;
            // 
            // testRegexBtn
            // 
            this.testRegexBtn.BackgroundImage = Resources1.button_grad;
            this.testRegexBtn.Location = new System.Drawing.Point(329, 3);
            this.testRegexBtn.Name = "testRegexBtn";
            this.testRegexBtn.Size = new System.Drawing.Size(75, 23);
            this.testRegexBtn.TabIndex = 26;
            this.testRegexBtn.Text = "Test RegEx";
            this.testRegexBtn.UseVisualStyleBackColor = false;
            this.testRegexBtn.Click += new System.EventHandler(this.testRegexBtn_Click);
            // 
            // EmailTableLayoutPanel
            // 
            this.EmailTableLayoutPanel.ColumnCount = 3;
            this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.29412F));
            this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.70588F));
            this.EmailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.EmailTableLayoutPanel.Controls.Add(this.emailTextBox, 1, 0);
            this.EmailTableLayoutPanel.Controls.Add(this.EmailToLabel, 0, 0);
            this.EmailTableLayoutPanel.Location = new System.Drawing.Point(6, 106);
            this.EmailTableLayoutPanel.Name = "EmailTableLayoutPanel";
            this.EmailTableLayoutPanel.RowCount = 1;
            this.EmailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.EmailTableLayoutPanel.Size = new System.Drawing.Size(415, 29);
            this.EmailTableLayoutPanel.TabIndex = 31;
            // 
            // RuleDefinitionGroupbox
            // 
            this.RuleDefinitionGroupbox.BackColor = System.Drawing.Color.Transparent;
            this.RuleDefinitionGroupbox.Controls.Add(this.ButtonsTableLayoutPanel);
            this.RuleDefinitionGroupbox.Controls.Add(this.RuleNameTableLayoutPanel);
            this.RuleDefinitionGroupbox.Controls.Add(this.EmailTableLayoutPanel);
            this.RuleDefinitionGroupbox.Controls.Add(this.ValueTableLayoutPanel);
            this.RuleDefinitionGroupbox.Controls.Add(this.RegexTableLayoutPanel);
            this.RuleDefinitionGroupbox.Location = new System.Drawing.Point(12, 404);
            this.RuleDefinitionGroupbox.Name = "RuleDefinitionGroupbox";
            this.RuleDefinitionGroupbox.Size = new System.Drawing.Size(437, 183);
            this.RuleDefinitionGroupbox.TabIndex = 32;
            this.RuleDefinitionGroupbox.TabStop = false;
            this.RuleDefinitionGroupbox.Text = "Rule Definition";
            // 
            // ButtonsTableLayoutPanel
            // 
            this.ButtonsTableLayoutPanel.ColumnCount = 4;
            this.ButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.ButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.ButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.ButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.ButtonsTableLayoutPanel.Controls.Add(this.UndoRuleButton, 2, 0);
            this.ButtonsTableLayoutPanel.Controls.Add(this.NewRuleButton, 0, 0);
            this.ButtonsTableLayoutPanel.Controls.Add(this.DeleteRuleButton, 3, 0);
            this.ButtonsTableLayoutPanel.Controls.Add(this.UpdateRuleButton, 1, 0);
            this.ButtonsTableLayoutPanel.Location = new System.Drawing.Point(6, 144);
            this.ButtonsTableLayoutPanel.Name = "ButtonsTableLayoutPanel";
            this.ButtonsTableLayoutPanel.RowCount = 1;
            this.ButtonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ButtonsTableLayoutPanel.Size = new System.Drawing.Size(415, 30);
            this.ButtonsTableLayoutPanel.TabIndex = 32;
            // 
            // UndoRuleButton
            // 
            this.UndoRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.UndoRuleButton.BackgroundImage = Resources1.button_grad;
            this.UndoRuleButton.ForeColor = System.Drawing.Color.Black;
            this.UndoRuleButton.Location = new System.Drawing.Point(209, 3);
            this.UndoRuleButton.Name = "UndoRuleButton";
            this.UndoRuleButton.Size = new System.Drawing.Size(94, 23);
            this.UndoRuleButton.TabIndex = 35;
            this.UndoRuleButton.Text = "Undo Changes";
            this.UndoRuleButton.UseVisualStyleBackColor = false;
            this.UndoRuleButton.Click += new System.EventHandler(this.undoRuleButton_Click);
            // 
            // NewRuleButton
            // 
            this.NewRuleButton.BackColor = System.Drawing.Color.Transparent;
            this.NewRuleButton.BackgroundImage = Resources1.button_grad;
            this.NewRuleButton.ForeColor = System.Drawing.Color.Black;
            this.NewRuleButton.Location = new System.Drawing.Point(3, 3);
            this.NewRuleButton.Name = "NewRuleButton";
            this.NewRuleButton.Size = new System.Drawing.Size(94, 23);
            this.NewRuleButton.TabIndex = 6;
            this.NewRuleButton.Text = "New";
            this.NewRuleButton.UseVisualStyleBackColor = false;
            this.NewRuleButton.Click += new System.EventHandler(this.newRuleButton_Click);
            // 
            // RulesFilterLabel
            // 
            this.RulesFilterLabel.BackColor = System.Drawing.Color.Transparent;
            this.RulesFilterLabel.Controls.Add(this.EmailFilterTableLayoutPanel);
            this.RulesFilterLabel.Controls.Add(this.RuleFilterTableLayoutPanel);
            this.RulesFilterLabel.Location = new System.Drawing.Point(13, 310);
            this.RulesFilterLabel.Name = "RulesFilterLabel";
            this.RulesFilterLabel.Size = new System.Drawing.Size(437, 88);
            this.RulesFilterLabel.TabIndex = 33;
            this.RulesFilterLabel.TabStop = false;
            this.RulesFilterLabel.Text = "Rules Filter";
            // 
            // EmailFilterTableLayoutPanel
            // 
            this.EmailFilterTableLayoutPanel.ColumnCount = 2;
            this.EmailFilterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.85085F));
            this.EmailFilterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.14915F));
            this.EmailFilterTableLayoutPanel.Controls.Add(this.EmailFilterTextBox, 0, 0);
            this.EmailFilterTableLayoutPanel.Controls.Add(this.EmailFilterLabel, 0, 0);
            this.EmailFilterTableLayoutPanel.Location = new System.Drawing.Point(12, 56);
            this.EmailFilterTableLayoutPanel.Name = "EmailFilterTableLayoutPanel";
            this.EmailFilterTableLayoutPanel.RowCount = 1;
            this.EmailFilterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.EmailFilterTableLayoutPanel.Size = new System.Drawing.Size(409, 26);
            this.EmailFilterTableLayoutPanel.TabIndex = 34;
            // 
            // EmailFilterTextBox
            // 
            this.EmailFilterTextBox.BackColor = System.Drawing.Color.LightYellow;
            this.EmailFilterTextBox.Location = new System.Drawing.Point(120, 3);
            this.EmailFilterTextBox.Name = "EmailFilterTextBox";
            this.EmailFilterTextBox.Size = new System.Drawing.Size(199, 20);
            this.EmailFilterTextBox.TabIndex = 30;
            this.EmailFilterTextBox.TextChanged += new System.EventHandler(this.filtersChanged);
            // 
            // EmailFilterLabel
            // 
            this.EmailFilterLabel.Location = new System.Drawing.Point(3, 0);
            this.EmailFilterLabel.Name = "EmailFilterLabel";
            this.EmailFilterLabel.Size = new System.Drawing.Size(107, 20);
            this.EmailFilterLabel.TabIndex = 29;
            this.EmailFilterLabel.Text = "Email Filter";
            this.EmailFilterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RuleFilterTableLayoutPanel
            // 
            this.RuleFilterTableLayoutPanel.ColumnCount = 2;
            this.RuleFilterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.85085F));
            this.RuleFilterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.14915F));
            this.RuleFilterTableLayoutPanel.Controls.Add(this.RuleNameFilterTextBox, 1, 0);
            this.RuleFilterTableLayoutPanel.Controls.Add(this.RuleNameFilterLabel, 0, 0);
            this.RuleFilterTableLayoutPanel.Location = new System.Drawing.Point(12, 20);
            this.RuleFilterTableLayoutPanel.Name = "RuleFilterTableLayoutPanel";
            this.RuleFilterTableLayoutPanel.RowCount = 1;
            this.RuleFilterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RuleFilterTableLayoutPanel.Size = new System.Drawing.Size(409, 33);
            this.RuleFilterTableLayoutPanel.TabIndex = 0;
            // 
            // RuleNameFilterTextBox
            // 
            this.RuleNameFilterTextBox.BackColor = System.Drawing.Color.LightYellow;
            this.RuleNameFilterTextBox.Location = new System.Drawing.Point(120, 3);
            this.RuleNameFilterTextBox.Name = "RuleNameFilterTextBox";
            this.RuleNameFilterTextBox.Size = new System.Drawing.Size(199, 20);
            this.RuleNameFilterTextBox.TabIndex = 30;
            this.RuleNameFilterTextBox.TextChanged += new System.EventHandler(this.filtersChanged);
            // 
            // RuleNameFilterLabel
            // 
            this.RuleNameFilterLabel.Location = new System.Drawing.Point(3, 0);
            this.RuleNameFilterLabel.Name = "RuleNameFilterLabel";
            this.RuleNameFilterLabel.Size = new System.Drawing.Size(107, 29);
            this.RuleNameFilterLabel.TabIndex = 29;
            this.RuleNameFilterLabel.Text = "Rule Name Filter";
            this.RuleNameFilterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mailRulesErrorProvider
            // 
            this.mailRulesErrorProvider.ContainerControl = this;
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.BackgroundImage = Resources1.button_grad;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.Color.Black;
            this.cancelButton.Location = new System.Drawing.Point(139, 592);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(147, 23);
            this.cancelButton.TabIndex = 34;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // MailRules
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(462, 623);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.RulesFilterLabel);
            this.Controls.Add(this.RuleDefinitionGroupbox);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.mailRulesListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MailRules";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Recipients";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.mailRules_FormClosing);
            this.Shown += new System.EventHandler(this.mailRules_Shown);
            this.RuleNameTableLayoutPanel.ResumeLayout(false);
            this.RuleNameTableLayoutPanel.PerformLayout();
            this.RegexTableLayoutPanel.ResumeLayout(false);
            this.RegexTableLayoutPanel.PerformLayout();
            this.ValueTableLayoutPanel.ResumeLayout(false);
            this.ValueTableLayoutPanel.PerformLayout();
            this.EmailTableLayoutPanel.ResumeLayout(false);
            this.EmailTableLayoutPanel.PerformLayout();
            this.RuleDefinitionGroupbox.ResumeLayout(false);
            this.ButtonsTableLayoutPanel.ResumeLayout(false);
            this.RulesFilterLabel.ResumeLayout(false);
            this.EmailFilterTableLayoutPanel.ResumeLayout(false);
            this.EmailFilterTableLayoutPanel.PerformLayout();
            this.RuleFilterTableLayoutPanel.ResumeLayout(false);
            this.RuleFilterTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mailRulesErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox expressionTextBox;
        private System.Windows.Forms.Label RegexLabel;
        private System.Windows.Forms.TextBox emailTextBox;
        private System.Windows.Forms.Label EmailToLabel;
        private System.Windows.Forms.ListView mailRulesListView;
        private System.Windows.Forms.ColumnHeader ExpressionColumnHeader;
        private System.Windows.Forms.ColumnHeader ValueColumnHeader;
        private System.Windows.Forms.ColumnHeader EmailColumnHeader;
        private System.Windows.Forms.Button UpdateRuleButton;
        private System.Windows.Forms.Button DeleteRuleButton;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.TextBox valueTextBox;
        private System.Windows.Forms.Label ValueLabel;
        private System.Windows.Forms.Button ChooseButton;
        private System.Windows.Forms.TableLayoutPanel RuleNameTableLayoutPanel;
        private System.Windows.Forms.TextBox recipientNameTextBox;
        private System.Windows.Forms.Label RuleNameLabel;
        private System.Windows.Forms.TableLayoutPanel RegexTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel ValueTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel EmailTableLayoutPanel;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.GroupBox RuleDefinitionGroupbox;
        private System.Windows.Forms.GroupBox RulesFilterLabel;
        private System.Windows.Forms.TableLayoutPanel EmailFilterTableLayoutPanel;
        private System.Windows.Forms.TextBox EmailFilterTextBox;
        private System.Windows.Forms.Label EmailFilterLabel;
        private System.Windows.Forms.TableLayoutPanel RuleFilterTableLayoutPanel;
        private System.Windows.Forms.TextBox RuleNameFilterTextBox;
        private System.Windows.Forms.Label RuleNameFilterLabel;
        private System.Windows.Forms.TableLayoutPanel ButtonsTableLayoutPanel;
        private System.Windows.Forms.ErrorProvider mailRulesErrorProvider;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button NewRuleButton;
        private System.Windows.Forms.Button UndoRuleButton;
        private System.Windows.Forms.Button testRegexBtn;
    }
}
