/*
 * Login user types stored as uint values: SO is 0 and USER is 1.
 */
namespace Net.Sf.Pkcs11
{
    public enum UserType : uint
    {
        SO = 0,
        USER = 1
    }
}
