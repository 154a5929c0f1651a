/*
 * Abstract certificate back-end whose single process-wide instance is created on first use, as
 * either the PKCS#11 or the certificate-store implementation according to
 * CTLocalSettings.UsePkcs11. Subclasses supply lookup, password and signing operations; the base
 * class adds the flow that binds a certificate to profiles. CheckForCertificate and
 * SetDefaultProfilesCertificate both go through ChooseCertificate, which shows
 * DefaultProfileCertificate, and SetProfileCertificate then writes the thumbprint and provider
 * name into the profile and saves it. It also maps HashAlgorithm objects to names and digest OIDs,
 * throwing CTDException for any other algorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CyraLor.classes;
using NLog;

namespace CyraLor
{
    /// <summary>
    /// The certificate back-end the signing code works through: the Windows certificate store
    /// (CapiCardActions) or a PKCS#11 token.
    /// </summary>
    public abstract class CardActions
    {
        private static readonly Logger logger = LogManager.GetLogger("CardActions");
        /// <summary>
        /// Created once under s_lock; a change to the PKCS#11 setting after the first Instance call
        /// has no effect on it.
        /// </summary>
        private static CardActions s_instance;
        private static readonly object s_lock = new object();

        /// <summary>Signature algorithm OIDs of RSA PKCS#1 v1.5, by hash algorithm name.</summary>
        public static readonly IDictionary<string, string> RsaPkcs1Oids = new Dictionary<string, string>
        {
            { "MD5", "1.2.840.113549.1.1.4" },
            { "SHA1", "1.2.840.113549.1.1.5" },
            { "SHA256", "1.2.840.113549.1.1.11" },
            { "SHA384", "1.2.840.113549.1.1.12" },
            { "SHA512", "1.2.840.113549.1.1.13" }
        };

        public static CardActions Instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    // The back-end is chosen only on the first call; every later call returns the
                    // same object.
                    if (CTLocalSettings.UsePkcs11())
                        s_instance = new Pkcs11CardActions();
                    else
                        s_instance = new CapiCardActions();
                }
                return s_instance;
            }
        }

        public static HashAlgorithmName GetAlgorithmName(HashAlgorithm hashAlg)
        {
            // Type tests, so any subclass such as SHA256Managed maps too; a null hashAlg fails
            // every test and throws.
            if (hashAlg is SHA1) return HashAlgorithmName.SHA1;
            if (hashAlg is SHA256) return HashAlgorithmName.SHA256;
            if (hashAlg is SHA384) return HashAlgorithmName.SHA384;
            if (hashAlg is SHA512) return HashAlgorithmName.SHA512;
            if (hashAlg is MD5) return HashAlgorithmName.MD5;
            throw new CTDException(ErrorNumbers.DigestAlgorithmIsNotSupported, "Digest algorithm is not supported: " + hashAlg);
        }

        public static string ToOid(HashAlgorithmName name)
        {
            // These are digest OIDs, unlike the signature OIDs in RsaPkcs1Oids; e.g. SHA256 gives
            // 2.16.840.1.101.3.4.2.1.
            if (name == HashAlgorithmName.SHA1) return "1.3.14.3.2.26";
            if (name == HashAlgorithmName.SHA256) return "2.16.840.1.101.3.4.2.1";
            if (name == HashAlgorithmName.SHA384) return "2.16.840.1.101.3.4.2.2";
            if (name == HashAlgorithmName.SHA512) return "2.16.840.1.101.3.4.2.3";
            if (name == HashAlgorithmName.MD5) return "1.2.840.113549.2.5";
            throw new CTDException(ErrorNumbers.DigestAlgorithmIsNotSupported, "Digest algorithm is not supported: " + name);
        }

        public abstract List<CertContainer> GetCertificates();

        public abstract X509Certificate2 GetCertificate(string thumbprint);

        public abstract bool IsDeviceConencted(ProfileXML profile);

        public abstract ErrorNumbers CheckProfilePassword(ProfileXML profile);

        public abstract void SetCertificatePassword(string certificate, string csp, string password);

        public abstract byte[] SignHashRaw(X509Certificate2 xcer, byte[] hash, HashAlgorithm hashAlg);

        public abstract byte[] SignPkcs7(X509Certificate2 xcer, byte[] hash, byte[] content, HashAlgorithm hashAlg, bool useTsa, string tsaServer);

        public string GetCertificateDN(string certificate)
        {
            X509Certificate2 xcer = GetCertificate(certificate);
            // A missing certificate gives an empty string, not null.
            return xcer == null ? string.Empty : xcer.Subject;
        }

        /// <summary>
        /// Makes sure the profile names a certificate that is present. When it does not, the user
        /// confirms the detected certificate or picks another (DefaultProfileCertificate) and the
        /// profile is saved with it.
        /// </summary>
        public ErrorNumbers CheckForCertificate(string profileName, string docType)
        {
            ProfileXML profile = ProfileXML.GetProfile(profileName, docType);
            if (profile == null)
                return ErrorNumbers.ProfileDoesNotExist;

            // A profile whose certificate is still found returns without any dialog; an empty or
            // missing one leads to the chooser.
            if (!string.IsNullOrEmpty(profile.certificate) && GetCertificate(profile.certificate) != null)
                return ErrorNumbers.Success;

            X509Certificate2 chosen;
            ErrorNumbers result = ChooseCertificate(out chosen);
            if (result != ErrorNumbers.Success)
                return result;

            // The cast holds because ChooseCertificate takes chosen from its list of
            // CertContainer.
            SetProfileCertificate(profile, (CertContainer)chosen);
            return ErrorNumbers.Success;
        }

        /// <summary>
        /// Shows DefaultProfileCertificate with the first usable certificate proposed.
        /// </summary>
        public ErrorNumbers ChooseCertificate(out X509Certificate2 chosen)
        {
            chosen = null;
            // Only certificates with a provider name are offered; for the certificate store that
            // means ones with a readable private key.
            List<CertContainer> certificates = GetCertificates().Where(c => !string.IsNullOrEmpty(c.m_cryptographicProviderName)).ToList();
            if (certificates.Count == 0)
                return ErrorNumbers.CertificateNotFound;

            using (DefaultProfileCertificate dialog = new DefaultProfileCertificate())
            {
                dialog.m_certificates = certificates;
                // The first certificate is preselected and its simple name is shown in the label
                // before the dialog opens.
                dialog.m_selectedCertificateIndex = 0;
                dialog.Init();
                dialog.signatureLabel.Text = certificates[0].GetNameInfo(X509NameType.SimpleName, false);
                // Cancelling, or closing with no selection (index below zero), gives PopupCanceled
                // and leaves chosen null.
                if (dialog.ShowDialog() != DialogResult.OK || dialog.m_selectedCertificateIndex < 0)
                    return ErrorNumbers.PopupCanceled;
                chosen = dialog.m_certificates[dialog.m_selectedCertificateIndex];
            }
            return ErrorNumbers.Success;
        }

        /// <summary>
        /// Sets the certificate of every profile named "Default" (DefaultProfileCertificate from
        /// the main window).
        /// </summary>
        public ErrorNumbers SetDefaultProfilesCertificate()
        {
            X509Certificate2 chosen;
            ErrorNumbers result = ChooseCertificate(out chosen);
            if (result != ErrorNumbers.Success)
                return result;

            // Same type names as ProfileXML.GetProfile; a type with no profile named "Default" is
            // skipped.
            foreach (string type in new[] { "pdf", "pdf envelope", "word", "excel", "powerpoint", "xml", "xps", "openoffice", "detached" })
            {
                if (ProfileXML.GetProfileNames(type).Contains("Default"))
                    SetProfileCertificate(ProfileXML.GetProfile("Default", type), (CertContainer)chosen);
            }
            return ErrorNumbers.Success;
        }

        private static void SetProfileCertificate(ProfileXML profile, CertContainer certificate)
        {
            logger.AuditDebug("Setting certificate " + certificate.Thumbprint + " on profile " + profile.name);
            // The csp is stored along with the thumbprint; CapiCardActions.SetCertificatePassword
            // uses it to override the key's own provider.
            profile.certificate = certificate.Thumbprint;
            profile.csp = certificate.m_cryptographicProviderName;
            // Save also clears the profile cache, so the next GetProfile reads the new
            // certificate.
            profile.Save();
        }
    }
}
