using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CyraLor.classes;
using CyraLor.Pkcs11;
using NLog;

namespace CyraLor
{
    /// <summary>
    /// Certificates and keys of a PKCS#11 token (usePkcs11=1), through the module named by pkcs11Lib.
    /// The token's PIN is the certificate's password: from the passwords cache or the profile.
    /// </summary>
    public class Pkcs11CardActions : CardActions
    {
        private static readonly Logger logger = LogManager.GetLogger("Pkcs11CardActions");
        private readonly Pkcs11Unit m_pkcs11Unit = new Pkcs11Unit();
        private readonly Pkcs11Utils m_pkcs11Utils;

        public Pkcs11CardActions()
        {
            // Slot 0 is the first slot that holds a token.
            m_pkcs11Unit.Init(CTLocalSettings.GetPkcs11Lib(), 0);
            m_pkcs11Utils = new Pkcs11Utils(m_pkcs11Unit);
        }

        /// <summary>
        /// The token's certificates; the module's path is their provider name (the profile's csp).
        /// </summary>
        public override List<CertContainer> GetCertificates()
        {
            return m_pkcs11Unit.GetCertificates()
                .Select(xcer => new CertContainer(xcer) { m_cryptographicProviderName = CTLocalSettings.GetPkcs11Lib() })
                .ToList();
        }

        public override X509Certificate2 GetCertificate(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return null;
            return m_pkcs11Unit.GetCertificates().FirstOrDefault(xcer => string.Equals(xcer.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
        }

        public override bool IsDeviceConencted(ProfileXML profile)
        {
            return profile != null && GetCertificate(profile.certificate) != null;
        }

        public override ErrorNumbers CheckProfilePassword(ProfileXML profile)
        {
            if (m_pkcs11Unit.IsLoggedOn())
                return ErrorNumbers.Success;

            string pin = PasswordsCache.IsCertificateInCache(profile.certificate) ? PasswordsCache.GetCertificatePassword(profile.certificate) : profile.password;
            if (string.IsNullOrEmpty(pin))
                return ErrorNumbers.PasswordIncorrect;
            try
            {
                m_pkcs11Unit.SetPincode(pin);
                PasswordsCache.UnsetFirstTime(profile.certificate);
                return ErrorNumbers.Success;
            }
            catch (CTDException ex)
            {
                logger.AuditError(ex.Message);
                return ex.ErrorNumber;
            }
        }

        /// <summary>
        /// Logs in to the token; a wrong PIN throws CTDException.
        /// </summary>
        public override void SetCertificatePassword(string certificate, string csp, string password)
        {
            m_pkcs11Unit.SetPincode(password);
        }

        public override byte[] SignHashRaw(X509Certificate2 xcer, byte[] hash, HashAlgorithm hashAlg)
        {
            return m_pkcs11Utils.SignHashRaw(xcer, hash, hashAlg);
        }

        public override byte[] SignPkcs7(X509Certificate2 xcer, byte[] hash, byte[] content, HashAlgorithm hashAlg, bool useTsa, string tsaServer)
        {
            return m_pkcs11Utils.SignPkcs7(xcer, hash, content, hashAlg, useTsa, tsaServer);
        }
    }
}
