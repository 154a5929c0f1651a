/*
 * Keeps certificate passwords in memory for the life of the process, keyed by certificate
 * thumbprint, together with the policy under which each was entered. SetCertificatePassword stores
 * or replaces an entry, and the query methods read its flags, returning false for any thumbprint
 * not cached. GetCertificatePassword reads the dictionary directly and throws KeyNotFoundException
 * for a thumbprint that is not cached, so IsCertificateInCache is the check to make first.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;

namespace CyraLor.classes
{
    public class PasswordsCache
    {
        public enum PasswordPolicyEnum
        {
            USE_CARD_POLICY, USE_FOR_SESSION
        };

        /// <summary>
        /// Static, so one cache is shared by every caller in the process until entries are removed
        /// or the cache is cleared.
        /// </summary>
        private static Dictionary<string, PassowordData> passwords = new Dictionary<string, PassowordData>();
        
        private class PassowordData
        {
            public string password;
            public Boolean saveForSession = false;
            public Boolean useCardPolicy = true;
            /// <summary>
            /// Stays true until UnsetFirstTime, letting callers tell the first use of a freshly
            /// stored password from later ones.
            /// </summary>
            public Boolean setFirstTime = true;
        }

        public static Boolean IsCertificateInCache(string thumbprint)
        {
            if (!passwords.ContainsKey(thumbprint))
                return false;
            return true;
        }
        public static Boolean IsSetFirstTime(string thumbprint)
        {
            return passwords.ContainsKey(thumbprint) && passwords[thumbprint].setFirstTime;
        }
        public static void UnsetFirstTime(string thumbprint)
        {
            if (passwords.ContainsKey(thumbprint))
                passwords[thumbprint].setFirstTime = false;
        }


        public static Boolean IsCertificateUseCardPolicy(string thumbprint)
        {
            return passwords.ContainsKey(thumbprint) && passwords[thumbprint].useCardPolicy;
        }

        public static Boolean IsCertificateSaveForSession(string thumbprint)
        {
            return passwords.ContainsKey(thumbprint) && passwords[thumbprint].saveForSession;
        }

        public static string GetCertificatePassword(string thumbprint)
        {
            return passwords[thumbprint].password;
        }

        public static void RemoveCertificatePassword(string thumbprint)
            {
                passwords.Remove(thumbprint);
            }

            /// <summary>
            /// Each call replaces any earlier entry and resets setFirstTime to true. The two
            /// policies are exclusive: USE_CARD_POLICY sets only useCardPolicy, and USE_FOR_SESSION
            /// sets only saveForSession.
            /// </summary>
            public static void SetCertificatePassword(string thumbprint, string password, PasswordPolicyEnum policy)
            {
                var data = new PassowordData();
                data.password = password;
                data.setFirstTime = true;

                switch (policy)
                {
                    case PasswordPolicyEnum.USE_CARD_POLICY:
                        data.useCardPolicy = true;
                        data.saveForSession = false;
                        break;
                    case PasswordPolicyEnum.USE_FOR_SESSION:
                        data.saveForSession = true;
                        data.useCardPolicy = false;
                        break;
                }

                passwords[thumbprint] = data;
            }

            public static void ClearPasswordsCache()
            {
                passwords.Clear();
            }

    }
}
