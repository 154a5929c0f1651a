/*
 * Fills CK_INFO with general information about the PKCS#11 library.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetInfo(ref CK_INFO pInfo);
}
