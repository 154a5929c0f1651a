/*
 * Signs a PDF according to a PDF profile by filling a PdfSignCSP.Context and handing it to SignPDF
 * or, when LTV is enabled, to AddLTV. Sign first resolves the profile. Only when the profile needs
 * a connection does it check connection and password, find the certificate and check the licence;
 * otherwise signing goes on with no certificate. It then builds the optional visible stamp image
 * and the signature box from the profile's numbers. The image comes from a file or a built-in
 * fallback, then passes through plugin rewrites. Success is timed, logged and counted in the
 * licence before optional mailing.
 */
using CyraLor.classes;
using iTextSharp.text.pdf;
using NLog;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;
using iTextSharp.text;
using System.Windows.Forms;
using CTHooks;
using CTHooks.FreeText;
using System.Diagnostics;
using System.Windows;

namespace CyraLor.slots
{
    class PdfSlot : Slot
    {

        private static Logger logger = LogManager.GetLogger("PdfSlot");
        public PdfSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, 
            FolderSignRule rule, string profile, bool showSuccessSignDlg = true) : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        {

        }


        /// <summary>
        /// Returns the first failing ErrorNumbers; any exception in the signing block, including
        /// bad numbers in the profile, becomes SigningProcessError.
        /// </summary>
        public override ErrorNumbers Sign()
        {
            ClassExtensions.AuditDebug(logger, "Sign - PdfSlots");

            X509Certificate2 cert = null;
            string CN = "";            
            iTextSharp.text.Image imageToSign = null;
            
            ClassExtensions.AuditDebug(logger, "Getting PDF profile...");
            PDFProfileXML profile = PDFProfileXML.GetPDFProfile(Profile);

			// GetPDFProfile may return null; signing then stops with an error.
			if (profile == null)
			{
				logger.Debug("Profile ==null");
				return ErrorNumbers.ProfileDoesNotExist;
			}
			else
				logger.Debug("profile !=null");

			// Both certificate steps depend on IsConnectionCheckRequired; when it is false, cert
			// stays null and CN empty, and the context and plugins receive that null certificate.
			if (profile.IsConnectionCheckRequired())
			{ 
				logger.Debug("Before CheckConnectionAndPassword");
				ErrorNumbers err = CheckConnectionAndPassword(profile);
				logger.Debug($"CheckConnectionAndPassword result {err}");
				if (err != ErrorNumbers.Success)               
				{
					return err;
				}
			}

			// A missing output stream is replaced so the context always has somewhere to write.
			if(OutputStream == null)
                OutputStream = new MemoryStream();
				
			if (profile.IsConnectionCheckRequired())
			{
				logger.Debug("Try to get the certificate");
				logger.Debug("Profile Certificate = "+profile?.certificate);
				cert = GetCertificate(profile.certificate);
				
				if (cert == null)
				{
					return ErrorNumbers.CertificateNotFound;
				}
				
				ClassExtensions.AuditDebug(logger, "Certificate found!");

				CN = GetCertificateCN(cert);
                ClassExtensions.AuditDebug(logger, "Certificate CN: "+CN);

                ErrorNumbers certErr = CheckLicenseState(cert);
                if (certErr != ErrorNumbers.Success)
                {
                        ClassExtensions.AuditDebug(logger, $"License error: {certErr}");
                        return certErr;
                }
			}
            

            ClassExtensions.AuditDebug(logger, "Getting images folder.");
            // Path.GetFileName keeps only the file name from profile.image, so the image is looked
            // up in the images folder.
            string imagePath = Path.Combine(Path.Combine(CTLocalSettings.GetConfigDir(), "images"), Path.GetFileName(profile.image));
            ClassExtensions.AuditDebug(logger, "Image file: "+imagePath);
            
            // Coordinates are parsed as doubles and rounded to int with banker's rounding, so left
            // 100.5 gives 100; right adds width to the rounded left, so width 50.5 gives
            // Convert.ToInt32(150.5) = 150.
            int left = Convert.ToInt32(double.Parse(profile.left));
			int top = Convert.ToInt32(double.Parse(profile.top));
			int right = Convert.ToInt32(double.Parse(profile.width) + left);
			int bottom = Convert.ToInt32(double.Parse(profile.height) + top);
            double timeLapse = 0;

            TimeMeasure tm = new TimeMeasure();
            tm.Start();

			


			try
            {
                // Any digest name other than the four listed, e.g. "MD5" or a lowercase "sha256",
                // keeps SHA1.
                PdfSignCSP.DigestAlgorithm dAlg = PdfSignCSP.DigestAlgorithm.SHA1;
                switch (profile.digestAlgorithm)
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

				

				// Profile flags are strings; only "1" counts as on.
				bool appendable = profile.appendable.Equals("1");

				ClassExtensions.AuditDebug(logger, "Signature - visible "+profile.visible+", page "+profile.page+", appendable "+profile.appendable);
				// A visible signature uses the configured image, or the built-in signatureEU
				// resource if the file is missing.
				if (profile.visible.Equals("1"))
                {
					if(!File.Exists(imagePath))
                    {
						imageToSign = iTextSharp.text.Image.GetInstance(Resources1.signatureEU, iTextSharp.text.BaseColor.Black);

                    }
                    else
                    {
                        imageToSign = iTextSharp.text.Image.GetInstance(imagePath);
                    }

                    // Each ICustomImage plugin receives the current image and the certificate and
                    // returns its replacement, so plugins run as a chain in the order GetPlugins
                    // returns them.
                    foreach (object plugin in PluginLoader.Instance().GetPlugins("ICustomImage"))
                        using (MemoryStream ms = new MemoryStream(imageToSign.OriginalData))
                            imageToSign = iTextSharp.text.Image.GetInstance(((ICustomImage)plugin).GetCustomImage(System.Drawing.Image.FromStream(ms), cert), iTextSharp.text.BaseColor.Black);
                }

                iTextSharp.text.Image handWrittenImage = null;

                // A handwritten image name is resolved through PdfSignCSP's cache.
                if (!string.IsNullOrEmpty(profile.handWrittenImage))
                {
                    handWrittenImage = PdfSignCSP.GetCachedImage(profile.handWrittenImage, true);
                }


                // int.Parse of page, certification, filter and LTV fields throws on empty or
                // non-numeric text, ending in SigningProcessError; the rectangle is {left, top,
                // right, bottom} from above.
                PdfSignCSP.Context ctx = new PdfSignCSP.Context
                {
                    inStream = InputStream,
                    outStream = OutputStream,
                    signCert = cert,
                    isVisible = profile.visible.Equals("1"),
                    rectangle = new int[] { left, top, right, bottom },
                    appendable = appendable,
                    dAlg = dAlg,

                    addTimeStamp = profile.useTsa.Equals("1"),
                    addTimeStampLabel = profile.useTimeStampLabel.Equals("1"),
                    tsaServer = profile.tsaServer,
                    page = int.Parse(profile.page),
                    handWrittenImage = handWrittenImage,
                    reason = profile.reason,
                    contact = profile.contact,
                    location = profile.location,
                    certificationLevel = int.Parse(profile.certification),
                    signatureFilterType = int.Parse(profile.sigFilterType),
                    certOption = (LtvVerification.CertificateOption)int.Parse(profile.ltvVerificationType), //default is 0
                    level = (LtvVerification.Level)int.Parse(profile.ltvVerificationLevel),
                    certInclusion = (LtvVerification.CertificateInclusion)int.Parse(profile.ltvCertificateInclusion)
                };

                // LTV needs a timestamp: without useTsa "1" and a server, the CTDException is
                // thrown, then caught below and returned as SigningProcessError rather than its
                // own code.
                if (profile.ltvEnable.Equals("1")) //LTV is selected
                {
                    if (!profile.useTsa.Equals("1") || string.IsNullOrEmpty(profile.tsaServer))
                    {
                        throw new CTDException(ErrorNumbers.TsaIsEmptyOrNotEnabled, "Tsa is empty or not enabled");
                    }

                    PdfSignCSP.AddLTV(ctx);
                }
                else
                {
					// A failing SignPDF code is returned as it is, without the sign log entry.
					ErrorNumbers err = PdfSignCSP.SignPDF(ctx, imageToSign);
					if (err != ErrorNumbers.Success)
					{
                        return err;
                    }
				}
				
            }
            catch (Exception ex)
            {
                
                // Logged with elapsed time 0; the exception text goes to the sign log.
                ClassExtensions.AuditError(logger, errorMessage:"Error in siginng PDF.");
                ClassExtensions.Sign(logger, Path.GetFileName(InputFileName), CN, Profile, ex.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }
            // Reached only on success: stop the timer, count the licence, then write the log
            // entry.
            timeLapse = tm.Stop();
            CLicense.Instance().Update();

            ClassExtensions.Sign(logger, Path.GetFileName(InputFileName), CN, Profile, "", timeLapse);

			// A mail failure returns FailedToSendMail even though the signed output has already
			// been produced and logged.
			if (profile.useEmail.Equals("1"))
			{
				MailSender m = new MailSender();
				try
				{
					m.SendMail(InputFileName, OutputStream, profile.mailAccount);
				}
				catch(Exception e)
				{
					ClassExtensions.AuditError(logger, e, $"Error in sending a mail: {InputFileName}");
					return ErrorNumbers.FailedToSendMail;
				}
			}

			return ErrorNumbers.Success;
        }

        
    }
}
