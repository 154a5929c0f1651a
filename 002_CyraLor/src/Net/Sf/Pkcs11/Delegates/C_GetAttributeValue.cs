/*
 * Reads ulCount attribute values of object hObject into the template passed by reference.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GetAttributeValue(IntPtr hSession, uint hObject, ref CK_ATTRIBUTE pTemplate, uint ulCount);
}
