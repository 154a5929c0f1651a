namespace CyraLor
{
    using System.Windows.Forms;

    partial class LogForm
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(LogForm));
            this.LogTabControl = new System.Windows.Forms.TabControl();
            this.SignLogTabPage = new System.Windows.Forms.TabPage();
            this.SignLogDataGrid = new System.Windows.Forms.DataGridView();
            this.SignLogDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.SignLogNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this.SignTotalNumberItem = new System.Windows.Forms.ToolStripLabel();
            this.SignMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.SignMovePreviosItem = new System.Windows.Forms.ToolStripButton();
            this.SignLeftSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.SignPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.SignRigntSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.SignMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.SignMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.AuditLogTabPage = new System.Windows.Forms.TabPage();
            this.AuditLogDataGrid = new System.Windows.Forms.DataGridView();
            this.AuditLogDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.AuditLogNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this.AuditTotalNumberItem = new System.Windows.Forms.ToolStripLabel();
            this.AuditMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.AuditMovePreviosItem = new System.Windows.Forms.ToolStripButton();
            this.AuditLeftSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.AuditPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.AuditRightSeparatorItem = new System.Windows.Forms.ToolStripSeparator();
            this.AuditMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.AuditMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.EmailsLogTabPage = new System.Windows.Forms.TabPage();
            this.EmailsLogDataGrid = new System.Windows.Forms.DataGridView();
            this.EmailsLogDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.EmailsLogNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this.EmailTotalNumberItem = new System.Windows.Forms.ToolStripLabel();
            this.EmailMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.EmailMovePreviosItem = new System.Windows.Forms.ToolStripButton();
            this.EmailLeftSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.EmailPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.EmailRightSeparatorItem = new System.Windows.Forms.ToolStripSeparator();
            this.EmailMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.EmailMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.ExportToFileButton = new System.Windows.Forms.Button();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.TopFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.LogTabControl.SuspendLayout();
            this.SignLogTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SignLogDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignLogDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignLogNavigator)).BeginInit();
            this.SignLogNavigator.SuspendLayout();
            this.AuditLogTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogNavigator)).BeginInit();
            this.AuditLogNavigator.SuspendLayout();
            this.EmailsLogTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogNavigator)).BeginInit();
            this.EmailsLogNavigator.SuspendLayout();
            this.TopFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LogTabControl
            // 
            this.LogTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LogTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.LogTabControl.Controls.Add(this.SignLogTabPage);
            this.LogTabControl.Controls.Add(this.AuditLogTabPage);
            this.LogTabControl.Controls.Add(this.EmailsLogTabPage);
            this.LogTabControl.Location = new System.Drawing.Point(38, 50);
            this.LogTabControl.Name = "LogTabControl";
            this.LogTabControl.SelectedIndex = 0;
            this.LogTabControl.Size = new System.Drawing.Size(827, 460);
            this.LogTabControl.TabIndex = 4;
            // 
            // SignLogTabPage
            // 
            this.SignLogTabPage.BackColor = System.Drawing.Color.AliceBlue;
            this.SignLogTabPage.Controls.Add(this.SignLogDataGrid);
            this.SignLogTabPage.Controls.Add(this.SignLogNavigator);
            this.SignLogTabPage.Location = new System.Drawing.Point(4, 25);
            this.SignLogTabPage.Name = "SignLogTabPage";
            this.SignLogTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SignLogTabPage.Size = new System.Drawing.Size(819, 431);
            this.SignLogTabPage.TabIndex = 0;
            this.SignLogTabPage.Text = "Sign Log";
            this.SignLogTabPage.UseVisualStyleBackColor = true;
            // 
            // SignLogDataGrid
            // 
            this.SignLogDataGrid.AllowUserToAddRows = false;
            this.SignLogDataGrid.AllowUserToDeleteRows = false;
            this.SignLogDataGrid.AllowUserToOrderColumns = true;
            this.SignLogDataGrid.AutoGenerateColumns = false;
            this.SignLogDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SignLogDataGrid.DataSource = this.SignLogDataSource;
            this.SignLogDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SignLogDataGrid.Location = new System.Drawing.Point(3, 28);
            this.SignLogDataGrid.Name = "SignLogDataGrid";
            this.SignLogDataGrid.ReadOnly = true;
            this.SignLogDataGrid.Size = new System.Drawing.Size(813, 400);
            this.SignLogDataGrid.TabIndex = 3;
            // 
            // SignLogNavigator
            // 
            this.SignLogNavigator.AddNewItem = null;
            this.SignLogNavigator.AutoSize = false;
            this.SignLogNavigator.BindingSource = this.SignLogDataSource;
            this.SignLogNavigator.CountItem = this.SignTotalNumberItem;
            this.SignLogNavigator.DeleteItem = null;
            this.SignLogNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.SignLogNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SignMoveFirstItem,
            this.SignMovePreviosItem,
            this.SignLeftSeparator,
            this.SignPositionItem,
            this.SignTotalNumberItem,
            this.SignRigntSeparator,
            this.SignMoveNextItem,
            this.SignMoveLastItem});
            this.SignLogNavigator.Location = new System.Drawing.Point(3, 3);
            this.SignLogNavigator.MoveFirstItem = this.SignMoveFirstItem;
            this.SignLogNavigator.MoveLastItem = this.SignMoveLastItem;
            this.SignLogNavigator.MoveNextItem = this.SignMoveNextItem;
            this.SignLogNavigator.MovePreviousItem = this.SignMovePreviosItem;
            this.SignLogNavigator.Name = "SignLogNavigator";
            this.SignLogNavigator.PositionItem = this.SignPositionItem;
            this.SignLogNavigator.Size = new System.Drawing.Size(813, 25);
            this.SignLogNavigator.TabIndex = 2;
            this.SignLogNavigator.Text = "Sign Log Navigator";
            // 
            // SignTotalNumberItem
            // 
            this.SignTotalNumberItem.Name = "SignTotalNumberItem";
            this.SignTotalNumberItem.Size = new System.Drawing.Size(35, 22);
            this.SignTotalNumberItem.Text = "of {0}";
            this.SignTotalNumberItem.ToolTipText = "Total number of items";
            // 
            // SignMoveFirstItem
            // 
            this.SignMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SignMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("SignMoveFirstItem.Image")));
            this.SignMoveFirstItem.Name = "SignMoveFirstItem";
            this.SignMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.SignMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.SignMoveFirstItem.Text = "Move first";
            // 
            // SignMovePreviosItem
            // 
            this.SignMovePreviosItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SignMovePreviosItem.Image = ((System.Drawing.Image)(resources.GetObject("SignMovePreviosItem.Image")));
            this.SignMovePreviosItem.Name = "SignMovePreviosItem";
            this.SignMovePreviosItem.RightToLeftAutoMirrorImage = true;
            this.SignMovePreviosItem.Size = new System.Drawing.Size(23, 22);
            this.SignMovePreviosItem.Text = "Move previous";
            // 
            // SignLeftSeparator
            // 
            this.SignLeftSeparator.Name = "SignLeftSeparator";
            this.SignLeftSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // SignPositionItem
            // 
            this.SignPositionItem.AccessibleName = "Position";
            this.SignPositionItem.AutoSize = false;
            this.SignPositionItem.Name = "SignPositionItem";
            this.SignPositionItem.Size = new System.Drawing.Size(50, 21);
            this.SignPositionItem.Text = "0";
            this.SignPositionItem.ToolTipText = "Current position";
            // 
            // SignRigntSeparator
            // 
            this.SignRigntSeparator.Name = "SignRigntSeparator";
            this.SignRigntSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // SignMoveNextItem
            // 
            this.SignMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SignMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("SignMoveNextItem.Image")));
            this.SignMoveNextItem.Name = "SignMoveNextItem";
            this.SignMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.SignMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.SignMoveNextItem.Text = "Move next";
            // 
            // SignMoveLastItem
            // 
            this.SignMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SignMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("SignMoveLastItem.Image")));
            this.SignMoveLastItem.Name = "SignMoveLastItem";
            this.SignMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.SignMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.SignMoveLastItem.Text = "Move last";
            // 
            // AuditLogTabPage
            // 
            this.AuditLogTabPage.BackColor = System.Drawing.Color.AliceBlue;
            this.AuditLogTabPage.Controls.Add(this.AuditLogDataGrid);
            this.AuditLogTabPage.Controls.Add(this.AuditLogNavigator);
            this.AuditLogTabPage.Location = new System.Drawing.Point(4, 25);
            this.AuditLogTabPage.Name = "AuditLogTabPage";
            this.AuditLogTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.AuditLogTabPage.Size = new System.Drawing.Size(819, 431);
            this.AuditLogTabPage.TabIndex = 1;
            this.AuditLogTabPage.Text = "Audit Log";
            this.AuditLogTabPage.UseVisualStyleBackColor = true;
            // 
            // AuditLogDataGrid
            // 
            this.AuditLogDataGrid.AllowUserToAddRows = false;
            this.AuditLogDataGrid.AllowUserToDeleteRows = false;
            this.AuditLogDataGrid.AllowUserToOrderColumns = true;
            this.AuditLogDataGrid.AutoGenerateColumns = false;
            this.AuditLogDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.AuditLogDataGrid.DataSource = this.AuditLogDataSource;
            this.AuditLogDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AuditLogDataGrid.Location = new System.Drawing.Point(3, 28);
            this.AuditLogDataGrid.Name = "AuditLogDataGrid";
            this.AuditLogDataGrid.ReadOnly = true;
            this.AuditLogDataGrid.Size = new System.Drawing.Size(813, 400);
            this.AuditLogDataGrid.TabIndex = 0;
            // 
            // AuditLogNavigator
            // 
            this.AuditLogNavigator.AddNewItem = null;
            this.AuditLogNavigator.AutoSize = false;
            this.AuditLogNavigator.BindingSource = this.AuditLogDataSource;
            this.AuditLogNavigator.CountItem = this.AuditTotalNumberItem;
            this.AuditLogNavigator.DeleteItem = null;
            this.AuditLogNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.AuditLogNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AuditMoveFirstItem,
            this.AuditMovePreviosItem,
            this.AuditLeftSeparator,
            this.AuditPositionItem,
            this.AuditTotalNumberItem,
            this.AuditRightSeparatorItem,
            this.AuditMoveNextItem,
            this.AuditMoveLastItem});
            this.AuditLogNavigator.Location = new System.Drawing.Point(3, 3);
            this.AuditLogNavigator.MoveFirstItem = this.AuditMoveFirstItem;
            this.AuditLogNavigator.MoveLastItem = this.AuditMoveLastItem;
            this.AuditLogNavigator.MoveNextItem = this.AuditMoveNextItem;
            this.AuditLogNavigator.MovePreviousItem = this.AuditMovePreviosItem;
            this.AuditLogNavigator.Name = "AuditLogNavigator";
            this.AuditLogNavigator.PositionItem = this.AuditPositionItem;
            this.AuditLogNavigator.Size = new System.Drawing.Size(813, 25);
            this.AuditLogNavigator.TabIndex = 1;
            this.AuditLogNavigator.Text = "bindingNavigator1";
            // 
            // AuditTotalNumberItem
            // 
            this.AuditTotalNumberItem.Name = "AuditTotalNumberItem";
            this.AuditTotalNumberItem.Size = new System.Drawing.Size(35, 22);
            this.AuditTotalNumberItem.Text = "of {0}";
            this.AuditTotalNumberItem.ToolTipText = "Total number of items";
            // 
            // AuditMoveFirstItem
            // 
            this.AuditMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AuditMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("AuditMoveFirstItem.Image")));
            this.AuditMoveFirstItem.Name = "AuditMoveFirstItem";
            this.AuditMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.AuditMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.AuditMoveFirstItem.Text = "Move first";
            // 
            // AuditMovePreviosItem
            // 
            this.AuditMovePreviosItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AuditMovePreviosItem.Image = ((System.Drawing.Image)(resources.GetObject("AuditMovePreviosItem.Image")));
            this.AuditMovePreviosItem.Name = "AuditMovePreviosItem";
            this.AuditMovePreviosItem.RightToLeftAutoMirrorImage = true;
            this.AuditMovePreviosItem.Size = new System.Drawing.Size(23, 22);
            this.AuditMovePreviosItem.Text = "Move previous";
            // 
            // AuditLeftSeparator
            // 
            this.AuditLeftSeparator.Name = "AuditLeftSeparator";
            this.AuditLeftSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // AuditPositionItem
            // 
            this.AuditPositionItem.AccessibleName = "Position";
            this.AuditPositionItem.AutoSize = false;
            this.AuditPositionItem.Name = "AuditPositionItem";
            this.AuditPositionItem.Size = new System.Drawing.Size(50, 21);
            this.AuditPositionItem.Text = "0";
            this.AuditPositionItem.ToolTipText = "Current position";
            // 
            // AuditRightSeparatorItem
            // 
            this.AuditRightSeparatorItem.Name = "AuditRightSeparatorItem";
            this.AuditRightSeparatorItem.Size = new System.Drawing.Size(6, 25);
            // 
            // AuditMoveNextItem
            // 
            this.AuditMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AuditMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("AuditMoveNextItem.Image")));
            this.AuditMoveNextItem.Name = "AuditMoveNextItem";
            this.AuditMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.AuditMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.AuditMoveNextItem.Text = "Move next";
            // 
            // AuditMoveLastItem
            // 
            this.AuditMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AuditMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("AuditMoveLastItem.Image")));
            this.AuditMoveLastItem.Name = "AuditMoveLastItem";
            this.AuditMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.AuditMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.AuditMoveLastItem.Text = "Move last";
            // 
            // EmailsLogTabPage
            // 
            this.EmailsLogTabPage.BackColor = System.Drawing.Color.AliceBlue;
            this.EmailsLogTabPage.Controls.Add(this.EmailsLogDataGrid);
            this.EmailsLogTabPage.Controls.Add(this.EmailsLogNavigator);
            this.EmailsLogTabPage.Location = new System.Drawing.Point(4, 25);
            this.EmailsLogTabPage.Name = "EmailsLogTabPage";
            this.EmailsLogTabPage.Size = new System.Drawing.Size(819, 431);
            this.EmailsLogTabPage.TabIndex = 2;
            this.EmailsLogTabPage.Text = "Emails log";
            this.EmailsLogTabPage.UseVisualStyleBackColor = true;
            // 
            // EmailsLogDataGrid
            // 
            this.EmailsLogDataGrid.AllowUserToAddRows = false;
            this.EmailsLogDataGrid.AllowUserToDeleteRows = false;
            this.EmailsLogDataGrid.AllowUserToOrderColumns = true;
            this.EmailsLogDataGrid.AutoGenerateColumns = false;
            this.EmailsLogDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.EmailsLogDataGrid.DataSource = this.EmailsLogDataSource;
            this.EmailsLogDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EmailsLogDataGrid.Location = new System.Drawing.Point(0, 25);
            this.EmailsLogDataGrid.Name = "EmailsLogDataGrid";
            this.EmailsLogDataGrid.ReadOnly = true;
            this.EmailsLogDataGrid.Size = new System.Drawing.Size(819, 406);
            this.EmailsLogDataGrid.TabIndex = 1;
            // 
            // EmailsLogNavigator
            // 
            this.EmailsLogNavigator.AddNewItem = null;
            this.EmailsLogNavigator.AutoSize = false;
            this.EmailsLogNavigator.BindingSource = this.EmailsLogDataSource;
            this.EmailsLogNavigator.CountItem = this.EmailTotalNumberItem;
            this.EmailsLogNavigator.DeleteItem = null;
            this.EmailsLogNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EmailsLogNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EmailMoveFirstItem,
            this.EmailMovePreviosItem,
            this.EmailLeftSeparator,
            this.EmailPositionItem,
            this.EmailTotalNumberItem,
            this.EmailRightSeparatorItem,
            this.EmailMoveNextItem,
            this.EmailMoveLastItem});
            this.EmailsLogNavigator.Location = new System.Drawing.Point(0, 0);
            this.EmailsLogNavigator.MoveFirstItem = this.EmailMoveFirstItem;
            this.EmailsLogNavigator.MoveLastItem = this.EmailMoveLastItem;
            this.EmailsLogNavigator.MoveNextItem = this.EmailMoveNextItem;
            this.EmailsLogNavigator.MovePreviousItem = this.EmailMovePreviosItem;
            this.EmailsLogNavigator.Name = "EmailsLogNavigator";
            this.EmailsLogNavigator.PositionItem = this.EmailPositionItem;
            this.EmailsLogNavigator.Size = new System.Drawing.Size(819, 25);
            this.EmailsLogNavigator.TabIndex = 10;
            this.EmailsLogNavigator.Text = "bindingNavigator1";
            // 
            // EmailTotalNumberItem
            // 
            this.EmailTotalNumberItem.Name = "EmailTotalNumberItem";
            this.EmailTotalNumberItem.Size = new System.Drawing.Size(35, 22);
            this.EmailTotalNumberItem.Text = "of {0}";
            this.EmailTotalNumberItem.ToolTipText = "Total number of items";
            // 
            // EmailMoveFirstItem
            // 
            this.EmailMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EmailMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("EmailMoveFirstItem.Image")));
            this.EmailMoveFirstItem.Name = "EmailMoveFirstItem";
            this.EmailMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.EmailMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.EmailMoveFirstItem.Text = "Move first";
            // 
            // EmailMovePreviosItem
            // 
            this.EmailMovePreviosItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EmailMovePreviosItem.Image = ((System.Drawing.Image)(resources.GetObject("EmailMovePreviosItem.Image")));
            this.EmailMovePreviosItem.Name = "EmailMovePreviosItem";
            this.EmailMovePreviosItem.RightToLeftAutoMirrorImage = true;
            this.EmailMovePreviosItem.Size = new System.Drawing.Size(23, 22);
            this.EmailMovePreviosItem.Text = "Move previous";
            // 
            // EmailLeftSeparator
            // 
            this.EmailLeftSeparator.Name = "EmailLeftSeparator";
            this.EmailLeftSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // EmailPositionItem
            // 
            this.EmailPositionItem.AccessibleName = "Position";
            this.EmailPositionItem.AutoSize = false;
            this.EmailPositionItem.Name = "EmailPositionItem";
            this.EmailPositionItem.Size = new System.Drawing.Size(50, 21);
            this.EmailPositionItem.Text = "0";
            this.EmailPositionItem.ToolTipText = "Current position";
            // 
            // EmailRightSeparatorItem
            // 
            this.EmailRightSeparatorItem.Name = "EmailRightSeparatorItem";
            this.EmailRightSeparatorItem.Size = new System.Drawing.Size(6, 25);
            // 
            // EmailMoveNextItem
            // 
            this.EmailMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EmailMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("EmailMoveNextItem.Image")));
            this.EmailMoveNextItem.Name = "EmailMoveNextItem";
            this.EmailMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.EmailMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.EmailMoveNextItem.Text = "Move next";
            // 
            // EmailMoveLastItem
            // 
            this.EmailMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EmailMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("EmailMoveLastItem.Image")));
            this.EmailMoveLastItem.Name = "EmailMoveLastItem";
            this.EmailMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.EmailMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.EmailMoveLastItem.Text = "Move last";
            // 
            // ExportToFileButton
            // 
            this.ExportToFileButton.BackColor = System.Drawing.Color.Transparent;
            this.ExportToFileButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.ExportToFileButton.ForeColor = System.Drawing.Color.Black;
            this.ExportToFileButton.Location = new System.Drawing.Point(3, 3);
            this.ExportToFileButton.Name = "ExportToFileButton";
            this.ExportToFileButton.Size = new System.Drawing.Size(95, 23);
            this.ExportToFileButton.TabIndex = 9;
            this.ExportToFileButton.Text = "Export to file";
            this.ExportToFileButton.UseVisualStyleBackColor = false;
            this.ExportToFileButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // RefreshButton
            // 
            this.RefreshButton.BackColor = System.Drawing.Color.Transparent;
            this.RefreshButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.RefreshButton.ForeColor = System.Drawing.Color.Black;
            this.RefreshButton.Location = new System.Drawing.Point(104, 3);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(81, 23);
            this.RefreshButton.TabIndex = 12;
            this.RefreshButton.Text = "Refresh";
            this.RefreshButton.UseVisualStyleBackColor = false;
            this.RefreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // TopFlowLayoutPanel
            // 
            this.TopFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TopFlowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.TopFlowLayoutPanel.Controls.Add(this.ExportToFileButton);
            this.TopFlowLayoutPanel.Controls.Add(this.RefreshButton);
            this.TopFlowLayoutPanel.Location = new System.Drawing.Point(40, 12);
            this.TopFlowLayoutPanel.Name = "TopFlowLayoutPanel";
            this.TopFlowLayoutPanel.Size = new System.Drawing.Size(834, 32);
            this.TopFlowLayoutPanel.TabIndex = 13;
            // 
            // LogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = global::CyraLor.Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(885, 533);
            this.Controls.Add(this.TopFlowLayoutPanel);
            this.Controls.Add(this.LogTabControl);
            this.Name = "LogForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Log";
            this.LogTabControl.ResumeLayout(false);
            this.SignLogTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SignLogDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignLogDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignLogNavigator)).EndInit();
            this.SignLogNavigator.ResumeLayout(false);
            this.SignLogNavigator.PerformLayout();
            this.AuditLogTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AuditLogNavigator)).EndInit();
            this.AuditLogNavigator.ResumeLayout(false);
            this.AuditLogNavigator.PerformLayout();
            this.EmailsLogTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmailsLogNavigator)).EndInit();
            this.EmailsLogNavigator.ResumeLayout(false);
            this.EmailsLogNavigator.PerformLayout();
            this.TopFlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.TabControl LogTabControl;
        private System.Windows.Forms.TabPage SignLogTabPage;
        private System.Windows.Forms.TabPage AuditLogTabPage;
        private System.Windows.Forms.DataGridView AuditLogDataGrid;
        private System.Windows.Forms.BindingNavigator SignLogNavigator;
        private System.Windows.Forms.ToolStripLabel SignTotalNumberItem;
        private System.Windows.Forms.ToolStripButton SignMoveFirstItem;
        private System.Windows.Forms.ToolStripButton SignMovePreviosItem;
        private System.Windows.Forms.ToolStripSeparator SignLeftSeparator;
        private System.Windows.Forms.ToolStripTextBox SignPositionItem;
        private System.Windows.Forms.ToolStripSeparator SignRigntSeparator;
        private System.Windows.Forms.ToolStripButton SignMoveNextItem;
        private System.Windows.Forms.ToolStripButton SignMoveLastItem;
        private System.Windows.Forms.BindingNavigator AuditLogNavigator;
        private System.Windows.Forms.ToolStripLabel AuditTotalNumberItem;
        private System.Windows.Forms.ToolStripButton AuditMoveFirstItem;
        private System.Windows.Forms.ToolStripButton AuditMovePreviosItem;
        private System.Windows.Forms.ToolStripSeparator AuditLeftSeparator;
        private System.Windows.Forms.ToolStripTextBox AuditPositionItem;
        private System.Windows.Forms.ToolStripSeparator AuditRightSeparatorItem;
        private System.Windows.Forms.ToolStripButton AuditMoveNextItem;
        private System.Windows.Forms.ToolStripButton AuditMoveLastItem;
        private System.Windows.Forms.BindingSource SignLogDataSource;
        private System.Windows.Forms.DataGridView SignLogDataGrid;
        private System.Windows.Forms.BindingSource AuditLogDataSource;
        private System.Windows.Forms.Button ExportToFileButton;
        private System.Windows.Forms.TabPage EmailsLogTabPage;
        private System.Windows.Forms.BindingSource EmailsLogDataSource;
        private System.Windows.Forms.BindingNavigator EmailsLogNavigator;
        private System.Windows.Forms.ToolStripLabel EmailTotalNumberItem;
        private System.Windows.Forms.ToolStripButton EmailMoveFirstItem;
        private System.Windows.Forms.ToolStripButton EmailMovePreviosItem;
        private System.Windows.Forms.ToolStripSeparator EmailLeftSeparator;
        private System.Windows.Forms.ToolStripTextBox EmailPositionItem;
        private System.Windows.Forms.ToolStripSeparator EmailRightSeparatorItem;
        private System.Windows.Forms.ToolStripButton EmailMoveNextItem;
        private System.Windows.Forms.ToolStripButton EmailMoveLastItem;
        private System.Windows.Forms.DataGridView EmailsLogDataGrid;
        private System.Windows.Forms.Button RefreshButton;
        private System.Windows.Forms.FlowLayoutPanel TopFlowLayoutPanel;
    }
}
