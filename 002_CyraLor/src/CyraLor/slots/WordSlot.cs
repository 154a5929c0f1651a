/*
 * Signs a Word document held in OutputStream using the DocSign library and the settings of a Word
 * profile. It checks the device and password, finds the certificate, checks the license state,
 * builds the image paths, picks the timestamp server and the signature page, then signs. Each
 * failed check returns its own error before any signing is tried. After a successful signature it
 * logs the elapsed time, updates the license counters and, if the profile asks for it, mails the
 * result.
 */
using CyraLor.classes;
using NLog;
using System;
using System.IO;

namespace CyraLor.slots
{
    internal class WordSlot : Slot
    {
        static Logger logger = LogManager.GetLogger("WordSlot");

        public WordSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true) :
           base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg) { }

        public override ErrorNumbers Sign()
        {
            WordProfileXML profile = WordProfileXML.GetWordProfile(Profile);

            ErrorNumbers res = CheckConnectionAndPassword(profile);
            if (res != ErrorNumbers.Success) { return res; }

            // A null OutputStream is replaced by a new empty stream before it is passed to
            // SignWord.
            if (OutputStream == null)
            {
                OutputStream = new MemoryStream();
            }
            var cert = GetCertificate(profile.certificate);

            if (cert == null)
                return ErrorNumbers.CertificateNotFound;

            logger.AuditDebug("Certificate found!");

            string certCn = GetCertificateCN(cert);

            res = CheckLicenseState(cert);
            if (res != ErrorNumbers.Success)
                return res;

            // Both image folders sit under the config directory, and the profile stores only names
            // relative to them.
            string imagesPath = Path.Combine(CTLocalSettings.GetConfigDir(), @"images");
            string handWrittenImage = Path.Combine(CTLocalSettings.GetConfigDir(), @"himages");

            // Image file name is relative to images dir
            string imagePath = Path.Combine(imagesPath, profile.image);

            string handWrittenImagePath = Path.Combine(handWrittenImage, profile.handWrittenImage);
            DocSign.DocSign docsign = new DocSign.DocSign(false);


            // The signature level is always HANDWRITTEN here.
            DocSign.SIGLEVEL sigLevel = DocSign.SIGLEVEL.HANDWRITTEN;
            string tsa = string.Empty;
            // A timestamp server is used only when useTSA is non-empty and not "0". For example,
            // "1" takes tsaURL, while null or "0" leaves tsa empty.
            if (!string.IsNullOrEmpty(profile.useTSA) && profile.useTSA != "0")
            {
                tsa = profile.tsaURL;
            }


            // Only the exact string "Last" picks the last page, so "last" or any other value stays
            // on FIRST.
            DocSign.WordClass.SIG_POS pos = DocSign.WordClass.SIG_POS.FIRST;
            if (profile.page.Equals("Last"))
                pos = DocSign.WordClass.SIG_POS.LAST;

            TimeMeasure timeElapsed = new TimeMeasure();
            timeElapsed.Start();
            try
            {
                // The four position values go through Convert.ToInt32 inside the try. A
                // non-numeric value, such as "10px", therefore ends in SigningProcessError.
                docsign.SignWord(OutputStream, cert, imagePath, "", Convert.ToInt32(profile.left), Convert.ToInt32(profile.top), Convert.ToInt32(profile.width), Convert.ToInt32(profile.height), handWrittenImagePath, sigLevel, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", tsa, pos).WorkingPackage.Close();
            }
            catch (FileFormatException ex)
            {
                // A file-format failure maps to FileIsCorrupt and any other exception maps to
                // SigningProcessError. Both log the full input path with elapsed time 0.
                logger.AuditError(ex);
                logger.Sign(InputFileName, certCn, Profile, ex.Message, 0);

                return ErrorNumbers.FileIsCorrupt;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                logger.Sign(InputFileName, certCn, Profile, ex.Message, 0);

                return ErrorNumbers.SigningProcessError;
            }

            // A success log records only the file name, together with the measured elapsed time.
            logger.Sign(Path.GetFileName(InputFileName), certCn, Profile, "", timeElapsed.Stop());

            // Update the Counters of signed files and count of days left for signing
            CLicense.Instance().Update();


            // Check if need to send as an email
            if (profile.useEmail == "1")
            {
                // Mail is sent only when useEmail is exactly "1". The streams are closed before
                // MailSender is called.
                if (OutputStream != null && OutputStream.CanWrite)
                    OutputStream.Close();

                if (InputStream != null && InputStream.CanRead)
                    InputStream.Close();

                var mailSender = new MailSender();
                mailSender.SendMail(InputFileName, OutputStream, profile.mailAccount);
            }

            return ErrorNumbers.Success;
        }
    }
}
