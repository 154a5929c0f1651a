/*
 * Begins an object search that matches the ulCount attributes in pTemplate.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_FindObjectsInit(IntPtr hSession, CK_ATTRIBUTE[] pTemplate, uint ulCount);
}
