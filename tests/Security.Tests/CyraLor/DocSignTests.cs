/*
 * Exercises the document signing engine on Word, Excel, PowerPoint, XPS and XML input: each test
 * builds a small document in memory, signs it with the shared test certificate and checks the
 * output. Office and XPS results are read back as zip archives through Entry and checked with
 * VerifyOpc, and Tamper changes one part to show that verification then fails. Tests that need
 * time-stamps run a LocalTsa and count its requests. XML signatures come back as text and are
 * placed inside the document's root before they are checked.
 */
using DocumentFormat.OpenXml.Packaging;
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Xunit;
using static Security.Tests.CyraLor.DocSignHelpers;
using W = DocumentFormat.OpenXml.Wordprocessing;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Security.Tests.CyraLor
{
    /// <summary>
    /// The Office, XPS and XML signing engine, called past the licence check with a throwaway
    /// certificate, as the Word/Excel/PowerPoint/XPS/XML slots call it.
    /// </summary>
    public class DocSignTests
    {
        /// <summary>
        /// XML-DSig method URI for RSA with SHA-1; every test but the last passes it, and the XPS
        /// test signs a SHA-1 hash to match it.
        /// </summary>
        const string RsaSha1 = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        /// <summary>
        /// Created once when the class is first used and shared by all tests; the XPS test casts
        /// its private key to RSACryptoServiceProvider, so the key must be of that kind.
        /// </summary>
        static readonly System.Security.Cryptography.X509Certificates.X509Certificate2 Cert = SigningCert();

        static string Png()
        {
            // Each call writes the same fixed base64 image bytes to one temp path, overwriting the
            // file, and returns that path.
            string path = Path.Combine(Path.GetTempPath(), "docsign-test.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            return path;
        }

        static byte[] Entry(byte[] zip, string name)
        {
            // GetEntry gives null for a name not in the archive, so Open then throws.
            using (var a = new ZipArchive(new MemoryStream(zip)))
            using (var s = a.GetEntry(name).Open())
            {
                var ms = new MemoryStream();
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        static byte[] Tamper(byte[] zip, string name)
        {
            // Copying into a new MemoryStream makes it growable, which Update mode needs;
            // disposing the archive before ToArray writes the changed central directory into the
            // bytes.
            var ms = new MemoryStream();
            ms.Write(zip, 0, zip.Length);
            using (var a = new ZipArchive(ms, ZipArchiveMode.Update, true))
            {
                var e = a.GetEntry(name);
                // The text is read from the untouched input bytes, not from the archive being
                // updated, and "Hello" becomes "Jello" at the same length.
                string text = Encoding.UTF8.GetString(Entry(zip, name)).Replace("Hello", "Jello");
                // The entry is deleted and created anew so the new text replaces the old one
                // entirely.
                e.Delete();
                using (var w = new StreamWriter(a.CreateEntry(name).Open())) w.Write(text);
            }
            return ms.ToArray();
        }

        [Fact]
        public void WordGetsPictureAndTimestampedSignatureThatVerifies()
        {
            var ms = new MemoryStream();
            using (var d = WordprocessingDocument.Create(ms, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Hello")))));
            using (var tsa = new LocalTsa())
            {
                // Closing WorkingPackage writes the signed package back into ms, which the checks
                // below read.
                new DocSign.DocSign(false).SignWord(ms, Cert, Png(), "", 10, 10, 100, 50, "missing.png", DocSign.SIGLEVEL.HANDWRITTEN, RsaSha1, tsa.Url,
                    DocSign.WordClass.SIG_POS.LAST).WorkingPackage.Close();
                Assert.Equal(1, tsa.Requests);
            }
            byte[] signed = ms.ToArray();
            Assert.Equal(1, VerifyOpc(signed));
            string body = Encoding.UTF8.GetString(Entry(signed, "word/document.xml"));
            // If no picture anchor is written, IndexOf gives -1 and this check fails.
            Assert.True(body.IndexOf("Hello") < body.IndexOf("wp:anchor"), "picture in the last paragraph");
            Assert.Contains("EncapsulatedTimeStamp", Encoding.UTF8.GetString(Entry(signed, "_xmlsignatures/sig1.xml")));

            // A body changed after signing must make verification throw instead of returning a
            // count.
            Assert.Throws<CryptographicException>(() => VerifyOpc(Tamper(signed, "word/document.xml")));
        }

        [Fact]
        public void ExcelGetsPictureOnNamedSheetAndSignatureThatVerifies()
        {
            var ms = new MemoryStream();
            using (var d = SpreadsheetDocument.Create(ms, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var wb = d.AddWorkbookPart();
                var ws = wb.AddNewPart<WorksheetPart>();
                ws.Worksheet = new S.Worksheet(new S.SheetData());
                wb.Workbook = new S.Workbook(new S.Sheets(new S.Sheet { Name = "Data", SheetId = 1, Id = wb.GetIdOfPart(ws) }));
            }
            // Asks for the picture on a sheet named "signature", which the workbook lacks, with
            // SIGLEVEL.None and no time-stamp URL.
            new DocSign.DocSign(false).SignExcel(ms, Cert, Png(), "", "signature", 1, 2, 5, 7, DocSign.SIGLEVEL.None, RsaSha1, "").WorkingPackage.Close();
            byte[] signed = ms.ToArray();
            Assert.Equal(1, VerifyOpc(signed));
            using (var d = SpreadsheetDocument.Open(new MemoryStream(signed), false))
            {
                // Single throws unless exactly one sheet has that name, so signing must add it
                // once.
                var sheet = System.Linq.Enumerable.Single(d.WorkbookPart.Workbook.Sheets.Elements<S.Sheet>(), s => s.Name == "signature");
                var drawing = ((WorksheetPart)d.WorkbookPart.GetPartById(sheet.Id)).DrawingsPart.WorksheetDrawing;
                Assert.Contains("<xdr:col>6</xdr:col>", drawing.OuterXml);
            }
        }

        [Fact]
        public void PowerPointXadesXLSignatureVerifiesAndASecondSignatureIsAdded()
        {
            var ms = new MemoryStream();
            using (var d = PresentationDocument.Create(ms, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
                d.AddPresentationPart().Presentation = new DocumentFormat.OpenXml.Presentation.Presentation();
            using (var tsa = new LocalTsa())
            {
                // Signing at the X-L level must make exactly two requests to the local TSA for one
                // signature.
                new DocSign.DocSign().SignOpenXML(ms, Cert, DocSign.SIGLEVEL.XAdES_X_L, RsaSha1, tsa.Url).WorkingPackage.Close();
                Assert.Equal(2, tsa.Requests);
            }
            // Signs the already signed package in ms again, without a time-stamp; both signatures
            // must then verify.
            new DocSign.DocSign().SignOpenXML(ms, Cert, DocSign.SIGLEVEL.XADES_EPES, RsaSha1, "").WorkingPackage.Close();
            Assert.Equal(2, VerifyOpc(ms.ToArray()));
            string sig = Encoding.UTF8.GetString(Entry(ms.ToArray(), "_xmlsignatures/sig1.xml"));
            Assert.Contains("SigAndRefsTimeStamp", sig);
            Assert.Contains("CertificateValues", sig);
        }

        [Fact]
        public void XmlXadesXTimeStampsCoverTheCanonicalFormsOfTheSavedDocument()
        {
            // The prefixed namespace is declared only on the root, so canonical forms of inner
            // elements depend on inherited declarations.
            string input = "<p:order xmlns:p=\"urn:x\"><p:item>Hello</p:item></p:order>";
            var doc = new XmlDocument();
            doc.LoadXml(input);
            using (var tsa = new LocalTsa())
                doc.DocumentElement.InnerXml += new DocSign.DocSign().SignXML(input, Cert, DocSign.SIGLEVEL.XAdES_X, RsaSha1, tsa.Url);
            var saved = new XmlDocument { PreserveWhitespace = true };
            saved.LoadXml(doc.OuterXml);
            var ns = new XmlNamespaceManager(saved.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            ns.AddNamespace("xd", "http://uri.etsi.org/01903/v1.3.2#");

            // Each element canonicalized in place, by the method its time-stamp names.
            Func<string, string, byte[]> canonical = (path, algorithm) =>
            {
                var element = (XmlElement)saved.SelectSingleNode(path, ns);
                var alone = new XmlDocument { PreserveWhitespace = true };
                alone.LoadXml(element.OuterXml);
                // A copy of the element on its own loses the namespaces it inherits, so each
                // in-scope declaration with a non-empty value that the copy lacks is added back;
                // ExcludeXml leaves out the fixed xml prefix.
                foreach (var inScope in element.CreateNavigator().GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
                    if (inScope.Value != "" && !alone.DocumentElement.HasAttribute(inScope.Key == "" ? "xmlns" : "xmlns:" + inScope.Key))
                        alone.DocumentElement.SetAttribute(inScope.Key == "" ? "xmlns" : "xmlns:" + inScope.Key, inScope.Value);
                // CryptoConfig maps the URI to a Transform, and its Stream output holds the
                // canonical bytes.
                var transform = (Transform)CryptoConfig.CreateFromName(algorithm);
                transform.LoadInput(alone);
                return ((MemoryStream)transform.GetOutput(typeof(Stream))).ToArray();
            };
            Action<string, string[]> check = (stamp, covered) =>
            {
                string algorithm = ((XmlElement)saved.SelectSingleNode("//xd:" + stamp + "/ds:CanonicalizationMethod", ns)).GetAttribute("Algorithm");
                // The canonical bytes are joined in the order the paths are listed, so that order
                // must match the one the time-stamp was made over.
                byte[] data = covered.SelectMany(path => canonical(path, algorithm)).ToArray();
                var token = new Org.BouncyCastle.Tsp.TimeStampToken(new Org.BouncyCastle.Cms.CmsSignedData(
                    Convert.FromBase64String(saved.SelectSingleNode("//xd:" + stamp + "/xd:EncapsulatedTimeStamp", ns).InnerText)));
                using (var sha = SHA256.Create())
                    Assert.Equal(sha.ComputeHash(data), token.TimeStampInfo.GetMessageImprintDigest());
            };
            check("SignatureTimeStamp", new[] { "//ds:SignatureValue" });
            check("SigAndRefsTimeStamp", new[] { "//ds:SignatureValue", "//xd:SignatureTimeStamp", "//xd:CompleteCertificateRefs", "//xd:CompleteRevocationRefs" });
        }

        [Fact]
        public void XpsSignatureMadeAgainThroughTheSignatureStreamVerifies()
        {
            var ms = new MemoryStream();
            using (var p = Package.Open(ms, FileMode.Create))
            {
                var part = p.CreatePart(new Uri("/FixedDocSeq.fdseq", UriKind.Relative), "application/vnd.ms-package.xps-fixeddocumentsequence+xml");
                using (var w = new StreamWriter(part.GetStream()))
                    w.Write("<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"Hello.fdoc\" /></FixedDocumentSequence>");
                // This package-level relationship of the fixed representation type makes the part
                // the package's root.
                p.CreateRelationship(part.Uri, TargetMode.Internal, "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation");
            }
            var docSign = new DocSign.DocSign();
            // The returned state keeps the package open, so the signature part can be rewritten
            // before Close.
            var state = docSign.SignXPS(ms, Cert, DocSign.SIGLEVEL.XMLDsig, RsaSha1, "", "Approved", "Lisbon", DocSign.XpsRestrictions.None);
            // As XpsSlot does: the signature value is made again over SignedInfo and written back.
            Stream st = docSign.GetHashToResign(state.WorkingPackage, state.SignatureUri);
            var doc = new XmlDocument();
            doc.Load(st);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            var signedInfo = new XmlDocument();
            // SignedInfo is copied into its own document, canonicalized with inclusive C14N, and
            // its SHA-1 digest is signed with the certificate key to match the RSA-SHA1 method.
            signedInfo.LoadXml(doc.SelectSingleNode("/ds:Signature/ds:SignedInfo", ns).OuterXml);
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(signedInfo);
            byte[] value = ((RSACryptoServiceProvider)Cert.PrivateKey).SignHash(c14n.GetDigestedOutput(SHA1.Create()), CryptoConfig.MapNameToOID("SHA1"));
            doc.SelectSingleNode("/ds:Signature/ds:SignatureValue", ns).InnerText = Convert.ToBase64String(value);
            byte[] bytes = new UTF8Encoding(false).GetBytes(doc.OuterXml);
            st.Seek(0, SeekOrigin.Begin);
            // Truncating before the write drops any leftover bytes when the new XML is shorter
            // than the old.
            st.SetLength(0);
            st.Write(bytes, 0, bytes.Length);
            state.WorkingPackage.Close();

            Assert.Equal(1, VerifyOpc(ms.ToArray()));
            // The location passed to SignXPS must appear in the signature part.
            Assert.Contains("Lisbon", Encoding.UTF8.GetString(Entry(ms.ToArray(), "_xmlsignatures/sig1.xml")));
        }

        [Fact]
        public void XmlEnvelopedXadesSignatureChecksAndFailsWhenTampered()
        {
            string input = "<doc xmlns:x=\"urn:x\"><x:a>Hello</x:a></doc>";
            string signature = new DocSign.DocSign().SignXML(input, Cert, DocSign.SIGLEVEL.XAdES_BES, RsaSha1, "");
            var doc = new XmlDocument();
            doc.LoadXml(input);
            doc.DocumentElement.InnerXml += signature;

            Func<string, bool> check = xml =>
            {
                var d = new XmlDocument();
                d.LoadXml(xml);
                var s = new SignedXml(d);
                // GetElementsByTagName matches the qualified name, so this finds only an
                // unprefixed Signature; CheckSignature then uses the key from its KeyInfo.
                s.LoadXml((XmlElement)d.GetElementsByTagName("Signature")[0]);
                return s.CheckSignature();
            };
            Assert.True(check(doc.OuterXml));
            Assert.Contains("SignedProperties", signature);
            // Changing the signed text must make the check return false rather than throw.
            Assert.False(check(doc.OuterXml.Replace("Hello", "Jello")));
        }

        [Fact]
        public void XmlRsaSha256SignatureMadeAgainThroughTheCardVerifies()
        {
            string signature = new DocSign.DocSign().SignXML("<doc>Hello</doc>", Cert, DocSign.SIGLEVEL.XMLDsig, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", "");
            // As XMLSlot does: the signature value is made again through the card (Slot.ReSignXml).
            var resigned = new XmlDocument();
            // ReSignXml takes the signature as a stream and returns it with the value made again
            // using the certificate.
            resigned.Load(new global::CyraLor.slots.XMLSlot("a.xml", null, null, null, null, "x", false).ReSignXml(new MemoryStream(Encoding.UTF8.GetBytes(signature)), Cert));
            var doc = new XmlDocument();
            // The signature goes inside the root after the text, in the enveloped form of the
            // document that was signed.
            doc.LoadXml("<doc>Hello" + resigned.DocumentElement.OuterXml + "</doc>");
            var s = new SignedXml(doc);
            s.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
            Assert.True(s.CheckSignature());
        }
    }
}
