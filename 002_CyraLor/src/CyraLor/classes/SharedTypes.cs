/*
 * Shared enums, delegates and native structs used across the application: configuration keys and
 * option sets for run mode, licence source and signature pad, smart-card reader types, a
 * Ghostscript revision record in pointer and string form, and a CryptoAPI certificate context. No
 * type here has method bodies. The structs carrying StructLayout or MarshalAs are shaped for
 * native calls, so their field order, types and fixed sizes must stay as declared.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;


namespace CyraLor.classes
{
    /// <summary>
    /// Keys are numbered 0 to 14 by position, so inserting one renumbers every key after it.
    /// </summary>
    public enum CONFIG_KEY
    {
        RUN_MODE,
        CONFORM_TO_PADES,
        CONFORM_TO_LTV,
        AUDIT_EVENT_LOG,
        LICENSE_TYPE,
        VERSION,
        LICENSE_SERVER,
        USE_PKCS11,
        PKCS11_LIB,
        INCLUDE_CRL_IN_CADES,
        PAD_TYPE,
        PAD_MODE,
        DEF_IMAGE,
        DATE_TIME_SERVICE,
        LICENSE_URL,
    }

    public enum LICENSE_TYPE
    {
        OFFLINE,
        SERVER,
        TOKEN,
        ETOKEN,
    }

    public enum PAD_TYPE
    {
        BAMBOO_MOUSE,
        STU300,
        STU520,
        STU430,
    }

    public enum PAD_MODE
    {
        LOCAL,
        REMOTE,
    }

    public enum RUN_MODE
    {
        GUI,
        SHELL,
        CMD,
    }
    public delegate void CardInsertedEventHandler();
    public delegate void CardRemovedEventHandler();

    public delegate Int32 StdioCallBack(IntPtr handle, IntPtr strptr, int count);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct GS_Revision
    {
        public IntPtr strProduct;
        public IntPtr strCopyright;
        public int intRevision;
        public int intRevisionDate;
    }

    public struct GhostScriptRevision
    {
        public string ProductInformation;
        public string CopyrightInformations;
        public int intRevision;
        public int intRevisionDate;
    }

    public enum SCOPE
    {
        User,
        Terminal,
        System
    }

    public enum SHARE
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3
    }

    public enum DISCONNECT
    {
        Leave = 0,
        /// <summary>
        /// The implicit values follow Leave: Reset is 1, Unpower 2 and Eject 3.
        /// </summary>
        Reset, Unpower, Eject
    }

    public enum PROTOCOL
    {
        Undefined = 0,
        T0 = 1,
        T1 = 2,
        Raw = 65536,
        Default = Int32.MinValue,
        /// <summary>
        /// T0orT1 is 1 | 2 = 3, so it matches either protocol bit.
        /// </summary>
        T0orT1 = T0 | T1
    } //Default is = Int32.MinValue NOT Raw(65536)

    public struct SCard_IO_Request
    {
        public uint m_dwProtocol;
        public uint m_cbPciLength;
    }//end struct SCardIORequest

    /// <summary>
    /// Enumeration of CardState for a reader
    /// </summary>
    internal enum CARD_STATE
    {
        /// <summary>
        /// UNAWARE is 0 and cannot be tested with AND. The others are single bits that one state
        /// word can combine, for example PRESENT | INUSE = 288.
        /// </summary>
        UNAWARE = 0,
        IGNORE = 1,
        CHANGED = 2,
        UNKNOWN = 4,
        UNAVAILABLE = 8,
        EMPTY = 16,
        PRESENT = 32,
        ATRMATCH = 64,
        EXCLUSIVE = 128,
        INUSE = 256,
        MUTE = 512,
        UNPOWERED = 1024
    }//end enum SCardState

    public struct SCard_ReaderState
    {
        public string m_szReader;
        public IntPtr m_pvUserData;
        public uint m_dwCurrentState;
        public uint m_dwEventState;
        public uint m_cbAtr;
        /// <summary>
        /// Marshaled inline as exactly 32 bytes, so the native size of the struct does not depend
        /// on the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_rgbAtr;
    }

    public interface IBlinkingControlParent
    {
        Control BlinkingControl { get; }
    }

    /// <summary>
    /// Certificate Context as returned by the CryptoAPI
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CERT_CONTEXT
    {
        /// <summary>
        /// Encoding sequence of the certificate
        /// </summary>
        public uint dwCertEncodingType;

        /// <summary>
        /// Pointer to the certificate
        /// </summary>
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
        public byte[] pbCertEncoded;

        /// <summary>
        /// Size of the certificate in bytes
        /// </summary>
        public uint cbCertEncoded;

        /// <summary>
        /// Pointer to the decoded certificate information that CryptoAPI keeps with the context.
        /// </summary>
        public IntPtr pCertInfo;

        /// <summary>
        /// store handle where certificate is
        /// </summary>
        public IntPtr hCertStore;
    }
}
