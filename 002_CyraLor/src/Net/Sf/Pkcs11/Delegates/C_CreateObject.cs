/*
 * Creates an object from ulCount template attributes; the handle returns through phObject.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_CreateObject(IntPtr hSession, CK_ATTRIBUTE[] pTemplate, uint ulCount, ref uint phObject);
}
