/*
 * Decrypts one part of a multi-part operation; pulPartLen is the capacity in and the bytes written
 * out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DecryptUpdate(IntPtr hSession, byte[] pEncryptedPart, uint ulEncryptedPartLen, byte[] pPart, ref uint pulPartLen);
}
