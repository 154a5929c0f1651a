using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Security.Tests.CyraLor
{
    // A throwaway self-signed RSA certificate made in the test.
    static class TestCertificate
    {
        public static Org.BouncyCastle.X509.X509Certificate Create(string commonName, out AsymmetricCipherKeyPair pair)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            // Mono's store gives a certificate its key through BoringSSL with each private number
            // padded to its full width; one that starts with a zero byte is refused and the key is
            // dropped: keep only keys whose numbers fill their width.
            int Bytes(BigInteger i) => (i.BitLength + 7) / 8;
            RsaPrivateCrtKeyParameters k;
            do
            {
                pair = keys.GenerateKeyPair();
                k = (RsaPrivateCrtKeyParameters)pair.Private;
            }
            while (Bytes(k.Exponent) != Bytes(k.Modulus) || new[] { k.P, k.Q, k.DP, k.DQ, k.QInv }.Any(i => Bytes(i) != Bytes(k.Modulus) / 2));
            var gen = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            var dn = new X509Name("CN=" + commonName + " " + Guid.NewGuid().ToString("N").Substring(0, 8));
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            gen.SetIssuerDN(dn);
            gen.SetSubjectDN(dn);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(30));
            gen.SetPublicKey(pair.Public);
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));
        }

        // The certificate with its private key (through a PKCS#12 file), as the store hands it to the
        // signing code.
        public static X509Certificate2 WithKey(string commonName)
        {
            var cert = Create(commonName, out AsymmetricCipherKeyPair pair);
            var p12 = new Pkcs12StoreBuilder().SetUseDerEncoding(true).Build();
            p12.SetKeyEntry("k", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(cert) });
            using (var pfx = new MemoryStream())
            {
                p12.Save(pfx, "pw".ToCharArray(), new SecureRandom());
                return new X509Certificate2(pfx.ToArray(), "pw", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
