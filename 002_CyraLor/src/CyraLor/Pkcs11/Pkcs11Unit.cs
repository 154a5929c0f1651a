using CyraLor.classes;
using Net.Sf.Pkcs11;
using Net.Sf.Pkcs11.Objects;
using Net.Sf.Pkcs11.Wrapper;
using Org.BouncyCastle.Cms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace CyraLor.Pkcs11
{
    /// <summary>
    /// Wraps one PKCS#11 token session: it loads the module once per process, logs in with the PIN,
    /// finds certificates and their RSA or EC keys, and signs and hashes. Any failure clears the
    /// cached session, login state and lookups, so the next call starts over from Reconnect.
    /// </summary>
    public class Pkcs11Unit
    {
        #region members

        /// <summary>
        /// Logger member.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Pkcs11Unit");

        /// <summary>
        /// Pkcs11 interface member.
        /// </summary>
        private static Net.Sf.Pkcs11.Module m_module = null;

        /// <summary>
        /// Hardware feature type of the user retries counter.
        /// </summary>
        private const uint EtokenUserRetriesFeature = 0x80005002;

        /// <summary>
        /// Hardware feature type of the flash drive letter.
        /// </summary>
        private const uint EtokenHdDriveLetterFeature = 0x80005009;

        /// <summary>
        /// Device name member.
        /// </summary>
        private string m_device = String.Empty;

        /// <summary>
        /// Session context member.
        /// </summary>
        private Session m_session;

        /// <summary>
        /// Certificates found on crypto module member.
        /// </summary>
        private readonly List<X509Certificate2> m_certificates = new List<X509Certificate2>();

        /// <summary>
        /// Crypto module slot member.
        /// </summary>
        private int m_slot;

        /// <summary>
        /// Mapping of certificates to rsa private key, for each session.
        /// Certificate --> private key
        /// </summary>
        private readonly Dictionary<X509Certificate2, RSAPrivateKey> m_cer2privRsa = new Dictionary<X509Certificate2, RSAPrivateKey>();

        /// <summary>
        /// Mapping of certificates to ecdsa private key, for each session.
        /// Certificate --> private key
        /// </summary>
        private readonly Dictionary<X509Certificate2, ECDSAPrivateKey> m_cer2privEcdsa = new Dictionary<X509Certificate2, ECDSAPrivateKey>();

        /// <summary>
        /// Used each time before we use the cached sessions.
        /// </summary>
        private bool m_loggedIn = false;

        /// <summary>
        /// Event for removal of card/token.
        /// Signature functions need to be aware of this event and re-login (authenticate) if needed.
        /// </summary>
        private static event Action OnTokenRemoved;

        /// <summary>
        /// Compares two byte arrays.
        /// </summary>
        /// <param name="arr1">first byte array</param>
        /// <param name="arr2">second byte array</param>
        /// <returns>true if equal</returns>
        private bool Compare(byte[] arr1, byte[] arr2)
        {
            if (arr1.Length != arr2.Length)
            {
                return false;
            }

            for (int i = 0; i < arr1.Length; i++)
            {
                if (arr1[i] != arr2[i])
                {
                    return false;
                }
            }

            return true;
        }

        private static bool m_tokenAvailable = false;

        private static void LoadModule(string device)
        {
            // The module and the polling thread are static and shared by every instance.
            // LoadModule runs only while m_module is null, so one thread is started per loaded
            // module.
            m_module = Net.Sf.Pkcs11.Module.GetInstance(device);

            Thread t = new Thread(new ThreadStart(SlotEventThread))
            {
                IsBackground = true
            };

            t.Start();
        }

        /// <summary>
        /// Background thread runs forever to detect smart card: remove/insert
        /// </summary>
        private static void SlotEventThread()
        {
            while (true)
            {
                try
                {
                    // m_tokenAvailable makes removal fire once per transition. Insertion only sets
                    // the flag, and removal raises OnTokenRemoved once until a token appears
                    // again.
                    if (!m_tokenAvailable && m_module.GetSlotList(true).Any())
                    {
                        m_tokenAvailable = true;
                    }

                    if (m_tokenAvailable && !m_module.GetSlotList(true).Any())
                    {
                        m_tokenAvailable = false;
                        logger.AuditDebug("Token removed");
                        OnTokenRemoved?.Invoke();
                    }
                }
                catch (TokenException ex)
                {
                    logger.Warn(ex);
                }

                // The slot list is polled every second rather than waiting on slot events. This
                // thread runs for the life of the process and never exits.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Reconnects to smartcard/token.
        /// Allowed to continue to work even if the authentication / login session got lost (i.e waiting time between actions)
        /// </summary>
        private void Reconnect()
        {
            try
            {
                if (m_module == null)
                {
                    LoadModule(m_device);
                }

                if (m_session == null)
                {
                    // The session is opened read-only, which is enough for login, search and
                    // signing. It reuses the slot index passed to Init.
                    m_session = m_module.GetSlotList(true)[m_slot].Token.OpenSession(false);
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged here. Callers then go on to use m_session, which may
                // still be null.
                logger.Error(ex);
            }
        }

        /// <summary>
        /// In case a session is corrupted this function resets the session cached vars.
        /// After the reset functioning should continue to work.
        /// </summary>
        private void ResetCache()
        {
            m_loggedIn = false;
            try
            {
                m_session?.Dispose();
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }
            m_session = null;
            m_cer2privRsa.Clear();
            m_cer2privEcdsa.Clear();
            m_certificates.Clear();
        }

        /// <summary>
        /// Initializes and loads handlers to crypto module.
        /// </summary>
        /// <param name="device">device driver path.</param>
        /// <param name="slot">crypto module slot to use</param>
        public void Init(string device, int slot)
        {
            m_slot = slot;
            m_device = device;

            //subscribe to the token removal event
            OnTokenRemoved += () => { ResetCache(); };

            // If there is no loaded module then load it
            if (m_module == null)
            {
                try
                {
                    logger.AuditDebug($"Init, device: {device}, slot: {slot}");
                    LoadModule(m_device);
                }
                catch (TokenException tex)
                {
                    // If the library was already initialised, Init returns before opening a
                    // session. m_session stays null until Reconnect opens one.
                    if (tex.ErrorCode == CKR.CRYPTOKI_ALREADY_INITIALIZED)
                    {
                        return;
                    }

                    logger.AuditError(tex, "Failed to initialize pkcs11 driver");
                    return;
                }
                catch (Exception ex)
                {
                    logger.AuditError(ex, "Failed to load pkcs11 module.");
                    return;
                }
            }

            Slot[] slots = m_module.GetSlotList(true);

            if (slots.Any())
            {
                // The slot index counts only slots with a token present. An index of that count or
                // higher throws IndexOutOfRangeException, and this method does not catch it.
                Slot slotObj = slots[slot];
                try
                {
                    m_session = slotObj.Token.OpenSession(false);
                }
                catch (TokenException tex)
                {
                    if (tex.ErrorCode == CKR.TOKEN_NOT_RECOGNIZED)
                    {
                        logger.AuditDebug("Make sure the card/token is connected (token not recongnized).");
                    }
                }
            }
            else
            {
                logger.AuditDebug("Make sure the card/token is connected (no slots were found).");
            }
        }

        /// <summary>
        /// Waits for an cryptographic module (token/smartcard) to be inserted to the relevant slot.
        /// </summary>
        /// <returns>The slot waited for.</returns>
        public Slot Wait()
        {
            return m_module.WaitForSlotEvent(true);
        }

        /// <summary>
        /// Returns if a previous login session is active.
        /// </summary>
        /// <returns>true if a previous login session is active</returns>
        public bool IsLoggedOn()
        {
            return m_loggedIn;
        }

        /// <summary>
        /// Activates a login session with cryptographic module.
        /// </summary>
        /// <param name="pincode">pin code.</param>
        public void SetPincode(string pincode)
        {
            // Cached session do not require login action.
            if (!m_loggedIn)
            {
                try
                {
                    Reconnect();
                    // Once logged in, the session stays logged in and later calls skip this block.
                    // Only ResetCache clears m_loggedIn.
                    m_session.Login(UserType.USER, pincode);
                    m_loggedIn = true;
                }
                catch (TokenException tex)
                {
                    // for performance we have cached session and pin. If session is already logged in then do nothing
                    if (tex.ErrorCode != CKR.USER_ALREADY_LOGGED_IN)
                    {
                        if (tex.ErrorCode == CKR.PIN_INCORRECT)
                        {
                            ResetCache();
                            throw new CTDException(ErrorNumbers.PasswordIncorrect, "Incorrect PIN");
                        }

                        if (tex.ErrorCode == CKR.PIN_LOCKED)
                        {
                            ResetCache();
                            throw new CTDException(ErrorNumbers.PasswordIncorrect, "PIN Locked");
                        }

                        // Every other login error also drops the cached session before it is
                        // rethrown. This makes the next attempt reopen the session.
                        ResetCache();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Signs on a set of digests ("short messages") using a crypto module.
        /// </summary>
        /// <param name="bytes">digests to sign</param>
        /// <param name="xcer">certificate used to select a private key on the cryptographic module to perform a signature</param>
        /// <param name="alg">signing algorithm: SHA1, SHA256, SHA384, SHA512</param>
        /// <param name="rsa">use rsa or ecdsa to sign</param>
        /// <returns>a signature</returns>
        public byte[] Sign(byte[] bytes, X509Certificate2 xcer, string alg, bool rsa)
        {
            byte[] result = null;
            try
            {
                if (rsa)
                {
                    RSAPrivateKey prvRsa = FindRsaPrivateKey(xcer);
                    if (prvRsa == null)
                    {
                        return null;
                    }

                    // Any other value of alg leaves no sign operation started. SignUpdate then
                    // fails and the caught error makes the method return null.
                    switch (alg)
                    {
                        case "SHA1":
                            m_session.SignInit(new Mechanism(CKM.SHA1_RSA_PKCS), prvRsa);
                            break;

                        case "SHA256":
                            m_session.SignInit(new Mechanism(CKM.SHA256_RSA_PKCS), prvRsa);
                            break;

                        case "SHA384":
                            m_session.SignInit(new Mechanism(CKM.SHA384_RSA_PKCS), prvRsa);
                            break;

                        case "SHA512":
                            m_session.SignInit(new Mechanism(CKM.SHA512_RSA_PKCS), prvRsa);
                            break;
                    }
                }
                else
                {
                    ECDSAPrivateKey prvEcdsa = FindEcdsaPrivateKey(xcer);
                    if (prvEcdsa == null)
                    {
                        return null;
                    }

                    switch (alg)
                    {
                        case "SHA1":
                            m_session.SignInit(new Mechanism(CKM.ECDSA_SHA1), prvEcdsa);
                            break;

                        case "SHA256":
                            m_session.SignInit(new Mechanism(CKM.ECDSA_SHA256), prvEcdsa);
                            break;

                        case "SHA384":
                            m_session.SignInit(new Mechanism(CKM.ECDSA_SHA384), prvEcdsa);
                            break;

                        case "SHA512":
                            m_session.SignInit(new Mechanism(CKM.ECDSA_SHA512), prvEcdsa);
                            break;
                    }
                }

                // Multi-part signing is used, so the token hashes bytes with the chosen mechanism.
                // The input is the message itself, not a precomputed digest.
                m_session.SignUpdate(bytes);
                result = m_session.SignFinal();
            }
            catch (Exception ex)
            {
                if (ex is TokenException)
                {
                    // Unsupported mechanisms and lost sessions throw without resetting the cache.
                    // All other errors are logged and reset the cache, and the method returns
                    // null.
                    if ((ex as TokenException).ErrorCode == CKR.MECHANISM_INVALID)
                    {
                        throw new CTDException(ErrorNumbers.DigestAlgorithmIsNotSupported, "The signing algorithm is not supported.");
                    }

                    if ((ex as TokenException).ErrorCode == CKR.SESSION_HANDLE_INVALID)
                    {
                        throw new CTDException(ErrorNumbers.DeviceIsDisconnected, "Smart card was disconnected or session interrupted");
                    }
                }

                logger.AuditError(ex);
                ResetCache();
            }

            return result;
        }

        /// <summary>
        /// Signs on a given buffer that represents a hash value.
        /// </summary>
        /// <param name="bytes">buffer</param>
        /// <param name="xcer">certificate</param>
        /// <returns>signature</returns>
        public byte[] SignHash(byte[] bytes, X509Certificate2 xcer)
        {
            byte[] result = null;
            try
            {
                RSAPrivateKey prvKey = FindRsaPrivateKey(xcer);
                if (prvKey == null)
                {
                    return null;
                }

                // Raw PKCS#1 v1.5 signing: the token hashes nothing. The caller must pass an
                // already encoded DigestInfo that fits the key size.
                m_session.SignInit(new Mechanism(CKM.RSA_PKCS), prvKey);
                result = m_session.Sign(bytes);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }

            return result;
        }

        /// <summary>
        /// Initialize the hashing operation.
        /// </summary>
        /// <param name="algOid">hashing algorithm</param>
        public void DigestInit(string algOid)
        {
            try
            {
                // Keys are hash OIDs: SHA-1, then SHA-256, SHA-384 and SHA-512. Any other OID
                // starts no digest, and DigestUpdate then fails.
                switch (algOid)
                {
                    case "1.3.14.3.2.26":
                        m_session.DigestInit(new Mechanism(CKM.SHA_1));
                        break;
                    case "2.16.840.1.101.3.4.2.1":
                        m_session.DigestInit(new Mechanism(CKM.SHA256));
                        break;
                    case "2.16.840.1.101.3.4.2.2":
                        m_session.DigestInit(new Mechanism(CKM.SHA384));
                        break;
                    case "2.16.840.1.101.3.4.2.3":
                        m_session.DigestInit(new Mechanism(CKM.SHA512));
                        break;
                }
            }
            catch
            {
                ResetCache();
            }
        }

        /// <summary>
        /// Updates the hashing operation.
        /// </summary>
        /// <param name="buffer">data</param>
        public void DigestUpdate(byte[] buffer)
        {
            try
            {
                m_session.DigestUpdate(buffer);
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }
        }

        /// <summary>
        /// Finalizes the hashing operation.
        /// </summary>
        /// <returns>hash value</returns>
        public byte[] DigestFinal()
        {
            byte[] result = null;

            try
            {
                result = m_session.DigestFinal();

            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }

            return result;
        }

        /// <summary>
        /// Helper function that returns a private key of type RSA on crypto module, the holder of the certificate.
        /// </summary>
        /// <param name="certificate">the certificate reference.</param>
        /// <returns>a cryptographic private key on crypto module</returns>
        private RSAPrivateKey FindRsaPrivateKey(X509Certificate2 certificate)
        {
            RSAPrivateKey prv = null;
            try
            {
                if (m_cer2privRsa.ContainsKey(certificate))
                {
                    return m_cer2privRsa[certificate];
                }

                Org.BouncyCastle.X509.X509CertificateParser certificateParser = new Org.BouncyCastle.X509.X509CertificateParser();

                // This cast works only for RSA certificates. Other key types give a null here and
                // the resulting exception is caught below, which resets the cache and returns
                // null.
                byte[] certificateModulus = (certificateParser.ReadCertificate(certificate.RawData).GetPublicKey() as Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters).Modulus.ToByteArrayUnsigned();

                m_session.FindObjectsInit(new P11Attribute[]
                {
                    new ObjectClassAttribute(CKO.PRIVATE_KEY),
                        new KeyTypeAttribute(CKK.RSA)
                });
                P11Object[] entries = m_session.FindObjects(1);


                // Objects are pulled one at a time until the modulus matches the certificate's.
                // When the loop ends without a match, entries holds the last empty batch, so the
                // check below returns null.
                while (entries != null && entries.Count() != 0)
                {
                    // The token's modulus must be encoded in the same unsigned big-endian form as
                    // certificateModulus. A leading zero byte on either side makes the lengths differ, and
                    // Compare then reports no match.
                    byte[] tokenModulus = (entries[0] as RSAPrivateKey).Modulus.Encode();
                    if (Compare(tokenModulus, certificateModulus))
                    {
                        break;
                    }

                    entries = m_session.FindObjects(1);
                }

                // The search must be closed even after an early break. If it stays open, the next
                // FindObjectsInit on this session fails.
                m_session.FindObjectsFinal();

                if (entries == null || !entries.Any())
                {
                    return null;
                }

                prv = entries[0] as RSAPrivateKey;
                // The cache is keyed by the X509Certificate2 instance. Because that type does not
                // override equality, passing a new instance for the same certificate searches the
                // token again.
                m_cer2privRsa[certificate] = prv;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }

            return prv;
        }

        /// <summary>
        /// Helper function that returns a private key of type ECDSA on crypto module, the holder of the certificate.
        /// </summary>
        /// <param name="certificate">the certificate reference.</param>
        /// <returns>a cryptographic private key on crypto module</returns>
        private ECDSAPrivateKey FindEcdsaPrivateKey(X509Certificate2 certificate)
        {
            ECDSAPrivateKey prv = null;
            try
            {
                if (m_cer2privEcdsa.ContainsKey(certificate))
                {
                    return m_cer2privEcdsa[certificate];
                }

                Org.BouncyCastle.X509.X509CertificateParser certificateParser = new Org.BouncyCastle.X509.X509CertificateParser();

                // The parse result is not used. It only makes an unreadable certificate throw
                // before any token search begins.
                certificateParser.ReadCertificate(certificate.RawData);

                // The key is the EC private key that shares its CKA_ID with the certificate object
                // on the token.
                m_session.FindObjectsInit(new P11Attribute[]
                {
                    new ObjectClassAttribute(CKO.CERTIFICATE),
                        new ByteArrayAttribute((uint)CKA.VALUE, certificate.RawData)
                });
                P11Object[] certificates = m_session.FindObjects(1);
                m_session.FindObjectsFinal();

                if (certificates == null || !certificates.Any())
                {
                    return null;
                }

                m_session.FindObjectsInit(new P11Attribute[]
                {
                    new ObjectClassAttribute(CKO.PRIVATE_KEY),
                        new KeyTypeAttribute(CKK.EC),
                        (certificates[0] as X509PublicKeyCertificate).Id
                });
                P11Object[] entries = m_session.FindObjects(1);
                m_session.FindObjectsFinal();

                if (entries == null || !entries.Any())
                {
                    return null;
                }

                prv = entries[0] as ECDSAPrivateKey;
                m_cer2privEcdsa[certificate] = prv;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }

            return prv;
        }

        /// <summary>
        /// Returns all the certificates found on crypto module.
        /// </summary>
        /// <returns>certificates</returns>
        public X509Certificate2[] GetCertificates()
        {
            Reconnect();

            try
            {
                // Certificates are cached until the next ResetCache. A failure during reading can
                // leave a partial list in the cache, which is returned as is.
                if (m_certificates.Any())
                {
                    return m_certificates.ToArray();
                }

                m_session.FindObjectsInit(new P11Attribute[] { new ObjectClassAttribute(CKO.CERTIFICATE) });
                // At most 100 certificates are read in one batch, so any beyond that are not
                // listed. Objects that are not X.509 certificates make the cast fail, which resets
                // the cache.
                P11Object[] certs = m_session.FindObjects(100);

                if (certs.Length != 0)
                {
                    foreach (var cer in certs)
                    {
                        X509Certificate2 certificate = new X509Certificate2((cer as X509PublicKeyCertificate).Value.Encode());
                        m_certificates.Add(certificate);
                    }
                }

                m_session.FindObjectsFinal();
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
            }

            return m_certificates.ToArray();
        }

        /// <summary>
        /// Returns the number of times authentication was mistakenly performed.
        /// </summary>
        /// <param name="retries">number of times authentication was mistakenly performed</param>
        /// <returns>true if success, otherwise false</returns>
        public bool EtokenUserRetries(out int retries)
        {
            retries = 0;

            try
            {
                if (!m_loggedIn)
                {
                    try
                    {
                        Reconnect();
                    }
                    catch (Exception ex)
                    {
                        logger.AuditError(ex);
                    }
                }

                P11Attribute[] pattrs = new P11Attribute[]
                {
                    new ObjectClassAttribute(CKO.HW_FEATURE),
                    new HardwareFeatureTypeAttribute(EtokenUserRetriesFeature)
                };

                m_session.FindObjectsInit(pattrs);

                P11Object[] devs = m_session.FindObjects(1);
                m_session.FindObjectsFinal();

                if (devs.Any())
                {
                    HardwareFeature hf = (HardwareFeature)devs[0];
                    // The value is the feature's user retry counter, as read from the token.
                    retries = (int)hf.UserRetries.Value;
                }
                else
                {
                    ResetCache();

                    // If failed, perhaps the slot was refreshed (some driver for other tokens);
                    // Returns false
                    // On the next check, we'll see that the token type has been changed

                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                ResetCache();
                return false;
            }

            // The cache is cleared even on success, so the next signing operation reconnects and
            // has to log in again.
            ResetCache();
            return true;
        }

        /// <summary>
        /// Initial the Token (rutoken or athena).
        /// </summary>
        /// <param name="driveLetter">device letter (Rutoken only).</param>
        /// <param name="license">Expiration and seed-based license.</param>
        /// <param name="serialNumber">device serial number.</param>
        /// <returns>true if success, otherwise false</returns>
        public bool InitEToken(out string driveLetter, out string license, out string serialNumber)
        {
            driveLetter = string.Empty;
            license = string.Empty;
            serialNumber = string.Empty;

            try
            {
                P11Attribute[] pattrs = new P11Attribute[]
                {
                    new ObjectClassAttribute(CKO.HW_FEATURE),
                    new HardwareFeatureTypeAttribute(EtokenHdDriveLetterFeature)
                };
                m_session.FindObjectsInit(pattrs);
                P11Object[] devs = m_session.FindObjects(1);
                m_session.FindObjectsFinal();

                if (devs.Any())
                {
                    HardwareFeature hf = (HardwareFeature)devs[0];
                    driveLetter = new string(hf.HDDriveLetter.Value);
                    // The drive letter buffer is null-terminated. If it has no '\0', IndexOf
                    // returns -1 and Substring throws, and this method returns false.
                    driveLetter = driveLetter.Substring(0, driveLetter.IndexOf('\0')) + ":";
                }
                else
                {
                    return false;
                }

                // OpenEtokenFlash is called before the licence is read, on this same session.
                m_session.OpenEtokenFlash();
                license = m_session.GetEtokenLicense();
                serialNumber = m_session.Token.TokenInfo.SerialNumber;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs update of license.
        /// </summary>
        /// <param name="license">license.</param>
        /// <returns>true if success, otherwise false</returns>
        public bool UpdateEToken(string license)
        {
            try
            {
                m_session.SetEtokenLicense(license);

                return true;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
            }

            return false;
        }

        /// <summary>
        /// Initialized the license and serial number (athena token).
        /// </summary>
        /// <param name="license">device license</param>
        /// <param name="serialNumber">device serial number</param>
        /// <returns>true if success, otherwise false</returns>
        public bool InitAthenaToken(out string license, out string serialNumber)
        {
            license = string.Empty;
            serialNumber = string.Empty;

            try
            {
                license = m_session.GetEtokenLicense();
                serialNumber = m_session.Token.TokenInfo.SerialNumber;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verify that a signature is valid.
        /// </summary>
        /// <param name="signedHash">signed hash value (block_ids::signature).</param>
        /// <param name="certificate">certificate</param>
        /// <returns>true if verified successfully.</returns>
        public bool Verify(byte[] signedHash, X509Certificate2 certificate)
        {
            Org.BouncyCastle.X509.X509CertificateParser certificateParser = new Org.BouncyCastle.X509.X509CertificateParser();

            // Verification is done in software with BouncyCastle and does not use the token
            // session.
            var cert = certificateParser.ReadCertificate(certificate.RawData);

            var cms = new CmsSignedData(signedHash);
            // Every signer must verify against the one certificate given. A CMS structure with no
            // signers returns true.
            foreach (SignerInformation signer in cms.GetSignerInfos().GetSigners())
            {
                if (!signer.Verify(cert))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
