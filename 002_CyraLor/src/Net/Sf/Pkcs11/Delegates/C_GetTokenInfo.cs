/*
 * Fills CK_TOKEN_INFO for the token in the given slot.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetTokenInfo(uint slotID, ref CK_TOKEN_INFO pInfo);
}
