/*
 * Generates a secret key from the mechanism and template; its handle returns through phKey.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GenerateKey(IntPtr hSession, ref CK_MECHANISM pMechanism, CK_ATTRIBUTE[] pTemplate, uint ulCount, ref uint phKey);
}
