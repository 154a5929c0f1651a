/*
 * Shows a deactivation code in an editable text box so the user can save it to a text file or
 * close the window. The caller sets the text through SetDeactivation after construction, and
 * saving writes whatever the box holds at the moment of the click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CyraLor
{
    public class DeactivationForm : Form
    {
        private IContainer components;
        private RichTextBox deactivationBox;
        private Button saveButton;
        private Button CloseButton;

        /// <summary>
        /// Needs the constructor to have run first, because InitializeComponent creates
        /// deactivationBox and sets its text to empty.
        /// </summary>
        public void SetDeactivation(string deactivationCode)
        {
            deactivationBox.Text = deactivationCode;
        }
        public DeactivationForm()
        {
            InitializeComponent();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = "deactivate.txt";
            sfd.Filter = "Text files *.txt | *.txt";
            if(sfd.ShowDialog() == DialogResult.OK)
            {
                // Writes the box's current text, so edits made after SetDeactivation are saved
                // too; WriteAllText replaces any existing file at that path.
                File.WriteAllText(sfd.FileName, deactivationBox.Text);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.deactivationBox = new RichTextBox();
            this.saveButton = new Button();
            this.CloseButton = new Button();
            this.SuspendLayout();
            // 
            // deactivationBox
            // 
            this.deactivationBox.BorderStyle = BorderStyle.FixedSingle;
            this.deactivationBox.Location = new Point(13, 13);
            this.deactivationBox.Name = "deactivationBox";
            this.deactivationBox.Size = new Size(421, 79);
            this.deactivationBox.TabIndex = 0;
            this.deactivationBox.Text = "";
            // 
            // saveButton
            // 
            this.saveButton.BackColor = Color.Transparent;
            this.saveButton.BackgroundImage = Resources1.button_grad;
            this.saveButton.FlatAppearance.BorderSize = 0;
            this.saveButton.ForeColor = Color.Black;
            this.saveButton.Location = new Point(136, 106);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(75, 23);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = "Save to file";
            this.saveButton.UseVisualStyleBackColor = false;
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = Color.Transparent;
            this.CloseButton.BackgroundImage = Resources1.button_grad;
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.ForeColor = Color.Black;
            this.CloseButton.Location = new Point(217, 106);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 23);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // DeactivationForm
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(446, 141);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.deactivationBox);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DeactivationForm";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Deactivation Key";
            this.ResumeLayout(false);
        }
    }
}
