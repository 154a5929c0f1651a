/*
 * Wraps the input file as an embedded attachment in a freshly generated one-page Letter PDF. That
 * PDF is then signed by a PdfSlot configured with the profile named in the container profile. The
 * page shows the profile's pdfText, or a single space when none is set. No certificate or licence
 * check happens here, and the result is whatever PdfSlot.Sign returns.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using CyraLor.classes;
using NLog;
using iTextSharp.text;
using iTextSharp.text.pdf;

using System.Linq;

namespace CyraLor.slots
{
    class PdfContainerSlot : Slot
    {
        public PdfContainerSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
        : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        { }

        public override ErrorNumbers Sign()
        {
            logger.AuditDebug("Sign");
            MemoryStream intermediatePDF = new MemoryStream();

            string tempPath = System.IO.Path.GetTempFileName();

            PDFContainerProfileXML profileXML = PDFContainerProfileXML.GetPDFContainerProfile(Profile);

            logger.AuditDebug("Retrieved pdf container");

            Document document = new Document(PageSize.Letter);
            PdfWriter writer = PdfWriter.GetInstance(document, intermediatePDF);
            document.Open();

            // Add a page with text to the writer            
            if (!string.IsNullOrEmpty(profileXML.pdfText))
            {
                // The path is built as %windir%\Fonts\arial.ttf. Only when that file exists is the
                // text drawn with an embedded Identity-H font in a right-to-left column; otherwise
                // a paragraph in the default font is added.
                String arialPath = Path.Combine(Path.Combine(System.Environment.GetEnvironmentVariable("windir"), "Fonts"), "arial.ttf");
                if (File.Exists(arialPath))
                {
                    iTextSharp.text.Font boldfont = new iTextSharp.text.Font(BaseFont.CreateFont(arialPath, BaseFont.IDENTITY_H, true), 14);
                    ColumnText ct = new ColumnText(writer.DirectContent);
                    // The text box spans 36 to 569 points horizontally and 36 to 770 points
                    // vertically on the page.
                    ct.SetSimpleColumn(36, 770, 569, 36);
                    ct.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                    ct.AddElement(new Paragraph(profileXML.pdfText, boldfont));
                    ct.Go();
                }
                else
                {
                    document.Add(new Paragraph(profileXML.pdfText));
                }
            }
            else
            {
                // A single-space paragraph keeps the page from being empty when the profile has no
                // text.
                document.Add(new Paragraph(" "));
            }

            // The whole InputStream is embedded compressed. Its file name serves as both the
            // stored path and the display name.
            PdfFileSpecification spec2 = PdfFileSpecification.FileEmbedded(writer, Path.GetFileName(InputFileName), Path.GetFileName(InputFileName), InputStream.ToArray(), true);
            writer.AddFileAttachment(profileXML.attachmentDesc, spec2);

            // Closing the document finishes the PDF bytes in intermediatePDF, which the next step
            // copies.
            document.Close();

            MemoryStream intermediateOut = new MemoryStream();
            // The bytes are copied into a new stream, rewound to the start, which becomes
            // PdfSlot's input.
            intermediateOut.Write(intermediatePDF.ToArray(), 0, intermediatePDF.ToArray().Length);
            intermediateOut.Seek(0, SeekOrigin.Begin);
            try
            {

                // With a null output file name and rule, PdfSlot writes straight into this slot's
                // OutputStream.
                PdfSlot pdfSlot = new PdfSlot(InputFileName, null, intermediateOut, OutputStream,
                   null, profileXML.pdfContainerProfile);

                return pdfSlot.Sign();
            }
            catch (Exception exc)
            {
                // Only errors from PdfSlot are caught here. Errors while building the PDF above
                // propagate to the caller.
                logger.Error(exc);
                logger.Sign(Path.GetFileName(InputFileName), "", Profile, exc.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }

        }

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }



}
