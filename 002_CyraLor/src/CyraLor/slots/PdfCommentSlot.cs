/*
 * Stamps a borderless free-text annotation onto one page of a PDF given as bytes and hands back
 * the rewritten PDF through an out parameter. The stamper writes into a memory stream, and only
 * after it is closed does that stream hold the finished document, so the bytes are read last. Any
 * exception is logged and reported as false, with resBytes left null.
 */
using CyraLor.classes;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace CyraLor.slots
{
    class PdfCommentSlot
    {

        private static NLog.Logger logger = NLog.LogManager.GetLogger("PdfCommentSlot");

        /// <summary>
        /// iTextSharp's Rectangle takes the lower-left then upper-right corner, and PDF space has
        /// its origin at the bottom-left, so top is the lower y edge. For example, left 100, top
        /// 200, width 50 and height 20 give the box (100,200)-(150,220). The page number is passed
        /// straight to the stamper.
        /// </summary>
        public bool AddFreeText(byte[] pdf, System.Drawing.Color penColor, int left, int top, int width, int height, int page, string text, int textSize, bool isLocked, out byte[] resBytes)
        {
            // Assigned first so every failure path returns with resBytes null.
            resBytes = null;
            try
            {
                using (MemoryStream msOutput = new MemoryStream())
                {

                    // A '\0' version keeps the source PDF version, and false turns off append
                    // mode, so the whole document is rewritten rather than given an incremental
                    // update.
                    PdfStamper signer = new PdfStamper(new PdfReader(pdf), msOutput, '\0', false);

                    //use global font resources as defined by Windows
                    BaseFont font = BaseFont.CreateFont("c:/windows/fonts/arial.ttf", BaseFont.IDENTITY_H, BaseFont.EMBEDDED);

                    //define destination rectangle
                    iTextSharp.text.Rectangle destRectangle = new iTextSharp.text.Rectangle(left, top, left + width, top + height);

                    //use the requested pen color for the text
                    iTextSharp.text.BaseColor red = new iTextSharp.text.BaseColor(penColor);

                    //add annotation layer to PDf
                    PdfAppearance string_apperance_layer = PdfAppearance.CreateAppearance(signer.Writer, width, height);

                    //set the content color
                    string_apperance_layer.SetColorFill(red);

                    //set the font
                    string_apperance_layer.SetFontAndSize(font, textSize);

                    // create new annotation
                    PdfAnnotation customAnnotation = PdfAnnotation.CreateFreeText(signer.Writer, destRectangle, text, string_apperance_layer);

                    //set it to locked (cannot be deleted) or not.
                    if (isLocked)
                    {
                        //128 = locked
                        customAnnotation.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT;
                    }
                    else
                    {
                        // Without the locked flag, the print flag is still set so the note appears
                        // on printouts.
                        customAnnotation.Flags = PdfAnnotation.FLAGS_PRINT;
                    }

                    //remove any border
                    customAnnotation.BorderStyle = new PdfBorderDictionary(0.0f, PdfBorderDictionary.STYLE_SOLID);

                    //set date
                    PdfDate pdfDate = new PdfDate();
                    // A PdfDate built with no arguments carries the current time.
                    customAnnotation.Put(PdfName.Creationdate, pdfDate);

                    //add to page
                    signer.AddAnnotation(customAnnotation, page);

                    // Close finishes writing the document into msOutput, so ToArray must come
                    // after it.
                    signer.Close();

                    resBytes = msOutput.ToArray();
                    return true;
                }
            }
            catch (Exception exc)
            {
                // Reached for an unreadable PDF, a missing font file or a page number the document
                // does not have.
                logger.Error(exc);
            }

            return false;
        }
    }
}
