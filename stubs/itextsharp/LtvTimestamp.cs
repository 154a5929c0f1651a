// Stand-in for LtvTimestamp of iTextSharp 5 (not served by any registry): closes a signature
// appearance as a document timestamp (SubFilter ETSI.RFC3161) holding a token from the TSA client,
// after writing the validation data gathered by the stamper's LtvVerification.
using System.IO;
using System.Security.Cryptography;
using System.util;

namespace iTextSharp.text.pdf
{
    public static class LtvTimestamp
    {
        public static void Timestamp(PdfSignatureAppearance sap, ITsaClient tsa, string signatureName, string reason, string contact, string location)
        {
            LtvVerification.Find(sap.Stamper)?.Merge();

            if (signatureName != null)
                sap.SetVisibleSignature(new Rectangle(0, 0, 0, 0), 1, signatureName);

            PdfSignature dic = new PdfSignature(PdfName.AdobePpklite, new PdfName("ETSI.RFC3161"));
            dic.Put(PdfName.TYPE, new PdfName("DocTimeStamp"));
            if (reason != null)
                dic.Reason = reason;
            if (contact != null)
                dic.Contact = contact;
            if (location != null)
                dic.Location = location;
            sap.CryptoDictionary = dic;

            int contentEstimated = tsa.GetTokenSizeEstimate();
            NullValueDictionary<PdfName, int> exclusions = new NullValueDictionary<PdfName, int>();
            exclusions.Add(PdfName.Contents, contentEstimated * 2 + 2);
            sap.PreClose(exclusions);

            byte[] imprint;
            // Always hashes with SHA-256; iTextSharp 5 takes the digest algorithm from the TSA
            // client.
            using (SHA256 sha = SHA256.Create())
                imprint = sha.ComputeHash(sap.RangeStream);

            byte[] token = tsa.GetTimeStampToken(null, imprint);
            if (token.Length > contentEstimated)
                throw new IOException("Not enough space for the time stamp token: " + token.Length + " > " + contentEstimated);

            byte[] padded = new byte[contentEstimated];
            System.Array.Copy(token, 0, padded, 0, token.Length);
            PdfDictionary update = new PdfDictionary();
            update.Put(PdfName.Contents, new PdfString(padded).SetHexWriting(true));
            sap.Close(update);
        }
    }
}
