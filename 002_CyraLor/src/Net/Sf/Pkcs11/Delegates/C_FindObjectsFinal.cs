/*
 * Ends the object search that C_FindObjectsInit started in this session.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_FindObjectsFinal(IntPtr hSession);
}
