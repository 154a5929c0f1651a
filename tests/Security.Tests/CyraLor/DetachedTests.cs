/*
 * Signs a fixed XML snippet with DetachedSignature in attached, detached, XML and enveloping
 * forms. Extraction is checked through DetachedSign.SignDetached with a saved DetachedProfileXML,
 * and verification through SignedCms and the DetachedSignature verifiers. Each refusal case flips
 * one bit inside a known byte run, so a changed file has to be rejected. The constructor makes the
 * test certificate a trusted root of the current user; Dispose removes it and deletes the
 * temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CyraLor;
using CyraLor.classes;
using Xunit;

namespace Security.Tests.CyraLor
{
    // Signing is called behind the licence check (DetachedSignature, the engine of DetachedSlot);
    // extraction and verification run through the screen's own per-file method and DetachedSlot.
    public class DetachedTests : IDisposable
    {
        static readonly byte[] Content = Encoding.UTF8.GetBytes("<doc><line>detached content</line></doc>");
        /// <summary>
        /// Xunit builds a new instance for each test, so each test signs with its own new
        /// certificate and private key.
        /// </summary>
        readonly X509Certificate2 m_cert = TestCertificate.WithKey("Detached Test Signer");
        readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "detached-" + Guid.NewGuid().ToString("N"))).FullName;

        public DetachedTests()
        {
            UserFolder.Init();
            // Extraction and verification check the signer's chain: the test certificate is made a
            // trusted root of the test user.
            var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            root.Open(OpenFlags.ReadWrite);
            // Built from RawData, so only the public certificate goes into the root store.
            root.Add(new X509Certificate2(m_cert.RawData));
            root.Close();
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
            var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            root.Open(OpenFlags.ReadWrite);
            root.Remove(new X509Certificate2(m_cert.RawData));
            root.Close();
        }

        byte[] Sign(string position, string digest = "SHA256")
        {
            var output = new MemoryStream();
            // Asserting SUCCESS here stops the test at a failed signing, before any check is made
            // on its output.
            Assert.Equal(DetachedSignature.ResEnum.SUCCESS, DetachedSignature.SignMsg(new MemoryStream(Content), output, digest, position, m_cert, false, null));
            return output.ToArray();
        }

        static byte[] Tampered(byte[] signed, byte[] part)
        {
            byte[] copy = (byte[])signed.Clone();
            // Finds the first offset where part occurs and flips the low bit of its fourth byte.
            // For Content, "<doc>" becomes "<dob>"; for "detached" the text becomes "det`ched".
            // First throws if part is not found.
            int at = Enumerable.Range(0, copy.Length - part.Length).First(i => copy.Skip(i).Take(part.Length).SequenceEqual(part));
            copy[at + 3] ^= 1;
            return copy;
        }

        [Fact]
        public void AttachedIsExtractedToTheOriginalBytesAndRefusedOnceChanged()
        {
            byte[] signed = Sign("Attached");
            // Saving this profile under the name "Extract" is what the next call uses to extract
            // the content of an attached signature.
            new DetachedProfileXML { name = "Extract", toExtract = "1", signaturePosition = "Attached" }.Save();

            File.WriteAllBytes(Path.Combine(m_dir, "doc.xml.signed"), signed);
            // The extracted content is written beside the input, named without ".signed".
            Assert.Equal(ErrorNumbers.Success, DetachedSign.SignDetached(Path.Combine(m_dir, "doc.xml.signed"), "Extract", m_dir));
            Assert.Equal(Content, File.ReadAllBytes(Path.Combine(m_dir, "doc.xml")));

            File.WriteAllBytes(Path.Combine(m_dir, "bad.xml.signed"), Tampered(signed, Content));
            // Changed content must fail verification and leave no extracted file behind.
            Assert.Throws<CTDException>(() => DetachedSign.SignDetached(Path.Combine(m_dir, "bad.xml.signed"), "Extract", m_dir));
            Assert.False(File.Exists(Path.Combine(m_dir, "bad.xml")));
        }

        [Fact]
        public void RefusedExtractionKeepsTheFileAlreadyThere()
        {
            new DetachedProfileXML { name = "Extract", toExtract = "1", signaturePosition = "Attached" }.Save();
            File.WriteAllBytes(Path.Combine(m_dir, "doc.xml"), Content);
            File.WriteAllBytes(Path.Combine(m_dir, "doc.xml.sig"), Sign("Detached"));
            // A detached signature holds no content to extract, so the result is InvalidCMS and
            // the doc.xml already there is left as it was.
            Assert.Equal(ErrorNumbers.InvalidCMS, DetachedSign.SignDetached(Path.Combine(m_dir, "doc.xml.sig"), "Extract", m_dir));
            Assert.Equal(Content, File.ReadAllBytes(Path.Combine(m_dir, "doc.xml")));
        }

        [Fact]
        public void DetachedSignatureHoldsNoContentAndVerifiesOnlyTheSignedBytes()
        {
            byte[] signature = Sign("Detached", "SHA1");
            bool Verifies(byte[] content)
            {
                // Passing true marks the signature as detached: the content comes from here, not
                // from the signature. CheckSignature(true) checks only the signature and not the
                // certificate chain.
                var cms = new SignedCms(new ContentInfo(content), true);
                cms.Decode(signature);
                try { cms.CheckSignature(true); return true; } catch (CryptographicException) { return false; }
            }
            Assert.True(Verifies(Content));
            Assert.False(Verifies(Tampered(Content, Encoding.UTF8.GetBytes("detached"))));
        }

        [Fact]
        public void XmlSignatureVerifiesUntilTheDocumentChanges()
        {
            foreach (string digest in new[] { "SHA1", "SHA256" })
            {
                byte[] signed = Sign("XML", digest);
                // The digest name is passed as the assertion message, so a failure shows which
                // algorithm broke.
                Assert.True(DetachedSignature.VerifyXML(new MemoryStream(signed), "Default", "doc.xml"), digest);
                Assert.False(DetachedSignature.VerifyXML(new MemoryStream(Tampered(signed, Encoding.UTF8.GetBytes("detached content"))), "Default", "doc.xml"), digest);
            }
        }

        [Fact]
        public void EnvelopingSignatureVerifiesUntilTheDataChanges()
        {
            string signed = DetachedSignature.SignEnveloping(Content, m_cert, "SHA256", "doc.xml", ".xml").OuterXml;
            // The enveloping form carries the content as Base64 text, so the bit is flipped inside
            // that text.
            byte[] data = Encoding.UTF8.GetBytes(Convert.ToBase64String(Content));
            Assert.True(DetachedSignature.VerifyGovilEnveloping(new MemoryStream(Encoding.UTF8.GetBytes(signed))));
            Assert.False(DetachedSignature.VerifyGovilEnveloping(new MemoryStream(Tampered(Encoding.UTF8.GetBytes(signed), data))));
        }

        [Fact]
        public void EnvelopingSignatureOfAFileNamedWithAnAmpersandVerifies()
        {
            // The ampersand has to survive escaping into the XML and reading back for the
            // signature to verify.
            string signed = DetachedSignature.SignEnveloping(Content, m_cert, "SHA256", "R&D.xml", ".xml").OuterXml;
            Assert.True(DetachedSignature.VerifyGovilEnveloping(new MemoryStream(Encoding.UTF8.GetBytes(signed))));
        }
    }
}
