/*
 * Signs an Excel workbook by passing OutputStream, the certificate and an image stamp box to
 * DocSign's SignExcel. Sign loads the Excel profile, then checks connection and password,
 * certificate and licence state in that order, and returns the first failing code. After signing
 * it updates the licence and, when configured, mails the result.
 */
using System;
using System.Windows;
using System.IO;
using CyraLor.classes;
using System.Security.Cryptography.X509Certificates;
using NLog;
using DocSign;
using Point = System.Drawing.Point;


namespace CyraLor.slots
{
    class ExcelSlot : Slot
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        public ExcelSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true) : 
            base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        {

        }

        /// <summary>
        /// Each gate returns its own error code before any signing; a missing OutputStream is
        /// replaced with an empty MemoryStream.
        /// </summary>
        public override ErrorNumbers Sign()
        {
            ExcelProfileXML profile = ExcelProfileXML.GetExcelProfile(Profile);

            ErrorNumbers connectionTestRetVal = CheckConnectionAndPassword(profile);
            if(connectionTestRetVal != ErrorNumbers.Success)
            {
                return connectionTestRetVal;
            }

            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }

            X509Certificate2 cert = GetCertificate(profile.certificate);

            if (cert == null)
            {
                return ErrorNumbers.CertificateNotFound;
            }

            logger.AuditDebug("Certificate found!");

            string cn = GetCertificateCN(cert);

            ErrorNumbers licenseCheckRetVal = CheckLicenseState(cert);
            if(licenseCheckRetVal != ErrorNumbers.Success)
            {
                return licenseCheckRetVal;
            }

            // The stamp image is read from the images folder under the config directory, by the
            // profile's file name.
            string imagePath = Path.Combine(Path.Combine(CTLocalSettings.GetConfigDir(), "images"), profile.image);
            DocSign.DocSign stamp = new DocSign.DocSign(false);
            SIGLEVEL level = SIGLEVEL.None;

            string tsa = string.Empty;
            // Any non-empty useTSA other than "0" turns the timestamp on, so "1" and "true" both
            // pass profile.tsaURL on; empty or "0" passes string.Empty.
            if(!string.IsNullOrEmpty(profile.useTSA) && profile.useTSA != "0")
            {
                tsa = profile.tsaURL;
            }

            TimeMeasure tm = new TimeMeasure();
            tm.Start();

            // Box values are converted inside the try, so a non-numeric left or width ends in the
            // general catch as SigningProcessError.
            try
            {

                // The Excel signature always uses RSA-SHA256 and SIGLEVEL.None, whatever digest the
                // profile holds. Closing WorkingPackage finishes writing into OutputStream.
                stamp.SignExcel(OutputStream, cert, imagePath, "", profile.spreadsheet, Convert.ToInt32(profile.left), Convert.ToInt32(profile.top), Convert.ToInt32(profile.width), Convert.ToInt32(profile.height), level, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", tsa).WorkingPackage.Close();
            }
            catch (FileFormatException ffEx)
            {
                ClassExtensions.AuditError(logger, ffEx);

                logger.Sign(InputFileName, cn, Profile, ffEx.Message, 0);
                return ErrorNumbers.FileIsCorrupt;
            }
            catch (Exception ex)
            {
                ClassExtensions.AuditError(logger, ex);

                logger.Sign(InputFileName, cn, Profile, ex.Message, 0);
                return ErrorNumbers.SigningProcessError; ;
            }

            logger.Sign(Path.GetFileName(InputFileName), cn, Profile, "", tm.Stop());
            // The licence is updated only after a successful signature.
            CLicense.Instance().Update();
            
            // Mail is sent only when useEmail is exactly "1".
            if (profile.useEmail == "1")
            {
                if (InputStream != null)
                    if (InputStream.CanRead)
                        InputStream.Close();

                if (OutputStream != null)
                    if (OutputStream.CanWrite)
                        OutputStream.Close();

                MailSender ms = new MailSender();
                ms.SendMail(InputFileName, OutputStream, profile.mailAccount);
            }
                return ErrorNumbers.Success;
        }
    }
}
