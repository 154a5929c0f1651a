/*
 * Ends use of the PKCS#11 library; under PKCS#11, pReserved must be a null pointer.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Finalize(IntPtr pReserved);
}
