/*
 * Creates and checks digital signatures. It can add an enveloped XML-DSig signature to an existing
 * XML document, or build a new XML envelope that carries a file as base64 and signs its SignedInfo
 * element. It can also add a further signature beside or on top of earlier ones, sign a temporary
 * copy of the input through CodeSigner, and make attached or detached CMS signatures through
 * CardActions. SignMsg picks among these paths by a position string and reports results as ResEnum
 * codes, though some failures throw CTDException instead. Verification loads one Signature element
 * into SignedXml, and ExtractMsg decodes and checks a CMS message before writing out its content.
 * All members are static and share only the logger and the namespace constant.
 */
using Ionic.Zip;
using NLog;
using System;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Text;
using System.ServiceModel.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Windows.Forms;

namespace CyraLor.classes
{
    public class DetachedSignature
    {
        /// <summary>
        /// Namespace given to every element SignEnveloping creates, and mapped to a prefix in XPath
        /// queries so that IsGovILSigned and SignEnvelopingParallel can find those elements.
        /// </summary>
        private const string GOVIL_NAMESPACE = @"http://www.gov.il/xmldigsig/v_1_0_0";

        /// <summary>
        /// Logging object
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Library of error return codes for the functions exposed by the
        /// API layer.
        /// </summary>
        public enum ResEnum
        {
            /// <summary>
            /// The numeric values are fixed because callers receive them from SignMsg and
            /// ExtractMsg; where a failure throws CTDException instead, the message is the member
            /// name from ToString(), such as "INVALID_XML".
            /// </summary>
            SUCCESS = 0,
            CERTIFICATE_NOT_FOUND = 1,
            FILE_NOT_EXIST = 2,
            FILE_CORRUPTED = 3,
            SIGNATURE_BROKEN = 4,
            INVALID_XML = 5,
            INVALID_CMS = 6
        }

        /// <summary>
        /// Maps a file extension to a MIME type for the MimeType attributes in SignEnveloping,
        /// matching the extension without regard to case or surrounding spaces; the argument must
        /// not be null.
        /// </summary>
        private static string GetMimeType(string extension)
        {
            // Keeps only the text after the last dot, so "report.PDF" gives "PDF" and then "pdf";
            // with no dot, LastIndexOf returns -1, the start becomes 0, and "pdf" is used whole.
            string ext = extension.Substring(extension.LastIndexOf(".") + 1);

            switch (ext.ToLower().Trim())
            {
                case "xml": return "text/xml";
                case "css": return "text/css";
                case "js": return "application/x-javascript";
                case "txt": return "text/plain";
                case "rtf": return "text/rtf";
                case "gif": return "image/gif";
                case "jpg": return "image/jpeg";
                case "jpeg": return "image/jpeg";
                case "tiff": return "image/tiff";
                case "tif": return "image/tiff";
                case "doc": return "application/msword";
                case "dot": return "application/msword";
                case "pdf": return "application/pdf";
                case "php": return "application/x-httpd-php";
                case "phtml": return "application/x-httpd-php";
                case "class": return "application /octet-stream";
                case "bin": return "application /octet-stream";
                case "exe": return "application /octet-stream";
                case "com": return "application /octet-stream";
                case "dll": return "application /octet-stream";
            }
            // Any extension not listed above falls through to this value, including an empty
            // string or a name that ends with a dot.
            return "multipart/form-data";
        }

