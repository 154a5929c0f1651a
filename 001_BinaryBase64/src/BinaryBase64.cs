/*
 * A Windows Forms tool that turns a file's raw bytes into Base64 text and back, using one
 * multiline text box as the only state the handlers share. Main starts the form, and each button
 * handler reads or writes that box. Loading a binary file encodes its bytes into the box; saving
 * to a binary file decodes the box's text back into bytes. The Base64-file and clipboard buttons
 * move the text unchanged, so any edits are checked only when a binary file is saved.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace BinaryBase64
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Converter());
		}
	}

    public class Converter : Form
    {
        private System.ComponentModel.IContainer components;
        private Button loadFileButton;
        private TextBox base64TextBox;
        private Button saveFileButton;
        private Button clearButton;
        private Button loadBase64Button;
        private Button saveBase64Button;
        private Button copyToClipboardButton;
        private Button pasteClipboardButton;

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended until every control is added and wired, so positions are computed
        /// once.
        /// </summary>
        private void InitializeComponent()
        {
            this.loadFileButton = new System.Windows.Forms.Button();
            this.base64TextBox = new System.Windows.Forms.TextBox();
            this.saveFileButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.loadBase64Button = new System.Windows.Forms.Button();
            this.saveBase64Button = new System.Windows.Forms.Button();
            this.copyToClipboardButton = new System.Windows.Forms.Button();
            this.pasteClipboardButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // loadFileButton
            // 
            this.loadFileButton.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.loadFileButton.Location = new System.Drawing.Point(32, 259);
            this.loadFileButton.Name = "loadFileButton";
            this.loadFileButton.Size = new System.Drawing.Size(132, 23);
            this.loadFileButton.TabIndex = 0;
            this.loadFileButton.Text = "Load binary file";
            this.loadFileButton.UseVisualStyleBackColor = true;
            this.loadFileButton.Click += new System.EventHandler(this.loadFileButton_Click);
            // 
            // base64TextBox
            // 
            this.base64TextBox.Location = new System.Drawing.Point(32, 24);
            this.base64TextBox.Multiline = true;
            this.base64TextBox.Name = "base64TextBox";
            this.base64TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.base64TextBox.Size = new System.Drawing.Size(456, 217);
            this.base64TextBox.TabIndex = 1;
            // 
            // saveFileButton
            // 
            this.saveFileButton.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.saveFileButton.Location = new System.Drawing.Point(32, 288);
            this.saveFileButton.Name = "saveFileButton";
            this.saveFileButton.Size = new System.Drawing.Size(132, 23);
            this.saveFileButton.TabIndex = 2;
            this.saveFileButton.Text = "Save to binary file";
            this.saveFileButton.UseVisualStyleBackColor = true;
            this.saveFileButton.Click += new System.EventHandler(this.saveFileButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.clearButton.Location = new System.Drawing.Point(379, 259);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(109, 23);
            this.clearButton.TabIndex = 3;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // loadBase64Button
            // 
            this.loadBase64Button.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.loadBase64Button.Location = new System.Drawing.Point(214, 259);
            this.loadBase64Button.Name = "loadBase64Button";
            this.loadBase64Button.Size = new System.Drawing.Size(132, 23);
            this.loadBase64Button.TabIndex = 4;
            this.loadBase64Button.Text = "Load base64 file";
            this.loadBase64Button.UseVisualStyleBackColor = true;
            this.loadBase64Button.Click += new System.EventHandler(this.loadBase64Button_Click);
            // 
            // saveBase64Button
            // 
            this.saveBase64Button.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.saveBase64Button.Location = new System.Drawing.Point(214, 288);
            this.saveBase64Button.Name = "saveBase64Button";
            this.saveBase64Button.Size = new System.Drawing.Size(132, 23);
            this.saveBase64Button.TabIndex = 5;
            this.saveBase64Button.Text = "Save to base64 file";
            this.saveBase64Button.UseVisualStyleBackColor = true;
            this.saveBase64Button.Click += new System.EventHandler(this.saveBase64Button_Click);
            // 
            // copyToClipboardButton
            // 
            this.copyToClipboardButton.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.copyToClipboardButton.Location = new System.Drawing.Point(379, 288);
            this.copyToClipboardButton.Name = "copyToClipboardButton";
            this.copyToClipboardButton.Size = new System.Drawing.Size(109, 23);
            this.copyToClipboardButton.TabIndex = 7;
            this.copyToClipboardButton.Text = "Copy to clipboard";
            this.copyToClipboardButton.UseVisualStyleBackColor = true;
            this.copyToClipboardButton.Click += new System.EventHandler(this.copyToClipboardButton_Click);
            // 
            // pasteClipboardButton
            // 
            this.pasteClipboardButton.BackgroundImage = global::BinaryBase64.Properties.Resources.button_grad;
            this.pasteClipboardButton.Location = new System.Drawing.Point(379, 317);
            this.pasteClipboardButton.Name = "pasteClipboardButton";
            this.pasteClipboardButton.Size = new System.Drawing.Size(109, 26);
            this.pasteClipboardButton.TabIndex = 8;
            this.pasteClipboardButton.Text = "Paste clipboard";
            this.pasteClipboardButton.UseVisualStyleBackColor = true;
            this.pasteClipboardButton.Click += new System.EventHandler(this.pasteClipboardButton_Click);
            // 
            // Converter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::BinaryBase64.Properties.Resources.main_background1;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(510, 359);
            this.Controls.Add(this.pasteClipboardButton);
            this.Controls.Add(this.copyToClipboardButton);
            this.Controls.Add(this.saveBase64Button);
            this.Controls.Add(this.loadBase64Button);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.saveFileButton);
            this.Controls.Add(this.base64TextBox);
            this.Controls.Add(this.loadFileButton);
            this.Name = "Converter";
            this.Text = "Converter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }


		public Converter()
		{
            InitializeComponent();
		}

        private void loadFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog loadFileDialog = new OpenFileDialog();
            if (loadFileDialog.ShowDialog() == DialogResult.OK)
            {
                byte[] buffer = File.ReadAllBytes(loadFileDialog.FileName);
                // The output has 4 characters for each started 3-byte group, so 3 bytes give 4
                // characters and 4 bytes give 8, ending in "==".
                base64TextBox.Text = Convert.ToBase64String(buffer);
            }
        }

        private void saveFileButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                byte[] buffer;
                try
                {
                    // The text is decoded before any write, so invalid text, such as a stray
                    // non-Base64 character, shows the error and returns without writing the file.
                    buffer = Convert.FromBase64String(base64TextBox.Text);
                }
                catch (FormatException ex)
                {
                    MessageBox.Show(this, ex.Message, "Invalid Base64", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                File.WriteAllBytes(saveFileDialog.FileName, buffer);
            }
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            this.base64TextBox.Text = "";
        }

        private void loadBase64Button_Click(object sender, EventArgs e)
        {
            OpenFileDialog loadBase64Dialog = new OpenFileDialog();
            if (loadBase64Dialog.ShowDialog() == DialogResult.OK)
            {
                // The text is not checked here; any format error only shows up on a binary save.
                base64TextBox.Text = File.ReadAllText(loadBase64Dialog.FileName);
            }
        }

        private void saveBase64Button_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveBase64Dialog = new SaveFileDialog();
            if (saveBase64Dialog.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllText(saveBase64Dialog.FileName, base64TextBox.Text);
            }
        }

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            this.base64TextBox.SelectAll();
        }

        private void copyToClipboardButton_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on an empty string, so an empty box is skipped.
            if (string.IsNullOrEmpty(this.base64TextBox.Text))
            {
                return;
            }
            System.Windows.Forms.Clipboard.SetText(this.base64TextBox.Text, TextDataFormat.Text);
        }

        private void pasteClipboardButton_Click(object sender, EventArgs e)
        {
            // If the clipboard holds no text, GetText returns an empty string, which clears the
            // box.
            this.base64TextBox.Text = System.Windows.Forms.Clipboard.GetText();
        }

    }
}
