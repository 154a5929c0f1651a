/*
 * Logs a CKU user type into the session with a PIN of ulPinLen bytes.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_Login(IntPtr hSession, CKU userType, byte[] pPin, uint ulPinLen);
}
