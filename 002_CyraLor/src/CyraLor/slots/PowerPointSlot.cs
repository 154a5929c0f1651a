/*
 * Signs an Office Open XML package through DocSign.SignOpenXML. It follows the same order as the
 * other slots: profile connection and password, certificate lookup, licence check, timed signing,
 * log, licence update and optional mail. The package signed is the one in OutputStream, not
 * InputStream.
 */
using System;
using System.IO;
using CyraLor.classes;
using DocSign;

namespace CyraLor.slots
{
    class PowerPointSlot : Slot
    {
        public PowerPointSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
        : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg)
        { }

        public override ErrorNumbers Sign()
        {

            PowerPointProfileXML profileXML = PowerPointProfileXML.GetPowerPointProfile(Profile);

            ErrorNumbers profileError = CheckConnectionAndPassword(profileXML);
            if (profileError != ErrorNumbers.Success)
                return profileError;

            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }

            var cert = GetCertificate(profileXML.certificate);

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

           DocSign.DocSign docSign = new DocSign.DocSign();

            TimeMeasure measure = new TimeMeasure();
            measure.Start();

            // Only the exact string "1" enables timestamping; otherwise an empty URL is passed.
            bool useTSA = profileXML.useTSA.Equals("1");

            string strURL = string.Empty;
            if (useTSA)
            {
                strURL = profileXML.tsaURL;
            }

            string siglevel = profileXML.sigLevel;
            // Enum.Parse is case-sensitive. An unknown or null sigLevel throws here, outside the
            // try, so the exception leaves Sign instead of becoming SigningProcessError.
            DocSign.SIGLEVEL sigMode = (DocSign.SIGLEVEL)Enum.Parse(typeof(DocSign.SIGLEVEL), siglevel);
            
            try
            {
                // The signature uses RSA-SHA256. Closing WorkingPackage flushes the signed parts
                // into OutputStream.
                docSign.SignOpenXML(OutputStream, cert, sigMode, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", strURL).WorkingPackage.Close();
            }
            catch (Exception exc)
            {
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
        private static NLog.Logger logger = NLog.LogManager.GetLogger("PowerPointSlot");
    }
}
