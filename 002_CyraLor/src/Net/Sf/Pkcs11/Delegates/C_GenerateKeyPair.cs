/*
 * Generates a public and private key pair from the mechanism and two templates, each with its own
 * count; both new handles return by reference.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GenerateKeyPair(IntPtr hSession, ref CK_MECHANISM pMechanism, CK_ATTRIBUTE[] pPublicKeyTemplate, uint ulPublicKeyAttributeCount, CK_ATTRIBUTE[] pPrivateKeyTemplate, uint ulPrivateKeyAttributeCount, ref uint phPublicKey, ref uint phPrivateKey);
}
