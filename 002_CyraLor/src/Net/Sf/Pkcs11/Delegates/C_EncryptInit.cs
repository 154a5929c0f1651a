/*
 * Starts encryption in a session with the given mechanism and key handle.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_EncryptInit(IntPtr hSession, ref CK_MECHANISM pMechanism, uint hKey);
}
