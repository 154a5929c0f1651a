/*
 * Inserts signature picture files into a Word or Excel Open XML package held in a stream, and
 * edits that package in place. Both public methods drop picture paths whose files are missing,
 * rewind the stream and open it for writing. Each picture goes into its own image part, and its
 * DrawingML markup is built as a string from Namespaces and Picture. In Word the pictures are
 * anchored to the page, measured in points; in Excel a picture is anchored to a range of cells on
 * a named sheet, which is created when the workbook lacks it.
 */
using DocumentFormat.OpenXml.Packaging;
using System;
using System.IO;
using System.Linq;
using Spreadsheet = DocumentFormat.OpenXml.Spreadsheet;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using XDrawing = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace DocSign
{
    /// <summary>Puts the signature pictures of a profile into a document before it is signed.</summary>
    internal static class SignatureImages
    {
        /// <summary>
        /// The leading space lets this be appended straight after an element name. The markup from
        /// Picture uses the a: and r: prefixes, so every root element that wraps that markup must
        /// declare them here.
        /// </summary>
        private const string Namespaces = " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\""
            + " xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";
        /// <summary>
        /// English Metric Units per point. For example, a width of 144 points becomes 144 × 12700 =
        /// 1828800 EMU.
        /// </summary>
        private const long EmuPerPoint = 12700;

        private static ImagePartType PartType(string path)
        {
            // Any other extension, or none at all, falls through to Png. The file bytes are fed
            // unchanged whichever type is chosen.
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return ImagePartType.Jpeg;
                case ".gif": return ImagePartType.Gif;
                case ".bmp": return ImagePartType.Bmp;
                case ".tif":
                case ".tiff": return ImagePartType.Tiff;
                default: return ImagePartType.Png;
            }
        }

        /// <summary>
        /// Builds only the children of a picture element; the caller supplies the wrapper, pic:pic
        /// or xdr:pic. rid must be the relationship id of the image within the part that will hold
        /// this markup, and cx and cy are in EMU.
        /// </summary>
        private static string Picture(string prefix, int id, string rid, long cx, long cy)
        {
            return "<" + prefix + ":nvPicPr><" + prefix + ":cNvPr id=\"" + id + "\" name=\"Signature " + id + "\" /><" + prefix + ":cNvPicPr /></" + prefix + ":nvPicPr>"
                + "<" + prefix + ":blipFill><a:blip r:embed=\"" + rid + "\" /><a:stretch><a:fillRect /></a:stretch></" + prefix + ":blipFill>"
                + "<" + prefix + ":spPr><a:xfrm><a:off x=\"0\" y=\"0\" /><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\" /></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst /></a:prstGeom></" + prefix + ":spPr>";
        }

        /// <summary>Each existing picture file goes, in order, into one box on top of the previous one, in a new first or last paragraph.</summary>
        public static void AddToWord(Stream stream, string[] imagePaths, int left, int top, int width, int height, bool last)
        {
            // When no file remains, the method returns before the stream is touched, so the stream
            // is not even rewound.
            string[] images = imagePaths.Where(File.Exists).ToArray();
            if (images.Length == 0)
                return;
            // The caller may have left the position at the end after writing, and Open reads from
            // the current position.
            stream.Seek(0, SeekOrigin.Begin);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(stream, true))
            {
                MainDocumentPart main = doc.MainDocumentPart;
                Wordprocessing.Body body = main.Document.Body;
                // Starting one past the highest docPr id keeps the new ids unique in the main
                // document; a docPr without an id counts as 0. For example, existing ids 3 and 7
                // give 8.
                uint nextId = main.Document.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties>().Select(p => p.Id?.Value ?? 0).DefaultIfEmpty(0u).Max() + 1;
                // One run holds every drawing. All of them share the same page offset and size, so
                // each picture lies over the one before it.
                Wordprocessing.Run run = new Wordprocessing.Run();
                foreach (string image in images)
                {
                    ImagePart part = main.AddImagePart(PartType(image));
                    using (FileStream fs = File.OpenRead(image))
                        part.FeedData(fs);
                    // An int multiplied by a long constant is computed as a long, so large point
                    // values do not overflow int.
                    long cx = width * EmuPerPoint, cy = height * EmuPerPoint;
                    // The same id serves as docPr, cNvPr and relativeHeight; the rising
                    // relativeHeight is what stacks later pictures above earlier ones.
                    int id = (int)nextId++;
                    run.AppendChild(new Wordprocessing.Drawing("<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\""
                        + " xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\"" + Namespaces + ">"
                        + "<wp:anchor distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\" simplePos=\"0\" relativeHeight=\"" + id + "\" behindDoc=\"0\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\">"
                        + "<wp:simplePos x=\"0\" y=\"0\" /><wp:positionH relativeFrom=\"page\"><wp:posOffset>" + left * EmuPerPoint + "</wp:posOffset></wp:positionH>"
                        + "<wp:positionV relativeFrom=\"page\"><wp:posOffset>" + top * EmuPerPoint + "</wp:posOffset></wp:positionV>"
                        + "<wp:extent cx=\"" + cx + "\" cy=\"" + cy + "\" /><wp:effectExtent l=\"0\" t=\"0\" r=\"0\" b=\"0\" /><wp:wrapNone />"
                        + "<wp:docPr id=\"" + id + "\" name=\"Signature " + id + "\" /><wp:cNvGraphicFramePr />"
                        + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>" + Picture("pic", id, main.GetIdOfPart(part), cx, cy)
                        + "</pic:pic></a:graphicData></a:graphic></wp:anchor></w:drawing>"));
                }
                Wordprocessing.Paragraph paragraph = new Wordprocessing.Paragraph(run);
                // A body's sectPr must remain its last child, so an appended paragraph goes before
                // it.
                if (!last)
                    body.PrependChild(paragraph);
                else if (body.LastChild is Wordprocessing.SectionProperties)
                    body.InsertBefore(paragraph, body.LastChild);
                else
                    body.AppendChild(paragraph);
                // This writes the edited document part; the package as a whole is flushed to the
                // stream when doc is disposed.
                main.Document.Save();
            }
        }

        /// <summary>The picture covers width columns and height rows from column left, row top (0-based) of the named sheet.</summary>
        public static void AddToExcel(Stream stream, string imagePath, string sheetName, int left, int top, int width, int height)
        {
            // A missing picture leaves the stream untouched.
            if (!File.Exists(imagePath))
                return;
            stream.Seek(0, SeekOrigin.Begin);
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(stream, true))
            {
                WorkbookPart book = doc.WorkbookPart;
                Spreadsheet.Sheets sheets = book.Workbook.Sheets ?? book.Workbook.AppendChild(new Spreadsheet.Sheets());
                Spreadsheet.Sheet sheet = sheets.Elements<Spreadsheet.Sheet>().FirstOrDefault(s => s.Name == sheetName);
                WorksheetPart sheetPart;
                if (sheet == null)
                {
                    sheetPart = book.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new Spreadsheet.Worksheet(new Spreadsheet.SheetData());
                    // The new sheet id is one past the largest existing one; for example, ids 1, 2
                    // and 5 give 6.
                    uint sheetId = sheets.Elements<Spreadsheet.Sheet>().Select(s => s.SheetId.Value).DefaultIfEmpty(0u).Max() + 1;
                    sheets.AppendChild(new Spreadsheet.Sheet { Name = sheetName, SheetId = sheetId, Id = book.GetIdOfPart(sheetPart) });
                    book.Workbook.Save();
                }
                else
                {
                    // The sheet's r:id attribute names the relationship from the workbook part to
                    // the worksheet part.
                    sheetPart = (WorksheetPart)book.GetPartById(sheet.Id);
                }

                // An existing drawings part is reused, because a worksheet carries a single
                // drawing reference, and earlier pictures stay in it.
                DrawingsPart drawings = sheetPart.DrawingsPart;
                if (drawings == null)
                {
                    drawings = sheetPart.AddNewPart<DrawingsPart>();
                    drawings.WorksheetDrawing = new XDrawing.WorksheetDrawing();
                    Spreadsheet.Drawing reference = new Spreadsheet.Drawing { Id = sheetPart.GetIdOfPart(drawings) };
                    // Elements that come after <drawing> in a worksheet.
                    DocumentFormat.OpenXml.OpenXmlElement next = sheetPart.Worksheet.ChildElements.FirstOrDefault(e => new[] { "legacyDrawing", "legacyDrawingHF", "drawingHF",
                        "picture", "oleObjects", "controls", "webPublishItems", "tableParts", "extLst" }.Contains(e.LocalName));
                    // The schema fixes the order of worksheet children, so the reference goes
                    // before the first element that must follow it.
                    if (next != null)
                        sheetPart.Worksheet.InsertBefore(reference, next);
                    else
                        sheetPart.Worksheet.AppendChild(reference);
                    sheetPart.Worksheet.Save();
                }

                ImagePart image = drawings.AddImagePart(PartType(imagePath));
                using (FileStream fs = File.OpenRead(imagePath))
                    image.FeedData(fs);
                // The id is one past the largest cNvPr id in this drawing; an empty drawing gives
                // 1.
                int id = drawings.WorksheetDrawing.Descendants<XDrawing.NonVisualDrawingProperties>().Select(p => (int)p.Id.Value).DefaultIfEmpty(0).Max() + 1;
                // The from and to cells give the size. For example, left 2 with width 3 spans from
                // column 2 to column 5, and both offsets are 0.
                drawings.WorksheetDrawing.AppendChild(new XDrawing.TwoCellAnchor("<xdr:twoCellAnchor editAs=\"oneCell\" xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\"" + Namespaces + ">"
                    + "<xdr:from><xdr:col>" + left + "</xdr:col><xdr:colOff>0</xdr:colOff><xdr:row>" + top + "</xdr:row><xdr:rowOff>0</xdr:rowOff></xdr:from>"
                    + "<xdr:to><xdr:col>" + (left + width) + "</xdr:col><xdr:colOff>0</xdr:colOff><xdr:row>" + (top + height) + "</xdr:row><xdr:rowOff>0</xdr:rowOff></xdr:to>"
                    + "<xdr:pic>" + Picture("xdr", id, drawings.GetIdOfPart(image), width * 609600L, height * 190500L) + "</xdr:pic><xdr:clientData /></xdr:twoCellAnchor>"));
                // Saves the drawing part; the workbook package itself is written when doc is
                // disposed.
                drawings.WorksheetDrawing.Save();
            }
        }
    }
}
