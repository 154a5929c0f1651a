/*
 * Makes attached, detached, XML or enveloping signatures with the desktop's DetachedSlot.
 * SignDetached hands a named "detached" profile to DesktopSlot.Sign, which checks the profile and
 * sets its password. SignDetached_ID instead finds the certificate in the user's store, sets its
 * password on the card itself and builds a DetachedProfileXML in memory from the arguments. It
 * then calls DesktopSlot.Sign with a null profile type, so that object is used as the profile
 * without any lookup in config.xml.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace NorroBex.Classes
{
    /// <summary>
    /// Attached/detached/XML/enveloping signatures through the desktop's DetachedSlot.
    /// </summary>
    public static class Detached
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Detached");

        public static Result SignDetached(Assembly desktopAssembly, MemoryStream stream, string profile, string password, string filename, ref byte[] resBytes)
        {
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.DetachedSlot", "detached", stream, profile, password, filename, false, ref resBytes);
        }

        /// <summary>
        /// Signs with the certificate whose subject holds commonName (CurrentUser\My), with a
        /// profile built from the arguments.
        /// </summary>
        public static Result SignDetached_ID(Assembly desktopAssembly, MemoryStream stream, string signaturePosition, string commonName, string digestAlg, string useTsa, string tsaServer, string password, string filename, ref byte[] resBytes)
        {
            try
            {
                // A subject-name search matches any subject containing commonName. When several
                // certificates match, the first one in the store is taken.
                X509Certificate2 certificate = PDF.FindCertificate(X509FindType.FindBySubjectName, commonName);
                if (certificate == null)
                {
                    return Result.CERTIFICATE_NOT_FOUND;
                }
                string csp = PDF.GetCsp(certificate);
                // The password is cached and handed to the card before the slot runs, which is why
                // the slot is later given a null password.
                if (!DesktopSlot.SetCertificatePassword(desktopAssembly, certificate.Thumbprint, csp, password))
                {
                    return Result.PASSWORD_INCORRECT;
                }

                object profileXml = AssemblyLoader.Create(desktopAssembly, "CyraLor.DetachedProfileXML");
                AssemblyLoader.Set(profileXml, "certificate", certificate.Thumbprint);
                AssemblyLoader.Set(profileXml, "csp", csp);
                AssemblyLoader.Set(profileXml, "signaturePosition", signaturePosition);
                AssemblyLoader.Set(profileXml, "digestAlgorithm", digestAlg);
                AssemblyLoader.Set(profileXml, "useTsa", useTsa);
                AssemblyLoader.Set(profileXml, "tsaServer", tsaServer);
                // Fixed at "0" and stored as strings, the same way as the other profile members
                // set here.
                AssemblyLoader.Set(profileXml, "toExtract", "0");
                AssemblyLoader.Set(profileXml, "useEmail", "0");

                return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.DetachedSlot", null, stream, profileXml, null, filename, false, ref resBytes);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Any failure on the way, including a reflection error while building the profile,
                // is logged and reported as GENERAL_FAILURE.
                return Result.GENERAL_FAILURE;
            }
        }
    }
}
