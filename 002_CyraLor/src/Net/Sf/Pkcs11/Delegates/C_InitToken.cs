/*
 * Initializes the token in a slot with a PIN and a label.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;

    internal delegate CKR C_InitToken(uint slotID, byte[] pPin, uint ulPinLen, byte[] pLabel);
}
