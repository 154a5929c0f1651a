/*
 * Exposes the signer to COM clients under a fixed class ID and program ID, and answers the
 * IObjectSafety queries a script host makes before using a control. GetInterfaceSafetyOptions
 * reports the caller and data option bits as both supported and enabled for any interface, and
 * SetInterfaceSafetyOptions accepts any request without storing it. RegisterClass and
 * UnregisterClass run during COM registration and open the class key relative to
 * Registry.ClassesRoot.
 */
using NorroBex.Classes;
using NorroBex.Exceptions;
using NorroBex.Interfaces;
using Microsoft.Win32;
using NLog;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace NorroBex
{
    [Guid("A7DED377-1EA2-4a32-9D9B-2FE26057C02E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("NorroBex.Signer")]
    [ComVisible(true)]
    public partial class Signer: ISigner, IObjectSafety
    {
        #region Implementation of IObjectSafety

        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA   = 0x00000002;
        private const int S_OK                               = 0;

        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // Combining the bits gives 0x1 | 0x2 = 3, returned in both out values whatever riid
            // is.
            int mask = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwSupportedOptions = mask;
            pdwEnabledOptions = mask;
            return S_OK;
        }

        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // we always safe for scripting
            return S_OK;
        }
        #endregion
        #region Methods

        [ComRegisterFunction]
        public static void RegisterClass(string key) {
            StringBuilder sb = new StringBuilder(key);
            // The key arrives as a full path, but OpenSubKey on ClassesRoot needs a relative one;
            // "HKEY_CLASSES_ROOT\CLSID\{...}" becomes "CLSID\{...}".
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            rk.CreateSubKey("Control").Close();
            RegistryKey ctrl = rk.OpenSubKey("InprocServer32", true);
            // Records the assembly's file location so COM can load it from there.
            ctrl.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            ctrl.Close();
            rk.Close();
        }

        [ComUnregisterFunction]
        public static void UnregisterClass(string key) {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            // Passing false keeps removal from throwing when the Control key is absent.
            rk.DeleteSubKey("Control", false);
            RegistryKey InprocServer = rk.OpenSubKey("InprocServer32", true);
            rk.DeleteSubKey("CodeBase",false);
            rk.Close();

        }

        #endregion

    }
}
