// Part of the pkcs11net library (Net.Sf.Pkcs11) that this copy lacked, written again from its callers:
// the constants Pkcs11Unit uses and the structure names the vendored delegates name. The native calls
// themselves go through the Pkcs11Interop package (see Module.cs), so the structures carry no layout.
namespace Net.Sf.Pkcs11.Wrapper
{
    /// <summary>PKCS#11 return values (CKR_*) that the callers test.</summary>
    public enum CKR : uint
    {
        OK = 0x00,
        FUNCTION_NOT_SUPPORTED = 0x54,
        MECHANISM_INVALID = 0x70,
        OPERATION_NOT_INITIALIZED = 0x91,
        PIN_INCORRECT = 0xA0,
        PIN_LOCKED = 0xA4,
        SESSION_HANDLE_INVALID = 0xB3,
        TOKEN_NOT_RECOGNIZED = 0xE1,
        USER_ALREADY_LOGGED_IN = 0x100,
        CRYPTOKI_ALREADY_INITIALIZED = 0x191
    }

    /// <summary>Mechanisms (CKM_*). The ECDSA_SHA256/384/512 values are those of PKCS#11 v2.40.</summary>
    public enum CKM : uint
    {
        RSA_PKCS = 0x01,
        SHA1_RSA_PKCS = 0x06,
        SHA256_RSA_PKCS = 0x40,
        SHA384_RSA_PKCS = 0x41,
        SHA512_RSA_PKCS = 0x42,
        SHA_1 = 0x220,
        SHA256 = 0x250,
        SHA384 = 0x260,
        SHA512 = 0x270,
        ECDSA = 0x1041,
        ECDSA_SHA1 = 0x1042,
        ECDSA_SHA256 = 0x1044,
        ECDSA_SHA384 = 0x1045,
        ECDSA_SHA512 = 0x1046
    }

    /// <summary>Object classes (CKO_*).</summary>
    public enum CKO : uint
    {
        CERTIFICATE = 1,
        PUBLIC_KEY = 2,
        PRIVATE_KEY = 3,
        HW_FEATURE = 5
    }

    /// <summary>Key types (CKK_*).</summary>
    public enum CKK : uint
    {
        RSA = 0,
        EC = 3
    }

    /// <summary>User types (CKU_*), the same values as Net.Sf.Pkcs11.UserType.</summary>
    public enum CKU : uint
    {
        SO = 0,
        USER = 1
    }

    /// <summary>Attribute types (CKA_*) read or searched.</summary>
    public enum CKA : uint
    {
        CLASS = 0x00,
        VALUE = 0x11,
        CERTIFICATE_TYPE = 0x80,
        KEY_TYPE = 0x100,
        ID = 0x102,
        MODULUS = 0x120,
        HW_FEATURE_TYPE = 0x300
    }

    // Names in the signatures of the vendored delegates; nothing here calls through those delegates.
    public struct CK_ATTRIBUTE { }
    public struct CK_MECHANISM { }
    public struct CK_INFO { }
    public struct CK_MECHANISM_INFO { }
    public struct CK_SESSION_INFO { }
    public struct CK_SLOT_INFO { }
    public struct CK_TOKEN_INFO { }
}
