/*
 * Signs PDFs built in memory through PdfSignCSP and checks the results with iTextSharp and
 * BouncyCastle. A class fixture makes one key pair, one self-signed certificate and one local TSA,
 * which all tests in the class share; the TSA is disposed when the class ends. Sign fills a
 * Context the way a PDF profile does and requires Success. Verified re-reads a chosen signature
 * and requires it to verify. Other tests cover LTV data, signer id listing, CRL revocation served
 * by an HttpListener, a locked free-text annotation and a stamp on every page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using CyraLor;
using CyraLor.classes;
using CyraLor.slots;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Xunit;
using BcCert = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests.CyraLor
{
    // A throwaway RSA certificate (a self-signed test name) and a time-stamp authority on 127.0.0.1,
    // made with BouncyCastle. The config and certificate store sit under a throwaway XDG_CONFIG_HOME.
    public sealed class PdfSigningFixture : IDisposable
    {
        /// <summary>
        /// Carries the private key, through WithKey, so the signing code can sign with it; Signer
        /// is the same certificate in BouncyCastle form.
        /// </summary>
        public readonly X509Certificate2 Cert;
        readonly AsymmetricCipherKeyPair Keys;
        readonly BcCert Signer;
        public readonly string TsaUrl;
        readonly DocSignHelpers.LocalTsa tsa = new DocSignHelpers.LocalTsa();

        public PdfSigningFixture()
        {
            // The user folder is set up before any profile or config is read or saved.
            UserFolder.Init();
            Keys = TestCertificate.Keys();
            // The SERIALNUMBER part supplies the id that CryptoBouncy.GetSigners is expected to
            // return.
            Signer = TestCertificate.SelfSigned(Keys, "CN=Pdf Test Signer,SERIALNUMBER=ID-123456789");
            Cert = TestCertificate.WithKey(Signer, Keys);
            TsaUrl = tsa.Url;
        }

        // The certificate goes to the user's store and into the pdf profile "Signer"; the pdf envelope
        // profile "Box" wraps files with the LTV profile "Ltv" (document timestamp of the local TSA).
        public void SaveProfiles(string certificate)
        {
            // Into the user's store as Mono keeps it (what certmgr -add does): the key in the key pair
            // store Mono reads store keys from, under the hex SHA-256 of the certificate's signed part,
            // then the certificate; Mono's cached copy of the store is dropped so it is read again.
            var monoSecurity = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Mono.Security");
            // The key container name is the uppercase hex digest, two characters per byte, of the
            // certificate's TBS bytes.
            string container = string.Concat(DigestUtilities.CalculateDigest("SHA256", Signer.GetTbsCertificate()).Select(b => b.ToString("X2")));
            using (var key = new RSACryptoServiceProvider())
            {
                key.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)Keys.Private));
                // ToXmlString(true) includes the private parameters, so the persisted pair holds
                // the full key.
                var pair = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.Cryptography.KeyPairPersistence"), new CspParameters { KeyContainerName = container }, key.ToXmlString(true));
                pair.GetType().GetMethod("Save").Invoke(pair, null);
            }
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                // Only the encoded certificate is added, without a key; the key is found through
                // the container saved above.
                store.Add(new X509Certificate2(Signer.GetEncoded()));
            }
            object stores = monoSecurity.GetType("Mono.Security.X509.X509StoreManager").GetProperty("CurrentUser").GetValue(null);
            object personal = stores.GetType().GetProperty("Personal").GetValue(stores);
            // Clearing the cached personal store makes the next lookup read the store again and
            // see the new certificate.
            personal.GetType().GetMethod("Clear").Invoke(personal, null);
            new PDFProfileXML { name = "Signer", certificate = certificate, digestAlgorithm = "SHA256", visible = "0" }.Save();
            new PDFProfileXML { name = "Ltv", ltvEnable = "1", useTsa = "1", tsaServer = TsaUrl, visible = "0" }.Save();
            new PDFContainerProfileXML { name = "Box", pdfContainerProfile = "Ltv", pdfText = "Attached", attachmentDesc = "original" }.Save();
            // The licence is set up last, after every profile is saved.
            LicenceTests.Licence();
        }

        /// <summary>
        /// Only the TSA holds a resource that needs releasing.
        /// </summary>
        public void Dispose() => tsa.Dispose();
    }

    public class PdfSigningTests : IClassFixture<PdfSigningFixture>
    {
        readonly PdfSigningFixture f;

        public PdfSigningTests(PdfSigningFixture fixture) { f = fixture; }

        /// <summary>
        /// Closing the Document finishes the write into the stream, so ToArray returns a complete
        /// one-page PDF.
        /// </summary>
        internal static byte[] NewPdf()
        {
            var ms = new MemoryStream();
            var doc = new Document();
            PdfWriter.GetInstance(doc, ms);
            doc.Open();
            doc.Add(new Paragraph("Hello"));
            doc.Close();
            return ms.ToArray();
        }

        // The engine past the licence check, with the settings a PDF profile gives (PdfSlot.Sign).
        byte[] Sign(byte[] pdf, bool visible, bool tsa, PdfSignCSP.DigestAlgorithm alg = PdfSignCSP.DigestAlgorithm.SHA256, X509Certificate2 cert = null)
        {
            // The rectangle gives two corners; x from 10 to 110 gives the 100-point width the
            // visible test checks.
            var ctx = new PdfSignCSP.Context
            {
                inStream = new MemoryStream(pdf), outStream = new MemoryStream(), signCert = cert ?? f.Cert, isVisible = visible,
                rectangle = new[] { 10, 10, 110, 60 }, page = 1, dAlg = alg, addTimeStamp = tsa, tsaServer = f.TsaUrl,
                reason = "test", contact = "", location = "", signatureFilterType = PdfSignCSP.PADES_FILTER
            };
            // An image is made only for a visible signature; an invisible one gets null.
            Image image = visible ? Image.GetInstance(Resources1.signatureEU, BaseColor.Black) : null;
            // Any error number other than Success fails the calling test here.
            Assert.Equal(ErrorNumbers.Success, PdfSignCSP.SignPDF(ctx, image));
            return ctx.outStream.ToArray();
        }

        static PdfPkcs7 Verified(byte[] pdf, int index = 0)
        {
            // The index picks a signature in the order GetSignatureNames returns them; 0 is the
            // first.
            var fields = new PdfReader(pdf).AcroFields;
            var pk = fields.VerifySignature(fields.GetSignatureNames()[index]);
            Assert.True(pk.Verify());
            return pk;
        }

        [Fact]
        public void SignPDF_VisibleProfile_ValidSignatureWithImage()
        {
            byte[] signed = Sign(NewPdf(), true, false);
            var pk = Verified(signed);
            // Certificates are compared by thumbprint, which is computed over the encoded
            // certificate.
            Assert.Equal(f.Cert.Thumbprint, new X509Certificate2(pk.SigningCertificate.GetEncoded()).Thumbprint);
            var widget = new PdfReader(signed).AcroFields.GetFieldItem("Signature1").GetWidget(0);
            var rect = widget.GetAsArray(PdfName.Rect);
            // The two x coordinates of the widget's rectangle must differ by exactly 100, the
            // precision argument being 0.
            Assert.Equal(100f, rect.GetAsNumber(2).FloatValue - rect.GetAsNumber(0).FloatValue, 0);
            Assert.Contains("/Subtype/Image", System.Text.Encoding.ASCII.GetString(signed));
            // A document that is already signed is refused unless the profile is appendable.
            Assert.Equal(ErrorNumbers.DocumentAlreadySigned, PdfSignCSP.SignPDF(new PdfSignCSP.Context { inStream = new MemoryStream(signed), outStream = new MemoryStream(), signCert = f.Cert }, (Image)null));
        }

        [Fact]
        public void SignPDF_WithTsaUrl_CarriesTimestampOfTheLocalTsa()
        {
            byte[] signed = Sign(NewPdf(), false, true);
            var pk = Verified(signed);
            // A TSA was asked, so the signature must carry a token.
            Assert.NotNull(pk.TimeStampToken);
            Assert.Contains("Local Test TSA", pk.TimeStampToken.SignerID.Issuer.ToString());
            // The token stamps the signature value (RFC 3161 appendix A).
            byte[] contents = new PdfReader(signed).AcroFields.GetSignatureDictionary("Signature1").GetAsString(PdfName.Contents).GetOriginalBytes();
            // The Contents entry holds the CMS signature, which must have exactly one signer.
            var signer = new Org.BouncyCastle.Cms.CmsSignedData(new MemoryStream(contents)).GetSignerInfos().GetSigners().Cast<Org.BouncyCastle.Cms.SignerInformation>().Single();
            // The token's message imprint must equal the SHA-256 of the signer's signature value,
            // the bytes the token stamps.
            Assert.Equal(System.Security.Cryptography.SHA256.Create().ComputeHash(signer.GetSignature()), pk.TimeStampToken.TimeStampInfo.GetMessageImprintDigest());
        }

        [Fact]
        public void AddLTV_AddsValidationDataAndDocumentTimestamp()
        {
            // The input is signed without a timestamp; AddLTV uses tsaServer for the document
            // timestamp it appends.
            var ctx = new PdfSignCSP.Context
            {
                inStream = new MemoryStream(Sign(NewPdf(), false, false)), outStream = new MemoryStream(), tsaServer = f.TsaUrl,
                certOption = LtvVerification.CertificateOption.WHOLE_CHAIN, level = LtvVerification.Level.OCSP_OPTIONAL_CRL,
                certInclusion = LtvVerification.CertificateInclusion.YES
            };
            PdfSignCSP.AddLTV(ctx);
            byte[] result = ctx.outStream.ToArray();
            var reader = new PdfReader(result);
            // The catalog must gain a DSS dictionary with a Certs entry.
            Assert.NotNull(reader.Catalog.GetAsDict(new PdfName("DSS")).Get(new PdfName("Certs")));
            // The original signature must still verify after the revision is appended.
            Verified(result, 0);
            // The second signature name is the document timestamp added by AddLTV.
            var stamp = reader.AcroFields.GetSignatureDictionary(reader.AcroFields.GetSignatureNames()[1]);
            Assert.Equal(new PdfName("ETSI.RFC3161"), stamp.GetAsName(PdfName.Subfilter));
            // The constructor fails the test if the Contents do not parse as a time-stamp token.
            new TimeStampToken(new Org.BouncyCastle.Cms.CmsSignedData(new MemoryStream(stamp.GetAsString(PdfName.Contents).GetOriginalBytes())));
        }

        [Fact]
        public void CryptoBouncy_GetSigners_ListsTheSignerId()
        {
            // Signed with SHA-1, the "ID-123456789" serial number must list as "123456789"; an
            // unsigned PDF lists no signer.
            Assert.Equal(new[] { "123456789" }, CryptoBouncy.GetSigners(Sign(NewPdf(), false, false, PdfSignCSP.DigestAlgorithm.SHA1)));
            Assert.Empty(CryptoBouncy.GetSigners(NewPdf()));
            // A signer whose name has no common name.
            var keys = TestCertificate.Keys();
            // Even without a common name, the id is taken from SERIALNUMBER, so "ID-42" must list
            // as "42".
            var noCommonName = TestCertificate.WithKey(TestCertificate.SelfSigned(keys, "SERIALNUMBER=ID-42,O=Example Test"), keys);
            Assert.Equal(new[] { "42" }, CryptoBouncy.GetSigners(Sign(NewPdf(), false, false, cert: noCommonName)));
        }

        [Fact]
        public void CryptoBouncy_GetCRL_RefusesARevokedCertificateOnEveryCall()
        {
            // A CA whose CRL, served on 127.0.0.1, lists the signer's certificate.
            var ca = TestCertificate.Keys();
            // Binding to port 0 gets a free port; the listener is stopped so HttpListener can
            // claim the same port.
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            var gen = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(7));
            gen.SetIssuerDN(new X509Name("CN=Revoking Test CA"));
            gen.SetSubjectDN(new X509Name("CN=Revoked Test Signer"));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(30));
            // The certificate holds the CA's public key and is signed by the CA key, so the CRL's
            // issuer name and key match it.
            gen.SetPublicKey(ca.Public);
            // The distribution point names url plus "ca.crl"; the HTTP loop below answers any path
            // with the same CRL bytes.
            gen.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(
                new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, url + "ca.crl"))), null, null) }));
            BcCert revoked = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", ca.Private));
            var crlGen = new Org.BouncyCastle.X509.X509V2CrlGenerator();
            crlGen.SetIssuerDN(new X509Name("CN=Revoking Test CA"));
            crlGen.SetThisUpdate(DateTime.UtcNow.AddDays(-1));
            crlGen.SetNextUpdate(DateTime.UtcNow.AddDays(7));
            // The certificate's serial number 7 is listed as revoked from a day ago, for key
            // compromise.
            crlGen.AddCrlEntry(revoked.SerialNumber, DateTime.UtcNow.AddDays(-1), CrlReason.KeyCompromise);
            byte[] crl = crlGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", ca.Private)).GetEncoded();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The background loop serves every request; once the listener is disposed,
                // GetContext throws and the empty catch ends the loop.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        while (true)
                        {
                            var ctx = listener.GetContext();
                            ctx.Response.OutputStream.Write(crl, 0, crl.Length);
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                });
                // The setting is removed in finally, so later tests do not see it even when an
                // assertion fails.
                CTLocalSettings.s_configKeys[CONFIG_KEY.INCLUDE_CRL_IN_CADES] = true;
                try
                {
                    Assert.Throws<CTDException>(() => CryptoBouncy.GetCRL(revoked));
                    // The second call must throw as well, so the refusal repeats rather than
                    // holding for the first lookup only.
                    Assert.Throws<CTDException>(() => CryptoBouncy.GetCRL(revoked));
                }
                finally { CTLocalSettings.s_configKeys.Remove(CONFIG_KEY.INCLUDE_CRL_IN_CADES); }
            }
        }

        [Fact]
        public void PdfCommentSlot_AddFreeText_AddsLockedAnnotation()
        {
            // The slot reads the Windows font path "c:/windows/fonts/arial.ttf"; off Windows that is a
            // relative path, so a folder with a TrueType font under that name becomes the working folder.
            string cwd = Environment.CurrentDirectory;
            // The process id keeps the folder apart from that of any other test process.
            string dir = Path.Combine(Path.GetTempPath(), "pdf-fonts-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(Path.Combine(dir, "c:/windows/fonts"));
            // The copy overwrites a font left by an earlier run.
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", Path.Combine(dir, "c:/windows/fonts/arial.ttf"), true);
            byte[] result;
            try
            {
                // The working folder is process-wide, so it is restored in finally even when the
                // call throws.
                Environment.CurrentDirectory = dir;
                Assert.True(new PdfCommentSlot().AddFreeText(NewPdf(), System.Drawing.Color.Red, 10, 10, 100, 30, 1, "note", 12, true, out result));
            }
            finally { Environment.CurrentDirectory = cwd; }
            var annot = new PdfReader(result).GetPageN(1).GetAsArray(PdfName.Annots).GetAsDict(0);
            Assert.Equal(PdfName.Freetext, annot.GetAsName(PdfName.Subtype));
            Assert.Equal("note", annot.GetAsString(PdfName.Contents).ToUnicodeString());
            // The F entry must be exactly the locked flag plus the print flag, with no other flag
            // set.
            Assert.Equal(PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT, annot.GetAsNumber(PdfName.F).IntValue);
        }

        [Fact]
        public void SignPDF_AllPages_HandwrittenStampHangsFromTheBoxOnEveryPage()
        {
            // A two-page document, so ALL_PAGES has more than one page to stamp.
            var ms = new MemoryStream();
            var doc = new Document();
            PdfWriter.GetInstance(doc, ms);
            doc.Open();
            doc.Add(new Paragraph("one"));
            doc.NewPage();
            doc.Add(new Paragraph("two"));
            doc.Close();
            var ctx = new PdfSignCSP.Context
            {
                inStream = new MemoryStream(ms.ToArray()), outStream = new MemoryStream(), signCert = f.Cert, isVisible = true,
                rectangle = new[] { 10, 10, 110, 60 }, page = PdfSignCSP.ALL_PAGES, dAlg = PdfSignCSP.DigestAlgorithm.SHA256,
                handWrittenImage = Image.GetInstance(Resources1.signatureEU, BaseColor.Black),
                reason = "test", contact = "", location = "", signatureFilterType = PdfSignCSP.PADES_FILTER
            };
            // The handwritten image is set in the context and the appearance image is also passed,
            // each made from the same resource.
            Assert.Equal(ErrorNumbers.Success, PdfSignCSP.SignPDF(ctx, Image.GetInstance(Resources1.signatureEU, BaseColor.Black)));
            byte[] signed = ctx.outStream.ToArray();
            Verified(signed);
            var reader = new PdfReader(signed);
            // Both pages are checked, not just the page the signature field sits on.
            for (int page = 1; page <= 2; page++)
            {
                PdfArray annots = reader.GetPageN(page).GetAsArray(PdfName.Annots);
                // Single requires exactly one Stamp annotation on each page among all its
                // annotations.
                PdfDictionary stamp = Enumerable.Range(0, annots.Size).Select(annots.GetAsDict).Single(a => PdfName.Stamp.Equals(a.GetAsName(PdfName.Subtype)));
                // The box's upper edge is 10 below the page's top.
                Assert.Equal(reader.GetPageSize(page).Top - 10, stamp.GetAsArray(PdfName.Rect).GetAsNumber(3).FloatValue);
            }
        }
    }
}
