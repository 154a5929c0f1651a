/*
 * Encrypts one part of a multi-part operation; the length is the capacity in and the bytes written
 * out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_EncryptUpdate(IntPtr hSession, byte[] pPart, uint ulPartLen, byte[] pEncryptedPart, ref uint pulEncryptedPartLen);
}
