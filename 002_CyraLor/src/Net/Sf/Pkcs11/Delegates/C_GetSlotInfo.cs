/*
 * Fills CK_SLOT_INFO for the slot identified by slotID.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetSlotInfo(uint slotID, ref CK_SLOT_INFO pInfo);
}
