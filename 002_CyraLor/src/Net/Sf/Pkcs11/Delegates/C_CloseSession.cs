/*
 * PKCS#11 signature that closes one session by its handle and returns a CKR status.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_CloseSession(IntPtr hSession);
}
