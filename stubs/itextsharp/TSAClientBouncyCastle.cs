// Stand-in for TSAClientBouncyCastle of iTextSharp 5 (not served by any registry): asks the RFC 3161
// time-stamp authority at the given URL for a token over HTTP, with BouncyCastle.
using System;
using System.IO;
using System.Net;
using System.Text;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;

namespace iTextSharp.text.pdf
{
    public class TSAClientBouncyCastle : ITsaClient
    {
        protected string tsaURL;
        protected string tsaUsername;
        protected string tsaPassword;
        protected int tokSzEstimate;

        public TSAClientBouncyCastle(string url) : this(url, null, null, 4096)
        {
        }

        public TSAClientBouncyCastle(string url, string username, string password, int tokSzEstimate)
        {
            tsaURL = url;
            tsaUsername = username;
            tsaPassword = password;
            this.tokSzEstimate = tokSzEstimate;
        }

        public int GetTokenSizeEstimate()
        {
            return tokSzEstimate;
        }

        /// <summary>
        /// The imprint is a digest made by the caller; its length tells the hash algorithm named in
        /// the request (SHA-1, SHA-256, SHA-384 or SHA-512).
        /// </summary>
        public byte[] GetTimeStampToken(PdfPkcs7 caller, byte[] imprint)
        {
            TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            TimeStampRequest request = generator.Generate(DigestOid(imprint.Length), imprint, BigInteger.ValueOf(DateTime.Now.Ticks));

            TimeStampResponse response = new TimeStampResponse(GetTsaResponse(request.GetEncoded()));
            response.Validate(request);
            TimeStampToken token = response.TimeStampToken;
            if (token == null)
                throw new IOException("TSA '" + tsaURL + "' failed to return a time stamp token: " + response.GetStatusString());

            byte[] encoded = token.GetEncoded();
            tokSzEstimate = encoded.Length + 32;
            return encoded;
        }

        private static string DigestOid(int length)
        {
            switch (length)
            {
                case 20: return OiwObjectIdentifiers.IdSha1.Id;
                case 32: return NistObjectIdentifiers.IdSha256.Id;
                case 48: return NistObjectIdentifiers.IdSha384.Id;
                case 64: return NistObjectIdentifiers.IdSha512.Id;
            }
            throw new ArgumentException("Unknown digest length " + length);
        }

        protected virtual byte[] GetTsaResponse(byte[] requestBytes)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(tsaURL);
            request.Method = "POST";
            request.ContentType = "application/timestamp-query";
            request.ContentLength = requestBytes.Length;
            if (!string.IsNullOrEmpty(tsaUsername))
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(tsaUsername + ":" + tsaPassword));

            using (Stream output = request.GetRequestStream())
                output.Write(requestBytes, 0, requestBytes.Length);

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (MemoryStream body = new MemoryStream())
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new IOException("Invalid HTTP response from TSA: " + (int)response.StatusCode);
                input.CopyTo(body);
                byte[] bytes = body.ToArray();
                if ("base64".Equals(response.Headers["Content-Transfer-Encoding"], StringComparison.OrdinalIgnoreCase))
                    bytes = Convert.FromBase64String(Encoding.ASCII.GetString(bytes));
                return bytes;
            }
        }
    }
}
