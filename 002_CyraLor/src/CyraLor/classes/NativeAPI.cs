/*
 * Win32 declarations used to read a certificate's key provider information and to open a CryptoAPI
 * provider context, set a parameter on it and release it.
 */
using System;
using System.Runtime.InteropServices;

namespace CyraLor
{
    /// <summary>
    /// Win32 CryptoAPI declarations. Only called on Windows.
    /// </summary>
    public static class NativeAPI
    {
        public const uint PP_SIGNATURE_PIN = 0x00000021;
        public const uint AT_SIGNATURE = 2;

        /// <summary>
        /// Sequential layout matching the native CRYPT_KEY_PROV_INFO; the field order must not
        /// change, and the wide-string pointers are marshalled as strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPT_KEY_PROV_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszContainerName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszProvName;
            public uint dwProvType;
            public uint dwFlags;
            public uint cProvParam;
            public IntPtr rgProvParam;
            public uint dwKeySpec;
        }

        /// <summary>
        /// SetLastError lets callers read Marshal.GetLastWin32Error after a false return, as
        /// CapiCardActions does for the calls below.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertGetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, IntPtr pvData, ref uint pcbData);

        /// <summary>
        /// CharSet.Unicode makes the runtime bind the wide-character CryptAcquireContextW export.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptAcquireContext(out IntPtr phProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);
    }
}
