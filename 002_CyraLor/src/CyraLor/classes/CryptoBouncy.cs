/*
 * Supports PDF signing: it fetches and caches CRLs, estimates and records signature sizes, builds
 * and caches certificate chains, reads signed PDFs for signer IDs and ink annotations, and turns
 * TIFF pages into a PDF. GetSigSize and SetSigSize both call GetCRL, which downloads a CRL through
 * GetCrlEncoded and GetCrlUrl. So sizing a signature can reach the network and can throw when the
 * certificate is revoked. The caches are static and last for the whole process. Most methods log
 * failures and return null, zero or an empty result; GetCRL rethrows only its revocation error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.codec;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;

using Org.BouncyCastle.Tsp;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Asn1.Cms;


using Org.BouncyCastle.Asn1.Ocsp;
using System.Windows.Forms;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;


namespace CyraLor.classes
{
    public class CryptoBouncy
    {
        /// <summary>
        /// Entry of the signature-size cache: Cert (matched by thumbprint), Tsa and HashAlg
        /// together form the key, and Size is the byte count reserved for that combination.
        /// </summary>
        public class SignatureAttributes
        {
            public bool Tsa { get; set; }
            public X509Certificate2 Cert { get; set; }
            public string HashAlg { get; set; }
            public int Size { get; set; }
        }

        private static NLog.Logger logger = NLog.LogManager.GetLogger("CryptoBouncy");

        /// <summary>
        /// Bytes reserved when no size has been recorded for a certificate, hash and TSA
        /// combination; GetSigSize adds the CRL length to it.
        /// </summary>
        public const int DEFAULT_SIG_SIZE = 25000;
        /// <summary>
        /// Slack added on top of a measured signature size, so a later signature that comes out
        /// slightly larger still fits the reserved space.
        /// </summary>
        public const int SIG_MARGIN_SIZE = 1000;
        private const string AUTHORITY_KEY_ID = "2.5.29.35";
        private const string SUBJECT_KEY_ID = "2.5.29.14";


        public static List<Org.BouncyCastle.X509.X509Certificate> s_cachedCerts = new List<X509Certificate>();
        /// <summary>
        /// CRL bytes per certificate, reused until the CRL's NextUpdate has passed; an entry is
        /// removed only when its certificate is found revoked.
        /// </summary>
        public static Dictionary<Org.BouncyCastle.X509.X509Certificate, byte[]> s_cachedCrls = new Dictionary<Org.BouncyCastle.X509.X509Certificate, byte[]>();
        /// <summary>
        /// Chains keyed by the .NET thumbprint of the end certificate; the stored list itself is
        /// handed to every caller.
        /// </summary>
        public static Dictionary<string, List<Org.BouncyCastle.X509.X509Certificate>> s_cachedChains = new Dictionary<string, List<X509Certificate>>();
        /// <summary>
        /// Measured sizes recorded by SetSigSize, searched linearly by GetSigSize and SetSigSize.
        /// </summary>
        public static List<SignatureAttributes> s_cachedSizes = new List<SignatureAttributes>();

        private static Asn1Object GetExtensionValue(X509Certificate cert, string oid)
        {
            // The library returns the extension wrapped in an OCTET STRING, so the value is
            // unwrapped in two passes: the DER is read as an octet string, then its contents are
            // read as the extension's own ASN.1 object. Returns null when the extension is absent.
            byte[] bytes = cert.GetExtensionValue(new DerObjectIdentifier(oid))?.GetDerEncoded();
            if (bytes == null)
            {
                return null;
            }
            Asn1InputStream aIn = new Asn1InputStream(new MemoryStream(bytes));
            Asn1OctetString octs = (Asn1OctetString)aIn.ReadObject();
            aIn = new Asn1InputStream(new MemoryStream(octs.GetOctets()));

            return aIn.ReadObject();
        }

        private static string GetCrlUrl(Org.BouncyCastle.X509.X509Certificate certificate)
        {
            try
            {
                Asn1Object obj = GetExtensionValue(certificate, X509Extensions.CrlDistributionPoints.Id);
                if (obj == null)
                    return null;

                // Takes the first URI of the first full-name distribution point; relative names
                // and non-URI general names are passed over, and any parse failure is logged and
                // gives null.
                DistributionPoint[] pts = CrlDistPoint.GetInstance(obj).GetDistributionPoints();

                foreach (Org.BouncyCastle.Asn1.X509.DistributionPoint p in pts)
                {
                    DistributionPointName n = p.DistributionPointName;
                    if (n.PointType == DistributionPointName.FullName)
                    {
                        GeneralName[] names = GeneralNames.GetInstance(n.Name).GetNames();
                        foreach (var nName in names)
                        {
                            if (nName.TagNo == GeneralName.UniformResourceIdentifier)
                                return DerIA5String.GetInstance(nName.Name).GetString();
                        }
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                logger.AuditError(e);
                return null;
            }
        }

        public static byte[] GetCrlEncoded(Org.BouncyCastle.X509.X509Certificate checkCert, string url)
        {
            try
            {
                // A caller-given URL wins; only when it is null is the URL read from the
                // certificate. Both null yields null without a request.
                if (url == null)
                {
                    if (checkCert == null)
                    {
                        return null;
                    }
                    url = GetCrlUrl(checkCert);
                }

                if (url == null)
                    return null;


                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.UserAgent = "Mozilla/4.0 (Compatible; Windows NT 5.1; MSIE 6.0) (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                // A non-200 answer throws an IOException here, and the catch below turns it into a
                // logged null, as it does for any network error.
                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                if (resp.StatusCode != HttpStatusCode.OK)
                {
                    throw new IOException("Invalid http response");
                }

                Stream stream = resp.GetResponseStream();
                byte[] tempBuffer = new byte[1024];
                MemoryStream memStream = new MemoryStream();
                // Copies the body in 1 KB chunks until Read returns 0, so a CRL of any length ends
                // up whole in memory.
                while (true)
                {
                    int readCount = stream.Read(tempBuffer, 0, tempBuffer.Length);
                    if (readCount <= 0)
                        break;
                    memStream.Write(tempBuffer, 0, readCount);
                }
                stream.Close();

                return memStream.ToArray();
            }
            catch (Exception e)
            {
                logger.AuditError(e, "Failed to retreive CRL.");
            }

            return null;
        }

        public static int GetSigSize(X509Certificate2 xcer, HashAlgorithm hashAlg, bool tsa, string tsaServer)
        {
            int crlSize = 0;

            // The CRL is fetched or refreshed even when a cached size is found, so a revoked
            // certificate throws here before any size is returned.
            byte[] crlBytes = GetCRL(DotNetUtilities.FromX509Certificate(xcer));
            if (crlBytes != null)
            {
                crlSize = crlBytes.Length;
            }
            // The hash algorithm is matched by its .NET type name, so two different algorithm
            // types never share an entry.
            SignatureAttributes[] results = s_cachedSizes.Where((a) => { return a.Cert.Thumbprint == xcer.Thumbprint && a.Tsa == tsa && a.HashAlg == hashAlg.GetType().Name; }).ToArray();
            // With nothing recorded, the estimate is the default plus the CRL length: a 3,000-byte
            // CRL gives 25000 + 3000 = 28000. A recorded Size already holds its CRL length and is
            // returned as is.
            if (results.Length == 0)
                return DEFAULT_SIG_SIZE + crlSize;
            return results[0].Size;
        }

        public static void SetSigSize(X509Certificate2 xcer, HashAlgorithm hashAlg, bool tsa, string tsaServer, int size)
        {
            int crlSize = 0;

            byte[] crlBytes = GetCRL(DotNetUtilities.FromX509Certificate(xcer));
            if (crlBytes != null)
            {
                crlSize = crlBytes.Length;
            }

            // The stored size is the measured size plus margin plus CRL length: a measured 8,000
            // bytes with a 3,000-byte CRL is stored as 8000 + 1000 + 3000 = 12000. An existing
            // entry is overwritten, not grown.
            SignatureAttributes[] results = s_cachedSizes.Where((a) => { return a.Cert.Thumbprint == xcer.Thumbprint && a.Tsa == tsa && a.HashAlg == hashAlg.GetType().Name; }).ToArray();
            if (results.Length == 0)
                s_cachedSizes.Add(new SignatureAttributes()
                {
                    Cert = xcer,
                    HashAlg = hashAlg.GetType().Name,
                    Size = size + SIG_MARGIN_SIZE + crlSize,
                    Tsa = tsa
                });
            else
                results[0].Size = size + SIG_MARGIN_SIZE + crlSize;
        }

        public static List<X509Certificate> GetCertificateChain(X509Certificate bcer)
        {
            // The chain is cached under the .NET thumbprint, so the BouncyCastle certificate is
            // first converted to compute it.
            X509Certificate2 xcer = new X509Certificate2(bcer.GetEncoded());
            if (s_cachedChains.ContainsKey(xcer.Thumbprint))
                return s_cachedChains[xcer.Thumbprint];

            X509Chain xchain = X509Chain.Create();
            // Revocation is not checked here, because CRLs are handled by GetCRL. AllFlags makes
            // Build keep going past untrusted or expired links, so whatever chain Windows can
            // assemble is returned. The 15-second timeout bounds downloads of missing
            // intermediates.
            xchain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            xchain.ChainPolicy.UrlRetrievalTimeout = TimeSpan.FromSeconds(15);
            xchain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
            xchain.Build(xcer);
            // Chain elements run from the end certificate upward; each is re-parsed into a
            // BouncyCastle certificate before it is cached and returned.
            if (xchain.ChainElements.Count > 0)
            {
                return s_cachedChains[xcer.Thumbprint] =
                    (from X509ChainElement x509d in xchain.ChainElements select new X509CertificateParser().ReadCertificate(x509d.Certificate.RawData)).ToList();
            }

            return null;

        }

        public static byte[] GetCRL(Org.BouncyCastle.X509.X509Certificate xcer)
        {
            // When the local setting excludes CRLs from signatures, nothing is fetched and
            // signature sizes get no CRL length added.
            if (!CTLocalSettings.IncludeCrlInCades())
                return null;

            try
            {

                Org.BouncyCastle.X509.X509CrlParser crlParser = new X509CrlParser();

                if (s_cachedCrls.ContainsKey(xcer))
                {
                    X509Crl crl = crlParser.ReadCrl(s_cachedCrls[xcer]);
                    DateTime nextUpdate = crl.NextUpdate.Value;

                    // A cached CRL is reused untouched while NextUpdate lies ahead; only a stale
                    // one is downloaded again and checked against the certificate. A CRL with no
                    // NextUpdate throws at .Value, and the general catch below turns that into
                    // null.
                    if (crl.NextUpdate.Value < DateTime.UtcNow)
                    {
                        byte[] crlBytes = GetCrlEncoded(xcer, null);
                        if (crlBytes == null)
                        {
                            logger.AuditError(null, "Failed to acquire CRL");
                            return null;
                        }
                        s_cachedCrls[xcer] = crlBytes;
                        crl = crlParser.ReadCrl(crlBytes);
                        if (crl.IsRevoked(xcer))
                        {
                            // The revoked certificate's CRL is dropped before throwing, so the
                            // next call downloads and checks it again.
                            s_cachedCrls.Remove(xcer);
                            throw new CTDException("Certificate is listed in the certificate revocation list. Cannot use this certificate for signing.");
                        }
                    }
                }
                else
                {


                    // First use for this certificate: download, cache, then check revocation
                    // before handing out the bytes.
                    byte[] crlBytes = GetCrlEncoded(xcer, null);
                    if (crlBytes == null)
                    {
                        logger.AuditError(null, "Failed to acquire CRL");
                        return null;
                    }
                    s_cachedCrls[xcer] = crlBytes;
                    X509Crl crl = crlParser.ReadCrl(s_cachedCrls[xcer]);


                    if (crl.IsRevoked(xcer))
                    {
                        s_cachedCrls.Remove(xcer);
                        throw new CTDException("Certificate is listed in the certificate revocation list. Cannot use this certificate for signing.");
                    }
                }

                return s_cachedCrls[xcer];
            }
            catch (CTDException e)
            {
                logger.AuditError(e);
                // Only the revocation error reaches the caller; a CRL that cannot be fetched or
                // parsed just gives null, so signing continues without one.
                throw e;
            }
            catch (Exception e)
            {
                logger.AuditError(e, "Failed to acquire CRL.");
            }

            return null;
        }

        public static string[] GetSigners(byte[] fileBytes)
        {
            iTextSharp.text.pdf.PdfReader pdfReader = null;
            try
            {
                pdfReader = new iTextSharp.text.pdf.PdfReader(fileBytes);
            }
            catch
            {
                // An unreadable PDF counts as having no signers rather than raising an error.
                return (new string[0]);
            }

            List<string> signersIds = new List<string>();
            AcroFields af = pdfReader.AcroFields;

            foreach (string name in af.GetSignatureNames())
            {
                PdfDictionary pkcs7 = af.GetSignatureDictionary(name);
                // Each signature field's Contents holds the CMS blob; every certificate in it, not
                // only the signer's, is examined.
                PdfString contents = (PdfString)PdfReader.GetPdfObject(pkcs7.Get(PdfName.Contents));

                CmsSignedData c = new CmsSignedData(new MemoryStream(contents.GetOriginalBytes()));

                var certificates = c.GetCertificates();
                var certificatesNew = certificates.EnumerateMatches(null);

                foreach (Org.BouncyCastle.X509.X509Certificate x in certificatesNew)
                {
                    // Certificates whose common name contains this literal, compared in lower
                    // case, are left out of the result.
                    if (!(x.SubjectDN.GetValueList(X509Name.CN).FirstOrDefault() ?? string.Empty).ToLower().Contains("velladex"))
                    {
                        try
                        {
                            // Indexing [0] throws when the subject has no serialNumber attribute,
                            // which sends control to the catch that reads the CN instead.
                            string serial = x.SubjectDN.GetValueList(X509Name.SerialNumber)[0].ToString();
                            if (!serial.Contains("-"))
                            {
                                signersIds.Add(serial);
                                continue;
                            }
                            // Keeps everything after the first hyphen: "ABC-123" gives "123". A
                            // hyphen at the end leaves an empty group, and nothing is added.
                            Regex r = new Regex("-(.*?)$");
                            Match m = r.Match(serial);
                            if (m.Groups.Count > 1 && !string.IsNullOrEmpty(m.Groups[1].Value.Trim()))
                            {
                                signersIds.Add(m.Groups[1].Value);
                            }
                        }
                        catch
                        {
                            // Handle systems where serialNumber is part of the CN
                            String cn = x.SubjectDN.GetValueList(X509Name.CN).FirstOrDefault() ?? string.Empty;

                            // Takes the digits at the very end of the CN: "Name 123456" gives
                            // "123456". A CN that does not end in digits adds nothing.
                            Regex r = new Regex(".*?([0-9]*)$");
                            Match m = r.Match(cn);
                            if (m.Groups.Count > 1 && !string.IsNullOrEmpty(m.Groups[1].Value.Trim()))
                            {
                                signersIds.Add(m.Groups[1].Value);
                            }
                        }
                    }
                }
            }

            // IDs are not de-duplicated, so one person in two signatures appears twice.
            return signersIds.ToArray();
        }

        public static int GetNumOfScribbles(byte[] fileBytes)
        {
            iTextSharp.text.pdf.PdfReader pdfReader = null;
            try
            {
                pdfReader = new iTextSharp.text.pdf.PdfReader(fileBytes);
            }
            catch (Exception e)
            {
                logger.AuditError(e);
                return 0;
            }

            int scribblesCount = 0;
            // PDF pages are numbered from 1, so the loop runs from 1 to NumberOfPages inclusive.
            for (var i = 1; i <= pdfReader.NumberOfPages; i++)
            {
                PdfArray annots = pdfReader.GetPageN(i).GetAsArray(PdfName.Annots);

                if (annots != null)
                {
                    for (var j = 0; j < annots.Length; j++)
                    {
                        try
                        {
                            var annotsDict = annots.GetAsDict(j);
                            // Counts only annotations of subtype Ink. An entry that is not a
                            // dictionary, or has no Subtype, throws, is logged and skipped without
                            // stopping the count.
                            if (annotsDict.Get(PdfName.Subtype).Equals(PdfName.Ink))
                            {
                                scribblesCount++;
                            }
                        }
                        catch (Exception e)
                        {
                            logger.AuditError(e);
                        }
                    }
                }
            }

            return scribblesCount;
        }

        public static byte[] ConvertTiffToPDF(byte[] tiff)
        {
            try
            {
                RandomAccessFileOrArray fileAccess = new RandomAccessFileOrArray(tiff);
                //'determine the number of pages within the input file
                int pageCount = TiffImage.GetNumberOfPages(fileAccess);
                //'create a stream that'll be used to dump the output pdf
                MemoryStream outputStream = new MemoryStream();
                //'create an instance of document
                Document doc = null;
                //'loop through all the pages in the input file
                for (int i = 1; i <= pageCount; i++)
                {
                    //        'get an image instance of the page
                    iTextSharp.text.Image image = TiffImage.GetTiffImage(fileAccess, i);
                    // The document is created on the first page because its size comes from that
                    // page's image. Margins are zero so the image fills the page exactly.
                    if (doc == null)
                    {
                        doc = new Document(new Rectangle(0, 0, image.Width, image.Height), 0, 0, 0, 0);
                        PdfWriter writer = PdfWriter.GetInstance(doc, outputStream);
                        doc.Open();
                    }
                    // Each page takes its own image's size.
                    doc.SetPageSize(new Rectangle(0, 0, image.Width, image.Height));
                    // SetPageSize just before NewPage lets each page take its own image size. With
                    // zero TIFF pages, doc stays null, Close throws, and the catch returns null.
                    doc.NewPage();
                    doc.Add(image);
                }
                //'close the output document
                doc.Close();
                //'return the output stream
                return outputStream.ToArray();
            }
            catch (Exception e)
            {
                logger.AuditError(e);
            }
            return null;
        }
    }
}
