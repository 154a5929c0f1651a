/*
 * Fills CK_SESSION_INFO with the state of the given session handle.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GetSessionInfo(IntPtr hSession, ref CK_SESSION_INFO pInfo);
}
