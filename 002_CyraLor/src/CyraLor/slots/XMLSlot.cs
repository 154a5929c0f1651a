/*
 * Signs an XML document with an enveloped signature. It decodes OutputStream as UTF-8, gets a
 * signature from DocSign.SignXML and passes it through ReSignXml. The re-signed Signature element
 * is appended as the last child of the original root, and the result is written back into
 * OutputStream. ValidateXML checks the signature after each append; its result is not acted on,
 * and errors are only logged.
 */
using CyraLor.classes;
using DocSign;
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace CyraLor.slots
{
    class XMLSlot : Slot
    {
        public XMLSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
        : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        { }

        /// <summary>
        /// Loads the document and verifies the first element whose qualified name is exactly
        /// "Signature". A prefixed "ds:Signature" would not match. Exceptions from CheckSignature
        /// are logged and give false, but a failure in LoadXml propagates.
        /// </summary>
        private bool ValidateXML(string xmlStr)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlStr);
            var verifyDoc = new System.Security.Cryptography.Xml.SignedXml(doc);
            XmlElement sig = (XmlElement)doc.GetElementsByTagName("Signature")[0];
            verifyDoc.LoadXml(sig);
            try
            {
                return verifyDoc.CheckSignature();
            }
            catch(Exception exc)
            {
                logger.AuditError(exc, "XML Validation error.");
            }
            return false;
        }

        public override ErrorNumbers Sign()
        {

            XMLProfileXML profileXML = XMLProfileXML.GetXMLProfile(Profile);

            ErrorNumbers profileError = CheckConnectionAndPassword(profileXML);
            if (profileError != ErrorNumbers.Success)
                return profileError;

            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }

            X509Certificate2 cert = GetCertificate(profileXML.certificate);

            if (cert == null)
            {
                return ErrorNumbers.CertificateNotFound;
            }

            logger.AuditDebug("Certificate found.");

            String signerCN = GetCertificateCN(cert);
                       
            // Check if certificate has been expired, license has been expired etc.
            profileError = CheckLicenseState(cert);
            if (ErrorNumbers.Success != profileError)
                return profileError;

            DocSign.DocSign docSign = new DocSign.DocSign();

            TimeMeasure measure = new TimeMeasure();
            measure.Start();

            bool useTSA = profileXML.useTSA.Equals("1");

            string strURL = string.Empty;
            if (useTSA)
            {
                strURL = profileXML.tsaURL;
            }

            string siglevel = profileXML.sigLevel;
            DocSign.SIGLEVEL sigMode = (DocSign.SIGLEVEL)Enum.Parse(typeof(DocSign.SIGLEVEL), siglevel);

            try
            {
                // The whole of OutputStream is the input. A leading UTF-8 byte order mark decodes
                // to U+FEFF and is stripped so that LoadXml sees the markup first.
                var inputXml = Encoding.UTF8.GetString(OutputStream.ToArray());
                var preamble = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
                if (inputXml.StartsWith(preamble, StringComparison.Ordinal) && preamble.Length > 0)
                {
                    inputXml = inputXml.Substring(preamble.Length);
                }
                var origXml = new XmlDocument();
                origXml.LoadXml(inputXml);
                // SignXML returns the signature as a string, which is first appended to a copy of
                // the document for the initial ValidateXML check.
                string xml = docSign.SignXML(inputXml, cert, sigMode, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", strURL);
                origXml.DocumentElement.InnerXml += xml;

                ValidateXML(origXml.OuterXml);

                // The signature alone is encoded as UTF-8 without a byte order mark and handed to
                // ReSignXml with the certificate.
                MemoryStream originalCert = new MemoryStream();
                var utf8Unsigned = new UTF8Encoding(false);
                byte[] stringArr = utf8Unsigned.GetBytes(xml);
                originalCert.Write(stringArr, 0, stringArr.Length);
                originalCert.Seek(0, SeekOrigin.Begin);
                MemoryStream reSignedStream = ReSignXml(originalCert, cert);

                XmlDocument originalDoc = new XmlDocument();
                originalDoc.LoadXml(utf8Unsigned.GetString(stringArr));
                var nsmgr = new XmlNamespaceManager(new NameTable());
                nsmgr.AddNamespace("ns",
                   "http://www.w3.org/2000/09/xmldsig#");
                var node = originalDoc.SelectSingleNode("//ns:Signature", nsmgr);
                var resigned = new XmlDocument();
                resigned.LoadXml(utf8Unsigned.GetString(reSignedStream.ToArray()));
                node.InnerXml = resigned.DocumentElement.InnerXml;


                // We should add instead of replace as the above.
                // Because we should keep existing certificate in Doc Tag

                origXml.LoadXml(inputXml);
                origXml.DocumentElement.InnerXml += resigned.DocumentElement.OuterXml;
                byte[] bufferRes = utf8Unsigned.GetBytes(origXml.OuterXml);
                OutputStream.Seek(0, SeekOrigin.Begin);
                OutputStream.Write(bufferRes, 0, bufferRes.Length);
                // SetLength after writing truncates any leftover bytes when the new XML is shorter
                // than the input.
                OutputStream.SetLength(bufferRes.Length);
                ValidateXML(origXml.OuterXml);
            }
            catch(Exception exc)
            {
                // Any failure while signing or re-signing is logged with duration 0 and returned
                // as SigningProcessError.
                logger.Sign(InputFileName, signerCN, Profile, exc.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }

            logger.Sign(Path.GetFileName(InputFileName), signerCN, Profile, "", measure.Stop());
            CLicense.Instance().Update();

            // Send to e-mail
            if (profileXML.useEmail == "1")
            {
                // Both streams are closed before mailing. The closed OutputStream is then passed
                // to SendMail.
                if (OutputStream != null && OutputStream.CanWrite)
                    OutputStream.Close();
                if (InputStream != null && InputStream.CanRead)
                    InputStream.Close();

                MailSender sender = new MailSender();
                sender.SendMail(InputFileName, OutputStream, profileXML.mailAccount);
            }

            return ErrorNumbers.Success;
        }
        private static Logger logger = LogManager.GetLogger("XMLSlot");
    }
}
