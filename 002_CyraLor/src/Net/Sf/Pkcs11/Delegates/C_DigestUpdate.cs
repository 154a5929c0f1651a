/*
 * Feeds ulPartLen bytes of pPart into an ongoing multi-part digest.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DigestUpdate(IntPtr hSession, byte[] pPart, uint ulPartLen);
}
