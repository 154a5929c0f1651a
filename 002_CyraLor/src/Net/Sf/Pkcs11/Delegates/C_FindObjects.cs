/*
 * Writes up to ulMaxObjectCount handles into phObject; pulObjectCount receives the number found.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_FindObjects(IntPtr hSession, uint[] phObject, uint ulMaxObjectCount, ref uint pulObjectCount);
}
