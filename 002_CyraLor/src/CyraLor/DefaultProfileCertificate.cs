/*
 * Lets the user confirm a detected signature certificate or pick another from a drop-down,
 * reporting the result through DialogResult and m_selectedCertificateIndex. The caller fills
 * m_certificates and m_selectedCertificateIndex and then calls Init, which loads the hidden combo
 * and selects that index. Choose From List hides the signature label and shows the combo in its
 * place, and each later selection writes the new index back. Set This Signature closes with OK
 * only when an item is selected, and Cancel closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using System.Linq;
using CyraLor.classes;

namespace CyraLor
{
    public class DefaultProfileCertificate : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public List<CertContainer> m_certificates;
        public int m_selectedCertificateIndex;

        private IContainer components;
        private Button setSignatureButton;
        public Label messageLabel;
        private Label label2;
        public Label signatureLabel;
        private Button chooseFromListButton;
        private Button cancelButton;
        private TorreliaUserControls.ComboBoxEx certificatesCombo;

        public void Init()
        {
            certificatesCombo.Visible = false;
            // Entries without a cryptographic provider name are dropped before filling the combo,
            // so the index the caller gives must refer to the filtered list: with three
            // certificates where the first has no provider name, index 0 now means the original
            // second one.
            m_certificates = m_certificates.Where(a => !string.IsNullOrEmpty(a.m_cryptographicProviderName)).ToList();
            foreach (var certificate in m_certificates)
            {
                certificatesCombo.Items.Add(certificate);
            }
            // Setting an index outside the filled items, other than -1, makes the ComboBox throw.
            certificatesCombo.SelectedIndex = m_selectedCertificateIndex;
            certificatesCombo.SelectedIndexChanged += new System.EventHandler(certificatesCombo_SelectedIndexChanged);
        }

        public DefaultProfileCertificate()
        {
            InitializeComponent();
        }

        private void certificatesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_selectedCertificateIndex = certificatesCombo.SelectedIndex;
        }

        private void chooseFromListButton_Click(object sender, EventArgs e)
        {
            signatureLabel.Visible = false;
            certificatesCombo.Visible = true;
        }

        private void setSignatureButton_Click(object sender, EventArgs e)
        {
            if (certificatesCombo.SelectedItem == null)
            {
                return;
            }
            var obj = certificatesCombo.SelectedItem as CertContainer;
            logger.AuditDebug("You've choseen: " + obj.Subject.ToString());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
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
            this.setSignatureButton = new Button();
            this.messageLabel = new Label();
            this.label2 = new Label();
            this.signatureLabel = new Label();
            this.chooseFromListButton = new Button();
            this.cancelButton = new Button();
            this.certificatesCombo = new TorreliaUserControls.ComboBoxEx();
            this.SuspendLayout();
            // 
            // setSignatureButton
            // 
            this.setSignatureButton.BackColor = Color.Transparent;
            this.setSignatureButton.BackgroundImage = Resources1.button_grad;
            this.setSignatureButton.ForeColor = Color.Black;
            this.setSignatureButton.Location = new Point(33, 114);
            this.setSignatureButton.Name = "setSignatureButton";
            this.setSignatureButton.Size = new Size(108, 23);
            this.setSignatureButton.TabIndex = 0;
            this.setSignatureButton.Text = "Set This Signature";
            this.setSignatureButton.UseVisualStyleBackColor = false;
            this.setSignatureButton.Click += new EventHandler(this.setSignatureButton_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.BackColor = Color.Transparent;
            this.messageLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.messageLabel.Location = new Point(33, 28);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(240, 16);
            this.messageLabel.TabIndex = 1;
            this.messageLabel.Text = "No signature was chosen for the  profile";
            // 
            // label2
            // 
            this.label2.BackColor = Color.Transparent;
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new Point(33, 66);
            this.label2.Name = "label2";
            this.label2.Size = new Size(161, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "A signature was detected:";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // signatureLabel
            // 
            this.signatureLabel.BackColor = Color.Khaki;
            this.signatureLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.signatureLabel.Location = new Point(200, 66);
            this.signatureLabel.Name = "signatureLabel";
            this.signatureLabel.Size = new Size(189, 23);
            this.signatureLabel.TabIndex = 3;
            this.signatureLabel.Text = "label3";
            this.signatureLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // chooseFromListButton
            // 
            this.chooseFromListButton.BackColor = Color.Transparent;
            this.chooseFromListButton.BackgroundImage = Resources1.button_grad;
            this.chooseFromListButton.ForeColor = Color.Black;
            this.chooseFromListButton.Location = new Point(147, 114);
            this.chooseFromListButton.Name = "chooseFromListButton";
            this.chooseFromListButton.Size = new Size(126, 23);
            this.chooseFromListButton.TabIndex = 4;
            this.chooseFromListButton.Text = "Choose From List";
            this.chooseFromListButton.UseVisualStyleBackColor = false;
            this.chooseFromListButton.Click += new EventHandler(this.chooseFromListButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = Color.Transparent;
            this.cancelButton.BackgroundImage = Resources1.button_grad;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.ForeColor = Color.Black;
            this.cancelButton.Location = new Point(280, 114);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(109, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // certificatesCombo
            // 
            this.certificatesCombo.DrawMode = DrawMode.OwnerDrawVariable;
            this.certificatesCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.certificatesCombo.FormattingEnabled = true;
            this.certificatesCombo.Location = new Point(201, 67);
            this.certificatesCombo.Name = "certificatesCombo";
            this.certificatesCombo.Size = new Size(188, 21);
            this.certificatesCombo.TabIndex = 6;
            // 
            // DefaultProfileCertificate
            // 
            this.AcceptButton = this.setSignatureButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(406, 152);
            this.Controls.Add(this.certificatesCombo);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.chooseFromListButton);
            this.Controls.Add(this.signatureLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.setSignatureButton);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(422, 191);
            this.MinimumSize = new Size(422, 191);
            this.Name = "DefaultProfileCertificate";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Configure Default Profile";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
