/*
 * Edits the web service settings stored as attributes of the webservice element in the local
 * config XML. The constructor reads port, ip and isEnabled into the controls, and Apply writes
 * them back, creating the element when absent. Hosting is started or stopped only when the enabled
 * flag actually changes. The checkbox handler makes the port and IP fields editable only while the
 * service is enabled.
 */
using System;
using System.Windows.Forms;
using CyraLor.classes;
using System.Xml;


namespace CyraLor
{
	public class WebServices : System.Windows.Forms.UserControl
	{


        private System.ComponentModel.IContainer components;


        public WebServices()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			Translator.TranslateControl(WebServicesLabel, "WEBSERVICES");
			Translator.TranslateControl(EnableWebServicesLabel, "ENABLE_WEB_SERVICE");
			Translator.TranslateControl(HttpPortLabel, "TCP_PORT");
			Translator.TranslateControl(IpAddressLabel, "IP_ADDRESS");
			Translator.TranslateControl(ApplyButton, "APPLY");

			Translator.TranslateDirection(TableLayoutPanel);
			XmlNode node = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//webservice");  
			if(node != null)
			{
			//Set ports
				WebServicePortNumeric.Value = Int32.Parse(SafeXML.GetAttributeValue(node, "port", "8001"));
				ipTextBox.Text = SafeXML.GetAttributeValue(node, "ip", "127.0.0.1");
				EnableWebServiceCheckBox.Checked = SafeXML.GetAttributeValue(node, "isEnabled", "0") == "1" ? true : false;
			}
		}
		private void ApplyWebServiceButton_Click(object sender, System.EventArgs e)
		{
			XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
			XmlNode node = doc.SelectSingleNode("//webservice");
			if(node == null)
			{
				node = doc.CreateElement("webservice");
				if(doc.DocumentElement != null)
					doc.DocumentElement.AppendChild(node);
			}
			//check status changed
			string status = SafeXML.GetAttributeValue(node,"isEnabled", "0");
			SafeXML.SetAttributeValue(node, "port", System.Convert.ToInt32(WebServicePortNumeric.Value).ToString());
			SafeXML.SetAttributeValue(node, "isEnabled", EnableWebServiceCheckBox.Checked ? "1" : "0");
			SafeXML.SetAttributeValue(node, "ip", ipTextBox.Text);
			doc.Save(CTLocalSettings.GetLocalConfigPath());
			// Hosting starts only on a 0→1 change and stops only on a 1→0 change. Editing the port
			// or IP while the service stays enabled saves the new values but does not restart
			// hosting.
			if(status != node.Attributes["isEnabled"].Value && EnableWebServiceCheckBox.Checked == true)
            {
                    
				WebService.InitializeWCFHosting();
            }
                
			else if(status != node.Attributes["isEnabled"].Value && EnableWebServiceCheckBox.Checked == false)
				WebService.StopWCFHosting();
            
		}
		private void Check_CheckedChanged(object sender, EventArgs e)
		{
			if(sender is CheckBox) 
			{
				CheckBox checkbox = sender as CheckBox;
				// The handler matches the sender by control name, so only this checkbox toggles
				// whether the port and IP fields can be edited.
				if(checkbox.Name.Equals("EnableWebServiceCheckBox"))
				{
					WebServicePortNumeric.Enabled = checkbox.Checked;
					ipTextBox.Enabled = checkbox.Checked;
				}
			}
		}

        #region Component Designer generated code


        private Label WebServicesLabel;
        private Label HttpPortLabel;
        private NumericUpDown WebServicePortNumeric;
        private Button ApplyButton;
        private Label EnableWebServicesLabel;
        private CheckBox EnableWebServiceCheckBox;
        private Label IpAddressLabel;
        private TextBox ipTextBox;
        private TableLayoutPanel TableLayoutPanel;


