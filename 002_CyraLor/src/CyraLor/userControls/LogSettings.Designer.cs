namespace CyraLor.userControls
{
    partial class LogSettings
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LogSettingsLabel = new System.Windows.Forms.Label();
            this.UseLocalDBRadioButton = new System.Windows.Forms.RadioButton();
            this.UseMSSQLRadioButton = new System.Windows.Forms.RadioButton();
            this.MSSQLSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.TestResultPicture = new System.Windows.Forms.PictureBox();
            this.TestConnectionButton = new System.Windows.Forms.Button();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.UsernameTextBox = new System.Windows.Forms.TextBox();
            this.UsernameLabel = new System.Windows.Forms.Label();
            this.UseWindowsAuthenticationCheckBox = new System.Windows.Forms.CheckBox();
            this.DatabaseTextBox = new System.Windows.Forms.TextBox();
            this.DatabaseLabel = new System.Windows.Forms.Label();
            this.SqlServerLabel = new System.Windows.Forms.Label();
            this.ServerTextBox = new System.Windows.Forms.TextBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.MSSQLSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TestResultPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // LogSettingsLabel
            // 
            this.LogSettingsLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
            this.LogSettingsLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.LogSettingsLabel.ForeColor = System.Drawing.Color.White;
            this.LogSettingsLabel.Location = new System.Drawing.Point(11, 10);
            this.LogSettingsLabel.Name = "LogSettingsLabel";
            this.LogSettingsLabel.Size = new System.Drawing.Size(528, 23);
            this.LogSettingsLabel.TabIndex = 52;
            this.LogSettingsLabel.Text = "Log Settings";
            this.LogSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UseLocalDBRadioButton
            // 
            this.UseLocalDBRadioButton.Location = new System.Drawing.Point(11, 66);
            this.UseLocalDBRadioButton.Name = "UseLocalDBRadioButton";
            this.UseLocalDBRadioButton.Size = new System.Drawing.Size(527, 17);
            this.UseLocalDBRadioButton.TabIndex = 53;
            this.UseLocalDBRadioButton.TabStop = true;
            this.UseLocalDBRadioButton.Text = "Use local DB";
            this.UseLocalDBRadioButton.UseVisualStyleBackColor = true;
            this.UseLocalDBRadioButton.CheckedChanged += new System.EventHandler(this.USE_LOCAL_DB__Radio_CheckedChanged);
            // 
            // UseMSSQLRadioButton
            // 
            this.UseMSSQLRadioButton.Location = new System.Drawing.Point(11, 103);
            this.UseMSSQLRadioButton.Name = "UseMSSQLRadioButton";
            this.UseMSSQLRadioButton.Size = new System.Drawing.Size(527, 22);
            this.UseMSSQLRadioButton.TabIndex = 54;
            this.UseMSSQLRadioButton.TabStop = true;
            this.UseMSSQLRadioButton.Text = "Use MSSQL";
            this.UseMSSQLRadioButton.UseVisualStyleBackColor = true;
            this.UseMSSQLRadioButton.CheckedChanged += new System.EventHandler(this.USE_MSSQL__Radio_CheckedChanged);
            // 
            // MSSQLSettingsGroupBox
            // 
            this.MSSQLSettingsGroupBox.Controls.Add(this.TestResultPicture);
            this.MSSQLSettingsGroupBox.Controls.Add(this.TestConnectionButton);
            this.MSSQLSettingsGroupBox.Controls.Add(this.PasswordTextBox);
            this.MSSQLSettingsGroupBox.Controls.Add(this.PasswordLabel);
            this.MSSQLSettingsGroupBox.Controls.Add(this.UsernameTextBox);
            this.MSSQLSettingsGroupBox.Controls.Add(this.UsernameLabel);
            this.MSSQLSettingsGroupBox.Controls.Add(this.UseWindowsAuthenticationCheckBox);
            this.MSSQLSettingsGroupBox.Controls.Add(this.DatabaseTextBox);
            this.MSSQLSettingsGroupBox.Controls.Add(this.DatabaseLabel);
            this.MSSQLSettingsGroupBox.Controls.Add(this.SqlServerLabel);
            this.MSSQLSettingsGroupBox.Controls.Add(this.ServerTextBox);
            this.MSSQLSettingsGroupBox.Location = new System.Drawing.Point(9, 140);
            this.MSSQLSettingsGroupBox.Name = "MSSQLSettingsGroupBox";
            this.MSSQLSettingsGroupBox.Size = new System.Drawing.Size(529, 264);
            this.MSSQLSettingsGroupBox.TabIndex = 55;
            this.MSSQLSettingsGroupBox.TabStop = false;
            this.MSSQLSettingsGroupBox.Text = "MSSQL Settings";
            // 
            // TestResultPicture
            // 
            this.TestResultPicture.BackgroundImage = global::CyraLor.Resources1.sendSuccess;
            this.TestResultPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.TestResultPicture.Location = new System.Drawing.Point(283, 226);
            this.TestResultPicture.Name = "TestResultPicture";
            this.TestResultPicture.Size = new System.Drawing.Size(23, 22);
            this.TestResultPicture.TabIndex = 64;
            this.TestResultPicture.TabStop = false;
            this.TestResultPicture.Visible = false;
            // 
            // TestConnectionButton
            // 
            this.TestConnectionButton.BackColor = System.Drawing.Color.Transparent;
            this.TestConnectionButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.TestConnectionButton.ForeColor = System.Drawing.Color.Black;
            this.TestConnectionButton.Location = new System.Drawing.Point(145, 226);
            this.TestConnectionButton.Name = "TestConnectionButton";
            this.TestConnectionButton.Size = new System.Drawing.Size(118, 23);
            this.TestConnectionButton.TabIndex = 63;
            this.TestConnectionButton.Text = "Test Connection";
            this.TestConnectionButton.UseVisualStyleBackColor = false;
            this.TestConnectionButton.Click += new System.EventHandler(this.TEST_CONNECTION__Button_Click);
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(145, 187);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.PasswordChar = '*';
            this.PasswordTextBox.Size = new System.Drawing.Size(273, 20);
            this.PasswordTextBox.TabIndex = 8;
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.Location = new System.Drawing.Point(20, 185);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(98, 22);
            this.PasswordLabel.TabIndex = 7;
            this.PasswordLabel.Text = "Password";
            this.PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UsernameTextBox
            // 
            this.UsernameTextBox.Location = new System.Drawing.Point(145, 147);
            this.UsernameTextBox.Name = "UsernameTextBox";
            this.UsernameTextBox.Size = new System.Drawing.Size(273, 20);
            this.UsernameTextBox.TabIndex = 6;
            // 
            // UsernameLabel
            // 
            this.UsernameLabel.Location = new System.Drawing.Point(20, 145);
            this.UsernameLabel.Name = "UsernameLabel";
            this.UsernameLabel.Size = new System.Drawing.Size(98, 22);
            this.UsernameLabel.TabIndex = 5;
            this.UsernameLabel.Text = "Username";
            this.UsernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UseWindowsAuthenticationCheckBox
            // 
            this.UseWindowsAuthenticationCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.UseWindowsAuthenticationCheckBox.Location = new System.Drawing.Point(20, 110);
            this.UseWindowsAuthenticationCheckBox.Name = "UseWindowsAuthenticationCheckBox";
            this.UseWindowsAuthenticationCheckBox.Size = new System.Drawing.Size(398, 19);
            this.UseWindowsAuthenticationCheckBox.TabIndex = 4;
            this.UseWindowsAuthenticationCheckBox.Text = "Use Windows Authentication";
            this.UseWindowsAuthenticationCheckBox.UseVisualStyleBackColor = false;
            this.UseWindowsAuthenticationCheckBox.CheckedChanged += new System.EventHandler(this.USE_WINDOWS_AUTHENTICATION__Checkbox_CheckedChanged);
            // 
            // DatabaseTextBox
            // 
            this.DatabaseTextBox.Location = new System.Drawing.Point(145, 72);
            this.DatabaseTextBox.Name = "DatabaseTextBox";
            this.DatabaseTextBox.Size = new System.Drawing.Size(273, 20);
            this.DatabaseTextBox.TabIndex = 3;
            // 
            // DatabaseLabel
            // 
            this.DatabaseLabel.Location = new System.Drawing.Point(20, 70);
            this.DatabaseLabel.Name = "DatabaseLabel";
            this.DatabaseLabel.Size = new System.Drawing.Size(98, 22);
            this.DatabaseLabel.TabIndex = 2;
            this.DatabaseLabel.Text = "Database";
            this.DatabaseLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SqlServerLabel
            // 
            this.SqlServerLabel.Location = new System.Drawing.Point(20, 30);
            this.SqlServerLabel.Name = "SqlServerLabel";
            this.SqlServerLabel.Size = new System.Drawing.Size(98, 22);
            this.SqlServerLabel.TabIndex = 1;
            this.SqlServerLabel.Text = "SQL Server";
            this.SqlServerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ServerTextBox
            // 
            this.ServerTextBox.Location = new System.Drawing.Point(145, 32);
            this.ServerTextBox.Name = "ServerTextBox";
            this.ServerTextBox.Size = new System.Drawing.Size(273, 20);
            this.ServerTextBox.TabIndex = 0;
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.SaveButton.ForeColor = System.Drawing.Color.Black;
            this.SaveButton.Location = new System.Drawing.Point(11, 423);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(138, 23);
            this.SaveButton.TabIndex = 62;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SAVE__Button_Click);
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.ContainerControl = this;
            // 
            // LogSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.MSSQLSettingsGroupBox);
            this.Controls.Add(this.UseMSSQLRadioButton);
            this.Controls.Add(this.UseLocalDBRadioButton);
            this.Controls.Add(this.LogSettingsLabel);
            this.Name = "LogSettings";
            this.Size = new System.Drawing.Size(548, 475);
            this.MSSQLSettingsGroupBox.ResumeLayout(false);
            this.MSSQLSettingsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TestResultPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label LogSettingsLabel;
        private System.Windows.Forms.RadioButton UseLocalDBRadioButton;
        private System.Windows.Forms.RadioButton UseMSSQLRadioButton;
        private System.Windows.Forms.GroupBox MSSQLSettingsGroupBox;
        private System.Windows.Forms.Label SqlServerLabel;
        private System.Windows.Forms.TextBox ServerTextBox;
        private System.Windows.Forms.CheckBox UseWindowsAuthenticationCheckBox;
        private System.Windows.Forms.TextBox DatabaseTextBox;
        private System.Windows.Forms.Label DatabaseLabel;
        private System.Windows.Forms.TextBox PasswordTextBox;
        private System.Windows.Forms.Label PasswordLabel;
        private System.Windows.Forms.TextBox UsernameTextBox;
        private System.Windows.Forms.Label UsernameLabel;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Button TestConnectionButton;
        private System.Windows.Forms.ErrorProvider ErrorProvider;
        private System.Windows.Forms.PictureBox TestResultPicture;
    }
}
