/*
 * Shows the images in the user's config images folder as clickable thumbnails and records the one
 * the user picks. On load it first copies in any shipped images the folder lacks, then lists its
 * .jpg, .jpeg, .png and .gif files, each in a 100 by 100 zoomed picture box tagged with its path
 * and given its own Delete menu. Clicking a thumbnail borders it and stores its path in
 * m_selectedImage. Upload copies a file into the folder under a new GUID name, delete removes one,
 * and both rebuild the list by running the load handler again. ChooseForDefaultProfiles drives the
 * dialog and writes the chosen file name into the Default profiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    internal class ImageChooser : Form
    {
        private static Logger logger = LogManager.GetLogger("ImageChooser");

        private IContainer components;
        private Label ChooseImageLabel;
        private Button OkButton;
        private FlowLayoutPanel imagesFlowPanel;
        /// <summary>
        /// Declared with new, so inside this class CancelButton names this button field rather than
        /// the Form property of the same name; InitializeComponent assigns only the field.
        /// </summary>
        private new Button CancelButton;
        private Button UploadButton;
        private ContextMenuStrip deleteContextMenu;
        private ToolStripMenuItem deleteToolStripMenuItem;

        /// <summary>
        /// Full path from the clicked thumbnail's Tag; it stays empty until a thumbnail is clicked,
        /// so pressing OK without a click leaves it empty.
        /// </summary>
        public string m_selectedImage = string.Empty;
        /// <summary>
        /// Set by the caller before showing the dialog; only its file name is compared, to refuse
        /// deleting the image in use.
        /// </summary>
        public string CurrentImage = string.Empty;

        /// <summary>
        /// Translation runs after InitializeComponent because the controls passed to it are created
        /// there.
        /// </summary>
        public ImageChooser()
        {
            InitializeComponent();
            Translator.TranslateControl(ChooseImageLabel, "CHOOSE_IMAGE");
            Translator.TranslateControl(OkButton, "OK");
            Translator.TranslateControl(CancelButton, "CANCEL");
            Translator.TranslateControl(UploadButton, "UPLOAD");
        }

        #region Assembly Attribute Accessors

        public string AssemblyTitle {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0) {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public string AssemblyDescription {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        /// <summary>
        /// From the main window: the picked image becomes the signature image of the "Default"
        /// profiles that have one (pdf, word, excel), stored by file name as in the images folder.
        /// </summary>
        internal static void ChooseForDefaultProfiles(IWin32Window owner)
        {
            ProfileXML pdfDefault = ProfileXML.GetProfile("Default", "pdf");
            using (ImageChooser chooser = new ImageChooser())
            {
                // The current image comes from the pdf Default profile only, and a non-null result
                // is cast to PDFProfileXML to read its image.
                chooser.CurrentImage = pdfDefault == null ? string.Empty : ((PDFProfileXML)pdfDefault).image;
                // Nothing is saved when the dialog is cancelled, or when OK is pressed without a
                // thumbnail having been clicked.
                if (chooser.ShowDialog(owner) != DialogResult.OK || string.IsNullOrEmpty(chooser.m_selectedImage))
                    return;
                foreach (string type in new[] { "pdf", "word", "excel" })
                {
                    // A type with no profile named Default is skipped, not created.
                    if (!ProfileXML.GetProfileNames(type).Contains("Default"))
                        continue;
                    ProfileXML profile = ProfileXML.GetProfile("Default", type);
                    // Only the file name is stored, so a pick of ...\images\a1.png is saved as
                    // a1.png and the folder is dropped.
                    profile.SetField("image", Path.GetFileName(chooser.m_selectedImage));
                    profile.Save();
                }
            }
        }

        private void OK__Button_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and ShowDialog then returns this
            // value.
            DialogResult = DialogResult.OK;
        }

        private void CANCEL__Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void ImageChooser_Load(object sender, EventArgs e)
        {
            this.Text = Program.s_ResourceManager.GetString("CHOOSE_IMAGE");
            try
            {
                List<string> files = new List<string>();
                List<string> jpegFiles = new List<string>();
                List<string> pngFiles = new List<string>();
                List<string> gifFiles = new List<string>();
                 
                // defaultPath holds the shipped images and dest is the folder the dialog lists. If
                // defaultPath is missing, nothing is copied.
                var defaultPath = Path.Combine(CTLocalSettings.GetWorkingDir(), "images");
                // dest is the folder the dialog lists; it is created if absent so the later file
                // listings have a folder to read.
                var dest = Path.Combine(CTLocalSettings.GetConfigDir(), "images");
                if (!Directory.Exists(dest))
                {
                    Directory.CreateDirectory(dest);
                }
                var defaultPics = Directory.Exists(defaultPath) ? Directory.GetFiles(defaultPath) : new string[0];
                foreach (var pic in defaultPics)
                {
                    // Only files missing from dest are copied, so a file of the same name already
                    // there is kept as it is on every load.
                    if (!File.Exists(Path.Combine(dest, Path.GetFileName(pic))))
                    {
                        try
                        {
                            File.Copy(pic, Path.Combine(dest, Path.GetFileName(pic)), true);
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is logged and the remaining files are still tried.
                            logger.AuditError(ex);
                        }

                    }                    
                }
                if (Directory.Exists(dest))
                {
                    // Files are grouped by extension: all .jpg and .jpeg first, then .png, then
                    // .gif, each group in the order GetFiles returns.
                    jpegFiles.AddRange(Directory.GetFiles(dest, "*.jpg"));
                    jpegFiles.AddRange(Directory.GetFiles(dest, "*.jpeg"));
                    pngFiles.AddRange(Directory.GetFiles(dest, "*.png"));
                    gifFiles.AddRange(Directory.GetFiles(dest, "*.gif"));
                }
                files.Clear();
                // This handler also runs again after upload and delete, so the old thumbnails are
                // removed first; without this each reload would add a second copy of every image.
                imagesFlowPanel.Controls.Clear();
                files.AddRange(jpegFiles);
                files.AddRange(pngFiles);
                files.AddRange(gifFiles);
                foreach (var image in files.ToArray())
                {
                    PictureBox pBox = new PictureBox();
                    try
                    {
                        // Decoding from an in-memory copy rather than from the path keeps the file
                        // itself from being held open by the Image, so it can still be deleted or
                        // replaced while shown.
                        var bytes = File.ReadAllBytes(image);
                        var ms = new MemoryStream(bytes);
                        pBox.Image = Image.FromStream(ms, true, false);
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to read or decode is logged and skipped, and its
                        // unused picture box is disposed.
                        logger.Error(ex);
                        pBox.Dispose();
                        continue;
                    }
                    pBox.BackColor = Color.Transparent;

                    // The full path travels in Tag, where picBox_Click reads it as the selection.
                    pBox.Tag = image;
                    pBox.SizeMode = PictureBoxSizeMode.Zoom;
                    pBox.Width = 100;
                    pBox.Height = 100;
                    pBox.Click += picBox_Click;
                    // Each thumbnail gets its own context menu, and its item carries the same path
                    // so the delete handler knows which file to remove.
                    ToolStripItem menuItem = new ToolStripMenuItem(@"Delete");
                    menuItem.Tag = image;
                    menuItem.Click += (obj, ea) => 
                    {
                        var imgPath = (string)menuItem.Tag;
                        // Only file names are compared, so a bare name in CurrentImage, the form
                        // ChooseForDefaultProfiles stores, still matches a full listed path.
                        if (Path.GetFileName(imgPath) == Path.GetFileName(CurrentImage))
                        {
                            Message.Show("Cannot delete active image");
                            return;
                        }
                   
                        // Deletion is refused when the image path contains, as a substring, the
                        // directory of the global config path.
                        if (imgPath.Contains(Path.GetDirectoryName(CTLocalSettings.GetGlobalConfigPath())))
                        {
                            Message.Show("Cannot delete an image from a default set");
                            return;
                        }
                        if (File.Exists(imgPath))
                        {
                            try
                            {
                                // A failed delete is logged, and the step below and the reload
                                // still run.
                                File.Delete(imgPath);
                            }
                            catch (Exception ex)
                            {
                                logger.AuditError(ex);
                            }

                        }

                        // A file of the same name placed directly in the config dir, outside its
                        // images folder, is deleted as well if present.
                        var screenSaver = Path.Combine(CTLocalSettings.GetConfigDir(), Path.GetFileName(imgPath));

                        if (File.Exists(screenSaver))
                        {
                            try
                            {
                                File.Delete(screenSaver);
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                            }

                        }
                        // The list is rebuilt so the deleted image disappears from the panel.
                        ImageChooser_Load(null, null);
                        
                    };

                    var menu = new ContextMenuStrip();
                    menu.Items.Add(menuItem);
                    pBox.ContextMenuStrip = menu;

                    imagesFlowPanel.Controls.Add(pBox);


                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-file handlers, such as creating or listing the
                // folder, is logged and leaves the panel with whatever thumbnails were added so
                // far.
                logger.Error(ex);
            }
        }
        /// <summary>
        /// Keeps a single selection: every other thumbnail loses its border, then the clicked one
        /// gets a single border and its path becomes the selection.
        /// </summary>
        private void picBox_Click(object sender, EventArgs e)
        {
            var picBox = sender as PictureBox;

            foreach (Control c in imagesFlowPanel.Controls)
            {
                if (c is PictureBox && c != picBox && (c as PictureBox).BorderStyle != BorderStyle.None)
                {
                    (c as PictureBox).BorderStyle = BorderStyle.None;
                }
            }
            if (picBox.BorderStyle != BorderStyle.FixedSingle) picBox.BorderStyle = BorderStyle.FixedSingle;
            m_selectedImage = picBox.Tag as string;
        }

        private void UPLOAD__Button_Click(object sender, EventArgs e)
        {
            OpenFileDialog opendialog = new OpenFileDialog();
            // Without "All files" in the filter the dialog shows only these four image types,
            // matching the types the load handler lists.
            opendialog.Filter = @"Images (*png,*.gif,*.jpeg,*.jpg) | *.png;*.jpg;*.jpeg;*.gif";
            if (opendialog.ShowDialog() == DialogResult.OK && File.Exists(opendialog.FileName))
            {
                var dest = Path.Combine(CTLocalSettings.GetConfigDir(), "images");
                if(!Directory.Exists(dest))
                {
                    Directory.CreateDirectory(dest);
                }
                // The copy gets a fresh GUID name with the source's extension, so photo.PNG
                // becomes <guid>.PNG; uploads never overwrite an existing image and the same file
                // can be uploaded twice.
                var newPath = Path.Combine(dest, Path.ChangeExtension(Guid.NewGuid().ToString("D"), Path.GetExtension(opendialog.FileName)));
                try
                {
                    File.Copy(opendialog.FileName, newPath, true);
                    // The reload sits inside the try, so a failure in either the copy or the
                    // refresh is logged instead of escaping the click handler.
                    ImageChooser_Load(null, null);
                }
                catch(Exception ex)
                {
                    logger.Error(ex);
                }

            }
           
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(sender.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // components holds deleteContextMenu, which InitializeComponent creates with it,
                // so disposing components disposes that menu too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ChooseImageLabel = new Label();
            this.OkButton = new Button();
            this.imagesFlowPanel = new FlowLayoutPanel();
            this.CancelButton = new Button();
            this.UploadButton = new Button();
            this.deleteContextMenu = new ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.deleteContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChooseImageLabel
            // 
            this.ChooseImageLabel.BackColor = Color.Transparent;
            this.ChooseImageLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ChooseImageLabel.Location = new Point(3, 9);
            this.ChooseImageLabel.Name = "ChooseImageLabel";
            this.ChooseImageLabel.Size = new Size(462, 23);
            this.ChooseImageLabel.TabIndex = 1;
            this.ChooseImageLabel.Text = "Choose an image";
            // 
            // OkButton
            // 
            this.OkButton.BackColor = Color.Transparent;
            this.OkButton.BackgroundImage = Resources1.button_grad;
            this.OkButton.ForeColor = Color.Black;
            this.OkButton.Location = new Point(98, 331);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new EventHandler(this.OK__Button_Click);
            // 
            // imagesFlowPanel
            // 
            this.imagesFlowPanel.AutoScroll = true;
            this.imagesFlowPanel.BackColor = Color.White;
            this.imagesFlowPanel.BorderStyle = BorderStyle.FixedSingle;
            this.imagesFlowPanel.Location = new Point(7, 46);
            this.imagesFlowPanel.Name = "imagesFlowPanel";
            this.imagesFlowPanel.Size = new Size(458, 267);
            this.imagesFlowPanel.TabIndex = 5;
            // 
            // CancelButton
            // 
            this.CancelButton.BackColor = Color.Transparent;
            this.CancelButton.BackgroundImage = Resources1.button_grad;
            this.CancelButton.DialogResult = DialogResult.Cancel;
            this.CancelButton.ForeColor = Color.Black;
            this.CancelButton.Location = new Point(179, 331);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new Size(75, 23);
            this.CancelButton.TabIndex = 6;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new EventHandler(this.CANCEL__Button_Click);
            // 
            // UploadButton
            // 
            this.UploadButton.BackColor = Color.Transparent;
            this.UploadButton.BackgroundImage = Resources1.button_grad;
            this.UploadButton.ForeColor = Color.Black;
            this.UploadButton.Location = new Point(260, 331);
            this.UploadButton.Name = "UploadButton";
            this.UploadButton.Size = new Size(75, 23);
            this.UploadButton.TabIndex = 7;
            this.UploadButton.Text = "Upload";
            this.UploadButton.UseVisualStyleBackColor = false;
            this.UploadButton.Click += new EventHandler(this.UPLOAD__Button_Click);
            // 
            // deleteContextMenu
            // 
            this.deleteContextMenu.Items.AddRange(new ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this.deleteContextMenu.Name = "deleteContextMenu";
            this.deleteContextMenu.Size = new Size(153, 48);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new Size(152, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // ImageChooser
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(482, 366);
            this.Controls.Add(this.UploadButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.imagesFlowPanel);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.ChooseImageLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageChooser";
            this.Padding = new Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Choose an image";
            this.Load += new EventHandler(this.ImageChooser_Load);
            this.deleteContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