        #region Component Designer generated code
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
            this.WebServicesLabel = new System.Windows.Forms.Label();
            this.HttpPortLabel = new System.Windows.Forms.Label();
            this.WebServicePortNumeric = new System.Windows.Forms.NumericUpDown();
            this.ipTextBox = new System.Windows.Forms.TextBox();
            this.IpAddressLabel = new System.Windows.Forms.Label();
            this.EnableWebServicesLabel = new System.Windows.Forms.Label();
            this.EnableWebServiceCheckBox = new System.Windows.Forms.CheckBox();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.WebServicePortNumeric)).BeginInit();
            this.TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            //
            //WebServicesLabel
            //
            this.WebServicesLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(110)))), ((int)(((byte)(149)))));
            this.WebServicesLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.WebServicesLabel.ForeColor = System.Drawing.Color.White;
            this.WebServicesLabel.Location = new System.Drawing.Point(20, 11);
            this.WebServicesLabel.Name = "WebServicesLabel";
            this.WebServicesLabel.Size = new System.Drawing.Size(511, 23);
            this.WebServicesLabel.TabIndex = 52;
            this.WebServicesLabel.Text = "Web Services";
            this.WebServicesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            //HttpPortLabel
            //
            this.HttpPortLabel.Location = new System.Drawing.Point(3, 37);
            this.HttpPortLabel.Name = "HttpPortLabel";
            this.HttpPortLabel.Size = new System.Drawing.Size(173, 26);
            this.HttpPortLabel.TabIndex = 54;
            this.HttpPortLabel.Text = "TCP Port";
            this.HttpPortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //WebServicePortNumeric
            //
            this.WebServicePortNumeric.Location = new System.Drawing.Point(182, 40);
            this.WebServicePortNumeric.Maximum = new decimal(new int[] {
            65400,
            0,
            0,
            0});
            this.WebServicePortNumeric.Name = "WebServicePortNumeric";
            this.WebServicePortNumeric.Size = new System.Drawing.Size(70, 20);
            this.WebServicePortNumeric.TabIndex = 56;
            this.WebServicePortNumeric.Value = new decimal(new int[] {
            7000,
            0,
            0,
            0});
            //
            //ipTextBox
            //
            this.ipTextBox.Location = new System.Drawing.Point(182, 77);
            this.ipTextBox.Name = "ipTextBox";
            this.ipTextBox.Size = new System.Drawing.Size(146, 20);
            this.ipTextBox.TabIndex = 55;
            this.ipTextBox.Text = "localhost";
            //
            //IpAddressLabel
            //
            this.IpAddressLabel.Location = new System.Drawing.Point(3, 74);
            this.IpAddressLabel.Name = "IpAddressLabel";
            this.IpAddressLabel.Size = new System.Drawing.Size(173, 26);
            this.IpAddressLabel.TabIndex = 54;
            this.IpAddressLabel.Text = "IP address";
            this.IpAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //EnableWebServicesLabel
            //
            this.EnableWebServicesLabel.Location = new System.Drawing.Point(3, 0);
            this.EnableWebServicesLabel.Name = "EnableWebServicesLabel";
            this.EnableWebServicesLabel.Size = new System.Drawing.Size(173, 26);
            this.EnableWebServicesLabel.TabIndex = 54;
            this.EnableWebServicesLabel.Text = "Enable Web Service";
            this.EnableWebServicesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //EnableWebServiceCheckBox
            //
            this.EnableWebServiceCheckBox.AutoSize = true;
            this.EnableWebServiceCheckBox.Location = new System.Drawing.Point(182, 8);
            this.EnableWebServiceCheckBox.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.EnableWebServiceCheckBox.Name = "EnableWebServiceCheckBox";
            this.EnableWebServiceCheckBox.Size = new System.Drawing.Size(15, 14);
            this.EnableWebServiceCheckBox.TabIndex = 55;
            this.EnableWebServiceCheckBox.UseVisualStyleBackColor = true;
            this.EnableWebServiceCheckBox.CheckedChanged += new System.EventHandler(this.Check_CheckedChanged);
            //
            //ApplyButton
            //
            this.ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.ApplyButton.BackgroundImage = global::CyraLor.Resources1.button_grad;
            this.ApplyButton.ForeColor = System.Drawing.Color.Black;
            this.ApplyButton.Location = new System.Drawing.Point(20, 359);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(109, 23);
            this.ApplyButton.TabIndex = 53;
            this.ApplyButton.Text = "Apply";
            this.ApplyButton.UseVisualStyleBackColor = false;
            this.ApplyButton.Click += new System.EventHandler(this.ApplyWebServiceButton_Click);
            //
            //TableLayoutPanel
            //
            this.TableLayoutPanel.ColumnCount = 3;
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.09203F));
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.90797F));
            this.TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 109F));
            this.TableLayoutPanel.Controls.Add(this.EnableWebServicesLabel, 0, 0);
            this.TableLayoutPanel.Controls.Add(this.ipTextBox, 1, 2);
            this.TableLayoutPanel.Controls.Add(this.EnableWebServiceCheckBox, 1, 0);
            this.TableLayoutPanel.Controls.Add(this.IpAddressLabel, 0, 2);
            this.TableLayoutPanel.Controls.Add(this.WebServicePortNumeric, 1, 1);
            this.TableLayoutPanel.Controls.Add(this.HttpPortLabel, 0, 1);
            this.TableLayoutPanel.Location = new System.Drawing.Point(24, 53);
            this.TableLayoutPanel.Name = "TableLayoutPanel";
            this.TableLayoutPanel.RowCount = 3;
            this.TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel.Size = new System.Drawing.Size(507, 111);
            this.TableLayoutPanel.TabIndex = 57;
            //
            //WebServices
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.TableLayoutPanel);
            this.Controls.Add(this.WebServicesLabel);
            this.Controls.Add(this.ApplyButton);
            this.Name = "WebServices";
            this.Size = new System.Drawing.Size(548, 398);
            ((System.ComponentModel.ISupportInitialize)(this.WebServicePortNumeric)).EndInit();
            this.TableLayoutPanel.ResumeLayout(false);
            this.TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
