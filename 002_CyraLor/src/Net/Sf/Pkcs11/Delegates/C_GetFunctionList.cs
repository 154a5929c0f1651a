/*
 * Public signature that returns the function-list pointer of the library through ppFunctionList.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    public delegate CKR C_GetFunctionList(out IntPtr ppFunctionList);
}
