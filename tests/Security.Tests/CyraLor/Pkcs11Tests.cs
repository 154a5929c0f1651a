/*
 * Tests the PKCS#11 path against SoftHSM2. The SoftHsmTokens fixture runs a bash script that
 * builds the tokens with openssl, softhsm2-util and pkcs11-tool, exports SOFTHSM2_CONF and sets
 * the PKCS11_LIB config key, and it removes that key again on dispose. The tests check that the
 * token's certificate is listed, that a wrong PIN is refused and that a signing error ends the
 * session. They also sign data and a raw hash with the token key. The last test switches
 * CardActions to PKCS#11 so that the PDF and detached engines sign through the token. PIN tests
 * use slot 1, while signing tests log in on slot 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CyraLor;
using CyraLor.classes;
using CyraLor.Pkcs11;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Cms;
using Xunit;

namespace Security.Tests.CyraLor
{
    /// <summary>
    /// SoftHSM2 plays the token: two tokens ("one", "two") in a temp folder, each holding the same
    /// throwaway RSA key and self-signed certificate; pkcs11Lib points at the SoftHSM2 module.
    /// Slot 1 is never left logged in: a token stays logged in while a session that gave the right PIN
    /// is open, and a wrong PIN is then not asked for.
    /// </summary>
    public sealed class SoftHsmTokens : IDisposable
    {
        public const string Module = "/usr/lib/softhsm/libsofthsm2.so";
        public const string Pin = "1234";
        /// <summary>
        /// A new random folder for each fixture instance, so separate runs never share token files.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "softhsm-" + Guid.NewGuid().ToString("N"));
        public readonly X509Certificate2 Certificate;

        /// <summary>
        /// set -e stops at the first failing command, which makes the exit code report it. The
        /// config puts token storage under the working folder, and openssl makes a self-signed
        /// RSA-2048 certificate in DER plus the key as unencrypted PKCS#8 DER. Each token receives
        /// both objects under id 01.
        /// </summary>
        const string Script = @"set -e
mkdir tokens; printf 'directories.tokendir = %s/tokens\n' ""$PWD"" > softhsm2.conf
export SOFTHSM2_CONF=$PWD/softhsm2.conf M=" + Module + @"
openssl req -x509 -newkey rsa:2048 -nodes -keyout k.pem -outform DER -out c.der -subj /CN=SoftHSM-Test-Signer -days 30
openssl pkcs8 -topk8 -nocrypt -in k.pem -outform DER -out k.der
for t in one two; do
  softhsm2-util --init-token --free --label $t --pin " + Pin + @" --so-pin 5678
  for o in 'k.der --type privkey' 'c.der --type cert'; do pkcs11-tool --module $M --token-label $t --login --pin " + Pin + @" --id 01 --write-object $o; done
done";

        public SoftHsmTokens()
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, "mk.sh"), Script);
            // Output is captured only so it can go into the exception when the script exits with a
            // nonzero code.
            var start = new ProcessStartInfo("bash", "mk.sh") { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("Making the SoftHSM2 tokens failed (softhsm2, opensc, openssl): " + output);
            }
            // Read from the DER file the script wrote, so tests can compare its thumbprint with
            // what the token lists.
            Certificate = new X509Certificate2(Path.Combine(Dir, "c.der"));
            // Read by the module when it is loaded.
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(Dir, "softhsm2.conf"));
            // Points the PKCS#11 module setting at SoftHSM2; Dispose removes the key again so that
            // later tests do not see it.
            CTLocalSettings.s_configKeys[CONFIG_KEY.PKCS11_LIB] = Module;
        }

        public void Dispose()
        {
            CTLocalSettings.s_configKeys.Remove(CONFIG_KEY.PKCS11_LIB);
        }
    }

    public class Pkcs11Tests : IClassFixture<SoftHsmTokens>
    {
        readonly SoftHsmTokens token;

        public Pkcs11Tests(SoftHsmTokens token)
        {
            this.token = token;
        }

        [Fact]
        public void TokenCertificatesAreListed()
        {
            var actions = new Pkcs11CardActions();
            // Single: the certificate held on both tokens must appear only once in the list.
            var listed = Assert.Single(actions.GetCertificates());
            Assert.Equal(token.Certificate.Thumbprint, listed.Thumbprint);
            // For a PKCS#11 certificate, the listed provider name is the module path.
            Assert.Equal(SoftHsmTokens.Module, listed.m_cryptographicProviderName);
            Assert.NotNull(actions.GetCertificate(token.Certificate.Thumbprint));
        }

        [Fact]
        public void WrongPinIsRefused()
        {
            var unit = new Pkcs11Unit();
            unit.Init(SoftHsmTokens.Module, 1);
            // The refusal must carry both the message text and PasswordIncorrect.
            var refused = Assert.Throws<CTDException>(() => unit.SetPincode("9999"));
            Assert.Equal("Incorrect PIN", refused.Message);
            Assert.Equal(ErrorNumbers.PasswordIncorrect, refused.ErrorNumber);
        }

        [Fact]
        public void ASigningErrorClosesTheSessionSoThePinIsAskedForAgain()
        {
            var unit = new Pkcs11Unit();
            unit.Init(SoftHsmTokens.Module, 1);
            unit.SetPincode(SoftHsmTokens.Pin);
            Assert.Null(unit.Sign(new byte[] { 1 }, unit.GetCertificates().Single(), "MD5", true));   // no sign operation: an error resets the unit

            // A fresh unit on the same slot must ask for the PIN again; the wrong PIN throws only
            // if the earlier logged-in session was closed.
            var next = new Pkcs11Unit();
            next.Init(SoftHsmTokens.Module, 1);
            Assert.Throws<CTDException>(() => next.SetPincode("9999"));
        }

        [Fact]
        public void TokenKeySignsRsa()
        {
            var unit = new Pkcs11Unit();
            // Slot 0 is the one that tests may leave logged in.
            unit.Init(SoftHsmTokens.Module, 0);
            unit.SetPincode(SoftHsmTokens.Pin);
            X509Certificate2 xcer = unit.GetCertificates().Single();
            RSA publicKey = xcer.GetRSAPublicKey();
            byte[] data = Encoding.UTF8.GetBytes("signed on the token");

            byte[] signature = unit.Sign(data, xcer, "SHA256", true);
            Assert.True(publicKey.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));

            byte[] hash = SHA1.Create().ComputeHash(data);
            // SignHashRaw takes a precomputed SHA-1 hash, so the result is checked with VerifyHash
            // and not VerifyData.
            byte[] raw = new Pkcs11Utils(unit).SignHashRaw(xcer, hash, SHA1.Create());
            Assert.True(publicKey.VerifyHash(hash, raw, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        }
        // usePkcs11=1: CardActions.Instance() hands out the PKCS#11 CardActions, and the PDF and detached
        // engines (past the licence check) sign with the token's key.
        [Fact]
        public void EnginesSignWithTheTokenKey()
        {
            // CardActions keeps its instance in the private static s_instance; clearing it lets
            // Instance() choose again under the new USE_PKCS11 setting.
            FieldInfo instance = typeof(CardActions).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, null);
            CTLocalSettings.s_configKeys[CONFIG_KEY.USE_PKCS11] = true;
            try
            {
                CardActions actions = CardActions.Instance();
                Assert.IsType<Pkcs11CardActions>(actions);
                string thumbprint = token.Certificate.Thumbprint;
                // Stores the PIN for this certificate and module before the engines use the
                // certificate.
                actions.SetCertificatePassword(thumbprint, SoftHsmTokens.Module, SoftHsmTokens.Pin);
                X509Certificate2 xcer = actions.GetCertificate(thumbprint);

                var ctx = new PdfSignCSP.Context
                {
                    inStream = new MemoryStream(PdfSigningTests.NewPdf()), outStream = new MemoryStream(), signCert = xcer, page = 1,
                    dAlg = PdfSignCSP.DigestAlgorithm.SHA256, reason = "test", contact = "", location = "", signatureFilterType = PdfSignCSP.PADES_FILTER
                };
                Assert.Equal(ErrorNumbers.Success, PdfSignCSP.SignPDF(ctx, (iTextSharp.text.Image)null));
                AcroFields fields = new PdfReader(ctx.outStream.ToArray()).AcroFields;
                PdfPkcs7 pdfSignature = fields.VerifySignature(fields.GetSignatureNames().Single());
                // The PDF signature must verify, and its signing certificate must be the token's
                // certificate byte for byte.
                Assert.True(pdfSignature.Verify());
                Assert.Equal(xcer.RawData, pdfSignature.SigningCertificate.GetEncoded());

                var p7 = new MemoryStream();
                // The CMS message is parsed without separate content, so it must carry the content
                // itself; BouncyCastle then verifies the signer against the token certificate.
                Assert.Equal(DetachedSignature.ResEnum.SUCCESS, DetachedSignature.SignMsg(new MemoryStream(Encoding.UTF8.GetBytes("detached")), p7, "SHA256", "attached", xcer, false, null));
                SignerInformation signer = new CmsSignedData(p7.ToArray()).GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                Assert.True(signer.Verify(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(xcer.RawData)));
            }
            finally
            {
                CTLocalSettings.s_configKeys.Remove(CONFIG_KEY.USE_PKCS11);
                // Clears the instance again so that later tests get the implementation chosen
                // without USE_PKCS11.
                instance.SetValue(null, null);
            }
        }
    }
}
