/*
 * Signs an XPS document through DocSign and then rewrites the signature's SignatureValue with a
 * value computed over SignedInfo using the certificate's key through CardActions. Sign runs its
 * steps in a fixed order: profile connection and password check, certificate lookup, license
 * check, signing and re-signing, logging and license update, and optionally mailing the result.
 * ResignXML_XPS canonicalizes SignedInfo, hashes it with SHA-256, signs the raw hash and returns
 * the rewritten signature XML as a new stream. Sign then writes that stream over the signature
 * part inside the working package.
 */
using CyraLor.classes;

using DocSign;

using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace CyraLor.slots
{
    internal class XpsSlot : Slot
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("XpsSlot");

        public XpsSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
            : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        {
        }

        /// <summary>
        /// Returns null when the root is not a dsig Signature with SignedInfo, or when signing
        /// returns null. In Sign, a null result makes the later write throw, and the catch there
        /// reports it as SigningProcessError.
        /// </summary>
        private MemoryStream ResignXML_XPS(X509Certificate2 xcer, Stream inStream)
        {
            //Eventually, what we want is to replace the content of the SignatureValue with our own content
            //so that we can consume our desired certificate with our private key.

            //Load xml into document.
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the load from fetching any external DTD or entity.
            doc.XmlResolver = null;
            doc.Load(inStream);
            UTF8Encoding enc = new UTF8Encoding(false);

            XmlNamespaceManager ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("ns", "http://www.w3.org/2000/09/xmldsig#");
            // The absolute path matches only when Signature is the document element, in the
            // xmldsig namespace.
            XmlNode SignedInfo = doc.SelectSingleNode("/ns:Signature/ns:SignedInfo", ns);

            if (SignedInfo != null)
            {
                HashAlgorithm hashAlgorithm = SHA256.Create();
                XmlDocument xDoc = new XmlDocument();
                // SignedInfo is copied into a document of its own so that the transform
                // canonicalizes exactly that element. The algorithm is inclusive C14N without
                // comments.
                xDoc.LoadXml(SignedInfo.OuterXml);
                XmlDsigC14NTransform c14n = new XmlDsigC14NTransform() { Algorithm = SignedXml.XmlDsigCanonicalizationUrl };
                c14n.LoadInput(xDoc);
                // The result is the 32-byte SHA-256 hash of the canonical SignedInfo bytes. It
                // must match the rsa-sha256 method that Sign passes to SignXPS.
                var digest = c14n.GetDigestedOutput(hashAlgorithm);


                byte[] signed = CardActions.Instance().SignHashRaw(xcer, digest, SHA256.Create());
                if (signed != null)
                {
                    //Replace the contents of the Signature Value in our document with the base64 String.
                    XmlNode sigValue = doc.SelectSingleNode("/ns:Signature/ns:SignatureValue", ns);
                    if (sigValue != null)
                    {
                        // If there is no SignatureValue node, the document goes out unchanged
                        // apart from the whitespace removal below.
                        sigValue.InnerText = Convert.ToBase64String(signed);
                    }

                    //Convert our document to byteArray and then stream, some problems with special Characters.
                    //We can either cut off the BOM (unlikely)
                    //or we can create a encoder without the bom.
                    Byte[] byteArray = enc.GetBytes(doc.OuterXml);
                    String outputString = enc.GetString(byteArray, 0, byteArray.Length);
                    Regex r = new Regex(@">(\s+)<");
                    // The count argument, length minus one, exceeds the number of possible matches
                    // because each match is at least three characters, so every whitespace run
                    // between tags is removed. For example, "</a>\n  <b>" becomes "</a><b>".
                    outputString = r.Replace(outputString, "><", outputString.Length - 1);
                    byteArray = enc.GetBytes(outputString);
                    MemoryStream outMemStream = new MemoryStream();
                    outMemStream.Write(byteArray, 0, byteArray.Length);
                    //On initial setting of the position, the stream is of 
                    //course not already in the desired location, set it 
                    outMemStream.Seek(0, SeekOrigin.Begin);
                    // The caller owns the returned stream, which is positioned at its start.
                    return outMemStream;
                }
            }

            return null;
        }

        public override ErrorNumbers Sign()
        {
            XpsProfileXML xpsProfile = XpsProfileXML.GetXpsProfile(this.Profile);
            ErrorNumbers connectionCheckResult = CheckConnectionAndPassword(xpsProfile);
            // Each check returns its own error code before any signing work starts.
            if (connectionCheckResult != ErrorNumbers.Success) return connectionCheckResult;

            if (OutputStream == null)
            {
                // A fresh, empty stream is created only when the caller supplied none. SignXPS
                // receives it as its target.
                OutputStream = new MemoryStream();
            }

            X509Certificate2 xcer = GetCertificate(xpsProfile.certificate);
            if (xcer == null) return ErrorNumbers.CertificateNotFound;

            logger.AuditDebug("Certificate found!");

            var userName = GetCertificateCN(xcer);

            var licesneCheckResult = CheckLicenseState(xcer);
            if (licesneCheckResult != ErrorNumbers.Success) return licesneCheckResult;

            DocSign.DocSign docSign = new DocSign.DocSign();

            var timeMeasure = new TimeMeasure();
            timeMeasure.Start();

            // Only the exact string "1" turns on timestamping. Otherwise an empty URL is passed.
            var isTimestampingRequested = xpsProfile.useTSA.Equals("1");
            string tsaURL = String.Empty;
            if (isTimestampingRequested)
            {
                tsaURL = xpsProfile.tsaURL;
            }

            var sigLevelStr = xpsProfile.sigLevel;
            // This parse runs outside the try, so a sigLevel that is no SIGLEVEL name throws out
            // of Sign instead of becoming SigningProcessError.
            var sigLevel = (SIGLEVEL)Enum.Parse(typeof(SIGLEVEL), sigLevelStr);
            try
            {
                XpsRestrictions restrictions = (XpsRestrictions)Enum.Parse(typeof(XpsRestrictions), xpsProfile.restriction);

                SignatureState signatureState = docSign.SignXPS(OutputStream, xcer, sigLevel, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", tsaURL
                , xpsProfile.intent, xpsProfile.location, restrictions);

                // st is the signature part inside the still-open working package.
                Stream st = docSign.GetHashToResign(signatureState.WorkingPackage, signatureState.SignatureUri);
                MemoryStream resignedStream = ResignXML_XPS(xcer, st);


                // The part is emptied before writing so that no tail of the old, possibly longer,
                // XML remains after the new bytes.
                st.Seek(0, SeekOrigin.Begin);
                st.SetLength(0);
                st.Write(resignedStream.ToArray(), 0, Convert.ToInt32(resignedStream.Length));
                // Closing the package is what persists the rewritten signature part.
                signatureState.WorkingPackage.Close();
            }
            catch (Exception exc)
            {
                // The failure entry logs the full input path and a time of 0, while the success
                // entry logs only the file name and the measured time.
                logger.Sign(InputFileName, userName, this.Profile, exc.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }

            logger.Sign(Path.GetFileName(InputFileName), userName, this.Profile, "", timeMeasure.Stop());
            // The license is updated only after a signing that succeeded.
            CLicense.Instance().Update();

            if (xpsProfile.useEmail == "1")
            {
                // Both streams are closed, if still open, before the mailer is handed the input
                // name and the OutputStream reference.
                if ((OutputStream != null) && (OutputStream.CanWrite)) OutputStream.Close();
                if ((InputStream != null) && (InputStream.CanRead)) InputStream.Close();

                MailSender mailSender = new MailSender();
                mailSender.SendMail(this.InputFileName, this.OutputStream, xpsProfile.mailAccount);
            }

            return ErrorNumbers.Success;
        }
    }
}
