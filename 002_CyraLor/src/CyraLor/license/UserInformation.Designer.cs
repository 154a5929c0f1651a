namespace CyraLor.license
{
    partial class UserInformation
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel NewLicenseTableLayoutPanel;
        private System.Windows.Forms.Label CompanyNameLabel;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.TextBox CompanyNametextBox;
        private System.Windows.Forms.TextBox FullNametextBox;
        private System.Windows.Forms.TextBox PhonetextBox;
        private System.Windows.Forms.TextBox EmailtextBox;
        private System.Windows.Forms.Label FullNamelabel;
        private System.Windows.Forms.Label Phonelabel;
        private System.Windows.Forms.Label Emaillabel;


        private System.Windows.Forms.Label UserInformationlabel;
        private System.Windows.Forms.Label MsgToActivateLicenselabel;


        private System.Windows.Forms.Label CommentsLabel;
        private System.Windows.Forms.TextBox CommentsTextBox;
        private System.Windows.Forms.ErrorProvider userInfoErrorProvider;
        private System.Windows.Forms.Button cancelButton;
    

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
            this.NewLicenseTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.CommentsLabel = new System.Windows.Forms.Label();
            this.CompanyNameLabel = new System.Windows.Forms.Label();
            this.CompanyNametextBox = new System.Windows.Forms.TextBox();
            this.FullNametextBox = new System.Windows.Forms.TextBox();
            this.FullNamelabel = new System.Windows.Forms.Label();
            this.UserInformationlabel = new System.Windows.Forms.Label();

            this.Phonelabel = new System.Windows.Forms.Label();
            this.PhonetextBox = new System.Windows.Forms.TextBox();
            this.Emaillabel = new System.Windows.Forms.Label();
            this.EmailtextBox = new System.Windows.Forms.TextBox();
            this.CommentsTextBox = new System.Windows.Forms.TextBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.MsgToActivateLicenselabel = new System.Windows.Forms.Label();
            this.userInfoErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.NewLicenseTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userInfoErrorProvider)).BeginInit();
            this.SuspendLayout();

            this.NewLicenseTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.NewLicenseTableLayoutPanel.ColumnCount = 2;
            this.NewLicenseTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.90792F));
            this.NewLicenseTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.09208F));


            this.NewLicenseTableLayoutPanel.Controls.Add(this.CommentsLabel, 0, 6);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.CompanyNameLabel, 0, 0);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.CompanyNametextBox, 1, 0);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.FullNametextBox, 1, 2);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.FullNamelabel, 0, 2);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.UserInformationlabel, 0, 1);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.Phonelabel, 0, 3);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.PhonetextBox, 1, 3);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.Emaillabel, 0, 4);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.EmailtextBox, 1, 4);
            this.NewLicenseTableLayoutPanel.Controls.Add(this.CommentsTextBox, 1, 6);
            this.NewLicenseTableLayoutPanel.Location = new System.Drawing.Point(13, 66);
            this.NewLicenseTableLayoutPanel.Name = "NewLicenseTableLayoutPanel";
            this.NewLicenseTableLayoutPanel.RowCount = 7;

            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 63.93443F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36.06557F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.NewLicenseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));

            this.NewLicenseTableLayoutPanel.Size = new System.Drawing.Size(436, 230);
            this.NewLicenseTableLayoutPanel.TabIndex = 21;
            // 
            // CommentsLabel
            // 
            this.CommentsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CommentsLabel.Location = new System.Drawing.Point(3, 198);
            this.CommentsLabel.Name = "CommentsLabel";
            this.CommentsLabel.Size = new System.Drawing.Size(119, 23);
            this.CommentsLabel.TabIndex = 15;
            this.CommentsLabel.Text = "  Comments:";
            this.CommentsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CompanyNameLabel
            // 
            this.CompanyNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CompanyNameLabel.Location = new System.Drawing.Point(3, 0);
            this.CompanyNameLabel.Name = "CompanyNameLabel";
            this.CompanyNameLabel.Size = new System.Drawing.Size(119, 23);
            this.CompanyNameLabel.TabIndex = 1;
            this.CompanyNameLabel.Text = "Company name:";
            this.CompanyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // CompanyNametextBox
            //
            this.CompanyNametextBox.Location = new System.Drawing.Point(129, 3);
            this.CompanyNametextBox.Name = "CompanyNametextBox";
            this.CompanyNametextBox.Size = new System.Drawing.Size(304, 20);
            this.CompanyNametextBox.TabIndex = 1;

            //
            // FullNametextBox
            //
            this.FullNametextBox.Location = new System.Drawing.Point(129, 89);
            this.FullNametextBox.Name = "FullNametextBox";
            this.FullNametextBox.Size = new System.Drawing.Size(304, 20);
            this.FullNametextBox.TabIndex = 2;

            //
            // FullNamelabel
            //
            this.FullNamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.FullNamelabel.Location = new System.Drawing.Point(3, 86);
            this.FullNamelabel.Name = "FullNamelabel";
            this.FullNamelabel.Size = new System.Drawing.Size(119, 23);
            this.FullNamelabel.TabIndex = 11;
            this.FullNamelabel.Text = "  Full name:";
            this.FullNamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            //
            //UserInformationlabel
            //
            this.UserInformationlabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.UserInformationlabel.Location = new System.Drawing.Point(3, 55);
            this.UserInformationlabel.Name = "UserInformationlabel";
            this.UserInformationlabel.Size = new System.Drawing.Size(119, 22);
            this.UserInformationlabel.TabIndex = 10;
            this.UserInformationlabel.Text = "User information";
            this.UserInformationlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            //
            // Phonelabel
            //
            this.Phonelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Phonelabel.Location = new System.Drawing.Point(3, 114);
            this.Phonelabel.Name = "Phonelabel";
            this.Phonelabel.Size = new System.Drawing.Size(119, 23);
            this.Phonelabel.TabIndex = 13;
            this.Phonelabel.Text = "  Phone:";
            this.Phonelabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // PhonetextBox
            //
            this.PhonetextBox.Location = new System.Drawing.Point(129, 117);
            this.PhonetextBox.Name = "PhonetextBox";
            this.PhonetextBox.Size = new System.Drawing.Size(304, 20);
            this.PhonetextBox.TabIndex = 4;
            //
            // Emaillabel
            //
            this.Emaillabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Emaillabel.Location = new System.Drawing.Point(3, 141);
            this.Emaillabel.Name = "Emaillabel";
            this.Emaillabel.Size = new System.Drawing.Size(119, 23);
            this.Emaillabel.TabIndex = 14;
            this.Emaillabel.Text = "  Email:";
            this.Emaillabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // EmailtextBox
            //
            this.EmailtextBox.Location = new System.Drawing.Point(129, 144);
            this.EmailtextBox.Name = "EmailtextBox";
            this.EmailtextBox.Size = new System.Drawing.Size(304, 20);
            this.EmailtextBox.TabIndex = 5;

            //
            // CommentsTextBox
            //
            this.CommentsTextBox.Location = new System.Drawing.Point(129, 201);
            this.CommentsTextBox.Name = "CommentsTextBox";
            this.CommentsTextBox.Size = new System.Drawing.Size(304, 20);
            this.CommentsTextBox.TabIndex = 16;
            //
            // SaveButton
            //
            this.SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.SaveButton.BackgroundImage = CyraLor.license.Resources1.button_grad;
            this.SaveButton.FlatAppearance.BorderSize = 0;
            this.SaveButton.ForeColor = System.Drawing.Color.Black;
            this.SaveButton.Location = new System.Drawing.Point(49, 323);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(150, 24);
            this.SaveButton.TabIndex = 6;
            this.SaveButton.Text = "בקש רישיון";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);

            this.MsgToActivateLicenselabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.MsgToActivateLicenselabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.MsgToActivateLicenselabel.Location = new System.Drawing.Point(10, 9);
            this.MsgToActivateLicenselabel.Name = "MsgToActivateLicenselabel";
            this.MsgToActivateLicenselabel.Size = new System.Drawing.Size(439, 23);
            this.MsgToActivateLicenselabel.TabIndex = 15;
            this.MsgToActivateLicenselabel.Text = "MsgToActivateLicense";
            this.MsgToActivateLicenselabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // userInfoErrorProvider
            // 
            this.userInfoErrorProvider.ContainerControl = this;
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.BackgroundImage = global::CyraLor.license.Resources1.button_grad;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.Color.Black;
            this.cancelButton.Location = new System.Drawing.Point(277, 324);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(147, 23);
            this.cancelButton.TabIndex = 35;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // UserInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(461, 360);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.MsgToActivateLicenselabel);
            this.Controls.Add(this.NewLicenseTableLayoutPanel);
            this.Controls.Add(this.SaveButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "UserInformation";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "User Information";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UserInformation_FormClosing);
            this.NewLicenseTableLayoutPanel.ResumeLayout(false);
            this.NewLicenseTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userInfoErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
