/*
 * Writes ulCount attribute values to object hObject from the template passed by reference.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_SetAttributeValue(IntPtr hSession, uint hObject, ref CK_ATTRIBUTE pTemplate, uint ulCount);
}
