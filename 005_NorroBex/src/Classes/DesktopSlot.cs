using System;
using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Runs one of the desktop's signing slots with a named profile, the way its command line and
    /// sign service do: the password is cached and handed to the card, then the slot signs.
    /// </summary>
    internal static class DesktopSlot
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DesktopSlot");

        /// <param name="slotType">e.g. "CyraLor.slots.PdfSlot"</param>
        /// <param name="profileType">the profile type in config.xml, e.g. "pdf"; null when the caller has set the password</param>
        /// <param name="profile">the profile's name, or (profileType null) a profile instance the caller filled</param>
        /// <param name="signInPlace">Word and Excel slots sign the input stream in place</param>
        public static Result Sign(Assembly desktopAssembly, string slotType, string profileType, MemoryStream input, object profile, string password, string filename, bool signInPlace, ref byte[] resBytes)
        {
            try
            {
                Result res = profileType == null ? Result.SUCCESS : SetProfilePassword(desktopAssembly, (string)profile, profileType, password);
                if (res != Result.SUCCESS)
                {
                    return res;
                }

                MemoryStream output = signInPlace ? input : new MemoryStream();
                object slot = AssemblyLoader.Create(desktopAssembly, slotType, filename, null, input, output, null, profile, true);
                object err = AssemblyLoader.Call(slot, "TrySign");
                logger.Debug($"{slotType} result: {err}");
                res = AssemblyLoader.ToResult(err);
                if (res == Result.SUCCESS)
                {
                    resBytes = output.ToArray();
                }
                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex, slotType);
                return Result.GENERAL_FAILURE;
            }
        }

        /// <summary>
        /// Checks that the profile exists, caches the password for the session and sets it on the
        /// profile's certificate.
        /// </summary>
        public static Result SetProfilePassword(Assembly desktopAssembly, string profile, string profileType, string password)
        {
            if (!(bool)AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.ProfileXML", "DoesProfileExist", profile))
            {
                logger.Error("Profile <" + profile + "> does not exist.");
                return Result.PROFILE_NOT_FOUND;
            }

            object profileXml = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.ProfileXML", "GetProfile", profile, profileType);
            string certificate = (string)AssemblyLoader.Get(profileXml, "certificate");
            string csp = (string)AssemblyLoader.Get(profileXml, "csp");
            return SetCertificatePassword(desktopAssembly, certificate, csp, password) ? Result.SUCCESS : Result.PASSWORD_INCORRECT;
        }

        /// <summary>
        /// PasswordsCache (USE_FOR_SESSION) and CardActions.SetCertificatePassword; false when the
        /// card refuses the password.
        /// </summary>
        public static bool SetCertificatePassword(Assembly desktopAssembly, string thumbprint, string csp, string password)
        {
            Type policyType = AssemblyLoader.GetDesktopType(desktopAssembly, "CyraLor.classes.PasswordsCache+PasswordPolicyEnum");
            AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.PasswordsCache", "SetCertificatePassword", thumbprint, password, Enum.Parse(policyType, "USE_FOR_SESSION"));
            try
            {
                object cardActions = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.CardActions", "Instance");
                AssemblyLoader.Call(cardActions, "SetCertificatePassword", thumbprint, csp, password);
                return true;
            }
            catch (Exception ex) when (ex.GetType().Name == "CTDException")
            {
                logger.Error(ex, "The certificate password was refused.");
                return false;
            }
        }
    }
}
