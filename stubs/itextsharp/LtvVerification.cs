// Stand-in for LtvVerification of iTextSharp 5 (not served by any registry): gathers OCSP responses,
// CRLs and certificates for the signatures of a document and writes them as a Document Security
// Store (/DSS with /VRI entries), with iTextSharp.LGPLv2.Core and BouncyCastle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace iTextSharp.text.pdf
{
    public class LtvVerification
    {
        public enum Level { OCSP, CRL, OCSP_CRL, OCSP_OPTIONAL_CRL }
        public enum CertificateOption { SIGNING_CERTIFICATE, WHOLE_CHAIN }
        public enum CertificateInclusion { YES, NO }

        private class ValidationData
        {
            public List<byte[]> certs = new List<byte[]>();
            public List<byte[]> ocsps = new List<byte[]>();
            public List<byte[]> crls = new List<byte[]>();
        }

        private static readonly ConditionalWeakTable<PdfStamper, LtvVerification> s_byStamper = new ConditionalWeakTable<PdfStamper, LtvVerification>();

        private readonly PdfStamper stamper;
        private readonly Dictionary<string, ValidationData> validated = new Dictionary<string, ValidationData>();
        private bool merged;

        public LtvVerification(PdfStamper stamper)
        {
            this.stamper = stamper;
        }

        /// <summary>The verification object of a stamper, made on first use (PdfStamper.LtvVerification).</summary>
        public static LtvVerification For(PdfStamper stamper)
        {
            return s_byStamper.GetValue(stamper, s => new LtvVerification(s));
        }

        internal static LtvVerification Find(PdfStamper stamper)
        {
            LtvVerification ltv;
            return stamper != null && s_byStamper.TryGetValue(stamper, out ltv) ? ltv : null;
        }

        /// <summary>
        /// Takes no OCSP or CRL clients, unlike iTextSharp 5. It fetches responses itself from each
        /// certificate's OCSP URL and CRL distribution points, and a failed fetch only leaves that
        /// item out.
        /// </summary>
        public bool AddVerification(string signatureName, CertificateOption certOption, Level level, CertificateInclusion certInclude)
        {
            AcroFields fields = stamper.AcroFields;
            PdfPkcs7 pk = fields.VerifySignature(signatureName);
            X509Certificate[] chain = pk.SignCertificateChain;
            ValidationData vd = new ValidationData();

            for (int i = 0; i < chain.Length; i++)
            {
                X509Certificate cert = chain[i];
                X509Certificate issuer = i + 1 < chain.Length ? chain[i + 1] : null;
                byte[] ocsp = null;
                if (level != Level.CRL && issuer != null)
                    ocsp = GetOcsp(cert, issuer);
                if (ocsp != null)
                    vd.ocsps.Add(ocsp);
                if (level == Level.CRL || level == Level.OCSP_CRL || (level == Level.OCSP_OPTIONAL_CRL && ocsp == null))
                {
                    byte[] crl = GetCrl(cert);
                    if (crl != null)
                        vd.crls.Add(crl);
                }
                if (certInclude == CertificateInclusion.YES)
                    vd.certs.Add(cert.GetEncoded());
                if (certOption == CertificateOption.SIGNING_CERTIFICATE)
                    break;
            }

            if (vd.certs.Count == 0 && vd.ocsps.Count == 0 && vd.crls.Count == 0)
                return false;

            byte[] contents = fields.GetSignatureDictionary(signatureName).GetAsString(PdfName.Contents).GetOriginalBytes();
            using (SHA1 sha = SHA1.Create())
                validated[BitConverter.ToString(sha.ComputeHash(contents)).Replace("-", "")] = vd;
            return true;
        }

        private static byte[] GetOcsp(X509Certificate cert, X509Certificate issuer)
        {
            string url = PdfPkcs7.GetOcspurl(cert);
            if (string.IsNullOrEmpty(url))
                return null;
            try
            {
                return new OcspClientBouncyCastle(cert, issuer, url).GetEncoded();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] GetCrl(X509Certificate cert)
        {
            try
            {
                var ext = cert.GetExtensionValue(X509Extensions.CrlDistributionPoints);
                if (ext == null)
                    return null;
                foreach (DistributionPoint dp in CrlDistPoint.GetInstance(X509ExtensionUtilities.FromExtensionValue(ext)).GetDistributionPoints())
                {
                    if (dp.DistributionPointName == null || dp.DistributionPointName.PointType != DistributionPointName.FullName)
                        continue;
                    foreach (GeneralName name in GeneralNames.GetInstance(dp.DistributionPointName.Name).GetNames())
                    {
                        if (name.TagNo != GeneralName.UniformResourceIdentifier)
                            continue;
                        using (WebClient client = new WebClient())
                            return client.DownloadData(name.Name.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>Writes the gathered data into the document's /DSS; done once, before the stamper closes.</summary>
        internal void Merge()
        {
            if (merged || validated.Count == 0)
                return;
            merged = true;

            PdfWriter writer = stamper.Writer;
            PdfArray certs = new PdfArray(), ocsps = new PdfArray(), crls = new PdfArray();
            PdfDictionary vrim = new PdfDictionary();
            foreach (KeyValuePair<string, ValidationData> entry in validated)
            {
                PdfDictionary vri = new PdfDictionary();
                AddStreams(writer, entry.Value.certs, certs, vri, new PdfName("Cert"));
                AddStreams(writer, entry.Value.ocsps, ocsps, vri, new PdfName("OCSP"));
                AddStreams(writer, entry.Value.crls, crls, vri, new PdfName("CRL"));
                vrim.Put(new PdfName(entry.Key), writer.AddToBody(vri, false).IndirectReference);
            }

            PdfDictionary dss = new PdfDictionary();
            dss.Put(new PdfName("VRI"), writer.AddToBody(vrim, false).IndirectReference);
            if (certs.Size > 0)
                dss.Put(new PdfName("Certs"), writer.AddToBody(certs, false).IndirectReference);
            if (ocsps.Size > 0)
                dss.Put(new PdfName("OCSPs"), writer.AddToBody(ocsps, false).IndirectReference);
            if (crls.Size > 0)
                dss.Put(new PdfName("CRLs"), writer.AddToBody(crls, false).IndirectReference);
            // Writes a new /DSS that holds only this session's data, so a /DSS already in the
            // document is replaced. iTextSharp 5 updates an existing /DSS and keeps its earlier
            // entries.
            writer.ExtraCatalog.Put(new PdfName("DSS"), writer.AddToBody(dss, false).IndirectReference);
        }

        private static void AddStreams(PdfWriter writer, List<byte[]> items, PdfArray all, PdfDictionary vri, PdfName key)
        {
            if (items.Count == 0)
                return;
            PdfArray refs = new PdfArray();
            foreach (byte[] item in items)
            {
                PdfStream stream = new PdfStream(item);
                stream.FlateCompress();
                PdfIndirectReference reference = writer.AddToBody(stream, false).IndirectReference;
                refs.Add(reference);
                all.Add(reference);
            }
            vri.Put(key, writer.AddToBody(refs, false).IndirectReference);
        }
    }

    /// <summary>iTextSharp 5 reaches the verification object as the stamper's LtvVerification property.</summary>
    public static class PdfStamperLtvExtensions
    {
        extension(PdfStamper stamper)
        {
            public LtvVerification LtvVerification => LtvVerification.For(stamper);
        }
    }
}
