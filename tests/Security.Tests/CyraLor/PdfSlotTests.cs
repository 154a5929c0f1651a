/*
 * Runs the PDF slots against the profiles that PdfSigningFixture saves. xUnit builds a new test
 * class instance for each test, so the constructor saves profiles naming the fixture certificate's
 * thumbprint before every test, which undoes any profile change an earlier test made. One test
 * checks that PdfContainerSlot embeds a text file in a PDF carrying a single RFC 3161 timestamp
 * signature. Another checks that PdfSlot first reports a certificate that cannot be found, and
 * otherwise returns exactly the licence's answer. The last test checks an unknown profile name.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using CyraLor;
using CyraLor.slots;
using iTextSharp.text.pdf;
using Xunit;

namespace Security.Tests.CyraLor
{
    // The slots and the command line with the profiles of the fixture: the certificate check, then
    // the licence (a trial today refuses the test certificate, which is the right result).
    public class PdfSlotTests : IClassFixture<PdfSigningFixture>
    {
        readonly PdfSigningFixture f;

        public PdfSlotTests(PdfSigningFixture fixture)
        {
            f = fixture;
            f.SaveProfiles(f.Cert.Thumbprint);
        }

        static byte[] NewPdf() => PdfSigningTests.NewPdf();

        [Fact]
        public void PdfContainerSlot_WrapsFileInTimestampedPdf()
        {
            // The cover page looks for Arial in the Windows folder and falls back to the standard font.
            System.Environment.SetEnvironmentVariable("windir", Path.GetTempPath());
            var input = new MemoryStream();
            // Writes ten bytes, the length of "plain text", so the stream holds exactly the file's
            // content.
            input.Write(System.Text.Encoding.ASCII.GetBytes("plain text"), 0, 10);
            var output = new MemoryStream();
            var slot = new PdfContainerSlot("notes.txt", null, input, output, null, "Box");
            Assert.Equal(ErrorNumbers.Success, slot.Sign());
            var reader = new PdfReader(output.ToArray());
            // Walks the catalog's Names/EmbeddedFiles name tree; its Names array alternates names
            // and file specifications, so index 1 is the first file specification.
            PdfArray names = reader.Catalog.GetAsDict(PdfName.Names).GetAsDict(PdfName.Embeddedfiles).GetAsArray(PdfName.Names);
            var embedded = (PrStream)PdfReader.GetPdfObject(names.GetAsDict(1).GetAsDict(PdfName.EF).Get(PdfName.F));
            Assert.Equal("plain text", System.Text.Encoding.ASCII.GetString(PdfReader.GetStreamBytes(embedded))); // the file's bytes, no padding
            Assert.Contains("notes.txt", System.Text.Encoding.ASCII.GetString(output.ToArray()));
            // Single requires exactly one signature field; a SubFilter of ETSI.RFC3161 marks it as
            // a document timestamp.
            var stamp = reader.AcroFields.GetSignatureDictionary(reader.AcroFields.GetSignatureNames().Single());
            Assert.Equal(new PdfName("ETSI.RFC3161"), stamp.GetAsName(PdfName.Subfilter));
        }

        [Fact]
        public void PdfSlot_StopsAtMissingCertificate_ElseAtTheLicence()
        {
            string output = Path.GetTempFileName();
            // Replacing the thumbprint's first two hex digits with 00 makes the profile point at a
            // certificate that is not found, which PdfSlot reports as DeviceIsDisconnected.
            f.SaveProfiles("00" + f.Cert.Thumbprint.Substring(2));
            Assert.Equal(ErrorNumbers.DeviceIsDisconnected, new PdfSlot("a.pdf", output, new MemoryStream(NewPdf()), null, null, "Signer").TrySign());
            Assert.True(File.Exists(output));

            f.SaveProfiles(f.Cert.Thumbprint);
            // Empties the output file so that the second attempt starts from a blank file.
            File.WriteAllText(output, "");
            // Reflection into Mono.Security reads where Mono keeps the user's certificate store
            // and key pairs; these values only feed the failure message of the next assertion.
            var ms = System.AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Mono.Security");
            var sp = ms.GetType("Mono.Security.X509.X509StoreManager").GetProperty("CurrentUserPath", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            var kp = ms.GetType("Mono.Security.Cryptography.KeyPairPersistence").GetProperty("UserPath", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            var xc = CardActions.Instance().GetCertificate(f.Cert.Thumbprint);
            // If the certificate comes back without its private key, the failure message shows
            // both paths, the CardActions type, XDG_CONFIG_HOME and the names of the key files.
            Assert.True(xc.HasPrivateKey, sp + " | " + kp + " | " + CardActions.Instance().GetType() + " | " + System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") + " | " + string.Join(",", Directory.GetFiles((string)kp).Select(Path.GetFileName)));
            ErrorNumbers licence = CLicense.Instance().CanSignCert(f.Cert);
            Assert.NotEqual(ErrorNumbers.Success, licence); // a trial today refuses this certificate
            // PdfSlot must return the licence's exact refusal code, which shows that the
            // certificate check passed and that the licence check stopped the signing.
            Assert.Equal(licence, new PdfSlot("a.pdf", output, new MemoryStream(NewPdf()), null, null, "Signer").TrySign());
            Assert.True(File.Exists(output));
        }

        [Fact]
        public void PdfSlot_UnknownProfile_IsReportedAsMissing()
        {
            Assert.Equal(ErrorNumbers.ProfileDoesNotExist, new PdfSlot("a.pdf", null, new MemoryStream(NewPdf()), null, null, "Unknown").TrySign());
        }
    }
}
