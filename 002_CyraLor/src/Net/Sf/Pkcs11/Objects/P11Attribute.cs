// Part of the pkcs11net library (Net.Sf.Pkcs11) that this copy lacked, written again from its callers:
// the attributes Pkcs11Unit searches by or reads. Search attributes become Pkcs11Interop attributes.
using Net.Pkcs11Interop.HighLevelAPI.Factories;
using Net.Sf.Pkcs11.Wrapper;
using IObjectAttribute = Net.Pkcs11Interop.HighLevelAPI.IObjectAttribute;

namespace Net.Sf.Pkcs11.Objects
{
    /// <summary>An attribute of a token object: its CKA type and value.</summary>
    public abstract class P11Attribute
    {
        public uint Type { get; }

        protected P11Attribute(uint type)
        {
            Type = type;
        }

        internal abstract IObjectAttribute ToInterop(IObjectAttributeFactory factory);
    }

    /// <summary>An attribute whose value is a CK_ULONG.</summary>
    public class UIntAttribute : P11Attribute
    {
        public uint Value { get; }

        public UIntAttribute(uint type, uint value) : base(type)
        {
            Value = value;
        }

        internal override IObjectAttribute ToInterop(IObjectAttributeFactory factory)
        {
            return factory.Create((ulong)Type, (ulong)Value);
        }
    }

    /// <summary>An attribute whose value is a byte array; Encode returns the bytes as the token holds them.</summary>
    public class ByteArrayAttribute : P11Attribute
    {
        public byte[] Value { get; }

        public ByteArrayAttribute(uint type, byte[] value) : base(type)
        {
            Value = value;
        }

        public byte[] Encode()
        {
            return Value;
        }

        internal override IObjectAttribute ToInterop(IObjectAttributeFactory factory)
        {
            return factory.Create((ulong)Type, Value);
        }
    }

    /// <summary>An attribute whose value is a character array.</summary>
    public class CharArrayAttribute : P11Attribute
    {
        public char[] Value { get; }

        public CharArrayAttribute(uint type, char[] value) : base(type)
        {
            Value = value;
        }

        internal override IObjectAttribute ToInterop(IObjectAttributeFactory factory)
        {
            return factory.Create((ulong)Type, new string(Value));
        }
    }

    public class ObjectClassAttribute : UIntAttribute
    {
        public ObjectClassAttribute(CKO objectClass) : base((uint)CKA.CLASS, (uint)objectClass) { }
    }

    public class KeyTypeAttribute : UIntAttribute
    {
        public KeyTypeAttribute(CKK keyType) : base((uint)CKA.KEY_TYPE, (uint)keyType) { }
    }

    public class HardwareFeatureTypeAttribute : UIntAttribute
    {
        public HardwareFeatureTypeAttribute(uint featureType) : base((uint)CKA.HW_FEATURE_TYPE, featureType) { }
    }
}
