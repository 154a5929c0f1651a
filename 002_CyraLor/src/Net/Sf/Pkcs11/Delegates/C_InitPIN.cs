/*
 * Sets a PIN from pPin, ulPinLen bytes long, within an open session.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_InitPIN(IntPtr hSession, byte[] pPin, uint ulPinLen);
}
