using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Win32;
using NorroBex;
using NorroBex.Classes;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Security.Tests.NorroBex
{
    /// <summary>
    /// The desktop as NorroBex loads it from beside NorroBex.dll, with the user registered and the
    /// "Default" profiles pointing at a throwaway certificate in CurrentUser\My.
    /// </summary>
    public class DesktopFixture
    {
        public readonly Signer Signer = new Signer();
        public readonly Result InitResult;
        public readonly Assembly Desktop;
        public readonly X509Certificate2 Certificate = MakeCertificate();

        public DesktopFixture()
        {
            using (RegistryKey user = Registry.CurrentUser.CreateSubKey("TorreliaUserInformation"))
            {
                user.SetValue("CompanyName", "Test Company");
                user.SetValue("FullName", "Test User");
                user.SetValue("Phone", "0123456789");
                user.SetValue("Email", "test.user@example.com");
            }
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(Certificate);
            store.Close();

            InitResult = Signer.Init();
            Desktop = AssemblyLoader.LoadVelladexTrustAssembly(out _);
            Type profileXml = Desktop.GetType("CyraLor.classes.ProfileXML");
            foreach (string type in new[] { "pdf", "word", "excel", "detached" })
            {
                object profile = profileXml.GetMethod("GetProfile").Invoke(null, new object[] { "Default", type });
                profile.GetType().GetField("certificate").SetValue(profile, Certificate.Thumbprint);
                profile.GetType().GetMethod("Save").Invoke(profile, null);
            }
        }

        static X509Certificate2 MakeCertificate()
        {
            var random = new SecureRandom();
            var keys = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, 2048));
            var pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=NorroBex Test, SERIALNUMBER=01-123456789");
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(name);
            gen.SetSubjectDN(name);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(30));
            gen.SetPublicKey(pair.Public);
            gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            var cert = gen.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private));

            var pkcs12 = new Pkcs12StoreBuilder().Build();
            pkcs12.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(cert) });
            using (var pfx = new MemoryStream())
            {
                pkcs12.Save(pfx, "test".ToCharArray(), random);
                return new X509Certificate2(pfx.ToArray(), "test", X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
            }
        }
    }

    /// <summary>
    /// Signer's jobs on the desktop's classes. Signing calls NorroBex's helpers, past Signer's
    /// automation licence check (a trial is refused it today).
    /// </summary>
    public class SignerTests : IClassFixture<DesktopFixture>
    {
        readonly DesktopFixture desktop;

        public SignerTests(DesktopFixture desktop)
        {
            this.desktop = desktop;
        }

        static byte[] Pdf()
        {
            using (var ms = new MemoryStream())
            {
                var document = new iTextSharp.text.Document();
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms);
                document.Open();
                document.Add(new iTextSharp.text.Paragraph("NorroBex"));
                document.Close();
                return ms.ToArray();
            }
        }

        [Fact]
        public void InitLoadsTheDesktopAndAnswersProfilesAndVersion()
        {
            Assert.Equal(Result.SUCCESS, desktop.InitResult);
            Assert.Equal(Result.SUCCESS, desktop.Signer.GetProfiles("pdf", out string[] profiles));
            Assert.Contains("Default", profiles);
            Assert.False(string.IsNullOrEmpty(desktop.Signer.GetVersion()));
            Assert.NotEqual("0", desktop.Signer.GetVersion());
        }

        [Fact]
        public void PdfSignedBehindTheGateNamesItsSigner()
        {
            byte[] signed = null;
            Assert.Equal(Result.SUCCESS, PDF.SignPDF(desktop.Desktop, Pdf().ToStream(), "Default", "", "a.pdf", ref signed));
            Assert.Equal(new[] { "123456789" }, desktop.Signer.GetPDFSigners(signed));
        }

        [Fact]
        public void DetachedSignatureVerifies()
        {
            byte[] content = { 1, 2, 3, 4 }, signature = null;
            Assert.Equal(Result.SUCCESS, Detached.SignDetached(desktop.Desktop, content.ToStream(), "Default", "", "a.bin", ref signature));

            Assert.Equal(Result.SUCCESS, desktop.Signer.DetachedVerify(content, signature, false, out bool valid, out _, out string subject));
            Assert.True(valid);
            Assert.Contains("NorroBex Test", subject);
            desktop.Signer.DetachedVerify(new byte[] { 9 }, signature, false, out valid, out _, out _);
            Assert.False(valid);
        }

        [Fact]
        public void WordAndExcelSignedBehindTheGate()
        {
            byte[] word, excel, signedWord = null, signedExcel = null;
            using (var ms = new MemoryStream())
            {
                using (var doc = WordprocessingDocument.Create(ms, WordprocessingDocumentType.Document))
                {
                    doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("NorroBex")))));
                }
                word = ms.ToArray();
            }
            using (var ms = new MemoryStream())
            {
                using (var doc = SpreadsheetDocument.Create(ms, SpreadsheetDocumentType.Workbook))
                {
                    var wb = doc.AddWorkbookPart();
                    wb.Workbook = new S.Workbook();
                    var ws = wb.AddNewPart<WorksheetPart>();
                    ws.Worksheet = new S.Worksheet(new S.SheetData());
                    wb.Workbook.AppendChild(new S.Sheets(new S.Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "signature" }));
                }
                excel = ms.ToArray();
            }

            Assert.Equal(Result.SUCCESS, Word.SignWord(desktop.Desktop, word.ToStream(), "Default", "", "a.docx", ref signedWord));
            Assert.Equal(Result.SUCCESS, Excel.SignExcel(desktop.Desktop, excel.ToStream(), "Default", "", "a.xlsx", ref signedExcel));
            foreach (byte[] signed in new[] { signedWord, signedExcel })
                using (var package = System.IO.Packaging.Package.Open(new MemoryStream(signed)))
                    Assert.Contains(package.GetParts(), p => p.Uri.ToString().StartsWith("/_xmlsignatures/"));
        }
    }
}
