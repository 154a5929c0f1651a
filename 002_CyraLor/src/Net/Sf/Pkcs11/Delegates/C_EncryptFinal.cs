/*
 * Ends a multi-part encrypt and returns any last output and its length.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_EncryptFinal(IntPtr hSession, byte[] pLastEncryptedPart, ref uint pulLastEncryptedPartLen);
}
