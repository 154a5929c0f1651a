/*
 * Lists the mechanisms of a slot; pulCount is the array size in and the count out.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetMechanismList(uint slotID, CKM[] pMechanismList, ref uint pulCount);
}
