/*
 * Ends a multi-part decrypt; pulLastPartLen is the buffer size in and the length written out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DecryptFinal(IntPtr hSession, byte[] pLastPart, ref uint pulLastPartLen);
}
