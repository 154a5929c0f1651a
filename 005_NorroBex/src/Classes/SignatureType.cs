using System;
using System.Reflection;

namespace NorroBex.Classes
{
    public static class SignatureType
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("SignatureType");

        /// <summary>
        /// Sets the PIN of the certificate on the card and in the desktop's password cache; false
        /// when the card refuses it.
        /// </summary>
        public static bool SetPassword(Assembly desktopAssembly, string pin, string csp, string thumbprint)
        {
            try
            {
                return DesktopSlot.SetCertificatePassword(desktopAssembly, thumbprint, csp, pin);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
    }
}
