/*
 * Returns the size of object hObject through pulSize.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GetObjectSize(IntPtr hSession, uint hObject, ref uint pulSize);
}
