// Part of the pkcs11net library (Net.Sf.Pkcs11) that this copy lacked, written again from its callers:
// a session on a token (login, object search, signing and hashing), handed on to Pkcs11Interop.
// OpenEtokenFlash, GetEtokenLicense and SetEtokenLicense are extensions of one vendor's device (eToken)
// that a standard PKCS#11 module does not have: here they are plain stand-ins that report
// FUNCTION_NOT_SUPPORTED, so no licence ever comes from them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Net.Sf.Pkcs11.Objects;
using Net.Sf.Pkcs11.Wrapper;
using HL = Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Sf.Pkcs11
{
    public class Session : System.IDisposable
    {
        private readonly HL.ISession m_session;

        private readonly HL.Pkcs11InteropFactories m_factories;

        // Multi-part operations: the parts are collected and given to the token as one stream at the
        // final call, which runs C_SignInit/C_DigestInit, the updates and the final call on the token.
        private HL.IMechanism m_signMechanism;
        private PrivateKey m_signKey;
        private MemoryStream m_signParts;
        private HL.IMechanism m_digestMechanism;
        private MemoryStream m_digestParts;

        public Token Token { get; }

        internal Session(Token token, HL.ISession session)
        {
            Token = token;
            m_session = session;
            m_factories = token.Slot.Interop.Factories;
        }

        public void Login(UserType userType, string pin)
        {
            TokenException.Call(() => m_session.Login((Net.Pkcs11Interop.Common.CKU)(ulong)userType, pin));
        }

        public void FindObjectsInit(P11Attribute[] attributes)
        {
            TokenException.Call(() => m_session.FindObjectsInit(attributes.Select(a => a.ToInterop(m_factories.ObjectAttributeFactory)).ToList()));
        }

        /// <summary>Returns up to maxCount further objects of the search; an empty array when none are left.</summary>
        public P11Object[] FindObjects(int maxCount)
        {
            return TokenException.Call(() => m_session.FindObjects(maxCount).Select(h => P11Object.GetInstance(m_session, h)).ToArray());
        }

        public void FindObjectsFinal()
        {
            TokenException.Call(() => m_session.FindObjectsFinal());
        }

        public void SignInit(Mechanism mechanism, PrivateKey key)
        {
            m_signMechanism = Mechanism(mechanism);
            m_signKey = key;
            m_signParts = new MemoryStream();
        }

        public void SignUpdate(byte[] part)
        {
            Parts(m_signParts).Write(part, 0, part.Length);
        }

        public byte[] SignFinal()
        {
            MemoryStream parts = Parts(m_signParts);
            parts.Position = 0;
            m_signParts = null;
            return TokenException.Call(() => m_session.Sign(m_signMechanism, m_signKey.Handle, parts));
        }

        /// <summary>Signs data in one part with the operation SignInit started.</summary>
        public byte[] Sign(byte[] data)
        {
            Parts(m_signParts);
            m_signParts = null;
            return TokenException.Call(() => m_session.Sign(m_signMechanism, m_signKey.Handle, data));
        }

        public void DigestInit(Mechanism mechanism)
        {
            m_digestMechanism = Mechanism(mechanism);
            m_digestParts = new MemoryStream();
        }

        public void DigestUpdate(byte[] part)
        {
            Parts(m_digestParts).Write(part, 0, part.Length);
        }

        public byte[] DigestFinal()
        {
            MemoryStream parts = Parts(m_digestParts);
            parts.Position = 0;
            m_digestParts = null;
            return TokenException.Call(() => m_session.Digest(m_digestMechanism, parts));
        }

        /// <summary>Closes the session on the token (C_CloseSession).</summary>
        public void Dispose()
        {
            m_session.Dispose();
        }

        public void OpenEtokenFlash()
        {
            throw new TokenException(CKR.FUNCTION_NOT_SUPPORTED);
        }

        public string GetEtokenLicense()
        {
            throw new TokenException(CKR.FUNCTION_NOT_SUPPORTED);
        }

        public void SetEtokenLicense(string license)
        {
            throw new TokenException(CKR.FUNCTION_NOT_SUPPORTED);
        }

        private HL.IMechanism Mechanism(Mechanism mechanism)
        {
            return m_factories.MechanismFactory.Create((ulong)mechanism.Type);
        }

        /// <summary>The parts of an operation in progress; an update or final call without one is refused as the token would.</summary>
        private static MemoryStream Parts(MemoryStream parts)
        {
            if (parts == null)
            {
                throw new TokenException(CKR.OPERATION_NOT_INITIALIZED);
            }
            return parts;
        }
    }
}