        /// <summary>
        /// Returns true when a SignedObject element in the namespace above appears anywhere in the
        /// document, whatever its depth or its prefix in the source.
        /// </summary>
        public static bool IsGovILSigned(XmlDocument xdoc)
        {
            logger.Debug("IsGovILSigned");
            XmlNamespaceManager xnm = new XmlNamespaceManager((xdoc.NameTable));
            xnm.AddNamespace("gov.il", GOVIL_NAMESPACE);

            var res = xdoc.SelectSingleNode("//gov.il:SignedObject", xnm) != null;
            logger.Debug(string.Format("IsGovILSigned: {0}", res));
            return res;
        }
        /// <summary>
        /// Adds a second, independent signature over the same SignedInfo element that
        /// SignEnveloping created, appending it to the root beside any existing signatures without
        /// covering them.
        /// </summary>
        public static XmlDocument SignEnvelopingParallel(XmlDocument xdoc, X509Certificate2 cert, string digestAlgorithm)
        {
            SignedXml sxml = new SignedXml(xdoc.DocumentElement);

            // Uses the CNG RSA key when the certificate exposes one and otherwise falls back to
            // the legacy PrivateKey property; the same choice is made in every signing method
            // here.
            if (cert.GetRSAPrivateKey() is RSACng)
                sxml.SigningKey = cert.GetRSAPrivateKey();
            else
                sxml.SigningKey = cert.PrivateKey;

            var xnm = new XmlNamespaceManager((xdoc.NameTable));

            xnm.AddNamespace("gov.il", GOVIL_NAMESPACE);
            // Throws NullReferenceException when the document has no such SignedInfo element or
            // that element has no Id attribute, because the node and the attribute are read
            // without a null check.
            var signedInfoId = xdoc.SelectSingleNode("//gov.il:SignedInfo", xnm).Attributes["Id"].Value;

            Reference r = new Reference();
            r.Uri = "#" + signedInfoId;

            sxml.AddReference(r);

            // A fresh GUID gives each signature a distinct Id, which SignEnvelopingOntop needs so
            // that its reference resolves to exactly one element.
            sxml.Signature.Id = @"il-" + Guid.NewGuid().ToString();

            var kif = new KeyInfoX509Data(cert);
            kif.AddSubjectName(cert.SubjectName.Name);
            sxml.KeyInfo.AddClause(kif);

            // The transform is added after AddReference but before ComputeSignature, which is when
            // the reference digest is calculated, so it still applies.
            XmlDsigEnvelopedSignatureTransform xenv = new XmlDsigEnvelopedSignatureTransform();
            r.AddTransform(xenv);

            sxml.ComputeSignature();

            // ImportNode copies the signature element into xdoc so it can be appended. The prefix
            // is set only on the outer element and only after the signature value has been
            // computed.
            var xel = sxml.GetXml();
            xel.Prefix = "gov.il";
            xdoc.DocumentElement.AppendChild(xdoc.ImportNode(xel, true));
            return xdoc;
        }
        /// <summary>
        /// Signs the most recent Signature element rather than the content, so each call adds a
        /// signature that covers the one before it.
        /// </summary>
        public static XmlDocument SignEnvelopingOntop(XmlDocument xdoc, X509Certificate2 cert, string digestAlgorithm)
        {
            SignedXml sxml = new SignedXml(xdoc.DocumentElement);

            if (cert.GetRSAPrivateKey() is RSACng)
                sxml.SigningKey = cert.GetRSAPrivateKey();
            else
                sxml.SigningKey = cert.PrivateKey;

            var xnm = new XmlNamespaceManager((xdoc.NameTable));

            // Here the prefix is mapped to the XML-DSig namespace rather than the one in
            // GOVIL_NAMESPACE, so last() picks the final standard Signature element in document
            // order, including one made by this method earlier.
            xnm.AddNamespace("gov.il", "http://www.w3.org/2000/09/xmldsig#");
            var signature = xdoc.SelectSingleNode("//gov.il:Signature[last()]", xnm).Attributes["Id"].Value;

            Reference r = new Reference();
            r.Uri = "#" + signature;

            XmlDsigEnvelopedSignatureTransform xenv = new XmlDsigEnvelopedSignatureTransform();
            r.AddTransform(xenv);
            sxml.AddReference(r);
            sxml.Signature.Id = @"il-" + Guid.NewGuid().ToString();


            var kif = new KeyInfoX509Data(cert);
            kif.AddSubjectName(cert.SubjectName.Name);
            sxml.KeyInfo.AddClause(kif);

            sxml.ComputeSignature();

            var xel = sxml.GetXml();
            xel.Prefix = "gov.il";
            xdoc.DocumentElement.AppendChild(xdoc.ImportNode(xel, true));
            return xdoc;
        }
        /// <summary>
        /// Builds a complete envelope in memory. The root holds signing-application info and a
        /// SignedObject, whose SignedInfo carries the base64 file content, the file name and a UTC
        /// creation time. The method then appends a signature that references SignedInfo by its Id.
        /// </summary>
        public static XmlDocument SignEnveloping(byte[] fileContent, X509Certificate2 cert, string digestAlgorithm, string filename, string extension)
        {
            var xdoc = new XmlDocument();
            xdoc.PreserveWhitespace = true;

            var xomDecl = xdoc.CreateXmlDeclaration("1.0", "utf-8", null);
            // DocumentElement is still null here, so InsertBefore adds the declaration at the end
            // of an empty document, which makes it the first node.
            xdoc.InsertBefore(xomDecl, xdoc.DocumentElement);

            var docRoot = xdoc.CreateElement("gov.il", "SignedRoot", GOVIL_NAMESPACE);
            docRoot.SetAttribute("version", "1.0.2");

            var signingAppInfo = xdoc.CreateElement("gov.il", "SigningAppInfo", GOVIL_NAMESPACE);
            var applicationName = xdoc.CreateElement("gov.il", "ApplicationName", GOVIL_NAMESPACE);
            applicationName.InnerXml = "Sign and Verify";
            signingAppInfo.AppendChild(applicationName);

            var applicationVersion = xdoc.CreateElement("gov.il", "ApplicationVersion", GOVIL_NAMESPACE);
            applicationVersion.InnerXml = "3.0.0";
            signingAppInfo.AppendChild(applicationVersion);

            docRoot.AppendChild(signingAppInfo);

            var signedObj = xdoc.CreateElement("gov.il", "SignedObject", GOVIL_NAMESPACE);
            signedObj.SetAttribute("MimeType", GetMimeType(extension));
            // SignedObject and SignedInfo each get their own GUID-based Id, and only the
            // SignedInfo Id is referenced by the signature.
            var signedObjId = @"il-" + Guid.NewGuid().ToString();
            signedObj.SetAttribute("Id", signedObjId);

            var signedInfo = xdoc.CreateElement("gov.il", "SignedInfo", GOVIL_NAMESPACE);
            var signedInfoId = @"il-" + Guid.NewGuid().ToString();
            signedInfo.SetAttribute("Id", signedInfoId);

            signedObj.AppendChild(signedInfo);

            var data = xdoc.CreateElement("gov.il", "Data", GOVIL_NAMESPACE);
            signedInfo.AppendChild(data);

            data.SetAttribute("MimeType", GetMimeType(extension));//extension is used ins getMimeType
            data.SetAttribute("DataEncodingType", "base64");

            // Base64 keeps any binary content valid as element text; an empty array gives empty
            // text.
            data.InnerXml = Convert.ToBase64String(fileContent);

            var optDataParams = xdoc.CreateElement("gov.il", "OptionalDataParams", GOVIL_NAMESPACE);
            signedInfo.AppendChild(optDataParams);

            var XExtension = xdoc.CreateElement("gov.il", "FileName", GOVIL_NAMESPACE);
            XExtension.InnerText = filename;
            optDataParams.AppendChild(XExtension);

            var creationTime = xdoc.CreateElement("gov.il", "ContentCreationTime", GOVIL_NAMESPACE);
            // Local time is converted to UTC before formatting; T and Z in the pattern are written
            // as literal characters, giving year-month-day, T, hours:minutes:seconds, Z.
            var dtNow = DateTime.Now;
            dtNow = dtNow.ToUniversalTime();
            creationTime.InnerXml = dtNow.ToString("yyyy-MM-ddTHH:mm:ssZ");

            optDataParams.AppendChild(creationTime);

            docRoot.AppendChild(signedObj);

            // The root is attached only after the whole subtree is built, so SignedXml below sees
            // the finished document.
            xdoc.AppendChild(docRoot);

            SignedXml sxml = new SignedXml(xdoc.DocumentElement);

            if (cert.GetRSAPrivateKey() is RSACng)
                sxml.SigningKey = cert.GetRSAPrivateKey();
            else
                sxml.SigningKey = cert.PrivateKey;

            Reference r = new Reference();
            // The reference points to the SignedInfo element by Id, so the file data, file name
            // and creation time are signed, but SigningAppInfo and the SignedObject attributes are
            // not.
            r.Uri = "#" + signedInfoId;

            XmlDsigEnvelopedSignatureTransform xenv = new XmlDsigEnvelopedSignatureTransform();
            r.AddTransform(xenv);

            sxml.AddReference(r);
            sxml.Signature.Id = @"il-" + Guid.NewGuid().ToString();

            var kif = new KeyInfoX509Data(cert);
            kif.AddSubjectName(cert.SubjectName.Name);
            sxml.KeyInfo.AddClause(kif);

            sxml.ComputeSignature();

            var xel = sxml.GetXml();
            xel.Prefix = "gov.il";
            xdoc.DocumentElement.AppendChild(xdoc.ImportNode(xel, true));

            return xdoc;
        }
        /// <summary>
        /// Signs the whole document with an enveloped signature. For SHA256 or SHA512 it then
        /// recomputes the SignedInfo digest and replaces SignatureMethod and SignatureValue, and it
        /// returns null when the private key cannot be used.
        /// </summary>
        private static XmlDocument SignXml(XmlDocument xmlDoc, X509Certificate2 cert, string digestAlgorithm)
        {
            logger.AuditDebug("SignXML (Ikulim), digest: " + digestAlgorithm + ", cert: " + cert.Subject);
            // Find the document element of the XML doc
            XmlElement elem = xmlDoc.DocumentElement;

            //make sure SignedSignatureProperties exists (needed for OZ)
            if (xmlDoc.GetElementsByTagName("SignedSignatureProperties").Count == 0)
            {
                // Added only when no element with that local tag name exists; it holds the local
                // signing time and is placed before signing, so the signature covers it.
                var signedProps = xmlDoc.CreateElement("SignedSignatureProperties", "http://www.w3.org/2009/09/xmldsig#");
                var signTime = xmlDoc.CreateElement("SigningTime", "http://www.w3.org/2009/09/xmldsig#");
                // Local time, not UTC, formatted day first, for example day/month/year
                // hours:minutes:seconds.
                signTime.InnerText = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                signedProps.AppendChild(signTime);
                xmlDoc.DocumentElement.AppendChild(signedProps);
            }

            // Set after the document has been loaded, so it affects how the document is saved
            // later but not whitespace already loaded.
            xmlDoc.PreserveWhitespace = false;

            // Create a SignedXml object based on the XML document.
            SignedXml sxml = new SignedXml(elem);

            // Use asymmetric key (public/private) signing
            try
            {
                // Reading the key can throw CryptographicException, for example when the
                // certificate's key is not usable; the catch logs it and returns null, which
                // SignMsg turns into SIGNATURE_BROKEN.
                if (cert.GetRSAPrivateKey() is RSACng)
                    sxml.SigningKey = cert.GetRSAPrivateKey();
                else
                    sxml.SigningKey = cert.PrivateKey;
            }
            catch (CryptographicException cryptoex)
            {
                logger.AuditError(cryptoex,
                    "SignXml: it looks like your given profile certificate is not defined correctly");
                return null;
            }

            // Create a signing reference (uri, signing type)
            Reference XMLreference = new Reference();
            // An empty URI refers to the whole document that contains the signature; the enveloped
            // transform below then removes the signature itself from the digest.
            XMLreference.Uri = "";
            // Only these two exact, case-sensitive names change the digest method: "SHA256"
            // produces an algorithm identifier ending in "#sha256". Any other value keeps the
            // SignedXml default.
            if (digestAlgorithm == "SHA256" || digestAlgorithm == "SHA512")
            {
                XMLreference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#" + digestAlgorithm.ToLower();
            }

            // Add an 'enveloped' transformation to the reference.
            XmlDsigEnvelopedSignatureTransform eXMLTransform = new XmlDsigEnvelopedSignatureTransform();
            XMLreference.AddTransform(eXMLTransform);

            // Attach the reference to the SignedXml object
            sxml.AddReference(XMLreference);

            // Canonicalization method support (TR-2008 support)
            sxml.SignedInfo.CanonicalizationMethod =
              SignedXml.XmlDsigC14NTransformUrl; // default C14N which is XML-C14N 1.0 recommendation

            // Set the signing info based on what the certificate contains
            KeyInfo builder = new KeyInfo();
            builder.AddClause(new KeyInfoX509Data(cert));
            sxml.KeyInfo = builder;

            // Compute the signature
            sxml.ComputeSignature();

            // Append the signing info (signature)
            XmlElement sig = sxml.GetXml();
            // SignedXml has already signed with its default SignatureMethod, so for SHA-2 the
            // block rewrites that URI, hashes the rewritten SignedInfo again and replaces
            // SignatureValue. Without the rewrite, the algorithm named in the signature would not
            // match the value stored.
            if (digestAlgorithm == "SHA256" || digestAlgorithm == "SHA512")
            {
                //change sha2 - it does not support on win7
                sig.GetElementsByTagName("SignatureMethod")[0].Attributes["Algorithm"].Value =
                    "http://www.w3.org/2001/04/xmldsig-more#rsa-" + digestAlgorithm.ToLower();

                //recalculate the signed info
                XmlNode si = sig.GetElementsByTagName("SignedInfo")[0];
                // The argument false selects canonicalization without comments, matching the
                // CanonicalizationMethod set on SignedInfo above.
                XmlDsigC14NTransform c14nTransform = new XmlDsigC14NTransform(false);

                // The SignedInfo markup is turned into bytes with code page 1255 before
                // canonicalization, so the digest is taken over those bytes.
                var byteArray = Encoding.GetEncoding(1255).GetBytes(si.OuterXml);
                MemoryStream dataStream = new MemoryStream(byteArray);
                c14nTransform.LoadInput(dataStream);
                // The hash algorithm is created from the same name, so digestAlgorithm must be a
                // name HashAlgorithm.Create accepts, such as "SHA256".
                Byte[] digest = c14nTransform.GetDigestedOutput(HashAlgorithm.Create(digestAlgorithm));

                logger.AuditDebug("newDigest length: " + digest.Length.ToString());

                XmlNode sigValue = sig.GetElementsByTagName("SignatureValue")[0];
                Byte[] newSig = null;

                //update the signature value
                try
                {
                    // SignHash signs the precomputed digest directly with PKCS#1 v1.5 padding; the
                    // digest is not hashed again, so its length must match the named algorithm (32
                    // bytes for SHA256).
                    var rsaCng = cert.GetRSAPrivateKey() as RSACng;
                    if (rsaCng != null)
                    {
                        newSig = rsaCng.SignHash(
                            digest,
                            new HashAlgorithmName(digestAlgorithm),
                            RSASignaturePadding.Pkcs1);
                    }
                    else
                    {
                        // The legacy provider's SignHash takes the algorithm as an OID, which
                        // CryptoConfig.MapNameToOID derives from the same name.
                        newSig = (cert.PrivateKey as RSACryptoServiceProvider).SignHash(digest,
                                            CryptoConfig.MapNameToOID(digestAlgorithm));
                    }
                }
                catch (CryptographicException cryptoexx)
                {
                    logger.AuditError(cryptoexx,
                        "SignHashRaw: it looks like your given profile certificate is not defined correctly");
                    return null;
                }

                logger.AuditDebug("newSig length: " + newSig.Length.ToString() +
                                  ", key length: " + cert.PublicKey.Key.KeySize.ToString() +
                                  ", hash oid: " + CryptoConfig.MapNameToOID(digestAlgorithm));

                // Only the text of SignatureValue changes; the KeyInfo and Reference elements
                // produced by ComputeSignature are kept.
                sigValue.InnerXml = Convert.ToBase64String(newSig);
            }

            // Append the computed signature.
            elem.AppendChild(sig);

            // The signature was appended to the root element, so the returned document is the
            // input instance, changed in place.
            return xmlDoc;
        }
        /// <summary>
        /// Verifies the first element whose tag name is exactly "Signature"; if there is none, the
        /// indexer yields null, the check is skipped and the result is false.
        /// </summary>
        public static bool VerifyXML(MemoryStream inputStream, string profileName, string filename)
        {
            try
            {
                //load the Xml document from string
                XmlDocument doc = new XmlDocument();
                doc.Load(inputStream);

                //Create a SignedXml object.
                SignedXml signedXml = new SignedXml(doc);

                // Find the signature node (we have only one signature node in the document)
                XmlElement signature = (XmlElement)doc.GetElementsByTagName("Signature")[0];

                // Load the signature node.
                if (signature != null)
                {
                    signedXml.LoadXml(signature);

                    // Check the signature and the signer certificate and return the result.
                    if (CheckSignatureAndCertificate(signedXml))
                    {
                        return true;
                    }

                }
            }
            catch (Exception ext)
            {
                // Any failure, including XML that cannot be parsed, is logged and reported as
                // false rather than thrown.
                logger.AuditError(ext);
            }
            return false;
        }

