/*
 * Saves the current operation state of the session into a buffer, with its length by reference.
 */
namespace Net.Sf.Pkcs11.Delegates
{
    using Net.Sf.Pkcs11.Wrapper;
    using System;

    internal delegate CKR C_GetOperationState(IntPtr hSession, byte[] pOperationState, ref uint pulOperationStateLen);
}
