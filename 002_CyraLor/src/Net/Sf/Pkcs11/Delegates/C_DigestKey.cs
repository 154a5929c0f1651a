/*
 * Adds the value of the secret key hKey to an ongoing digest.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DigestKey(IntPtr hSession, uint hKey);
}
