/*
 * Signs an ODF (zip) package with one XML-DSig signature and stores it in
 * META-INF/documentsignatures.xml. Sign() checks the profile connection and password, finds the
 * certificate and checks the licence, then times SignPackage; on success, AfterSigning logs,
 * updates the licence and can mail the result. SignPackage reads InputStream as a zip and adds one
 * reference per file entry plus one to a dated SignatureProperty. It computes the signature,
 * passes it through Resign, merges it with any existing signature file and writes the saved zip to
 * OutputStream. ComdaSignedXml resolves the "#id" reference to the SignatureProperty element held
 * in its property.
 */
using CyraLor.classes;
using Ionic.Zip;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace CyraLor.slots
{
    class OpenOfficeSlot : Slot
    {
        // Extended support for RSACng that are given by CAPI interface such as PKILS Connector.

        public class ComdaSignedXml : SignedXml
        {
            public ComdaSignedXml(XmlDocument doc) : base(doc) { }
            public XmlElement SignatureProperty { get; set; }

            /// <summary>
            /// Ignores both idValue and document and returns SignatureProperty for any id.
            /// SignedXml uses this lookup for same-document "#..." references, so the "#" +
            /// idReference reference digests that element even though it is not in the signatures
            /// document. SignatureProperty must therefore be set before ComputeSignature.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return this.SignatureProperty;
            }
        }

        /// <summary>
        /// SignPackage uses these two strings to build an empty signatures document and to wrap a
        /// new signature file when the package has none.
        /// </summary>
        private readonly string START_XML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><document-signatures xmlns=\"urn:oasis:names:tc:opendocument:xmlns:digitalsignature:1.0\">";
        private readonly string END_XML = "</document-signatures>";

        private const string _chars = "abcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Fills size characters, each picked uniformly from _chars through the shared _rng. For
        /// example, size 64 gives 64 lowercase letters and digits, which SignPackage prefixes with
        /// "ID_" for Id attributes.
        /// </summary>
        private string RandomString(int size)
        {
            char[] buffer = new char[size];

            for (int i = 0; i < size; i++)
            {
                buffer[i] = _chars[_rng.Next(_chars.Length)];
            }
            return new string(buffer);
        }

        /// <summary>
        /// One generator per slot, so the several RandomString calls in one signing continue one
        /// sequence instead of each creating a new generator.
        /// </summary>
        private readonly Random _rng = new Random();

        public OpenOfficeSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
        : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        { }

        /// <summary>
        /// With CAPI card actions this returns the certificate's own key. Otherwise it returns the
        /// key of the PFX held in the resources and ignores xcer.
        /// </summary>
        public System.Security.Cryptography.AsymmetricAlgorithm GetPrivateKey(X509Certificate2 xcer)
        {
            if (CardActions.Instance() is CapiCardActions)
            {
                return xcer.PrivateKey;
            }
            else
            {
                X509Certificate2 velladexCert = new X509Certificate2(Resources1.VelladexTrustDemoPFX, "");
                return velladexCert.PrivateKey;
            }
        }

        /// <summary>
        /// With CAPI card actions the element comes back unchanged. Otherwise its OuterXml is
        /// written as ASCII bytes into a stream and handed to ReSignXml with the certificate. The
        /// returned stream is parsed, and its root replaces the signature that SignPackage
        /// computed.
        /// </summary>
        public XmlElement Resign(XmlElement resignElem, X509Certificate2 xcer)
        {
            if (CardActions.Instance() is CapiCardActions)
            {
                return resignElem;
            }

            MemoryStream originalCert = new MemoryStream();
            byte[] stringArr = Encoding.ASCII.GetBytes(resignElem.OuterXml);
            originalCert.Write(stringArr, 0, stringArr.Length);
            originalCert.Seek(0, SeekOrigin.Begin);
            // ASCII writes one byte per character, so the character count equals the number of
            // bytes written.
            originalCert.SetLength(resignElem.OuterXml.Length);

            MemoryStream reSignedStream = ReSignXml(originalCert, xcer);
            reSignedStream.Seek(0, SeekOrigin.Begin);

            string origSigned = new StreamReader(reSignedStream).ReadToEnd();
            XmlDocument resignedXml = new XmlDocument();
            resignedXml.LoadXml(origSigned);
            return resignedXml.DocumentElement;
        }
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("OpenOfficeSlot");

        /// <summary>
        /// Each check returns its error before anything is written to OutputStream. A missing
        /// OutputStream is created so that SignPackage always has a target.
        /// </summary>
        public override ErrorNumbers Sign()
        {
            OpenOfficeProfileXML profileXml = OpenOfficeProfileXML.GetOpenOfficeProfile(Profile);

            ErrorNumbers profileError = CheckConnectionAndPassword(profileXml);

            if (profileError != ErrorNumbers.Success)
                return profileError;

            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }

            var cert = GetCertificate(profileXml.certificate);

            if (cert == null)
            {
                return ErrorNumbers.CertificateNotFound;
            }

            logger.AuditDebug("Certificate found!");

            String signerCN = GetCertificateCN(cert);

            // Check if certificate has been expired, license has been expired etc.
            profileError = CheckLicenseState(cert);
            if (ErrorNumbers.Success != profileError)
                return profileError;

            // Timing starts only after all checks. AfterSigning stops it, so the logged duration
            // covers SignPackage alone.
            TimeMeasure measure = new TimeMeasure();
            measure.Start();
            ErrorNumbers signResult = SignPackage(cert, signerCN);
            if (signResult != ErrorNumbers.Success)
                return signResult;
            return AfterSigning(signerCN, measure, profileXml);
        }

        /// <summary>Writes the signed ODF package into OutputStream; Sign() calls it once the licence allows the certificate.</summary>
        internal ErrorNumbers SignPackage(X509Certificate2 cert, String signerCN)
        {

            // Now we add the document-signature, META-INF-files etc. in zipped 
            // document-structure
            // Here it is assumed that the input file is a ZIP (specifically an OPENOFFICE/ODF) file.
            // Other formats are not supported here, i.e. it can be checked that the file is zip/or not, if gives error.
            try
            {
                // InputStream must hold a zip. Any other content throws and ends in the catch as
                // SigningProcessError.
                ZipFile outDoc = ZipFile.Read(InputStream);

                XmlDocument signatures = new XmlDocument();
                // This document holds only the empty root. It owns the SignedXml, while the
                // finished signature goes into the zip separately.
                signatures.LoadXml(START_XML + END_XML);

                // Sign all files in the ODF container except for the document-signature files.
                ZipEntry[] list = outDoc.Entries.Where(e => e.IsDirectory == false).ToArray();
                ComdaSignedXml signedXml = new ComdaSignedXml(signatures);

                foreach (ZipEntry entry in list)
                {
                    //We don't sign signatures...otherwise we would get a duplicate next time!
                    if (!entry.FileName.Contains("documentsignatures"))
                    {
                        MemoryStream ms = new MemoryStream();
                        entry.Extract(ms);
                        ms.Seek(0, SeekOrigin.Begin);
                        // The reference digests the extracted bytes. Uri is the entry path, which
                        // lets a verifier tie each digest to its zip entry.
                        Reference reference = new Reference(ms);
                        reference.Uri = entry.FileName;
                        // Only non-empty entries whose extension starts with ".xml" get
                        // canonicalized; lower-casing makes ".XML" match too. "content.xml" is
                        // canonicalized, while "mimetype" or an empty "a.xml" is digested as raw
                        // bytes.
                        if (Path.GetExtension(entry.FileName).ToLower().StartsWith(".xml") && ms.Length > 0)
                        {
                            XmlDsigC14NTransform xmlC14n = new XmlDsigC14NTransform();
                            reference.AddTransform(xmlC14n);
                        }
                        signedXml.AddReference(reference);
                    }
                }

                // An RSACng key is used directly. Any other provider falls back to the
                // certificate's PrivateKey property.
                if (cert.GetRSAPrivateKey() is System.Security.Cryptography.RSACng)
                {
                    signedXml.SigningKey = cert.GetRSAPrivateKey();
                }
                else
                {
                    signedXml.SigningKey = cert.PrivateKey;
                }

                // Get the KeyInfo object
                KeyInfo keyInfo = new KeyInfo();
                // KeyInfo carries only the end certificate plus its issuer name and serial number,
                // not the chain.
                KeyInfoX509Data kidata = new KeyInfoX509Data(
                    cert, X509IncludeOption.EndCertOnly);

                kidata.AddIssuerSerial(cert.Issuer, cert.SerialNumber);
                keyInfo.AddClause(kidata);
                signedXml.KeyInfo = keyInfo;

                // idReference becomes the SignatureProperty Id that the extra reference points to.
                // idSource becomes its Target attribute.
                string idReference = "ID_" + RandomString(64);

                string idSource = "ID_" + RandomString(64);

                // The date is local time with seconds precision and no zone suffix.
                string docSignElem = "<SignatureProperties>"
+ "<SignatureProperty Id=\"" + idReference + "\" Target=\"" + idSource + "\">"
+ "<dc:date xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
+ DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")
+ "</dc:date>"
+ "</SignatureProperty>"
+ "</SignatureProperties>";

                // The fragment goes under a temporary root so that SelectNodes can find the
                // SignatureProperties element. That element is then loaded into a DataObject and
                // added as a ds:Object.
                XmlElement docsigXml = signatures.CreateElement("SignaturePropertiesRoot");
                docsigXml.InnerXml = docSignElem;
                DataObject signatureObject = new DataObject();
                signatureObject.LoadXml(docsigXml.SelectNodes("//SignatureProperties")[0] as XmlElement);

                signedXml.AddObject(signatureObject);
                // This must happen before ComputeSignature, because GetIdElement returns this
                // element when "#" + idReference is resolved.
                signedXml.SignatureProperty = docsigXml.SelectNodes("//SignatureProperty")[0] as XmlElement;

                Reference docSignRef = new Reference("#" + idReference);
                signedXml.AddReference(docSignRef);

                signedXml.Signature.Id = "ID_" + RandomString(64);

                signedXml.ComputeSignature();

                XmlElement xmlDigitalSignature = signedXml.GetXml();

                // The signature may be replaced entirely here, so every later step uses the
                // returned element.
                xmlDigitalSignature = Resign(xmlDigitalSignature, cert);

                // Append the computed signature. The signature must be placed as a seperate document inside the zip-structure named
                // "META-INF/documentsignatures.xml".

                ZipEntry[] docSignFiles = outDoc.Entries.Where(
                    (entry, b) => entry.FileName.Contains("documentsignatures.xml")).ToArray();

                if (docSignFiles.Count() > 0)
                {
                    MemoryStream existingDocSign = new MemoryStream();
                    docSignFiles[0].Extract(existingDocSign);
                    existingDocSign.Seek(0, SeekOrigin.Begin);
                    string existingStr = new StreamReader(existingDocSign).ReadToEnd();
                    XmlDocument existingDocSignXml = new XmlDocument();
                    existingDocSignXml.LoadXml(existingStr);
                    // The new signature is appended as the last child of the existing root, so
                    // earlier signatures stay. The result is always written to
                    // "META-INF/documentsignatures.xml", wherever the matched entry sat.
                    existingDocSignXml.DocumentElement.InnerXml += xmlDigitalSignature.OuterXml;
                    outDoc.UpdateEntry("META-INF/documentsignatures.xml", existingDocSignXml.OuterXml);
                }
                else
                {
                    // With no earlier signature file, a new one is created holding just this
                    // signature.
                    outDoc.UpdateEntry("META-INF/documentsignatures.xml", START_XML + xmlDigitalSignature.OuterXml + END_XML);
                }


                MemoryStream signedMs = new MemoryStream();
                // The zip is saved to memory and copied in full into OutputStream after truncating
                // it, so a shorter package leaves no stale bytes. OutputStream is closed
                // afterwards.
                outDoc.Save(signedMs);
                signedMs.Seek(0, SeekOrigin.Begin);

                byte[] docToWrite = new byte[signedMs.Length];
                signedMs.Read(docToWrite, 0, docToWrite.Length);

                OutputStream.Seek(0, SeekOrigin.Begin);
                OutputStream.SetLength(0);
                OutputStream.Write(docToWrite, 0, docToWrite.Length);
                OutputStream.Close();
            }
            catch (Exception exc)
            {
                // Output is written only at the end of the try, so a failure anywhere earlier
                // leaves OutputStream unchanged; it is logged with duration 0.
                logger.Sign(InputFileName, signerCN, Profile, exc.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }
            return ErrorNumbers.Success;
        }

        private ErrorNumbers AfterSigning(String signerCN, TimeMeasure measure, OpenOfficeProfileXML profileXml)
        {

            // Stopping the timer here gives the duration logged for a successful signing. Only the
            // file name, not the full path, is logged.
            logger.Sign(Path.GetFileName(InputFileName), signerCN, Profile, "", measure.Stop());
            CLicense.Instance().Update();

            // Send to e-mail
            if (profileXml.useEmail == "1")
            {
                // SignPackage has already closed OutputStream, so CanWrite is false and this
                // branch does nothing for it. The closed stream is still handed to SendMail.
                if (OutputStream != null && OutputStream.CanWrite)
                    OutputStream.Close();
                if (InputStream != null && InputStream.CanRead)
                    InputStream.Close();

                MailSender sender = new MailSender();
                sender.SendMail(InputFileName, OutputStream, profileXml.mailAccount);
            }

            return ErrorNumbers.Success;
        }
    }
}
