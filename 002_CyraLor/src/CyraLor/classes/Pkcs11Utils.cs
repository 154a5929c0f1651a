using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Diagnostics;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1;

namespace CyraLor.classes
{
    class Pkcs11Utils
    {
        private global::CyraLor.Pkcs11.Pkcs11Unit m_pkcs11Unit = null;
        private string m_digestOID = string.Empty;

        public Pkcs11Utils(global::CyraLor.Pkcs11.Pkcs11Unit pkcs11Unit)
        {
            m_pkcs11Unit = pkcs11Unit;
        }


        public byte[] SignPkcs7(X509Certificate2 xcer, byte[] hash, byte[] data, HashAlgorithm hashAlg, bool useTsa, string tsaUrl)
        {
            //create signed Attr
            // signatureAlgorithmOid is the signature algorithm (RSA or ECDSA with the digest), set in each branch below.
            string signatureAlgorithmOid = null;
            string digestName = CardActions.GetAlgorithmName(hashAlg).ToString();
            m_digestOID = CardActions.ToOid(CardActions.GetAlgorithmName(hashAlg));
            // These attributes are signed while they still start with the SET tag. The first byte
            // is changed to the context-specific [0] tag only after signing, because CMS computes
            // the signature over the SET encoding but embeds the attributes under [0].
            byte[] signedAttr = CryptoUtils.BuildMessageDigestAndAuthAttrs(hash, xcer);

            byte[] signData;
            // Certificates with an EC key (id-ecPublicKey) take this branch, all others the RSA one.
            // The key's OID is read because GetECDsaPublicKey is not implemented under Mono.
            if (xcer.PublicKey.Oid.Value == "1.2.840.10045.2.1")
            {
                using (ECDsa ecdsa = xcer.GetECDsaPublicKey())
                {
                    signData = new byte[ecdsa.KeySize >> 3];
                }


                signatureAlgorithmOid = Org.BouncyCastle.Security.SignerUtilities.GetObjectIdentifier(digestName + "withECDSA").Id;
                signData = m_pkcs11Unit.Sign(signedAttr, xcer, digestName, false);
            }
            else
            {
                signData = new byte[xcer.PublicKey.Key.KeySize >> 3];

                CardActions.RsaPkcs1Oids.TryGetValue(digestName, out signatureAlgorithmOid);
                signData = m_pkcs11Unit.Sign(signedAttr, xcer, digestName, true);
            }
            // Convert ASN.1 "set-tag" to ASN.1 "explicit context-specific-tag-0".
            signedAttr[0] = 0xa0;
            Debug.WriteLine($"signData = { signData.ToHexString() }");


            return CryptoUtils.BuildSignerDataObject(xcer, m_digestOID, signatureAlgorithmOid, signedAttr, signData, data, useTsa, tsaUrl);

        }

        /// <summary>
        /// Only SHA-1, SHA-256, SHA-384 and SHA-512 are supported. Any other algorithm returns null
        /// without touching the token.
        /// </summary>
        public byte[] SignHashRaw(X509Certificate2 xcer, byte[] hash, HashAlgorithm hashAlg)
        {
            // Sign hash with PKCS#11 code.

            if (hashAlg is SHA1) m_digestOID = "1.3.14.3.2.26";
            else if (hashAlg is SHA256) m_digestOID = "2.16.840.1.101.3.4.2.1";
            else if (hashAlg is SHA384) m_digestOID = "2.16.840.1.101.3.4.2.2";
            else if (hashAlg is SHA512) m_digestOID = "2.16.840.1.101.3.4.2.3";

            else return null;

            // The hash is wrapped in a DER DigestInfo carrying the OID chosen above before it is
            // sent to the token.
            return m_pkcs11Unit.SignHash(DerEncode(hash), xcer);
        }

        /// <summary>
        /// Depends on m_digestOID having been set by the caller just before, because the field is
        /// shared by both signing methods. The NULL parameters are part of the PKCS#1 v1.5 DigestInfo.
        /// </summary>
        private byte[] DerEncode(byte[] hash)
        {
          return new DigestInfo(new AlgorithmIdentifier(new DerObjectIdentifier(m_digestOID), DerNull.Instance), hash).GetDerEncoded();
        }

    }
}
