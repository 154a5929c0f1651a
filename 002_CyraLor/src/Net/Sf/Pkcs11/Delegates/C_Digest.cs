/*
 * Single-part hash of pData; pulDigestLen is the capacity in and the digest length out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Digest(IntPtr hSession, byte[] pData, uint ulDataLen, byte[] pDigest, ref uint pulDigestLen);
}
