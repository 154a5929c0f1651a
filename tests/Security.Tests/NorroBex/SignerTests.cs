/*
 * Exercises NorroBex's Signer and its static PDF, Word, Excel, Detached and PdfImage helpers
 * against the desktop assembly. xUnit builds this class anew for every test, so each test saves
 * the "Default" profiles on the fixture's certificate again, requires Signer.Init to succeed, and
 * disposes the config snapshot when it ends. The signing tests derive their expected result from
 * the licence's verdict on that certificate instead of fixing one. The other tests cover reading
 * PDF signers, verifying detached signatures, stamping an image and converting a TIFF, with the
 * Office inputs built in memory by Docx and Xlsx.
 */
using CyraLor;
using CyraLor.classes;
using DocumentFormat.OpenXml.Packaging;
using NorroBex;
using NorroBex.Classes;
using Security.Tests.CyraLor;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Security.Tests.NorroBex
{
    /// <summary>
    /// Signer and its helpers on the desktop NorroBex loads from beside NorroBex.dll, with the
    /// "Default" profiles on the throwaway certificate of PdfSigningFixture. The helpers are called
    /// past Signer's automation licence check; the desktop's slots then check the licence
    /// themselves (a trial today refuses the certificate, the right result).
    /// </summary>
    public class SignerTests : IClassFixture<PdfSigningFixture>, IDisposable
    {
        readonly PdfSigningFixture f;
        readonly Signer signer = new Signer();
        readonly Assembly desktop;
        /// <summary>
        /// Field initializers run before the constructor body, so this snapshot is taken before the
        /// constructor saves any profile, and it is disposed after each test.
        /// </summary>
        readonly ConfigSnapshot config = new ConfigSnapshot();

        public SignerTests(PdfSigningFixture fixture)
        {
            f = fixture;
            f.SaveProfiles(f.Cert.Thumbprint);
            // These explicit saves after SaveProfiles set the values the tests depend on: SHA256
            // digests, visible "0" for PDF, and a detached profile with signaturePosition
            // "Detached" and toExtract "0".
            new PDFProfileXML { name = "Default", certificate = f.Cert.Thumbprint, digestAlgorithm = "SHA256", visible = "0" }.Save();
            new WordProfileXML { name = "Default", certificate = f.Cert.Thumbprint }.Save();
            new ExcelProfileXML { name = "Default", certificate = f.Cert.Thumbprint }.Save();
            new DetachedProfileXML { name = "Default", certificate = f.Cert.Thumbprint, signaturePosition = "Detached", digestAlgorithm = "SHA256", toExtract = "0" }.Save();
            // Asserted here, so a failed Init fails every test in the class instead of surfacing
            // later in a misleading way.
            Assert.Equal(Result.SUCCESS, signer.Init());
            // Every helper call below takes this assembly as its first argument; the out value is
            // not needed.
            desktop = AssemblyLoader.LoadVelladexTrustAssembly(out _);
        }

        public void Dispose() => config.Dispose();

        [Fact]
        public void InitLoadsTheDesktopAndAnswersProfilesAndVersion()
        {
            Assert.Equal(Result.SUCCESS, signer.GetProfiles("pdf", out string[] profiles));
            Assert.Contains("Default", profiles);
            Assert.Equal(CTLocalSettings.GetVersion(), signer.GetVersion());
            // Guards against both sides agreeing on "0", which would make the equality check above
            // pass without proving a version was read.
            Assert.NotEqual("0", signer.GetVersion());
        }

        [Fact]
        public void PdfWordExcelAndDetachedHelpersSignWithTheProfileUpToTheDesktopsLicenceCheck()
        {
            ErrorNumbers licence = CLicense.Instance().CanSignCert(f.Cert);
            // A trial that refuses the certificate gives INSUFFICIENT_LICENSE here, so every
            // helper must return that, and the output check further down then requires at least
            // one output to stay null.
            Result expected = licence == ErrorNumbers.Success ? Result.SUCCESS : Result.INSUFFICIENT_LICENSE;
            byte[] pdf = null, word = null, excel = null, p7s = null;

            Assert.Equal(expected, PDF.SignPDF(desktop, PdfSigningTests.NewPdf().ToStream(), "Default", "", "a.pdf", ref pdf));
            Assert.Equal(expected, Word.SignWord(desktop, Docx().ToStream(), "Default", "", "a.docx", ref word));
            Assert.Equal(expected, Excel.SignExcel(desktop, Xlsx().ToStream(), "Default", "", "a.xlsx", ref excel));
            Assert.Equal(expected, Detached.SignDetached(desktop, new byte[] { 1, 2, 3 }.ToStream(), "Default", "", "a.bin", ref p7s));
            Assert.Equal(expected == Result.SUCCESS, pdf != null && word != null && excel != null && p7s != null);
            // This assertion holds whatever the licence says, because it expects a fixed result
            // for an unknown profile name.
            Assert.Equal(Result.PROFILE_NOT_FOUND, Word.SignWord(desktop, Docx().ToStream(), "No such profile", "", "a.docx", ref word));
            // The box given with a certificate is that signing's own: the first PDF profile keeps its saved one.
            Assert.Equal(expected, PDF.SignPDFEx_Thumbprint(desktop, PdfSigningTests.NewPdf().ToStream(), "", "77", "88", "50", "50", f.Cert.Thumbprint, "1", "0", "SHA256", "0", "", "", "a.pdf", ref pdf));
            Assert.Equal("0", PDFProfileXML.GetPDFProfile(PDFProfileXML.GetProfileNames()[0]).left);
        }

        [Fact]
        public void ImageStampNeedsNoCertificate()
        {
            byte[] stamped = null;
            // Relies on signature.png being in the images folder under the user folder that
            // UserFolder.Init prepared.
            string png = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(UserFolder.Init(), "images", "signature.png")));
            // SUCCESS is expected whatever the licence allows, because this path is given no
            // certificate or profile.
            Assert.Equal(Result.SUCCESS, PdfImage.SignPDFImage(desktop, PdfSigningTests.NewPdf().ToStream(), "a.pdf", png, "10", "10", "50", "50", "1", false, false, ref stamped));
            // The output is decoded as ASCII only to search for the image XObject marker in the
            // raw PDF bytes.
            Assert.Contains("/Subtype/Image", System.Text.Encoding.ASCII.GetString(stamped));
        }

        [Fact]
        public void SignersAndDetachedSignaturesOfTheDesktopsEngineAreRead()
        {
            var ctx = new PdfSignCSP.Context { inStream = new MemoryStream(PdfSigningTests.NewPdf()), outStream = new MemoryStream(), signCert = f.Cert, rectangle = new[] { 10, 10, 110, 60 }, page = 1, dAlg = PdfSignCSP.DigestAlgorithm.SHA256, reason = "", contact = "", location = "", signatureFilterType = PdfSignCSP.PADES_FILTER };
            // Signs through the engine directly, without a profile or the desktop, passing a null
            // image; this produces a signed PDF for GetPDFSigners to read.
            Assert.Equal(ErrorNumbers.Success, PdfSignCSP.SignPDF(ctx, (iTextSharp.text.Image)null));
            // Exactly one signer entry is expected from the single signature made above.
            Assert.Equal(new[] { "123456789" }, signer.GetPDFSigners(ctx.outStream.ToArray()));

            byte[] content = { 1, 2, 3, 4 };
            var p7s = new MemoryStream();
            DetachedSignature.SignMsg(new MemoryStream(content), p7s, "SHA256", "Detached", f.Cert, false, "");
            Assert.Equal(Result.SUCCESS, signer.DetachedVerify(content, p7s.ToArray(), false, out bool valid, out _, out string subject));
            Assert.True(valid);
            Assert.Equal(f.Cert.Subject, subject);
            // Changing the content to one different byte must make the same signature invalid.
            signer.DetachedVerify(new byte[] { 9 }, p7s.ToArray(), false, out valid, out _, out _);
            Assert.False(valid);
            // With the third argument true, the content still verifies but the signer check is
            // also reported, through signerValid.
            signer.DetachedVerify(content, p7s.ToArray(), true, out valid, out bool signerValid, out _);
            Assert.True(valid);
            Assert.False(signerValid); // the throwaway certificate has no trusted root
        }

        [Fact]
        public void ConvertTiffToPDF_PutsThePageWholeOnAPageOfItsSize()
        {
            var tiff = new MemoryStream();
            // A 200×300 pixel bitmap, so the width and height give the page checks below distinct
            // numbers to look for.
            new System.Drawing.Bitmap(200, 300, System.Drawing.Imaging.PixelFormat.Format24bppRgb).Save(tiff, System.Drawing.Imaging.ImageFormat.Tiff);
            var reader = new iTextSharp.text.pdf.PdfReader(signer.ConvertTiffToPDF(tiff.ToArray()));
            Assert.Equal(1, reader.NumberOfPages);
            Assert.Equal(300f, reader.GetPageSize(1).Height);
            // The matrix "200 0 0 300 0 0 cm" scales the unit image to 200×300 at the origin,
            // matching the 300-high page, so the image fills the page with no offset.
            Assert.Contains("200 0 0 300 0 0 cm", System.Text.Encoding.ASCII.GetString(reader.GetPageContent(1)));
        }

        static byte[] Docx()
        {
            var ms = new MemoryStream();
            using (var doc = WordprocessingDocument.Create(ms, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("NorroBex")))));
            // ToArray is called after the using block, once disposing the package has written it
            // into the stream.
            return ms.ToArray();
        }

        static byte[] Xlsx()
        {
            var ms = new MemoryStream();
            using (var doc = SpreadsheetDocument.Create(ms, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new S.Workbook();
                var ws = wb.AddNewPart<WorksheetPart>();
                ws.Worksheet = new S.Worksheet(new S.SheetData());
                // The sheet entry links to its worksheet part through the relationship id, without
                // which the workbook would not reference the part it created.
                wb.Workbook.AppendChild(new S.Sheets(new S.Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "signature" }));
            }
            return ms.ToArray();
        }
    }
}