        /// <summary>
        /// Accepts the signature when any X.509 certificate carried in KeyInfo verifies it; passing
        /// false to CheckSignature also requires that certificate to pass certificate validation.
        /// With no such certificate the result is false.
        /// </summary>
        private static bool CheckSignatureAndCertificate(SignedXml signedXml)
        {
            foreach (KeyInfoClause clause in signedXml.KeyInfo)
            {
                var x509Data = clause as KeyInfoX509Data;
                if (x509Data == null || x509Data.Certificates == null) continue;

                foreach (var item in x509Data.Certificates)
                {
                    var certificate = item as X509Certificate2;
                    // Clauses other than X509 data and non-X509Certificate2 entries are skipped,
                    // and the loop stops at the first certificate that passes.
                    if (certificate != null && signedXml.CheckSignature(certificate, false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Verifies the first signature written with that exact prefixed tag name, as
        /// SignEnveloping and the other enveloping methods produce, and returns false on any
        /// exception.
        /// </summary>
        public static bool VerifyGovilEnveloping(MemoryStream inputStream)
        {
            try
            {
                //load the Xml document from string
                XmlDocument doc = new XmlDocument();
                doc.Load(inputStream);

                //Create a SignedXml object.
                SignedXml signedXml = new SignedXml(doc);

                // Find the signature node (we have only one signature node in the document)
                XmlElement signature = (XmlElement)doc.GetElementsByTagName("gov.il:Signature")[0];

                // Load the signature node.
                if (signature != null)
                {
                    // GetElementsByTagName compares qualified names, so a signature with the same
                    // namespace but another prefix is not found here.
                    signedXml.LoadXml(signature);

                    // Check the signature and the signer certificate and return the result.
                    if (CheckSignatureAndCertificate(signedXml))
                    {
                        return true;
                    }

                }
            }
            catch (Exception ext)
            {
                logger.AuditError(ext);
            }
            return false;
        }

        /// <summary>
        /// Signs the specified message
        /// </summary>
        /// <param name="instream">{MemoryStream} input stream with the message</param>
        /// <param name="outstream">{MemoryStream} output stream</param>
        /// <param name="digestAlgorithm">message digest algorithm: SHA1 or SHA256</param>
        /// <param name="signaturePosition">signature position: attached or detached</param>
        /// <param name="cert">Certificate that will sign this msg </param>
        /// <returns>One of the DetachedSignature.ResEnum values</returns>
        public static ResEnum SignMsg(MemoryStream instream, MemoryStream outstream, string digestAlgorithm, string signaturePosition, X509Certificate2 cert, bool useTsa, string tsaServer)
        {
            // Dispatches on signaturePosition without regard to case: "xml" signs the XML in
            // place, "code" signs a temporary copy through CodeSigner, and any other value makes a
            // CMS signature that embeds the content only for "attached".
            if (cert == null)
            {
                return ResEnum.CERTIFICATE_NOT_FOUND;
            }

            if (signaturePosition.ToLower().Equals("xml"))
            {
                var xdoc = new XmlDocument();

                try
                {
                    xdoc.Load(instream);
                }
                catch (Exception ex)
                {
                    logger.AuditError(ex);
                    // Unparsable XML raises CTDException with the INVALID_XML name instead of
                    // returning that code.
                    throw new CTDException(ResEnum.INVALID_XML.ToString());
                }

                var signedDoc = SignXml(xdoc, cert, digestAlgorithm);
                // A null result means the key could not be used or the hash could not be signed;
                // nothing is written to outstream in that case.
                if (signedDoc == null)
                {
                    return ResEnum.SIGNATURE_BROKEN;
                }
                signedDoc.Save(outstream);

                return ResEnum.SUCCESS;
            }
            if (signaturePosition.ToLower().Equals("code"))
            {
                // CodeSigner works on a file path, so the input is copied to a new temporary file
                // and the signed file is read back into outstream.
                string tempFile = Path.GetTempFileName();
                FileStream fs = File.OpenWrite(tempFile);

                byte[] buffer = new byte[8192];
                int bytesRead = 0;

                // Copies in 8192-byte chunks from the current position and stops once a read
                // returns fewer bytes than the buffer holds.
                while ((bytesRead = instream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, bytesRead);
                    if (bytesRead < buffer.Length)
                        break;
                }
                fs.Close();

                // A timestamp server is passed only when useTsa is set and a server name is given;
                // otherwise null is passed.
                if (useTsa && !string.IsNullOrEmpty(tsaServer))
                {
                    CodeSigner.Sign(tempFile, cert, tsaServer, digestAlgorithm);
                }
                else
                {
                    CodeSigner.Sign(tempFile, cert, null, digestAlgorithm);
                }



                byte[] array = File.ReadAllBytes(tempFile);
                outstream.Write(array, 0, array.Length);

                return ResEnum.SUCCESS;
            }
            // ToArray returns the whole stream buffer whatever its position, so the hash covers
            // all of the input.
            var data = instream.ToArray();

            byte[] msg = null;//if msg (the original data) is null, the signer assumes a detached signature

            if (signaturePosition.ToLower().Equals("attached"))
            {
                msg = data;
            }

            // HashAlgorithm.Create returns null for a name it does not recognize, and that null
            // would fail at the next line.
            var hash = HashAlgorithm.Create(digestAlgorithm);

            var msgHash = hash.ComputeHash(data);



            // The digest is computed here and passed together with the algorithm object; msg is
            // null for a detached signature.
            var signerInfo = CardActions.Instance().SignPkcs7(cert, msgHash, msg, hash, useTsa, tsaServer);

            if (signerInfo == null)
            {
                logger.AuditError(null, "signerInfo object returned empty");
                return ResEnum.SIGNATURE_BROKEN;
            }

            //write the signature - we are good to go
            outstream.Write(signerInfo, 0, signerInfo.Length);
            outstream.Flush();
            // Trims the stream to the signature length, so when writing started at position 0, any
            // older and longer content is dropped.
            outstream.SetLength(signerInfo.Length);

            return ResEnum.SUCCESS;
        }

        /// <summary>
        /// Extracts a message from the signed file to an output file
        /// </summary>
        /// <param name="infile"></param>
        /// <param name="outfile"></param>
        /// <returns></returns>
        public static ResEnum ExtractMsg(string infile, string outfile)
        {
            // Returns a code without throwing when the file is missing or its extension is not
            // ".signed", in any case.
            if (!File.Exists(infile))
            {
                return ResEnum.FILE_NOT_EXIST;
            }

            if (!Path.GetExtension(infile).ToLower().Equals(".signed"))
            {
                return ResEnum.INVALID_CMS;
            }

            byte[] data = null;

            //read data from the file
            using (FileStream stm = File.OpenRead(infile))
            {
                // Reads the whole file into one array, repeating Read until the expected length
                // arrives or Read returns 0.
                int numBytesToRead = (int)stm.Length;
                data = new byte[numBytesToRead];
                int n = 0;
                int numBytesRead = 0;

                while (numBytesToRead > 0)
                {
                    n = stm.Read(data, numBytesRead, numBytesToRead);
                    if (n == 0)
                    {
                        break;
                    }

                    numBytesRead += n;
                    numBytesToRead -= n;
                }
            }

            //perform extraction
            var signedMsg = new SignedCms();
            try
            {
                signedMsg.Decode(data);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                // Bytes that do not decode as CMS raise CTDException with the FILE_CORRUPTED name.
                throw new CTDException(ResEnum.FILE_CORRUPTED.ToString());
            }

            try
            {
                // false makes CheckSignature validate the signer certificates as well as the
                // signatures; a failure returns SIGNATURE_BROKEN and no output file is created.
                signedMsg.CheckSignature(false);
            }
            catch (CryptographicException)
            {
                return ResEnum.SIGNATURE_BROKEN;
            }


            // FileMode.Create overwrites an existing output file.
            FileStream fs = new FileStream(outfile, FileMode.Create);

            fs.Write(signedMsg.ContentInfo.Content, 0, signedMsg.ContentInfo.Content.Length);
            fs.Flush();

            fs.Close();


            return ResEnum.SUCCESS;
        }

        /// <summary>
        /// Extracts a message from the signed file to an output stream
        /// </summary>
        /// <param name="instream">Input stream - message to extract</param>
        /// <param name="outstream">Output stream - message destination</param>
        /// <returns>One of the DetachedSignature.ResEnum values</returns>
        public static ResEnum ExtractMsg(Stream instream, Stream outstream)
        {
            // Unlike the file overload, a signature failure here throws CTDException rather than
            // returning SIGNATURE_BROKEN.
            byte[] data = null;

            // Reads up to Length bytes starting from the stream's current position, so callers
            // should rewind the stream first.
            int numBytesToRead = (int)instream.Length;
            data = new byte[numBytesToRead];
            int n = 0;
            int numBytesRead = 0;

            while (numBytesToRead > 0)
            {
                n = instream.Read(data, numBytesRead, numBytesToRead);
                if (n == 0)
                {
                    break;
                }

                numBytesRead += n;
                numBytesToRead -= n;
            }


            //perform extraction
            var signedMsg = new SignedCms();
            try
            {
                signedMsg.Decode(data);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                throw new CTDException(ResEnum.FILE_CORRUPTED.ToString());
            }

            try
            {
                signedMsg.CheckSignature(false);
            }
            catch (CryptographicException ex)
            {
                Console.WriteLine(ex.Message);
                throw new CTDException(ResEnum.SIGNATURE_BROKEN.ToString());
            }

            outstream.Write(signedMsg.ContentInfo.Content, 0, signedMsg.ContentInfo.Content.Length);

            return ResEnum.SUCCESS;
        }
    }
}
