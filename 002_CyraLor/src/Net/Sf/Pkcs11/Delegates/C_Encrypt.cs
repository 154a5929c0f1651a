/*
 * Single-part encrypt; pulEncryptedDataLen is the buffer capacity in and the bytes written out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Encrypt(IntPtr hSession, byte[] pData, uint ulDataLen, byte[] pEncryptedData, ref uint pulEncryptedDataLen);
}
