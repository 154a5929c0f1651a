/*
 * Single-part decrypt; pulDataLen carries the capacity of pData in and the written length out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Decrypt(IntPtr hSession, byte[] pEncryptedData, uint ulEncryptedDataLen, byte[] pData, ref uint pulDataLen);
}
