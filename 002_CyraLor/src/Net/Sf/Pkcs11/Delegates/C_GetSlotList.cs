/*
 * Lists slot IDs; when tokenPresent is true, only slots that hold a token are listed.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_GetSlotList(bool tokenPresent, uint[] pSlotList, ref uint pulCount);
}
