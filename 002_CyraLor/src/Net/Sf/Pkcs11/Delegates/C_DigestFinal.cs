/*
 * Finishes a multi-part digest and writes the result and its length.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DigestFinal(IntPtr hSession, byte[] pDigest, ref uint pulDigestLen);
}
