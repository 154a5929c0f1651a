/*
 * Produces a CMS (PKCS#7) SignedData blob in which a certificate's RSA private key signs a
 * caller-supplied content digest. SignPkcs7 drives the flow. It resolves the digest and signature
 * OIDs and fetches the key. BuildMessageDigestAndAuthAttrs then encodes the signed attributes as a
 * DER SET. Their hash is signed, their leading tag is rewritten, and BuildSignerDataObject wraps
 * everything with the certificate chain, an optional CRL and an optional timestamp into a
 * ContentInfo. The signing step must see the SET encoding before the tag is rewritten. The only
 * shared state is the logger.
 */
using iTextSharp.text.exceptions;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace CyraLor.classes
{
    class CryptoUtils
    {
        public const uint CERT_KEY_PROV_INFO_PROP_ID = 0x00000002;
        public const uint CRYPT_SILENT = 0x00000040;
        public const uint CRYPT_DEFAULT_CONTAINER_OPTIONAL = 0x00000080;

        public const uint PP_CONTAINER = 0x00000006;
        /// <summary>
        /// Besides its own name, this value (0x20) is the 32-byte length of each ECDSA component
        /// copied in BuildSignerDataObject.
        /// </summary>
        public const int PP_KEYEXCHANGE_PIN = 0x00000020;
        public const int KEY_PROV_INFO_PROP_ID = 0x00000002;

        public const int HP_HASHSIZE = 0x00000004;

        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("CryptoUtils");
        /// <summary>
        /// Wraps a timestamp token as one unsigned attribute, SEQUENCE { OID, SET { token } },
        /// inside a one-element vector; a null token yields null.
        /// </summary>
        private static Asn1EncodableVector buildUnauthenticatedAttributes(byte[] timeStampToken)
        {
            if (timeStampToken == null)
            {
                return null;
            }

            // Add signature timestamp 1.2.840.113549.1.9.16.2.14
            string szOID_RSA_timeStampToken = "1.2.840.113549.1.9.16.2.14";

            Asn1InputStream input = new Asn1InputStream(new MemoryStream(timeStampToken));
            Asn1EncodableVector unauthAttributes = new Asn1EncodableVector();
            Asn1EncodableVector timeStampAttribute = new Asn1EncodableVector();

            timeStampAttribute.Add(new DerObjectIdentifier(szOID_RSA_timeStampToken));

            // The token must decode to a SEQUENCE at its top level, or this cast throws.
            Asn1Sequence seq = (Asn1Sequence)input.ReadObject();
            timeStampAttribute.Add(new DerSet(seq));
            unauthAttributes.Add(new DerSequence(timeStampAttribute));

            return unauthAttributes;
        }

        /// <summary>
        /// Builds the DER SET of signed attributes. They are a fixed empty-sequence attribute,
        /// contentType = data, messageDigest = pbDigest, and a certificate-ID attribute holding the
        /// signer certificate's SHA-256 hash, issuer and serial.
        /// </summary>
        public static byte[] BuildMessageDigestAndAuthAttrs(byte[] pbDigest, X509Certificate2 xcer)
        {
            X509Certificate cert = DotNetUtilities.FromX509Certificate(xcer);

            // https://tools.ietf.org/html/rfc2459#section-4.2.1.1
            System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
            // The hash covers the whole DER-encoded certificate, not just its key, so the ID pins
            // this exact certificate.
            byte[] authorityKeyIdentifier = sha256.ComputeHash(cert.GetEncoded());

            Asn1EncodableVector vector = new Asn1EncodableVector();
            vector.Add(new DerOctetString(authorityKeyIdentifier));

            // The issuer name is wrapped as a GeneralNames with the directoryName choice, implicit
            // tag [4].
            Asn1Sequence issuer = new DerSequence((Asn1Encodable)new DerTaggedObject(false, 4, new DerSequence(cert.IssuerDN.ToAsn1Object())));
            DerInteger serial = new DerInteger(cert.SerialNumber.ToByteArray());

            vector.Add(new DerSequence(issuer, serial));

            Asn1Sequence atrCert = new DerSequence((Asn1Encodable)new DerTaggedObject(false, 2, new DerSequence(vector)));

            // The digest passed in is the content digest; it goes verbatim into the messageDigest
            // attribute (OID ...9.4).
            Asn1Set signedAttributes = new DerSet(new Asn1Sequence[]
            {
                new DerSequence(new DerObjectIdentifier("1.2.840.113583.1.1.8"), new DerSet(new DerSequence())),
                new DerSequence(new DerObjectIdentifier("1.2.840.113549.1.9.3"), new DerSet(new DerObjectIdentifier("1.2.840.113549.1.7.1"))),
                new DerSequence(new DerObjectIdentifier("1.2.840.113549.1.9.4"), new DerSet(new DerOctetString(pbDigest))),
                new DerSequence(new DerObjectIdentifier("1.2.840.113549.1.9.16.2.47"), new DerSet(atrCert))
            });
            // The result starts with the SET tag 0x31, which is the form CMS requires to be hashed
            // and signed; SignPkcs7 signs it and only afterwards turns the tag into 0xA0.
            return signedAttributes.GetEncoded();
        }

        // Function to build the PKCS#7 object according to CMS RFC 5652
        public static byte[] BuildSignerDataObject(X509Certificate2 xcer2, string digestAlg, string signAlg, byte[] signedAttrs,
            byte[] signature, byte[] data, bool useTsa, string tsaUrl)
        {
            // The signer certificate is converted to its BouncyCastle form so the chain, CRL and
            // issuer/serial lookups can use it.
            X509Certificate xcer = DotNetUtilities.FromX509Certificate(xcer2);
            List<X509Certificate> chain = CryptoBouncy.GetCertificateChain(xcer);
            if (chain == null)
            {
                throw new Exception("BuildSignerInfoObject: No certificate found in cerificate chain");
            }

            Asn1EncodableVector clientCerts = new Asn1EncodableVector();
            foreach (X509Certificate cert in chain)
            {
                // Each chain certificate is re-parsed from its DER bytes so it lands in the
                // certificates field as a plain ASN.1 object.
                clientCerts.Add(new Asn1InputStream(new MemoryStream(cert.GetEncoded())).ReadObject());
            }

            Asn1EncodableVector crl_Vector = new Asn1EncodableVector();
            // A null CRL simply leaves the CRL set empty; it does not stop signing.
            byte[] crlDprEncoded = CryptoBouncy.GetCRL(xcer);
            if (crlDprEncoded != null)
            {
                crl_Vector.Add(new Asn1InputStream(new MemoryStream(crlDprEncoded)).ReadObject());
            }

            Asn1Object tsaUnauthAttr = null;
            if (useTsa)
            {
                // With useTsa set but an empty URL, no timestamp is requested and no error is
                // raised.
                if (!string.IsNullOrEmpty(tsaUrl))
                {
                    try
                    {
                        TSAClientBouncyCastle tsa = new TSAClientBouncyCastle(tsaUrl);

                        SHA256 sha256 = SHA256.Create();
                        // The timestamp imprint is the SHA-256 of the raw signature value, so the
                        // token vouches for this signature, not for the content.
                        byte[] digestTsa = sha256.ComputeHash(signature);
                        byte[] tsaToken = tsa.GetTimeStampToken(null, digestTsa);

                        if (tsaToken != null)
                        {
                            Asn1EncodableVector unauthAttr = buildUnauthenticatedAttributes(tsaToken);
                            if (unauthAttr != null)
                                tsaUnauthAttr = new DerTaggedObject(false, 1, new DerSet(unauthAttr));
                        }
                        else
                        {
                            throw new CTDException(ErrorNumbers.TimeStampAuthorityServerError, "TSA server token was not created");
                        }
                    }
                    catch (Exception innerEx)
                    {
                        // Every failure here is logged and rethrown as a
                        // TimeStampAuthorityServerError CTDException carrying the original
                        // message, including the null-token throw above.
                        logger.AuditError(innerEx, "TSA server error");
                        throw new CTDException(ErrorNumbers.TimeStampAuthorityServerError, innerEx.Message);
                    }
                }
            }

            Asn1EncodableVector signerInfo = new Asn1EncodableVector();
            // SignerInfo version 1 pairs with the issuerAndSerialNumber signer identifier added
            // next.
            signerInfo.Add(new DerInteger(1));
            signerInfo.Add(new DerSequence(
                Asn1Object.FromByteArray(xcer.IssuerDN.GetEncoded()),
                new DerInteger(xcer.SerialNumber)));
            signerInfo.Add(new DerSequence(
                new DerObjectIdentifier(digestAlg),
                DerNull.Instance));
            // The bytes are parsed as-is, so they must already carry the [0] tag (0xA0) that
            // SignPkcs7 writes in place of 0x31.
            signerInfo.Add(Asn1Object.FromByteArray(signedAttrs));
            signerInfo.Add(new DerSequence(
                new DerObjectIdentifier(signAlg),
                DerNull.Instance));

            // OIDs under 1.2.840.10045 are ECDSA; the signature is then taken as a raw r||s pair
            // of 32 bytes each, so it needs at least 64 bytes.
            if (signAlg.StartsWith("1.2.840.10045")) // ECDSA
            {
                byte[] r;
                // A component whose first byte is above 0x7F gets one extra leading zero byte so
                // the DER INTEGER stays positive. For example, r = 85 ... becomes 33 bytes, 00 85
                // ....
                r = signature[0] <= 0x7F ? new byte[0x20] : new byte[0x21];
                byte[] s;
                s = signature[0x20] <= 0x7F ? new byte[0x20] : new byte[0x21];

                if (signature[0] <= 0x7F)
                {
                    Array.Copy(signature, 0, r, 0, CryptoUtils.PP_KEYEXCHANGE_PIN);
                }
                else
                {
                    r[0] = 0;
                    Array.Copy(signature, 0, r, 1, CryptoUtils.PP_KEYEXCHANGE_PIN);
                }

                if (signature[0x20] <= 0x7F)
                {
                    Array.Copy(signature, CryptoUtils.PP_KEYEXCHANGE_PIN, s, 0, CryptoUtils.PP_KEYEXCHANGE_PIN);
                }
                else
                {
                    s[0] = 0;
                    Array.Copy(signature, CryptoUtils.PP_KEYEXCHANGE_PIN, s, 1, CryptoUtils.PP_KEYEXCHANGE_PIN);
                }

                // Short-form DER layout is 30 len 02 rLen r 02 sLen s. With r at 33 bytes and s at
                // 32 that is 71 bytes, and the outer length is 69 (0x45). The largest case, 33 +
                // 33 + 4 = 70, still fits a single length byte.
                byte[] sigEncoded = new byte[2 + 2 + r.Length + 2 + s.Length];

                sigEncoded[0] = 0x30;
                sigEncoded[1] = (byte)(r.Length + s.Length + 4);
                sigEncoded[2] = 0x02;
                sigEncoded[3] = (byte)r.Length;
                Array.Copy(r, 0, sigEncoded, 4, r.Length);

                sigEncoded[r.Length + 4] = 0x02;
                sigEncoded[r.Length + 5] = (byte)s.Length;
                Array.Copy(s, 0, sigEncoded, r.Length + 6, s.Length);

                signerInfo.Add(new DerOctetString(sigEncoded));
            }
            else
            {
                signerInfo.Add(new DerOctetString(signature));
            }

            // The timestamp, when present, is the unsigned-attributes field [1] and must come
            // after the signature value.
            if (tsaUnauthAttr != null)
                signerInfo.Add(tsaUnauthAttr);

            DerSet signerInfoSet = new DerSet(new DerSequence(signerInfo));

            // Now build entire signed data object
            Asn1EncodableVector signedData = new Asn1EncodableVector();
            // The digestAlgorithms set carries only the one digest that the single SignerInfo
            // uses.
            signedData.Add(new DerInteger(1));
            signedData.Add(new DerSet(new DerSequence(
                new DerObjectIdentifier(digestAlg),
                DerNull.Instance)));
            Asn1EncodableVector content = new Asn1EncodableVector();
            content.Add(new DerObjectIdentifier(PkcsObjectIdentifiers.Data.Id));
            // With data null the encapsulated content is just the id-data OID, giving a detached
            // signature; otherwise the data goes in an explicit [0] OCTET STRING.
            if (data != null)
            {
                content.Add(new DerTaggedObject(0, new DerOctetString(data)));
            }
            signedData.Add(new DerSequence(content));

            signedData.Add(new DerTaggedObject(false, 0, new DerSet(clientCerts)));
            // The CRL field [1] is always written, even when it holds no CRL.
            signedData.Add(new DerTaggedObject(false, 1, new DerSet(crl_Vector)));
            signedData.Add(signerInfoSet);

            //Build the signed-data ContentInfo
            Asn1EncodableVector signedDataContentInfo = new Asn1EncodableVector();
            signedDataContentInfo.Add(new DerObjectIdentifier(PkcsObjectIdentifiers.SignedData.Id));
            // The outer ContentInfo carries the signedData OID and the SignedData under explicit
            // [0].
            signedDataContentInfo.Add(new DerTaggedObject(0, new DerSequence(signedData)));

            return new DerSequence(signedDataContentInfo).GetEncoded();
        }

        /// <summary>
        /// Splits a raw signature in two equal halves, reads each as an unsigned big-endian
        /// integer, and DER-encodes them as SEQUENCE { INTEGER r, INTEGER s }. A 64-byte input
        /// gives two 32-byte integers; DerInteger adds any sign byte itself.
        /// </summary>
        private static byte[] plainSignatureToDer(byte[] plain)
        {
            int keyLenBytes = plain.Length / 2;

            // decode to 2 32-byte integers based on 
            // https://tools.ietf.org/html/rfc5480
            var bigR = new Org.BouncyCastle.Math.BigInteger(1, plain, 0, keyLenBytes);
            var bigS = new Org.BouncyCastle.Math.BigInteger(1, plain, keyLenBytes, keyLenBytes);

            // encode ecoord integers as ASN sequence
            return new DerSequence(new DerInteger(bigR), new DerInteger(bigS)).GetEncoded("DER");
        }

        /// <summary>
        /// Reads the certificate's key provider info with the usual two-call CryptoAPI pattern. The
        /// first call only reports the buffer size; the second fills an unmanaged buffer, which is
        /// copied into the managed struct and then freed.
        /// </summary>
        public static NativeAPI.CRYPT_KEY_PROV_INFO GetCertificateKeyInfo(X509Certificate2 xcer)
        {
            // get the size of the key prov info
            UInt32 cbData = 0;
            NativeAPI.CertGetCertificateContextProperty(xcer.Handle, CERT_KEY_PROV_INFO_PROP_ID, IntPtr.Zero, ref cbData);

            // alloc a memory pointer for the key prov info
            IntPtr pMem = Marshal.AllocHGlobal((int)cbData);

            // update key prov info
            NativeAPI.CertGetCertificateContextProperty(xcer.Handle, CERT_KEY_PROV_INFO_PROP_ID, pMem, ref cbData);

            // get key prov info
            NativeAPI.CRYPT_KEY_PROV_INFO cpsi = (NativeAPI.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(pMem, typeof(NativeAPI.CRYPT_KEY_PROV_INFO));

            // free memory
            Marshal.FreeHGlobal(pMem);

            return cpsi;
        }

        /// <summary>
        /// Signs a precomputed content digest with the certificate's RSA key using PKCS#1 v1.5 and
        /// returns DER CMS bytes. It returns null when the key is not RSA, cannot be opened, or
        /// signing fails with any error other than user cancellation.
        /// </summary>
        public static byte[] SignPkcs7(X509Certificate2 xcer, byte[] hash, byte[] data, HashAlgorithm hashAlg, bool useTsa, string tsaUrl)
        {
            string signOid;
            // If the algorithm name has no entry, TryGetValue leaves signOid null.
            CardActions.RsaPkcs1Oids.TryGetValue(CardActions.GetAlgorithmName(hashAlg).ToString(), out signOid);
            var digestOid = CardActions.ToOid(CardActions.GetAlgorithmName(hashAlg));

            RSA rsaPrivateKey = null;
            try
            {
                // Any RSA private key is used (CNG, or CAPI as the store gives it under Mono); other
                // key types return null, and so does a certificate whose key access throws.
                if (xcer.GetRSAPrivateKey() is RSA)
                {
                    rsaPrivateKey = xcer.GetRSAPrivateKey();
                }
                else
                {
                    return null;
                }
            }
            catch (CryptographicException ce)
            {
                logger.AuditError(ce, "SignPkcs7: it looks like your given profile certificate is not defined correctly");
                return null;
            }
            try
            {
                var signedAttrs = CryptoUtils.BuildMessageDigestAndAuthAttrs(hash, xcer);
                // The HashAlgorithm instance passed in is reused here to hash the encoded
                // attribute SET, which is what the RSA key actually signs.
                var derSignature = rsaPrivateKey.SignHash(hashAlg.ComputeHash(signedAttrs), CardActions.GetAlgorithmName(hashAlg), RSASignaturePadding.Pkcs1);
                // The tag is rewritten only after signing, turning the SET (0x31) into the
                // SignerInfo's implicit [0] field while the signature still matches the SET form.
                signedAttrs[0] = 0xA0;
                return CryptoUtils.BuildSignerDataObject(xcer, digestOid, signOid, signedAttrs, derSignature, data, useTsa, tsaUrl);
            }
            catch (CryptographicException ce)
            {
                // Only this exact cancellation message becomes a PopupCanceled error; other
                // cryptographic failures are logged and fall through to return null.
                if (ce.Message == "The action was cancelled by the user.")
                {
                    throw new CTDException(ErrorNumbers.PopupCanceled, "Action was canceled by user");
                }
                logger.Error(ce.Message);
            }
            return null;
        }
    }
}
