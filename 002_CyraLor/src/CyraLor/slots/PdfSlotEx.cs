/*
 * Signs a PDF from the input stream into the output stream, using a stored PDF profile whose
 * placement, certificate and password fields are replaced by those of the profile passed to the
 * constructor. Sign loads that stored profile and, when the profile asks for it, checks the
 * connection, password, certificate and license. It then turns the profile's string settings into
 * a PdfSignCSP.Context and either adds LTV data or applies a visible or invisible signature. On
 * success it updates the license, logs the signing with its elapsed time and may e-mail the
 * result; most failures come back as ErrorNumbers values.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using CyraLor.classes;
using CTHooks;
using NLog;
using iTextSharp.text;

namespace CyraLor.slots
{
    class PdfSlotEx : Slot
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("PdfSlotEx");
        /// <summary>
        /// Holds the per-call values (certificate, rectangle, visibility, page, password, image)
        /// that Sign copies over the stored profile.
        /// </summary>
        private PDFProfileXML m_profileXML;

        /// <summary>
        /// The base slot gets the first name from GetProfileNames as its Profile, and Sign later
        /// loads the stored profile by that name.
        /// </summary>
        public PdfSlotEx(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, PDFProfileXML profileXML, bool showSuccessSignDlg = true)
            : base(inputFile, outputFile, inputStream, outputStream, rule, PDFProfileXML.GetProfileNames()[0], showSuccessSignDlg)
        {
            this.m_profileXML = profileXML;
        }

        public override ErrorNumbers Sign()
        {
            logger.AuditDebug("Sign");
            X509Certificate2 cert = null;
            String signerCN = "";
            iTextSharp.text.Image op_logo = null;

            logger.AuditDebug("Getting PDF profile...");
            // This is the stored profile; the per-call values are copied onto it below, and every
            // later check and setting in Sign reads from this merged copy.
            PDFProfileXML profileXML = PDFProfileXML.GetPDFProfile(Profile);
            // The fields set below are this signing's own: the cached copy is dropped, so later
            // reads of the profile get the saved one.
            ProfileXML.ClearCache();
            profileXML.certificate = this.m_profileXML.certificate;
            profileXML.height = this.m_profileXML.height;
            profileXML.width = this.m_profileXML.width;
            profileXML.top = this.m_profileXML.top;
            profileXML.left = this.m_profileXML.left;
            profileXML.visible = this.m_profileXML.visible;
            profileXML.page = this.m_profileXML.page;
            profileXML.password = this.m_profileXML.password;

            // When this check is not required, cert stays null and signerCN stays empty for the
            // rest of the signing.
            if (profileXML.IsConnectionCheckRequired())
            {
                ErrorNumbers profileError = CheckConnectionAndPassword(profileXML);
                if (profileError != ErrorNumbers.Success)
                    return profileError;
            }

            // Callers may pass no output stream; a fresh one is created so the signer and the mail
            // step always have somewhere to write.
            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }

            if (profileXML.IsConnectionCheckRequired())
            {
                cert = GetCertificate(profileXML.certificate);

                if (cert == null)
                {
                    return ErrorNumbers.CertificateNotFound;
                }

                logger.AuditDebug("Certificate found!");

                // The CN is kept so that both the success log entry and the failure log entry name
                // the signer.
                signerCN = GetCertificateCN(cert);
                logger.AuditDebug("Certificate CN: " + signerCN);

                // Check if certificate has been expired, license has been expired etc.
                ErrorNumbers profileError = CheckLicenseState(cert);
                if (ErrorNumbers.Success != profileError)
                {
                    logger.AuditDebug($"License error: {profileError}");
                    return profileError;
                }
            }

            logger.AuditDebug("Getting images folder.");
            var imageDir = Path.Combine(CTLocalSettings.GetConfigDir(), "images");

            // Profile coordinates are stored as decimal strings and rounded to whole points.
            int X = Convert.ToInt32(Double.Parse(profileXML.left));
            int Y = Convert.ToInt32(Double.Parse(profileXML.top));
            // Width and height become the right and top edges, so for left 10, top 20, width 100
            // and height 50 the rectangle is {10, 20, 110, 70}.
            int width = Convert.ToInt32(Double.Parse(profileXML.width) + X);
            int height = Convert.ToInt32(Double.Parse(profileXML.height) + Y);

            TimeMeasure measure = new TimeMeasure();
            measure.Start();
            try
            {
                // Any digest name other than the four listed keeps the SHA1 default.
                PdfSignCSP.DigestAlgorithm dAlg = PdfSignCSP.DigestAlgorithm.SHA1;
                switch (profileXML.digestAlgorithm)
                {
                    case "SHA1":
                        dAlg = PdfSignCSP.DigestAlgorithm.SHA1;
                        break;
                    case "SHA256":
                        dAlg = PdfSignCSP.DigestAlgorithm.SHA256;
                        break;
                    case "SHA384":
                        dAlg = PdfSignCSP.DigestAlgorithm.SHA384;
                        break;
                    case "SHA512":
                        dAlg = PdfSignCSP.DigestAlgorithm.SHA512;
                        break;
                }

                // Profile flags are strings, and only the exact value "1" counts as enabled.
                bool signatureAppendable = profileXML.appendable.Equals("1");
                logger.AuditDebug("Signature - visible " + profileXML.visible + ", page " + profileXML.page + ", appendable " + profileXML.appendable);
                if (profileXML.visible.Equals("1"))
                {
                    try
                    {
                        // The logo comes from the constructor's profile as base64 image data.
                        op_logo = iTextSharp.text.Image.GetInstance(Convert.FromBase64String(m_profileXML.image));
                    }
                    catch
                    {
                        // If that data is missing or cannot be decoded or read as an image, the
                        // built-in signature image is used instead.
                        op_logo = iTextSharp.text.Image.GetInstance(Resources1.signatureEU, iTextSharp.text.BaseColor.Black);
                    }
                    // Each ICustomImage plugin receives the image produced by the previous one
                    // together with the certificate (null when no certificate was loaded), so the
                    // plugins are applied in a chain.
                    foreach (var item in PluginLoader.Instance().GetPlugins("ICustomImage"))
                    {
                        using (MemoryStream ms = new MemoryStream(op_logo.OriginalData))
                        {
                            op_logo = iTextSharp.text.Image.GetInstance(((ICustomImage)item).GetCustomImage(System.Drawing.Image.FromStream(ms), cert), iTextSharp.text.BaseColor.Black);
                        }
                    }
                }

                iTextSharp.text.Image handWrittenImage = null;


                // The handwritten image is optional and is loaded only when the profile names one.
                if (!string.IsNullOrEmpty(profileXML.handWrittenImage))
                {
                    handWrittenImage = PdfSignCSP.GetCachedImage(profileXML.handWrittenImage, true);
                }

                // The int.Parse calls and enum casts inside the try mean that a malformed numeric
                // profile value ends up as SigningProcessError.
                PdfSignCSP.Context ctx = new PdfSignCSP.Context
                {
                    inStream = InputStream,
                    outStream = OutputStream,
                    signCert = cert,
                    isVisible = profileXML.visible.Equals("1"),
                    rectangle = new int[] { X, Y, width, height },
                    appendable = signatureAppendable,
                    dAlg = dAlg,
                    addTimeStamp = profileXML.useTsa.Equals("1"),
                    addTimeStampLabel = profileXML.useTimeStampLabel.Equals("1"),
                    tsaServer = profileXML.tsaServer,
                    page = int.Parse(profileXML.page),
                    handWrittenImage = handWrittenImage,
                    reason = profileXML.reason,
                    contact = profileXML.contact,
                    location = profileXML.location,
                    certificationLevel = int.Parse(profileXML.certification),
                    signatureFilterType = int.Parse(profileXML.sigFilterType),
                    certOption = (iTextSharp.text.pdf.LtvVerification.CertificateOption)int.Parse(profileXML.ltvVerificationType),
                    level = (iTextSharp.text.pdf.LtvVerification.Level)int.Parse(profileXML.ltvVerificationLevel),
                    certInclusion = (iTextSharp.text.pdf.LtvVerification.CertificateInclusion)int.Parse(profileXML.ltvCertificateInclusion)
                    
                };

                // When LTV is enabled, a TSA is required; without one the thrown exception is
                // caught below and reported as SigningProcessError.
                if (profileXML.ltvEnable.Equals("1"))
                {
                    if (!profileXML.useTsa.Equals("1") || string.IsNullOrEmpty(profileXML.tsaServer))
                    {
                        throw new CTDException(ErrorNumbers.TsaIsEmptyOrNotEnabled, "Tsa is empty or not enabled");
                    }
                    // The LTV path passes only the context, so the logo prepared above is not
                    // handed to it.
                    PdfSignCSP.AddLTV(ctx);
                }
                else
                {
                    // The signer reports its own failures as ErrorNumbers values, which are passed
                    // back directly without the failure log entry written in the catch.
                    ErrorNumbers signError = PdfSignCSP.SignPDF(ctx, op_logo);
                    if (signError != ErrorNumbers.Success)
                        return signError;
                }
            }
            catch (Exception exc)
            {
                // The failure is also written to the signing log, with the exception message and
                // zero elapsed time.
                logger.AuditError(null, "Error in siginng PDF.");
                logger.Sign(Path.GetFileName(InputFileName), signerCN, Profile, exc.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }

            // Timing, the license update and the success log entry are reached only when signing
            // did not return early or throw.
            var measurOut = measure.Stop();
            CLicense.Instance().Update();

            logger.Sign(Path.GetFileName(InputFileName), signerCN, Profile, "", measurOut);

            // Send to e-mail
            if (profileXML.useEmail.Equals("1"))
            {
                // The signed output is mailed only after signing has finished, so a mail failure
                // returns an error even though OutputStream already holds the signed document.
                MailSender sender = new MailSender();
                try
                {
                    sender.SendMail(InputFileName, OutputStream, profileXML.mailAccount);
                }
                catch (Exception exc)
                {
                    logger.AuditError(exc, "Error in sending a mail: " + InputFileName);
                    return ErrorNumbers.FailedToSendMail;
                }
            }

            return ErrorNumbers.Success;
        }
    }
}
