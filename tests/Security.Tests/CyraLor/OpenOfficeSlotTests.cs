/*
 * Signs ODF documents with OpenOfficeSlot and checks the output without relying on the slot's own
 * code. Odt builds a minimal text document in memory, and Sign passes it through the slot with the
 * certificate from DocSignHelpers.SigningCert. VerifyOdf recomputes each file digest listed in
 * META-INF/documentsignatures.xml and checks the RSA signature over the canonical SignedInfo. The
 * single test signs a document and verifies it, then signs the signed output again and counts the
 * signatures. It also replaces content.xml in a signed package and expects verification to throw.
 */
using CyraLor.slots;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Xunit;

namespace Security.Tests.CyraLor
{
    /// <summary>OpenOfficeSlot's ODF signing, called past the licence check with a throwaway certificate.</summary>
    public class OpenOfficeSlotTests
    {
        /// <summary>
        /// Builds an ODT zip with three entries: mimetype stored without compression, as the ODF
        /// package format requires for that entry; content.xml with the text in one paragraph; and
        /// a manifest. The text is inserted unescaped, so it must be plain XML text.
        /// </summary>
        static byte[] Odt(string text)
        {
            var ms = new MemoryStream();
            // leaveOpen true keeps ms usable after the archive is disposed, and disposing is what
            // writes the zip's central directory, so ToArray must come after this block.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var e in new[] {
                    new[] { "mimetype", "application/vnd.oasis.opendocument.text" },
                    new[] { "content.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\" office:version=\"1.2\"><office:body><office:text><text:p>" + text + "</text:p></office:text></office:body></office:document-content>" },
                    new[] { "META-INF/manifest.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><manifest:manifest xmlns:manifest=\"urn:oasis:names:tc:opendocument:xmlns:manifest:1.0\" manifest:version=\"1.2\"><manifest:file-entry manifest:full-path=\"/\" manifest:media-type=\"application/vnd.oasis.opendocument.text\"/><manifest:file-entry manifest:full-path=\"content.xml\" manifest:media-type=\"text/xml\"/></manifest:manifest>" } })
                    using (var w = new StreamWriter(zip.CreateEntry(e[0], e[0] == "mimetype" ? CompressionLevel.NoCompression : CompressionLevel.Optimal).Open()))
                        w.Write(e[1]);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Copies a whole entry into memory; GetEntry returns null for a missing name, so a missing
        /// file shows up as a NullReferenceException here.
        /// </summary>
        static byte[] Entry(ZipArchive zip, string name)
        {
            var ms = new MemoryStream();
            using (var s = zip.GetEntry(name).Open()) s.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Inclusive C14N without comments; used both for entries whose reference lists transforms
        /// and for SignedInfo.
        /// </summary>
        static byte[] C14N(XmlDocument doc)
        {
            var t = new XmlDsigC14NTransform();
            t.LoadInput(doc);
            return ((MemoryStream)t.GetOutput(typeof(Stream))).ToArray();
        }

        /// <summary>Checks each file digest of META-INF/documentsignatures.xml and the signature value; throws when one fails.</summary>
        static void VerifyOdf(byte[] odt)
        {
            using (var zip = new ZipArchive(new MemoryStream(odt)))
            {
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.Load(new MemoryStream(Entry(zip, "META-INF/documentsignatures.xml")));
                var ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
                int files = 0;
                // URIs starting with # refer to parts of the signature document itself and are
                // skipped; every other URI names a zip entry whose bytes are hashed.
                foreach (XmlElement r in doc.SelectNodes("//ds:SignedInfo/ds:Reference", ns))
                {
                    string uri = r.GetAttribute("URI");
                    if (uri.StartsWith("#")) continue;
                    byte[] data = Entry(zip, uri);
                    // When the reference lists transforms, the entry is hashed in canonical form
                    // instead of as stored bytes; the code applies C14N without reading which
                    // transform is named.
                    if (r.SelectSingleNode("ds:Transforms", ns) != null)
                    {
                        var x = new XmlDocument { PreserveWhitespace = true };
                        x.Load(new MemoryStream(data));
                        data = C14N(x);
                    }
                    // The digest algorithm is created from the reference's Algorithm URI through
                    // CryptoConfig.
                    var hash = (HashAlgorithm)CryptoConfig.CreateFromName(r.SelectSingleNode("ds:DigestMethod/@Algorithm", ns).Value);
                    if (Convert.ToBase64String(hash.ComputeHash(data)) != r.SelectSingleNode("ds:DigestValue", ns).InnerText)
                        throw new CryptographicException("digest of " + uri + " differs");
                    files++;
                }
                // Exactly three file references must have been checked; a signature that covers a
                // different number of entries fails here.
                Assert.Equal(3, files);
                var signedInfo = new XmlDocument { PreserveWhitespace = true };
                // SignedInfo is reloaded as a document of its own so that its canonical bytes, the
                // data the signature value covers, can be computed.
                signedInfo.LoadXml(doc.SelectSingleNode("//ds:SignedInfo", ns).OuterXml);
                var cert = new X509Certificate2(Convert.FromBase64String(doc.SelectSingleNode("//ds:X509Certificate", ns).InnerText));
                // Chosen by the URI suffix: a URI ending in sha256 verifies with SHA-256, and any
                // other URI with SHA-1.
                var alg = doc.SelectSingleNode("//ds:SignatureMethod/@Algorithm", ns).Value.EndsWith("sha256") ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1;
                // Verifies with the public key of the embedded certificate and PKCS#1 v1.5
                // padding.
                if (!cert.GetRSAPublicKey().VerifyData(C14N(signedInfo), Convert.FromBase64String(doc.SelectSingleNode("//ds:SignatureValue", ns).InnerText), alg, RSASignaturePadding.Pkcs1))
                    throw new CryptographicException("signature value does not verify");
            }
        }

        static byte[] Sign(byte[] odt)
        {
            var output = new MemoryStream();
            // The slot reads the ODT from the input stream and writes the signed package to
            // output; SignPackage must return Success before the output is used.
            var slot = new OpenOfficeSlot("test.odt", null, new MemoryStream(odt), output, null, "odf", false);
            Assert.Equal(global::CyraLor.ErrorNumbers.Success, slot.SignPackage(DocSignHelpers.SigningCert(), "Throwaway Test Signer"));
            return output.ToArray();
        }

        [Fact]
        public void OdtComesOutSignedAndATamperedFileFailsVerification()
        {
            byte[] signed = Sign(Odt("Hello"));
            VerifyOdf(signed);

            // A second signature is appended to the same signature file.
            byte[] twice = Sign(signed);
            // Splitting on "<Signature " gives one more piece than there are occurrences, so two
            // signatures give three pieces and a count of 2.
            using (var zip = new ZipArchive(new MemoryStream(twice)))
                Assert.Equal(2, Encoding.UTF8.GetString(Entry(zip, "META-INF/documentsignatures.xml")).Split(new[] { "<Signature " }, StringSplitOptions.None).Length - 1);

            byte[] tampered = Sign(Odt("Hello"));
            var ms = new MemoryStream();
            // The bytes are copied into a growable MemoryStream, because Update mode needs a
            // writable, seekable stream and a MemoryStream built over a fixed array cannot grow.
            ms.Write(tampered, 0, tampered.Length);
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Update, true))
            {
                // content.xml is replaced with the content of an ODT reading "Jello", so its
                // digest no longer matches the one recorded at signing.
                zip.GetEntry("content.xml").Delete();
                using (var w = new StreamWriter(zip.CreateEntry("content.xml").Open()))
                    w.Write(Encoding.UTF8.GetString(Entry(new ZipArchive(new MemoryStream(Odt("Jello"))), "content.xml")));
            }
            Assert.Throws<CryptographicException>(() => VerifyOdf(ms.ToArray()));
        }
    }
}
