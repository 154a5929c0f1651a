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
        // A 2048-bit RSA key pair. Mono's store gives a certificate its key through BoringSSL with
        // each private number padded to its full width; one that starts with a zero byte is refused
        // and the key is dropped (about 1 key in 20): keep only keys whose numbers fill their width.
        public static AsymmetricCipherKeyPair Keys()
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            int Bytes(BigInteger i) => (i.BitLength + 7) / 8;
            while (true)
            {
                AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
                var k = (RsaPrivateCrtKeyParameters)pair.Private;
                if (Bytes(k.Exponent) == Bytes(k.Modulus) && new[] { k.P, k.Q, k.DP, k.DQ, k.QInv }.All(i => Bytes(i) == Bytes(k.Modulus) / 2))
                    return pair;
            }
        }

        // A self-signed certificate of the key pair, with the extended key usage when one is given.
        public static Org.BouncyCastle.X509.X509Certificate SelfSigned(AsymmetricCipherKeyPair pair, string dn, KeyPurposeID usage = null)
        {
            var gen = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            gen.SetIssuerDN(new X509Name(dn));
            gen.SetSubjectDN(new X509Name(dn));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(30));
            gen.SetPublicKey(pair.Public);
            if (usage != null)
                gen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(usage));
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));
        }

        public static Org.BouncyCastle.X509.X509Certificate Create(string commonName, out AsymmetricCipherKeyPair pair)
        {
            pair = Keys();
            return SelfSigned(pair, "CN=" + commonName + " " + Guid.NewGuid().ToString("N").Substring(0, 8));
        }

        // The certificate with its private key (through a PKCS#12 file), as the store hands it to the
        // signing code.
        public static X509Certificate2 WithKey(string commonName)
        {
            var cert = Create(commonName, out AsymmetricCipherKeyPair pair);
            return WithKey(cert, pair);
        }

        public static X509Certificate2 WithKey(Org.BouncyCastle.X509.X509Certificate cert, AsymmetricCipherKeyPair pair)
        {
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
