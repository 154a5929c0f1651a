/*
 * Lists and looks up certificates in the current user's personal store and signs with their
 * private keys; CardActions.Instance creates it when CTLocalSettings.UsePkcs11 is false.
 * GetCertificates tags each certificate with its key provider name, and
 * CardActions.ChooseCertificate offers only certificates whose name is set. A password from
 * PasswordsCache reaches the key provider through SetCertificatePassword, which acquires a silent
 * CryptoAPI context on the certificate's key container and sets the signature or key-exchange PIN
 * there. Raw hashes are signed with the .NET RSA or ECDsa private key, and PKCS#7 signing is
 * handed to CryptoUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CyraLor.classes;
using NLog;

namespace CyraLor
{
    /// <summary>
    /// Certificates of the current user's personal store (X509Store My, CurrentUser). The key
    /// provider calls of NativeAPI are made on Windows only.
    /// </summary>
    public class CapiCardActions : CardActions
    {
        private static readonly Logger logger = LogManager.GetLogger("CapiCardActions");
        /// <summary>
        /// True only when not running on Mono and the OS reports Win32NT; it decides whether the
        /// advapi32 calls and the CryptoUtils key-info lookup are used.
        /// </summary>
        private static readonly bool s_isWindows = Type.GetType("Mono.Runtime") == null && Environment.OSVersion.Platform == PlatformID.Win32NT;

        public override List<CertContainer> GetCertificates()
        {
            List<CertContainer> certificates = new List<CertContainer>();
            // Opened read-only and closed in the finally block, so an exception while building a
            // container still closes the store.
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 xcer in store.Certificates)
                {
                    CertContainer certificate = new CertContainer(xcer);
                    // Can be null, for a certificate without a private key or one whose provider
                    // cannot be read; ChooseCertificate leaves such certificates out.
                    certificate.m_cryptographicProviderName = GetProviderName(xcer);
                    certificates.Add(certificate);
                }
            }
            finally
            {
                store.Close();
            }
            return certificates;
        }

        public override X509Certificate2 GetCertificate(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return null;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                // validOnly is false, so expired or untrusted certificates are found too; gives
                // the first match, or null when none matches.
                return store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Cast<X509Certificate2>().FirstOrDefault();
            }
            finally
            {
                store.Close();
            }
        }

        public override bool IsDeviceConencted(ProfileXML profile)
        {
            // A null profile, a missing certificate or one without a private key all count as not
            // connected.
            X509Certificate2 xcer = profile == null ? null : GetCertificate(profile.certificate);
            return xcer != null && xcer.HasPrivateKey;
        }

        /// <summary>
        /// A cached password is handed to the key provider the first time (card policy) or every
        /// time (session passwords); the provider itself asks for a missing one.
        /// </summary>
        public override ErrorNumbers CheckProfilePassword(ProfileXML profile)
        {
            string thumbprint = profile.certificate;
            // Example: a cached, first-time entry is set and then loses its first-time flag, so a
            // later call skips it unless it is saved for the session, which is set on every call.
            // The result is Success either way.
            if (PasswordsCache.IsCertificateInCache(thumbprint)
                && (PasswordsCache.IsSetFirstTime(thumbprint) || PasswordsCache.IsCertificateSaveForSession(thumbprint)))
            {
                SetCertificatePassword(thumbprint, profile.csp, PasswordsCache.GetCertificatePassword(thumbprint));
                PasswordsCache.UnsetFirstTime(thumbprint);
            }
            return ErrorNumbers.Success;
        }

        public override void SetCertificatePassword(string certificate, string csp, string password)
        {
            X509Certificate2 xcer = GetCertificate(certificate);
            // A missing certificate or a non-Windows runtime is only logged; the caller gets no
            // error.
            if (xcer == null || !s_isWindows)
            {
                logger.AuditDebug("No key provider PIN to set for " + certificate);
                return;
            }
            NativeAPI.CRYPT_KEY_PROV_INFO info = CryptoUtils.GetCertificateKeyInfo(xcer);
            IntPtr hProv;
            // A profile csp overrides the provider named in the certificate's key info;
            // CRYPT_SILENT keeps the acquire from showing UI, and a failure is logged, not thrown.
            if (!NativeAPI.CryptAcquireContext(out hProv, info.pwszContainerName, string.IsNullOrEmpty(csp) ? info.pwszProvName : csp, info.dwProvType, CryptoUtils.CRYPT_SILENT))
            {
                logger.AuditError("CryptAcquireContext failed: " + System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                return;
            }
            try
            {
                // AT_SIGNATURE keys take the signature PIN, any other key spec the key-exchange
                // PIN.
                uint param = info.dwKeySpec == NativeAPI.AT_SIGNATURE ? NativeAPI.PP_SIGNATURE_PIN : CryptoUtils.PP_KEYEXCHANGE_PIN;
                // The PIN is passed as a NUL-terminated ASCII byte string.
                if (!NativeAPI.CryptSetProvParam(hProv, param, Encoding.ASCII.GetBytes(password + "\0"), 0))
                    logger.AuditError("CryptSetProvParam failed: " + System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
            finally
            {
                // Runs whether or not setting the PIN succeeded, so the acquired handle is
                // released on every path past a successful acquire.
                NativeAPI.CryptReleaseContext(hProv, 0);
            }
        }

        public override byte[] SignHashRaw(X509Certificate2 xcer, byte[] hash, HashAlgorithm hashAlg)
        {
            // RSA is tried first, with PKCS#1 v1.5 padding; GetAlgorithmName throws CTDException
            // for a hash it does not know. The ECDsa branch does not use hashAlg, and null comes
            // back when the certificate has neither key.
            RSA rsa = xcer.GetRSAPrivateKey();
            if (rsa != null)
                return rsa.SignHash(hash, GetAlgorithmName(hashAlg), RSASignaturePadding.Pkcs1);
            ECDsa ecdsa = xcer.GetECDsaPrivateKey();
            return ecdsa == null ? null : ecdsa.SignHash(hash);
        }

        public override byte[] SignPkcs7(X509Certificate2 xcer, byte[] hash, byte[] content, HashAlgorithm hashAlg, bool useTsa, string tsaServer)
        {
            return CryptoUtils.SignPkcs7(xcer, hash, content, hashAlg, useTsa, tsaServer);
        }

        /// <summary>
        /// The key provider's name (the profile's csp); null for a certificate without a private key.
        /// </summary>
        private static string GetProviderName(X509Certificate2 xcer)
        {
            // No private key means no provider, and ChooseCertificate will not offer the
            // certificate.
            if (!xcer.HasPrivateKey)
                return null;
            try
            {
                // On Windows the name comes from the key info; elsewhere from the CSP container
                // info, falling back to the key's type name when that is missing or empty.
                if (s_isWindows)
                    return CryptoUtils.GetCertificateKeyInfo(xcer).pwszProvName;

                AsymmetricAlgorithm key = xcer.PrivateKey;
                ICspAsymmetricAlgorithm cspKey = key as ICspAsymmetricAlgorithm;
                if (cspKey != null && !string.IsNullOrEmpty(cspKey.CspKeyContainerInfo.ProviderName))
                    return cspKey.CspKeyContainerInfo.ProviderName;
                return key.GetType().Name;
            }
            catch (Exception ex)
            {
                // Logged and turned into null so one unreadable certificate does not stop
                // GetCertificates.
                logger.AuditError(ex, "Cannot read the key provider of " + xcer.Subject);
                return null;
            }
        }
    }
}
