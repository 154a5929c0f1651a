/*
 * Starts the PKCS#11 library; this call must come before any other library call.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Initialize(IntPtr pInitArgs);
}
