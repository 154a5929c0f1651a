// Part of the pkcs11net library (Net.Sf.Pkcs11) that this copy lacked, written again from its callers:
// the token objects Pkcs11Unit finds (certificates, RSA and EC private keys, hardware features) and the
// mechanism it signs or hashes with. Objects are read from the token through Pkcs11Interop.
using System.Collections.Generic;
using Net.Sf.Pkcs11.Wrapper;
using HL = Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Sf.Pkcs11.Objects
{
    /// <summary>An object on the token, known by its handle in the session that found it.</summary>
    public class P11Object
    {
        internal HL.IObjectHandle Handle { get; }

        internal P11Object(HL.IObjectHandle handle)
        {
            Handle = handle;
        }

        /// <summary>Reads the object's class (and key or certificate type) and returns the matching object.</summary>
        internal static P11Object GetInstance(HL.ISession session, HL.IObjectHandle handle)
        {
            switch ((CKO)ReadUInt(session, handle, CKA.CLASS))
            {
                case CKO.PRIVATE_KEY:
                    switch ((CKK)ReadUInt(session, handle, CKA.KEY_TYPE))
                    {
                        case CKK.RSA:
                            return new RSAPrivateKey(handle, new ByteArrayAttribute((uint)CKA.MODULUS, ReadBytes(session, handle, CKA.MODULUS)));
                        case CKK.EC:
                            return new ECDSAPrivateKey(handle);
                    }
                    return new PrivateKey(handle);
                case CKO.PUBLIC_KEY:
                    return new PublicKey(handle);
                case CKO.CERTIFICATE:
                    // CKC_X_509 is 0; other certificate types stay plain objects.
                    if (ReadUInt(session, handle, CKA.CERTIFICATE_TYPE) == 0)
                    {
                        return new X509PublicKeyCertificate(handle, new ByteArrayAttribute((uint)CKA.VALUE, ReadBytes(session, handle, CKA.VALUE)),
                            new ByteArrayAttribute((uint)CKA.ID, ReadBytes(session, handle, CKA.ID)));
                    }
                    break;
                case CKO.HW_FEATURE:
                    return new HardwareFeature(handle);
            }
            return new P11Object(handle);
        }

        private static HL.IObjectAttribute Read(HL.ISession session, HL.IObjectHandle handle, CKA type)
        {
            return session.GetAttributeValue(handle, new List<ulong> { (ulong)type })[0];
        }

        private static uint ReadUInt(HL.ISession session, HL.IObjectHandle handle, CKA type)
        {
            return (uint)Read(session, handle, type).GetValueAsUlong();
        }

        private static byte[] ReadBytes(HL.ISession session, HL.IObjectHandle handle, CKA type)
        {
            return Read(session, handle, type).GetValueAsByteArray();
        }
    }

    public class PrivateKey : P11Object
    {
        internal PrivateKey(HL.IObjectHandle handle) : base(handle) { }
    }

    public class PublicKey : P11Object
    {
        internal PublicKey(HL.IObjectHandle handle) : base(handle) { }
    }

    public class RSAPrivateKey : PrivateKey
    {
        public ByteArrayAttribute Modulus { get; }

        internal RSAPrivateKey(HL.IObjectHandle handle, ByteArrayAttribute modulus) : base(handle)
        {
            Modulus = modulus;
        }
    }

    public class ECDSAPrivateKey : PrivateKey
    {
        internal ECDSAPrivateKey(HL.IObjectHandle handle) : base(handle) { }
    }

    public class X509PublicKeyCertificate : P11Object
    {
        /// <summary>The DER encoding of the certificate (CKA_VALUE).</summary>
        public ByteArrayAttribute Value { get; }

        /// <summary>The identifier the certificate shares with its key pair on the token (CKA_ID).</summary>
        public ByteArrayAttribute Id { get; }

        internal X509PublicKeyCertificate(HL.IObjectHandle handle, ByteArrayAttribute value, ByteArrayAttribute id) : base(handle)
        {
            Value = value;
            Id = id;
        }
    }

    /// <summary>
    /// A hardware feature object. UserRetries and HDDriveLetter are attributes of one vendor's device
    /// (eToken); this stand-in reads no vendor attribute, so they hold no value.
    /// </summary>
    public class HardwareFeature : P11Object
    {
        public UIntAttribute UserRetries { get; } = new UIntAttribute(0, 0);

        public CharArrayAttribute HDDriveLetter { get; } = new CharArrayAttribute(0, new char[0]);

        internal HardwareFeature(HL.IObjectHandle handle) : base(handle) { }
    }

    /// <summary>A mechanism without parameters.</summary>
    public class Mechanism
    {
        public CKM Type { get; }

        public Mechanism(CKM type)
        {
            Type = type;
        }
    }
}
