/*
 * Shows a PDF as a vertical stack of rendered page images inside a hosted WPF canvas, lets the
 * user place a signature picture over it, and turns the picture's canvas position back into PDF
 * page coordinates. LoadFile reads the file into an iTextSharp reader and clears the shared
 * page-image dictionaries and the canvas. GenerateImages then renders up to 50 pages with
 * PdfiumViewer and lays them out. SetPosition goes the other way, moving the picture from PDF
 * coordinates onto the canvas, and opens the file dialog first if nothing is loaded. When the form
 * closes, the page the picture overlaps and its box in PDF units are stored in the Picture*,
 * Reversed* and PdfPage properties for the caller to read.
 */
using CyraLor.classes;
using iTextSharp.text.pdf;
using NLog;
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace CyraLor
{
    public class PreviewForm2 : System.Windows.Forms.Form
    {
        private static Logger logger = LogManager.GetLogger("PreviewForm2");

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelButton;
        public System.Windows.Forms.Button LoadFileButton;
        private System.Windows.Forms.Integration.ElementHost adornerHost;
        private UserControls.PreviewControl adornerPreviewControl;
        public System.Windows.Forms.CheckBox allPagesComboBox;
        private System.Windows.Forms.FlowLayoutPanel ButtonsFlowLayout;
        private System.Windows.Forms.Button btnBringSignature;

        public enum ImageType
        {
            PDF = 0,
            WORD = 1,
            EXCEL = 2,
        }

        /// <summary>
        /// Builds the controls before translating them, since TranslatePreviewForm uses the buttons
        /// and panel that InitializeComponent creates. The window is sized to three quarters of the
        /// primary screen, so 1920x1080 gives 1440x810, and the WPF canvas takes its size from the
        /// host. Any exception is passed to Message.Show rather than thrown from the constructor.
        /// </summary>
        private void Init()
        {
            try
            {
                InitializeComponent();
                TranslatePreviewForm();
                this.Width = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width * 3f / 4f);
                this.Height = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 3f / 4f);
                adornerPreviewControl.CanvasHeight = adornerHost.Height;
                adornerPreviewControl.CanvasWidth = adornerHost.Width;
                adornerPreviewControl.previewPicture.Opacity = 0.9;
            }
            catch (Exception e)
            {
                Message.Show(e.Message);
            }
        }

        /// <summary>
        /// Page selectors for callers; PdfPage returns ALL_PAGES when the all-pages box is checked.
        /// </summary>
        public const int LAST_PAGE = 0;
        public const int ALL_PAGES = -1;
        private static Dictionary<string, string> m_LastFileDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Box edges and sizes in PDF units, kept consistent by the Picture* properties: each edge
        /// setter recomputes a size, and each size setter moves the far edge.
        /// </summary>
        private int m_left;
        private int m_right;
        private int m_top;
        private int m_bottom;
        private int m_width;
        private int m_height;
        public string m_imageLocation = String.Empty;
        public string CurrentProfile = String.Empty;
        /// <summary>
        /// The box's top and bottom measured up from the page's bottom edge instead of down from
        /// its top; set only when the form closes.
        /// </summary>
        private int m_reversedTop;
        private int m_reversedBottom;
        /// <summary>
        /// Static, so every instance of the form shares one set of page images. Keys are 1-based
        /// page numbers, and both dictionaries are cleared at the start of each LoadFile.
        /// </summary>
        private static Dictionary<int, PixelMap> m_page2image = new Dictionary<int, PixelMap>();
        private static Dictionary<int, System.Windows.Controls.Image> m_page2wpfImage = new Dictionary<int, System.Windows.Controls.Image>();
        /// <summary>
        /// 1-based page the picture was dropped on, found when the form closes after first being
        /// reset to 1.
        /// </summary>
        private int m_selectedPage = 1;
        /// <summary>
        /// Non-null once a file has been read; SetPosition uses it to decide whether to open the
        /// file dialog.
        /// </summary>
        private byte[] loadedFileBytes;


        private PdfReader m_pdfReader = null;

        public PreviewForm2()
        {
            Init();
        }

        private void TranslatePreviewForm()
        {
            Translator.TranslateControl(OkButton, "OK");
            Translator.TranslateControl(CancelButton, "CANCEL");
            Translator.TranslateControl(LoadFileButton, "LOAD_FILE");
            Translator.TranslateDirection(ButtonsFlowLayout);
        }

        /// <summary>
        /// Encodes the GDI+ image as PNG into memory and decodes it as a WPF bitmap. OnLoad makes
        /// the bitmap read the whole stream during EndInit, so the image is fully decoded before it
        /// is returned.
        /// </summary>
        public BitmapImage GetWPFImage(System.Drawing.Image imgWinForms)
        {
            // convert image to wpf format
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad;
            MemoryStream ms = new MemoryStream();
            imgWinForms.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Seek(0, SeekOrigin.Begin);
            img.StreamSource = ms;
            img.EndInit();
            return img;

        }

        /// <summary>
        /// Places the signature picture on the canvas from a box in PDF units. Returns false only
        /// when no file is loaded and the dialog loads none. Scaling uses the ratio of image size
        /// to page size: a left of 306 on a 612-wide page shown as an 800-wide image gives 400. The
        /// top is added to the image's canvas top without flipping, so it is measured down from the
        /// page's top edge.
        /// </summary>
        public bool SetPosition(int left, int top, int width, int height, int page)
        {

            logger.AuditDebug($"SetPosition left={left}, top={top}, width={width}, height={height}, page={page}");
            if (loadedFileBytes == null)
            {
                loadFileButton_Click(null, null);
                if (loadedFileBytes == null || this.m_pdfReader == null)
                {
                    return false;
                }
            }
            // A page outside the document, or one without a rendered image, falls back to page 1
            // with a 100x100 box at 10,10.
            if (m_pdfReader.NumberOfPages < page || page < 1 || !m_page2wpfImage.ContainsKey(page))
            {
                page = 1; //the requested page is not the document, resetting to the first page
                left = top = 10;
                width = height = 100;
            }
            iTextSharp.text.Rectangle pageSize = this.m_pdfReader.GetPageSizeWithRotation(page); //all X, Y, width and height of signatures are in PDF coordinates
            // A box starting beyond the page's width or height is replaced by the default box on
            // the same page. Only the start point is checked, so a box may still extend past the
            // right or bottom edge.
            if (pageSize.Width < left || pageSize.Height < top)
            {
                left = top = 10;
                width = height = 100;
            }

            logger.AuditDebug($"Get image for page: {page}");
            // Only the first 50 pages get an image. A page number above 50 was already moved to
            // page 1 above.
            System.Windows.Controls.Image img = m_page2wpfImage[page];
            double imageWidth = img.Source.Width;
            double imageHeight = img.Source.Height;

            double actualLeft = (double)left / pageSize.Width * imageWidth;
            double actualWidth = (double)width / pageSize.Width * imageWidth;
            double actualTop = (double)top / pageSize.Height * imageHeight;
            double actualHeight = (double)height / pageSize.Height * imageHeight;

            // Offsets are added to the page image's own canvas corner, because each page is
            // stacked at a different top.
            System.Windows.Controls.Canvas.SetLeft(adornerPreviewControl.previewPicture, System.Windows.Controls.Canvas.GetLeft(img) + actualLeft);
            System.Windows.Controls.Canvas.SetTop(adornerPreviewControl.previewPicture, System.Windows.Controls.Canvas.GetTop(img) + actualTop);
            adornerPreviewControl.previewPicture.Width = actualWidth;
            adornerPreviewControl.previewPicture.Height = actualHeight;


            return true;
        }

        /// <summary>
        /// Setting a file name loads that signature image from the config's images folder into the
        /// preview picture. A name whose base ends in DoubleW is instead served from spec-images,
        /// where it is built on first use from the same name without _DoubleW. For example,
        /// sig_DoubleW.png is made from images/sig.png.
        /// </summary>
        public string ImageLocation
        {
            get
            {
                return m_imageLocation;
            }
            set
            {
                m_imageLocation = value;

                string dirPath = Path.Combine(CTLocalSettings.GetConfigDir(),"images");
                string specialImageDir = Path.Combine(CTLocalSettings.GetConfigDir(), "spec-images");
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                string imageFilePath = Path.Combine(dirPath, m_imageLocation);

                if (Path.GetFileNameWithoutExtension(m_imageLocation).EndsWith("DoubleW"))
                {
                    string doubleWImgFilePath = Path.Combine(specialImageDir, m_imageLocation);

                    if (!System.IO.File.Exists(doubleWImgFilePath))
                    {
                        Directory.CreateDirectory(specialImageDir);
                        // Cuts the last _DoubleW out of the full path; the removed length is the
                        // eight characters of that marker.
                        string origSignatureFilePath = imageFilePath.Remove(imageFilePath.LastIndexOf("_DoubleW"),
                            imageFilePath.Substring(imageFilePath.LastIndexOf("_DoubleW"), "_DoubleW".Length).Length);

                        createDoubleWImageFile(origSignatureFilePath, doubleWImgFilePath);
                    }
                    adornerPreviewControl.previewPicture.Source = GetWPFImage(System.Drawing.Image.FromFile(doubleWImgFilePath));
                }
                else
                {
                    // A missing ordinary image is first written from the built-in signatureEU
                    // resource, encoded as JPEG whatever the file's extension.
                    if (!System.IO.File.Exists(imageFilePath))
                    {
                        Resources1.signatureEU.Save(imageFilePath, ImageFormat.Jpeg);
                    }
                    adornerPreviewControl.previewPicture.Source = GetWPFImage(System.Drawing.Image.FromFile(imageFilePath));
                }
            }
        }

        /// <summary>
        /// Writes a copy of the image on a canvas twice as wide and equally tall, with the original
        /// at the left, so 300x100 becomes 600x100. JPEG sources get a white background and quality
        /// 100. PNG sources are drawn with high-quality smoothing and no fill, so the right half
        /// keeps the new bitmap's initial pixels. Any other source format throws.
        /// </summary>
        private void createDoubleWImageFile(string imageFilePath, string doubleWFilePath)
        {
            System.Drawing.Image img = System.Drawing.Image.FromFile(imageFilePath);
            int origImgWidth = img.Width;
            int origImgHeight = img.Height;
            int newWidth = origImgWidth * 2;
            int newHeight = origImgHeight;

            ImageCodecInfo encoder = null;

            using (System.Drawing.Image imageIn = System.Drawing.Image.FromFile(imageFilePath))
            {
                if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                {
                    encoder = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);
                    if (encoder != null)
                    {
                        using (Bitmap bmp = new Bitmap(newWidth, newHeight)) // First open the image in a bitmap.
                        {
                            using (var origImg = new Bitmap(imageFilePath)) // Copy the original image over the result image to assure keeping the propper resolution and aspect ratio
                            {
                                using (Graphics graph = Graphics.FromImage(bmp)) // Now open it in Graphics.
                                {
                                    graph.Clear(Color.White); //set white background

                                    graph.DrawImage(origImg, 0, 0, origImgWidth, origImgHeight); // Draw the original image in the background of the expanded canvas.
                                }
                            }

                            var enc = new EncoderParameters(1);
                            enc.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                            bmp.Save(doubleWFilePath, encoder, enc);
                        }
                    }
                    else
                    {
                        throw new Exception("Problems using image file");
                    }

                }
                else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                {
                    encoder = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == System.Drawing.Imaging.ImageFormat.Png.Guid);
                    if (encoder != null)
                    {
                        using (System.Drawing.Image imageNew = System.Drawing.Image.FromFile(imageFilePath)) // First open the image in a image variable.
                        {
                            using (Bitmap bmp = new Bitmap(newWidth, newHeight))
                            {
                                using (Graphics graph = Graphics.FromImage(bmp))
                                {
                                    graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                    graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                    graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                                    graph.DrawImage(imageNew, new Rectangle(0, 0, origImgWidth, origImgHeight)); // Draw the original image in the background of the expanded canvas.
                                    bmp.Save(doubleWFilePath);
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Problems using image file");
                    }
                }
                else
                {
                    throw new Exception("Unknown image file format");
                }
            }
        }

     

        /// <summary>
        /// Setting a size moves the matching far edge and keeps the near edge, so left 10 and width
        /// 100 give right 110.
        /// </summary>
        public int PictureWidth
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
                m_right = m_left + value;
            }
        }
        public int PictureHeight
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
                m_bottom = m_top + value;
            }
        }
        /// <summary>
        /// Setting a near edge keeps the far edge and recomputes the size from it: with right 110,
        /// PictureLeft = 20 makes the width 90. When both an edge and a size are set, the order of
        /// assignment changes the result.
        /// </summary>
        public int PictureLeft
        {
            get
            {
                return m_left;
            }
            set
            {
                m_left = value;
                m_width = m_right - m_left;
            }
        }
        public int PictureTop
        {
            get
            {
                return m_top;
            }
            set
            {
                m_top = value;
                m_height = m_bottom - m_top;
            }
        }

        /// <summary>
        /// Setting a far edge keeps the near edge and recomputes the size from the two.
        /// </summary>
        public int PictureRight
        {
            get
            {
                return m_right;
            }
            set
            {
                m_right = value;
                m_width = m_right - m_left;
            }
        }

        public int PictureBottom
        {
            get
            {
                return m_bottom;
            }
            set
            {
                m_bottom = value;
                m_height = m_bottom - m_top;
            }
        }

        public int ReversedPictureTop
        {
            get
            {
                return m_reversedTop;
            }
        }

        public int ReversedPictureBottom
        {
            get
            {
                return m_reversedBottom;
            }
        }

 
        /// <summary>
        /// The page choice handed to the caller: ALL_PAGES (-1) when the all-pages box is checked,
        /// otherwise the 1-based page found on close, which is 1 before the form has closed.
        /// </summary>
        public int PdfPage
        {
            get
            {
                if (this.allPagesComboBox.Checked)
                {
                    return ALL_PAGES;
                }
                return m_selectedPage;
            }
        }

        

        /// <summary>
        /// Setting DialogResult closes the modal form, which raises FormClosed and stores the
        /// picture position.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Needs m_pdfReader already set, since the page count comes from it rather than from the
        /// Pdfium document. Each page up to 50 is rendered at 72 dpi, written to a ctd_ temp JPEG,
        /// converted for WPF and stored under its page number. A rendering failure is logged, and
        /// the layout below still runs with whatever pages were stored.
        /// </summary>
        private void GenerateImages(string filename)
        {
            logger.Info("Generating images for file: " + filename + "by PdfiumViewer");

            var destinationZipTempDirectory = string.Empty;
            if (File.Exists(destinationZipTempDirectory))
            {
                File.Delete(destinationZipTempDirectory);
            }

            #region using PdfiumViewer pdf sign
            try
            {
                using (var doc = PdfiumViewer.PdfDocument.Load(filename))
                {
                    logger.Info($"Number of pages = {m_pdfReader.NumberOfPages}");

                    for (int page = 1; page <= m_pdfReader.NumberOfPages && page <= 50; page++)
                    {
                        System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                        string tmpFilename = Path.Combine(Path.GetTempPath(), $"ctd_{page}.jpeg");
                        // Pdfium counts pages from zero, while the dictionary keys start at one.
                        System.Drawing.Image renderedPage = doc.Render(page - 1, 72F, 72F, false); //check =true also took 72-150 dpi is standard
                        renderedPage.Save(tmpFilename);

                        img.Source = GetWPFImage(renderedPage);
                        m_page2wpfImage[page] = img;
                        logger.Info("SUcessfully created");

                    }

                }
               


            }
            catch (Exception excpt)
            {
                logger.Error(excpt);
            }
            #endregion

            // Stacks the pages top to bottom, 5 units apart and 5 units from the left, growing the
            // canvas to the widest page and the running height. Two 792-tall pages land at tops 5
            // and 802, leaving the canvas 1599 tall. Dispatcher processing is held off until every
            // page is added.
            double positionY = 5;
            double maxWidth = 0;
            this.adornerPreviewControl.myCanvas.Background = System.Windows.Media.Brushes.White;

            logger.Info("Setting wpf viewer");
            
           
                using (var ctxt = adornerPreviewControl.Dispatcher.DisableProcessing())
                {
                    foreach (int key in m_page2wpfImage.Keys)
                    {
                        adornerPreviewControl.myCanvas.Children.Add(m_page2wpfImage[key]);
                        System.Windows.Controls.Canvas.SetLeft(m_page2wpfImage[key], 5);
                        System.Windows.Controls.Canvas.SetTop(m_page2wpfImage[key], positionY);
                        positionY += m_page2wpfImage[key].Source.Height + 5;
                        maxWidth = Math.Max(m_page2wpfImage[key].Source.Width, maxWidth);
                        adornerPreviewControl.myCanvas.Width = maxWidth;
                        adornerPreviewControl.myCanvas.Height = positionY;
                    }
                }
            
          
            // Runs after layout; the WPF images were built from the in-memory renders, not from
            // these files.
            DeleteTempImages();

        }

        /// <summary>
        /// Deletes every .jpeg in the temp folder whose name contains ctd, which includes the ctd_
        /// page files written during rendering. The folder is listed twice, once for the logged
        /// count and once for the loop. The success message is logged for each file, whether it was
        /// deleted or not.
        /// </summary>
        private static void DeleteTempImages()
        {
            // Create a DirectoryInfo object to get all the .jpeg files in the folder.
            DirectoryInfo di = new DirectoryInfo(Path.GetTempPath());
            FileInfo[] tempRFiles = di.GetFiles("*.jpeg");
            int? len = tempRFiles?.Count();
            logger.Info($"Removing temp images from {Path.GetTempPath()}, total images = {len}");

            // Loop over the files found in the directory and delete the files whose names contain ctd
            foreach (FileInfo file in di.GetFiles("*.jpeg") ?? Enumerable.Empty<FileInfo>())
            {
                if (file.Name.Contains("ctd")) System.IO.File.Delete(file.FullName);
                logger.Info($"Sucessfully removed");
            }
        }

        /// <summary>
        /// Also called from SetPosition with null arguments. The file is loaded only when the
        /// dialog is confirmed and the chosen name ends in .pdf in any letter case.
        /// </summary>
        private void loadFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "PDF files *.pdf | *.pdf";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && System.IO.Path.GetExtension(dlg.FileName).ToLower().Equals(".pdf"))
            {
                LoadFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Order matters: the reader must exist before GenerateImages counts pages, and the canvas
        /// is cleared before new pages are added. Returns false on any exception. A failure after
        /// the bytes are read leaves loadedFileBytes set and both page dictionaries empty.
        /// </summary>
        public bool LoadFile(string file)
        {
            try
            {
                m_page2image.Clear();
                m_page2wpfImage.Clear();
                loadedFileBytes = System.IO.File.ReadAllBytes(file);
                m_pdfReader = new PdfReader(loadedFileBytes);
                CleanCanvas();
                GenerateImages(file);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes every canvas child except the signature picture. The children are collected
        /// first so the collection isn't changed while it is enumerated.
        /// </summary>
        private void CleanCanvas()
        {
            List<System.Windows.UIElement> newCollection = new List<System.Windows.UIElement>();
            foreach (System.Windows.UIElement element in adornerPreviewControl.myCanvas.Children)
            {
                if (element != adornerPreviewControl.previewPicture)
                {
                    newCollection.Add(element);
                }
            }
          
            newCollection.ForEach(a => adornerPreviewControl.myCanvas.Children.Remove(a));
        }

        /// <summary>
        /// Scales the whole canvas so its width fits the scroll viewport, using the same factor in
        /// both directions to keep pages in proportion. For example, an 800-wide viewport over a
        /// 1600-wide canvas gives 0.5.
        /// </summary>
        private void PreviewForm_Load(object sender, EventArgs e)
        {
            double ratio = adornerPreviewControl.scroller.ViewportWidth / adornerPreviewControl.myCanvas.ActualWidth;
            adornerPreviewControl.myCanvas.LayoutTransform = new System.Windows.Media.ScaleTransform(ratio, ratio);
            this.Visible = true;
        }

        private void PreviewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Turns the picture's canvas position into a page number and a PDF-unit box. The page is
        /// the first stored page, in key order, whose rectangle intersects the picture's rectangle;
        /// with no match it stays 1. Nothing is stored when that page has no image, and the box is
        /// stored only when a reader exists.
        /// </summary>
        private void Preview_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_selectedPage = 1;
            if (this.m_pdfReader != null)
            {
                System.Drawing.Rectangle picRect = new System.Drawing.Rectangle(Convert.ToInt32(Canvas.GetLeft(adornerPreviewControl.previewPicture)), Convert.ToInt32(Canvas.GetTop(adornerPreviewControl.previewPicture)), Convert.ToInt32(adornerPreviewControl.previewPicture.ActualWidth), Convert.ToInt32(adornerPreviewControl.previewPicture.ActualHeight));
                foreach (int page in m_page2wpfImage.Keys)
                {
                    System.Windows.Controls.Image pageImage = m_page2wpfImage[page];
                    if (pageImage != adornerPreviewControl.previewPicture)
                    {
                        System.Drawing.Rectangle pageRect = new System.Drawing.Rectangle(Convert.ToInt32(Canvas.GetLeft(pageImage)), Convert.ToInt32(Canvas.GetTop(pageImage)), Convert.ToInt32((pageImage.Source.Width)), Convert.ToInt32(pageImage.Source.Height));
                        if (pageRect.IntersectsWith(picRect))
                        {
                            m_selectedPage = page;
                            break;
                        }
                    }
                }
            }
            if (!m_page2wpfImage.ContainsKey(m_selectedPage))
            {
                return;
            }
            // Offsets are relative to the chosen page image's canvas corner, so they start at 0 at
            // that page's top-left.
            double leftInPage = System.Windows.Controls.Canvas.GetLeft(this.adornerPreviewControl.previewPicture) - System.Windows.Controls.Canvas.GetLeft(m_page2wpfImage[m_selectedPage]);
            double topInPage = System.Windows.Controls.Canvas.GetTop(this.adornerPreviewControl.previewPicture) - System.Windows.Controls.Canvas.GetTop(m_page2wpfImage[m_selectedPage]);
            double widthInPage = this.adornerPreviewControl.previewPicture.ActualWidth;
            double heightInPage = this.adornerPreviewControl.previewPicture.ActualHeight;
            if (this.m_pdfReader != null)
            {
                // pageWidth takes the rotated page's height and pageHeight its width, so
                // horizontal values scale by the page width and vertical ones by its height. For a
                // 612x792 page shown at 816x1056, a top of 264 and a height of 88 become 198 and
                // 66. The bottom is then 264, m_reversedBottom 528 and m_reversedTop 594.
                float pageWidth = this.m_pdfReader.GetPageSizeWithRotation(m_selectedPage).Height;
                float pageHeight = this.m_pdfReader.GetPageSizeWithRotation(m_selectedPage).Width;
                // PictureLeft and PictureTop recompute width and height from the stored right and
                // bottom edges. PictureWidth and PictureHeight are assigned after them and move the
                // right and bottom edges, so ReversedPictureBottom below is the box's lower edge.
                this.PictureLeft = Convert.ToInt32(pageHeight * leftInPage / m_page2wpfImage[m_selectedPage].ActualWidth);
                this.PictureWidth = Convert.ToInt32(pageHeight * widthInPage / m_page2wpfImage[m_selectedPage].ActualWidth);
                this.PictureTop = Convert.ToInt32(pageWidth * topInPage / m_page2wpfImage[m_selectedPage].ActualHeight);
                this.PictureHeight = Convert.ToInt32(pageWidth * heightInPage / m_page2wpfImage[m_selectedPage].ActualHeight);
                this.m_reversedBottom = Convert.ToInt32(pageWidth - this.PictureBottom);
                this.m_reversedTop = Convert.ToInt32(pageWidth - this.PictureTop);
            }
        }

        /// <summary>
        /// Shows a plain placeholder instead of a signature: a 128x128 one-bit bitmap with every
        /// pixel byte zero and GreenYellow as its only palette entry, drawn at 0.4 opacity. It also
        /// turns off the all-pages choice. Each row is 128 bits, a stride of 16 bytes, so the
        /// buffer is 2048 bytes.
        /// </summary>
        public void SetScribbleImage()
        {
            BitmapImage logo = new BitmapImage();
            int width = 128;
            int height = width;
            int stride = width / 8;
            byte[] pixels = new byte[height * stride];
            List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
            colors.Add(System.Windows.Media.Colors.GreenYellow);
            System.Windows.Media.Imaging.BitmapPalette myPalette = new System.Windows.Media.Imaging.BitmapPalette(colors);
            BitmapSource image = BitmapSource.Create(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed1, myPalette, pixels, stride);
            this.adornerPreviewControl.previewPicture.Source = image;
            this.adornerPreviewControl.previewPicture.Opacity = 0.4;
            this.allPagesComboBox.Enabled = false;
        }

        public void HideLoadButton()
        {
            this.LoadFileButton.Visible = false;
        }


        /// <summary>
        /// Moves the signature picture to the top of the visible part of the canvas. The scroller's
        /// top-left corner is mapped through screen coordinates into canvas coordinates, which
        /// takes in the canvas scale and scroll offset.
        /// </summary>
        private void btnBringSignature_Click(object sender, EventArgs e)
        {
            var centerXPoint = new System.Windows.Point(0, 0);
            var point = adornerPreviewControl.scroller.PointToScreen(centerXPoint);
            var transfPoint = adornerPreviewControl.myCanvas.PointFromScreen(point);
            // to coord on canvas
            Canvas.SetLeft(adornerPreviewControl.previewPicture, 5);
            Canvas.SetTop(adornerPreviewControl.previewPicture, transfPoint.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The WPF host fills the top and stretches with the form, while the buttons and all-pages
        /// box sit in a flow panel along the bottom. OK is the accept button, so Enter confirms.
        /// </summary>
        private void InitializeComponent()
        {
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.LoadFileButton = new System.Windows.Forms.Button();
            this.allPagesComboBox = new System.Windows.Forms.CheckBox();
            this.ButtonsFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.btnBringSignature = new System.Windows.Forms.Button();
            this.adornerHost = new System.Windows.Forms.Integration.ElementHost();
            this.adornerPreviewControl = new UserControls.PreviewControl();
            this.ButtonsFlowLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OkButton.ForeColor = System.Drawing.Color.Black;
            this.OkButton.Location = new System.Drawing.Point(3, 3);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(108, 40);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.ForeColor = System.Drawing.Color.Black;
            this.CancelButton.Location = new System.Drawing.Point(117, 3);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(108, 40);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // LoadFileButton
            // 
            this.LoadFileButton.BackColor = System.Drawing.Color.Transparent;
            this.LoadFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LoadFileButton.ForeColor = System.Drawing.Color.Black;
            this.LoadFileButton.Location = new System.Drawing.Point(231, 3);
            this.LoadFileButton.Name = "LoadFileButton";
            this.LoadFileButton.Size = new System.Drawing.Size(108, 40);
            this.LoadFileButton.TabIndex = 3;
            this.LoadFileButton.Text = "Load File";
            this.LoadFileButton.UseVisualStyleBackColor = false;
            this.LoadFileButton.Click += new System.EventHandler(this.loadFileButton_Click);
            // 
            // allPagesComboBox
            // 
            this.allPagesComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.allPagesComboBox.Location = new System.Drawing.Point(459, 11);
            this.allPagesComboBox.Name = "allPagesComboBox";
            this.allPagesComboBox.Size = new System.Drawing.Size(104, 24);
            this.allPagesComboBox.TabIndex = 5;
            this.allPagesComboBox.Text = "All Pages";
            this.allPagesComboBox.UseVisualStyleBackColor = true;
            // 
            // ButtonsFlowLayout
            // 
            this.ButtonsFlowLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonsFlowLayout.BackColor = System.Drawing.Color.Transparent;
            this.ButtonsFlowLayout.Controls.Add(this.OkButton);
            this.ButtonsFlowLayout.Controls.Add(this.CancelButton);
            this.ButtonsFlowLayout.Controls.Add(this.LoadFileButton);
            this.ButtonsFlowLayout.Controls.Add(this.btnBringSignature);
            this.ButtonsFlowLayout.Controls.Add(this.allPagesComboBox);
            this.ButtonsFlowLayout.Location = new System.Drawing.Point(12, 658);
            this.ButtonsFlowLayout.Name = "ButtonsFlowLayout";
            this.ButtonsFlowLayout.Size = new System.Drawing.Size(883, 43);
            this.ButtonsFlowLayout.TabIndex = 9;
            // 
            // btnBringSignature
            // 
            this.btnBringSignature.BackColor = System.Drawing.Color.Transparent;
            this.btnBringSignature.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBringSignature.ForeColor = System.Drawing.Color.Black;
            this.btnBringSignature.Image = Resources1.computer_mouse24;
            this.btnBringSignature.Location = new System.Drawing.Point(345, 3);
            this.btnBringSignature.Name = "btnBringSignature";
            this.btnBringSignature.Size = new System.Drawing.Size(108, 40);
            this.btnBringSignature.TabIndex = 4;
            this.btnBringSignature.UseVisualStyleBackColor = false;
            this.btnBringSignature.Click += new System.EventHandler(this.btnBringSignature_Click);
            // 
            // adornerHost
            // 
            this.adornerHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.adornerHost.BackColor = System.Drawing.Color.White;
            this.adornerHost.Location = new System.Drawing.Point(12, 12);
            this.adornerHost.Name = "adornerHost";
            this.adornerHost.Size = new System.Drawing.Size(883, 640);
            this.adornerHost.TabIndex = 1;
            this.adornerHost.Child = this.adornerPreviewControl;
            // 
            // PreviewForm2
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = Resources1.center_bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(907, 713);
            this.Controls.Add(this.adornerHost);
            this.Controls.Add(this.ButtonsFlowLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreviewForm2";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreviewForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Preview_FormClosed);
            this.Load += new System.EventHandler(this.PreviewForm_Load);
            this.ButtonsFlowLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
