/*
 * Fills CK_MECHANISM_INFO for one mechanism type on the given slot.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetMechanismInfo(uint slotID, CKM type, ref CK_MECHANISM_INFO pInfo);
}
