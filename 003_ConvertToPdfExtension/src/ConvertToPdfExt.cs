/*
 * Adds a shell context-menu entry for image files that turns each selected JPEG or PNG into a
 * one-page PDF in the same folder and can then sign that PDF. The shell asks CanShowMenu whether
 * to offer the menu, and CreateMenu builds the items whose click handlers loop over
 * SelectedItemPaths. Both handlers pick a free output name by probing the folder, call
 * ConvertImageToPdf, and report through message boxes. The signing handler then passes the new PDF
 * to SignPDF, which writes the signed copy under a second free name.
 */
using NorroBex;
using ConvertToPdfExtension.Resources;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ConvertToPdfExtension
{
    /// <summary>
    /// Registered for every file type, so CanShowMenu is what limits the menu to image files.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.AllFiles)]
    public class ConvertToPdfExt : SharpContextMenu
    {
        /// <summary>
        /// Returns true only when every selected path ends in .jpg, .jpeg or .png, ignoring case.
        /// One other file hides the whole menu, and an empty selection leaves the result true.
        /// </summary>
        protected override bool CanShowMenu()
        {
            bool result = true;
            foreach (var path in SelectedItemPaths)
            {
                if (!(path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".png", StringComparison.OrdinalIgnoreCase)))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one parent item holding two children that share a caption format, with an empty
        /// suffix for plain conversion and " and Sign" for signing. If building fails, the error
        /// and stack trace are shown and null is returned instead of a menu.
        /// </summary>
        protected override ContextMenuStrip CreateMenu()
        {
            try
            {
                var velladexToolStripMenuItem = new ToolStripMenuItem
                {
                    Text = "VelladexTrust Desktop",
                    Image = AppStrings.ctd
                };
                var menu = new ContextMenuStrip();
                var convertToPdfItem = new ToolStripMenuItem
                {
                    Text = string.Format(AppStrings.ContextMenuCaption, string.Empty),
                    Image = AppStrings.adobe_pdf,
                };
                convertToPdfItem.Click += (sender, args) => ConvertImageFileToPdf();

                var signPdfItem = new ToolStripMenuItem
                {
                    Text = string.Format(AppStrings.ContextMenuCaption, " and Sign"),
                    Image = AppStrings.ctd
                };
                signPdfItem.Click += (sender, args) => ConvertImageFileToPdfAndSign();

                velladexToolStripMenuItem.DropDownItems.Add(convertToPdfItem);
                velladexToolStripMenuItem.DropDownItems.Add(signPdfItem);
                menu.Items.Add(velladexToolStripMenuItem);
                return menu;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Converts each existing selected file to a PDF beside it, without overwriting any
        /// existing file.
        /// </summary>
        private void ConvertImageFileToPdf()
        {


            string srcFilename = string.Empty;
            int successCnt = 0;
            // With more than one file selected, per-file failures are skipped and a single summary
            // follows the loop. With one file, the first failure shows its own error and ends the
            // method.
            Boolean isMultipleMode = SelectedItemPaths.Count() > 1;
            try
            {
                foreach (string path in SelectedItemPaths)
                {
                    if (File.Exists(path))
                    {
                        srcFilename = Path.GetFileName(path);
                        string baseName = Path.GetFileNameWithoutExtension(path);
                        string fileExt = ".pdf";

                        Int32 currCnt = 0;
                        bool finish = false;
                        string postfix = AppStrings.ConvertFilePostfix;
                        string newFileName = string.Empty;

                        // Tries candidate names until one is free. Count 0 adds no suffix, 1 adds
                        // " - Copy", and n of 2 or more adds " - Copy (n)". So if the first two
                        // names exist, the third try uses " - Copy (2)". The base name, suffix and
                        // ".pdf" are passed as format arguments to the configured postfix.
                        while (!finish)
                        {
                            newFileName = currCnt == 0 ? string.Format(postfix, baseName, string.Empty, fileExt) :
                                             currCnt == 1 ? string.Format(postfix, baseName, " - Copy", fileExt) :
                                             string.Format(postfix, baseName, string.Format(" - Copy ({0})", currCnt), fileExt);
                            if (File.Exists(Path.Combine(Path.GetDirectoryName(path), newFileName)))
                                currCnt++;
                            else
                                finish = true;
                        }
                        string dstFilename = Path.Combine(Path.GetDirectoryName(path), newFileName);
                        // An empty string means success; any other text is the conversion's
                        // exception message.
                        string errMsg = ConvertImageToPdf(path, dstFilename);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            if (isMultipleMode)
                                continue;
                            else
                            {
                                MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename, "PDF convert error: " + errMsg),
                                 "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        successCnt++;
                    }
                    else if (!isMultipleMode)
                    {
                        MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, Path.GetFileName(path), "File not found."), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // The summary compares successes against the total selection count. Missing files
                // and failed conversions both count against it.
                if(isMultipleMode)
                    MessageBox.Show(string.Format(AppStrings.ConvertToPdfMultipleSuccessMessage, successCnt, SelectedItemPaths.Count()),
                     "Convert File", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(string.Format(AppStrings.ConvertToPdfSuccessMessage, srcFilename),
                    "Convert File", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                // srcFilename holds the last existing file reached, or stays empty if the
                // exception came before any.
                MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename, ex.Message),
                     "Convert File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same loop as ConvertImageFileToPdf, but each converted PDF is also signed. The unsigned
        /// PDF stays in the folder next to the signed one.
        /// </summary>
        private void ConvertImageFileToPdfAndSign()
        {

            string srcFilename = string.Empty;
            int successCnt = 0;
            Boolean isMultipleMode = SelectedItemPaths.Count() > 1;
            try
            {
                foreach (string path in SelectedItemPaths)
                {
                    if (File.Exists(path))
                    {
                        srcFilename = Path.GetFileName(path);
                        string baseName = Path.GetFileNameWithoutExtension(path);
                        string fileExt = ".pdf";

                        Int32 currCnt = 0;
                        bool finish = false;
                        string postfix = AppStrings.ConvertFilePostfix;
                        string pdfFileName = string.Empty;
                        while (!finish)
                        {
                            pdfFileName = currCnt == 0 ? string.Format(postfix, baseName, string.Empty, fileExt) :
                                             currCnt == 1 ? string.Format(postfix, baseName, " - Copy", fileExt) :
                                             string.Format(postfix, baseName, string.Format(" - Copy ({0})", currCnt), fileExt);
                            if (File.Exists(Path.Combine(Path.GetDirectoryName(path), pdfFileName)))
                                currCnt++;
                            else
                                finish = true;
                        }
                        string dstFilename = Path.Combine(Path.GetDirectoryName(path), pdfFileName);
                        string errMsg = ConvertImageToPdf(path, dstFilename);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            if (isMultipleMode)
                                continue;
                            else
                            {
                                MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename, "To PDF convert error: " + errMsg),
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        // Signing only starts if the converted PDF is really on disk. In single
                        // mode a missing file is reported, but the loop is not left early.
                        if (File.Exists(dstFilename))
                        {
                            // Resets the probe state so the signed file gets its own free name
                            // from the sign postfix, using the same copy-suffix rule as above.
                            currCnt = 0;
                            finish = false;
                            postfix = AppStrings.SignFileNamePostfix;
                            string signFileName = string.Empty;
                            while (!finish)
                            {
                                signFileName = currCnt == 0 ? string.Format(postfix, baseName, string.Empty, fileExt) :
                                                 currCnt == 1 ? string.Format(postfix, baseName, " - Copy", fileExt) :
                                                 string.Format(postfix, baseName, string.Format(" - Copy ({0})", currCnt), fileExt);
                                if (File.Exists(Path.Combine(Path.GetDirectoryName(path), signFileName)))
                                    currCnt++;
                                else
                                    finish = true;
                            }
                            // Signing reads the unsigned PDF at dstFilename and writes to the new
                            // name in the source file's folder.
                            var result = SignPDF(dstFilename, Path.Combine(Path.GetDirectoryName(path), signFileName));
                            // In multiple mode only a SUCCESS from signing counts. A conversion
                            // that succeeds but fails to sign is not counted.
                            if (isMultipleMode)
                            {
                                if (result == Result.SUCCESS)
                                    successCnt++;
                            }
                            else
                            {
                                // In single mode the message shows the non-success Result value
                                // itself.
                                if (result == Result.SUCCESS)
                                    MessageBox.Show(string.Format(AppStrings.ConvertToPdfSuccessMessage, srcFilename),
                                     "Convert and Sign File", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                else
                                    MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename, string.Format("PDF sign error: {0}", result)),
                                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            if (!isMultipleMode)
                                MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename, "File " + dstFilename + " not found."), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else if (!isMultipleMode)
                    {
                        MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, Path.GetFileName(path), "File not found."), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // The summary appears only in multiple mode. In single mode every outcome has
                // already been reported inside the loop.
                if (isMultipleMode)
                    MessageBox.Show(string.Format(AppStrings.ConvertToPdfMultipleSuccessMessage, successCnt, SelectedItemPaths.Count()), "Convert and Sign File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(AppStrings.ConvertToPdfFailureMessage, srcFilename ,ex.Message),
                     "Convert and Sign File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Signer.Init must return SUCCESS before any signing is tried. Otherwise its result is
        /// returned and no files are touched.
        /// </summary>
        public Result SignPDF(string pdfFileName, string signedFileName)
        {
            var signer = new Signer();
            var result = signer.Init();
            if (result == Result.SUCCESS)
            {
                // The whole PDF is read into memory and handed to the signer as bytes. File errors
                // here are not caught and reach the caller's catch block.
                byte[] pdfBytes = File.ReadAllBytes(pdfFileName);

                byte[] signedPdfBytes = null;
                // The source path is passed along with the bytes. The signed bytes come back
                // through the out parameter.
                result = signer.SignPDF(pdfBytes, "Default", string.Empty, pdfFileName, out signedPdfBytes);
                if (result == Result.SUCCESS)
                {
                    // The signed file is written only on success, and the last step's Result is
                    // returned either way.
                    File.WriteAllBytes(signedFileName, signedPdfBytes);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string on success or the exception message on failure, so callers never
        /// see an exception from this method.
        /// </summary>
        public static string ConvertImageToPdf(string srcFilename, string dstFilename)
        {
            iTextSharp.text.Rectangle pageSize = null;
            try
            {

                // The bitmap is opened only to read pixel dimensions and is disposed before
                // iTextSharp reads the same file.
                using (var srcImage = new Bitmap(srcFilename))
                {
                    // The page is sized in points equal to the image's pixel width and height.
                    // With the zero margins below, a 800x600 image gives an 800x600-point page.
                    pageSize = new iTextSharp.text.Rectangle(0, 0, srcImage.Width, srcImage.Height);
                }
                // The PDF is built in memory and written to dstFilename only after Close completes
                // the document.
                using (var ms = new MemoryStream())
                {
                    var document = new iTextSharp.text.Document(pageSize, 0, 0, 0, 0);
                    // Binds the writer to the memory stream and turns on full compression. This
                    // must happen before document.Open.
                    iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms).SetFullCompression();
                    document.Open();
                    // The image is added at its default size onto a page made to fit its
                    // dimensions.
                    var image = iTextSharp.text.Image.GetInstance(srcFilename);
                    document.Add(image);
                    document.Close();
                    File.WriteAllBytes(dstFilename, ms.ToArray());
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // The message text is what callers show as the conversion error.
                return ex.Message;
            }
        }
    }
}
