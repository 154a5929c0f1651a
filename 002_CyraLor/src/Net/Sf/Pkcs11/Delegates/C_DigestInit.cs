/*
 * Starts a digest operation in the session with the given mechanism.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DigestInit(IntPtr hSession, ref CK_MECHANISM pMechanism);
}
