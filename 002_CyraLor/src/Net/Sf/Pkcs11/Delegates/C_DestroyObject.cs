/*
 * Deletes the object with handle hObject through the given session.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_DestroyObject(IntPtr hSession, uint hObject);
}
