/*
 * Copies an object with template overrides; the new handle returns through phNewObject.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_CopyObject(IntPtr hSession, uint hObject, CK_ATTRIBUTE[] hTemplate, uint ulCount, ref uint phNewObject);
}
