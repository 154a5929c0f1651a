using CTHooks;
using CTHooks.ExternalSign;
using CTHooks.ExternalSign.CTPcSc;
using CyraLor.classes;
using NLog;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using CyraLor.Properties;
using Control = System.Windows.Forms.Control;

namespace CyraLor.classes
{
    /// <summary>
    /// Fills WinForms combos from the local config and the card certificates, and selects items in
    /// them.
    /// </summary>
    public static class Filler
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The config is loaded before the combo is cleared, so a load failure leaves the existing
        /// items in place. A mail element without a name attribute throws.
        /// </summary>
        public static void FillMailAccounts(ComboBox combo)
        {
            var docu = new XmlDocument();
            docu.Load(CTLocalSettings.GetLocalConfigPath());

            var emailAcc = docu.SelectNodes("//mail");

            combo.Items.Clear();


            foreach (XmlNode node in emailAcc)
            {
                combo.Items.Add(node.Attributes["name"].Value);
            }
        }

        /// <summary>
        /// Clears the specified combo and fills it with the certificates located in the smart card (Gemalto)
        /// </summary>
        /// <param name="combo">Combo to fill</param>
        public static void FillCertificates(ComboBox combo)
        {
            // Certificates sharing Subject and Issuer appear once, and only if one of them has the
            // NonRepudiation key usage. If none has it, that subject is not listed at all.
            var allCertificates = CardActions.Instance().GetCertificates();
            ClassExtensions.AuditDebug(logger, "Certificates found: " + allCertificates.Count);

            foreach (var certificate in allCertificates)
            {
                // GetSelectedCertificate reads this provider name as the CSP, so certificates
                // without one are never listed.
                if (string.IsNullOrEmpty(certificate.m_cryptographicProviderName)) continue;

                try
                {
                    if (allCertificates.Count(c => c.Subject == certificate.Subject
                                                   && c.Issuer == certificate.Issuer) > 1)
                    {
                        // there are more than 1 cert with the same subject and issuer (duplicates)
                        ClassExtensions.AuditDebug(logger, "Found duplicate certificate: " + certificate.Subject);

                        if (combo.Items.OfType<CertContainer>().Any(c => c.Subject == certificate.Subject
                                                                         && c.Issuer == certificate.Issuer)) continue;
                        // no need for same cert, has to be only 1
                        var keyUsage = certificate.Extensions
                            .OfType<X509KeyUsageExtension>()
                            .FirstOrDefault();
                        if (keyUsage != null && (keyUsage.KeyUsages & X509KeyUsageFlags.NonRepudiation) > 0)
                        {
                            combo.Items.Add(certificate);
                        }
                    }
                    else
                    {
                        // no duplicates
                        combo.Items.Add(certificate);
                    }
                }
                catch (Exception ex)
                {
                    // A certificate that throws is logged and skipped; the remaining certificates
                    // are still added.
                    logger.Error(ex);
                }
            }
        }
        /// <summary>
        /// Relative names are reduced to the file name and looked up in the config images folder. A
        /// missing image is replaced by the default image, copied into that folder from its
        /// configured path, or from the built-in resource when that path does not exist. Returns
        /// the path actually shown, while Tag holds only the file name.
        /// </summary>
        public static string FillImage(PictureBox pictureBox, string imageFileName)
        {
            string imageFullPath = "";

            if (!Path.IsPathRooted(imageFileName))
            {
                //relative path, assume in images directory
                imageFileName = Path.GetFileName(imageFileName);
                imageFullPath = Path.Combine(
                    Path.Combine(CTLocalSettings.GetConfigDir(), "images"), imageFileName);
            }
            else
            {
                //full path, override to local directory
                imageFullPath = imageFileName;
            }

            if (!File.Exists(imageFullPath))
            {
                //file doesnt exist, try getting a default one
                string defImage = CTLocalSettings.GetDefaultImage();
                string imagesDir = Path.Combine(CTLocalSettings.GetConfigDir(), "images");

                //copy files from config not here
                if (!Directory.Exists(imagesDir)) Directory.CreateDirectory(imagesDir);

                if (!File.Exists(Path.Combine(imagesDir, Path.GetFileName(defImage))))
                {
                    if (File.Exists(defImage))
                    {
                        File.Copy(defImage, Path.Combine(imagesDir, Path.GetFileName(defImage)));
                    }
                    else
                    {
                        Resources1.signatureEU.Save(Path.Combine(imagesDir, Path.GetFileName(defImage)));
                    }
                }

                imageFullPath = Path.Combine(imagesDir, Path.GetFileName(defImage));
            }


            // The stream is left open because Image.FromStream needs it for as long as the image
            // is used.
            MemoryStream ms = new MemoryStream();

            using (var fileStream = File.OpenRead(imageFullPath))
            {
                //Set the Length of the memory stream and read the bytes directly
                //into its internal byte array
                ms.SetLength(fileStream.Length);
                fileStream.Read(ms.GetBuffer(), 0, (int)fileStream.Length);
            }

            pictureBox.Image = Image.FromStream(ms);
            pictureBox.Tag = Path.GetFileName(imageFullPath);

            return imageFullPath;
        }

        /// <summary>
        /// Selects the specified certificate in the combo
        /// </summary>
        /// <param name="combo">Combo to select the certificate from</param>
        /// <param name="certificate">Certificate we are trying to select</param>
        public static void SetCertificate(ComboBox combo, string certificate)
        {
            // Thumbprints are compared by exact, case-sensitive string. With no match, the
            // selection is left unchanged. A non-CertContainer item makes Cast throw.
            foreach (var cert in combo.Items.Cast<CertContainer>())
            {
                if (cert.Thumbprint != certificate) continue;

                combo.SelectedItem = cert;
                break;
            }
        }

        /// <summary>
        /// Selects the specified email account in the combo
        /// </summary>
        /// <param name="combo">Combo to select the account from</param>
        /// <param name="mail">mail account we are trying to select</param>
        public static void SetMail(ComboBox combo, string mail)
        {
            // With no exact match, the selection is left unchanged.
            foreach (string adress in combo.Items.Cast<string>())
            {
                if (adress != mail) continue;

                combo.SelectedItem = adress;
                break;
            }
        }

        /// <summary>
        ///     Used to select the validated certificate & CSP
        /// </summary>
        /// <param name="combo"></param>
        /// <param name="control">Identify comboBox</param>
        /// <param name="certificate"></param>
        /// <param name="csp"></param>
        public static void GetSelectedCertificate(ComboBox combo, string control, out string certificate, out string csp)
        {
            // Both values stay empty when nothing is selected. A selected item that is not a
            // CertContainer is reported to the user instead of being thrown.
            certificate = "";
            csp = "";

            try
            {
                if (combo.SelectedItem != null)
                {
                    certificate = ((CertContainer)combo.SelectedItem).Thumbprint;
                    csp = ((CertContainer)combo.SelectedItem).m_cryptographicProviderName;
                }

            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                Message.Show("This certificate cannot be used for signing: " + ex.Message);

            }
        }



    }
}
