/*
 * PKCS#11 signature that closes all sessions on the given slot and returns CKR.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_CloseAllSessions(uint slotID);
}
