// Part of the pkcs11net library (Net.Sf.Pkcs11) that this copy lacked, written again from its callers:
// Module, Slot, Token and TokenInfo. Loading the PKCS#11 module and every native call are handed on to the
// Pkcs11Interop package, which marshals for the platform it runs on.
using System;
using System.Linq;
using Net.Pkcs11Interop.Common;
using HL = Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Sf.Pkcs11
{
    /// <summary>A loaded and initialised PKCS#11 module (a token's driver library).</summary>
    public class Module
    {
        private readonly HL.IPkcs11Library m_library;

        internal HL.Pkcs11InteropFactories Factories { get; }

        private Module(HL.Pkcs11InteropFactories factories, HL.IPkcs11Library library)
        {
            Factories = factories;
            m_library = library;
        }

        /// <summary>Loads the module at path and calls C_Initialize.</summary>
        public static Module GetInstance(string path)
        {
            var factories = new HL.Pkcs11InteropFactories();
            return TokenException.Call(() => new Module(factories, factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, path, AppType.MultiThreaded)));
        }

        /// <summary>The slots, only those holding a token when tokenPresent is true.</summary>
        public Slot[] GetSlotList(bool tokenPresent)
        {
            return TokenException.Call(() => m_library.GetSlotList(tokenPresent ? SlotsType.WithTokenPresent : SlotsType.WithOrWithoutTokenPresent)
                .Select(s => new Slot(this, s)).ToArray());
        }

        /// <summary>Waits for a token to be inserted or removed; returns the slot it happened in, or null.</summary>
        public Slot WaitForSlotEvent(bool dontBlock)
        {
            return TokenException.Call(() =>
            {
                m_library.WaitForSlotEvent(dontBlock ? WaitType.NonBlocking : WaitType.Blocking, out bool occurred, out ulong slotId);
                return occurred ? GetSlotList(false).FirstOrDefault(s => s.Interop.SlotId == slotId) : null;
            });
        }
    }

    public class Slot
    {
        internal HL.ISlot Interop { get; }

        public Token Token { get; }

        internal Slot(Module module, HL.ISlot slot)
        {
            Interop = slot;
            Token = new Token(this);
        }
    }

    public class Token
    {
        internal Slot Slot { get; }

        internal Token(Slot slot)
        {
            Slot = slot;
        }

        public TokenInfo TokenInfo
        {
            get { return TokenException.Call(() => new TokenInfo(Slot.Interop.GetTokenInfo())); }
        }

        /// <summary>Opens a session on the token, read-write when readWrite is true.</summary>
        public Session OpenSession(bool readWrite)
        {
            return TokenException.Call(() => new Session(this, Slot.Interop.OpenSession(readWrite ? SessionType.ReadWrite : SessionType.ReadOnly)));
        }
    }

    public class TokenInfo
    {
        public string SerialNumber { get; }

        internal TokenInfo(HL.ITokenInfo info)
        {
            SerialNumber = info.SerialNumber;
        }
    }

    /// <summary>A PKCS#11 call that returned an error; ErrorCode is its CKR value.</summary>
    public class TokenException : Exception
    {
        public Wrapper.CKR ErrorCode { get; }

        public TokenException(Wrapper.CKR errorCode) : base("PKCS#11 error " + errorCode)
        {
            ErrorCode = errorCode;
        }

        /// <summary>Runs a Pkcs11Interop call and turns its PKCS#11 errors into TokenException.</summary>
        internal static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Pkcs11Exception ex)
            {
                throw new TokenException((Wrapper.CKR)(uint)ex.RV);
            }
        }

        internal static void Call(Action call)
        {
            Call(() => { call(); return 0; });
        }
    }
}
