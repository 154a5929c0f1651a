/*
 * Opens a session on slotID with the given flags; its handle returns through phSession.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_OpenSession(uint slotID, uint flags, ref uint pApplication, IntPtr Notify, ref IntPtr phSession);
}
