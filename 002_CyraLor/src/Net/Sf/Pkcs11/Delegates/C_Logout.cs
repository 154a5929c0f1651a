/*
 * Logs the current user out of the token of the session.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Logout(IntPtr hSession);
}
