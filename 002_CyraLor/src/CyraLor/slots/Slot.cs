/*
 * Defines the abstract base for a signing job that carries input and output file names, their
 * streams, a folder rule and a profile name. Subclasses put the signing itself in Sign. TrySign
 * wraps Sign: it reports a failure to plugins, closes the streams and removes an output file that
 * the failed run created. Completed closes the streams and raises FileSigned. ReSignXml produces a
 * new SHA-256 XML-DSig signature value over the SignedInfo element, using the card, and returns
 * the result as a new stream.
 */
using CyraLor.classes;
using DocSign;
using Ionic.Zip;
using NLog;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Security;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace CyraLor.slots
{
    public abstract class Slot
    {
        /// <summary>
        /// Static, so every slot instance writes through the same logger.
        /// </summary>
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        #region Getters/ Setters

        public string Profile { get; set; }

        /// <summary>
        /// Get-only, so the constructor is the only place this value is set.
        /// </summary>
        public bool ShowSuccessSignDlg { get; }

        #region Events

        public delegate void slotDelegate(Slot slot);
        /// <summary>
        /// Raised only from Completed, after the streams are closed, and the finished slot is
        /// passed to each handler.
        /// </summary>
        public event slotDelegate FileSigned;
        #endregion Events

        public MemoryStream InputStream { get; set; }
        public MemoryStream OutputStream { get; set; }
        public FolderSignRule Rule { get; set; }
        /// <summary>
        /// TrySign sets this only when Sign fails, so a successful run leaves the earlier value in
        /// place.
        /// </summary>
        public ErrorNumbers SlotState { get; set; }

        public string InputFileName { get; set; }
        public string TmpFileName { get; set; }
        public string OutputFileName { get; set; }

        #endregion Getters/ Setters

        #region Public Methods

        public X509Certificate2 GetCertificate(string thumbprint)
        {
            logger.Debug("GetCertificate");
            return CardActions.Instance().GetCertificate(thumbprint);
        }

        /// <summary>
        /// The certificate is converted to BouncyCastle to read the CN entries of the subject. If
        /// there are several, the first wins. With no CN the whole Subject string is returned. Any
        /// exception is logged and gives an empty string.
        /// </summary>
        public string GetCertificateCN(X509Certificate2 xcer)
        {
            try
            {
                logger.Debug("In GetCertificateCN");
                var bcert = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(xcer);
                var cn = bcert.SubjectDN.GetValueList(X509Name.CN);

                if (cn.Count > 0)
                {
                    return cn[0].ToString();
                }
                else
                {
                    return xcer.Subject;
                }
            }
            catch (Exception ex) { logger.AuditError(ex); }
            return String.Empty;
        }

        #endregion Public Methods

        public Slot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule signRule, string profile, bool showSuccessSignDlg)
        {
            InputFileName = inputFile;
            OutputFileName = outputFile;
            InputStream = inputStream;
            OutputStream = outputStream;
            Rule = signRule;
            Profile = profile;
            ShowSuccessSignDlg = showSuccessSignDlg;
        }

        public abstract ErrorNumbers Sign();

        /// <summary>
        /// A stream is closed only while it can still read (input) or write (output), so a stream
        /// that is already closed is skipped before FileSigned is raised.
        /// </summary>
        public void Completed()
        {
            if (InputStream != null && InputStream.CanRead)
                InputStream.Close();

            if (OutputStream != null && OutputStream.CanWrite)
                OutputStream.Close();

            if (FileSigned != null)
                FileSigned(this);
        }

        public ErrorNumbers TrySign()
        {
            logger.AuditDebug("TrySign");

            // This is checked before Sign runs, so that a file created by a failed Sign can be
            // told apart from one that was already there.
            bool outputExisted = File.Exists(OutputFileName);
            ErrorNumbers result = Sign();

            if (result != ErrorNumbers.Success)
            {
                logger.AuditError($"TrySign , Error = {result}");

                // Each plugin listed under "IErrorSign" is cast to IErrorSign and given the input
                // name, the local time and the error name.
                foreach (object o in PluginLoader.Instance().GetPlugins("IErrorSign"))
                {
                    ((CTHooks.IErrorSign)o).FailedToSign(InputFileName, DateTime.Now, result.ToString());
                }

                SlotState = result;
            }

            if (InputStream != null && InputStream.CanRead)
                InputStream.Close();

            if (OutputStream != null && OutputStream == null && OutputStream.CanWrite)
                OutputStream.Close();

            // The file is deleted only when the run failed, no file existed before and one exists
            // now. For example, a failed run that left a partial new file deletes it, but a file
            // that was already there stays.
            if (result != ErrorNumbers.Success && !outputExisted && File.Exists(OutputFileName))
            {
                File.Delete(OutputFileName);
            }

            return result;
        }

        public virtual void Clean()
        {

        }

        /// <summary>
        /// If the device is disconnected, the password is never checked.
        /// </summary>
        protected ErrorNumbers CheckConnectionAndPassword(ProfileXML profile)
        {
            logger.AuditDebug($"CheckConnectionAndPassword for profile: {profile}");
            if (CardActions.Instance().IsDeviceConencted(profile) == false)
            {
                return ErrorNumbers.DeviceIsDisconnected;
            }
            return CardActions.Instance().CheckProfilePassword(profile);
        }

        public static ErrorNumbers CheckConnectionAndPassword(string profileStr, string type)
        {
            ProfileXML profile = ProfileXML.GetProfile(profileStr, type); ;
            // A profile whose toExtract is "1" skips both the device check and the password check
            // and counts as success.
            if (!string.IsNullOrEmpty(profile.toExtract) && profile.toExtract == "1") { return ErrorNumbers.Success; }
            if (CardActions.Instance().IsDeviceConencted(profile) == false)
            {
                return ErrorNumbers.DeviceIsDisconnected;
            }

            return CardActions.Instance().CheckProfilePassword(profile);
        }


        public ErrorNumbers CheckLicenseState(X509Certificate2 xcer)
        {
            return CLicense.Instance().CanSignCert(xcer);
        }

        /// <summary>
        /// Looks for the first Signature/SignedInfo in the xmldsig namespace anywhere in the
        /// document. It returns null when there is none or when the card returns no signature
        /// bytes.
        /// </summary>
        public MemoryStream ReSignXml(Stream inStream, X509Certificate2 xcer)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(inStream);

            XmlNamespaceManager nsm = new XmlNamespaceManager(new NameTable());
            nsm.AddNamespace("ns", @"http://www.w3.org/2000/09/xmldsig#");


            XmlNode xSignedInfo = doc.SelectSingleNode("//ns:Signature/ns:SignedInfo", nsm);
            if (xSignedInfo != null)
            {
                XmlDocument sigdoc = new XmlDocument();
                // SignedInfo is copied into its own document so the canonical form and the hash
                // cover only that element.
                sigdoc.LoadXml(xSignedInfo.OuterXml);


                XmlDsigC14NTransform c14n = new XmlDsigC14NTransform();
                c14n.Algorithm = @"http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

                c14n.LoadInput(sigdoc);
                HashAlgorithm hashAlg = SHA256.Create();
                // The SHA-256 digest of canonical SignedInfo is what the card signs.
                byte[] hash = c14n.GetDigestedOutput(hashAlg);

                byte[] sigdata = CardActions.Instance().SignHashRaw(xcer, hash, SHA256.Create());

                if (sigdata != null)
                {
                    XmlNode xSignature = doc.SelectSingleNode("//ns:Signature/ns:SignatureValue", nsm);

                    // Set KeyInfo section
                    XmlNode XNKeyInfo = doc.SelectSingleNode("//ns:Signature/ns:KeyInfo", nsm);

                    // Modulus and exponent are rewritten only when both SignatureValue and KeyInfo
                    // exist. Each value is read from the certificate's RSA public key.
                    if (xSignature != null && XNKeyInfo != null)
                    {
                        // Set public modulus 
                        XmlNode X_modulus = XNKeyInfo.SelectSingleNode("ns:KeyValue/ns:RSAKeyValue/ns:Modulus", nsm);
                        if (X_modulus != null)
                            X_modulus.InnerText = Convert.ToBase64String(((RSACryptoServiceProvider)xcer.PublicKey.Key).ExportParameters(false).Modulus);

                        // Set RSA key exponent
                        XmlNode X_exponenet = XNKeyInfo.SelectSingleNode("ns:KeyValue/ns:RSAKeyValue/ns:Exponent", nsm);
                        if (X_exponenet != null)
                            X_exponenet.InnerText = Convert.ToBase64String(((RSACryptoServiceProvider)xcer.PublicKey.Key).ExportParameters(false).Exponent);

                    }

                    // Set key name
                    XmlNode X_keyName = XNKeyInfo?.SelectSingleNode("ns:KeyName", nsm);
                    if (X_keyName != null)
                        X_keyName.InnerText = xcer.Subject;

                    // Set certificate data
                    XmlNode X_certificate = XNKeyInfo?.SelectSingleNode("ns:X509Data/ns:X509Certificate", nsm);

                    if (X_certificate != null)
                        X_certificate.InnerText = Convert.ToBase64String(xcer.RawData);


                    xSignature.InnerText = Convert.ToBase64String(sigdata);
                    // The whole updated document goes through the same C14N transform, is parsed
                    // again, and is serialized as UTF-8 without a BOM.
                    c14n.LoadInput(doc);
                    MemoryStream ms = (MemoryStream)c14n.GetOutput();
                    XmlDocument result = new XmlDocument();
                    result.Load(ms);
                    UTF8Encoding enc = new UTF8Encoding(false); // without BOM, so that it does not end up the stream
                    byte[] bytes = enc.GetBytes(result.OuterXml);

                    // Remove white spaces between tags that cause problems with the close tag "</"
                    var fileData = enc.GetString(bytes, 0, bytes.Length);
                    // Whitespace runs between tags are collapsed, so ">\n  <" becomes "><".
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(">(\\s+)<");
                    fileData = regex.Replace(fileData, "><", fileData.Length - 1);
                    bytes = enc.GetBytes(fileData);

                    MemoryStream memStream = new MemoryStream();
                    memStream.Write(bytes, 0, bytes.Length);
                    memStream.Flush();
                    // Rewound so the caller reads the signed XML from the start.
                    memStream.Seek(0, System.IO.SeekOrigin.Begin);

                    return memStream;
                }
            }
            return null;
        }
    }
}
