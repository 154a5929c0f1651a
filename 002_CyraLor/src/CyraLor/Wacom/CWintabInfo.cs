using System;
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Queries of the tablet driver (Wintab32.dll). Where no tablet driver is installed the
    /// library cannot be loaded: IsWintabAvailable gives false and the other queries throw.
    /// </summary>
    internal static class CWintabInfo
    {
        internal const uint WTI_DEFCONTEXT = 3;
        internal const uint WTI_DEFSYSCTX = 4;
        internal const uint WTI_DEVICES = 100;
        internal const uint CTX_DEVICE = 6;
        internal const uint DVC_NAME = 1;
        internal const uint DVC_ORIENTATION = 17;

        [DllImport("Wintab32.dll", CharSet = CharSet.Ansi)]
        internal static extern uint WTInfoA(uint wCategory, uint nIndex, IntPtr lpOutput);

        [DllImport("Wintab32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr WTOpenA(IntPtr hWnd, ref WintabLogContext lpLogCtx, bool fEnable);

        [DllImport("Wintab32.dll")]
        internal static extern bool WTClose(IntPtr hCtx);

        [DllImport("Wintab32.dll")]
        internal static extern bool WTPacket(IntPtr hCtx, uint wSerial, ref WintabPacket lpPkt);

        public static bool IsWintabAvailable()
        {
            try
            {
                return WTInfoA(0, 0, IntPtr.Zero) > 0;
            }
            catch (Exception)
            {
                // DllNotFoundException or EntryPointNotFoundException: no tablet driver.
                return false;
            }
        }

        /// <summary>
        /// Reads one item into a T; returns false when the driver has no such item.
        /// </summary>
        internal static bool Info<T>(uint category, uint index, out T value)
        {
            IntPtr buf = Marshal.AllocHGlobal(Math.Max(Marshal.SizeOf(typeof(T)), 1024));
            try
            {
                uint size = WTInfoA(category, index, buf);
                value = (T)Marshal.PtrToStructure(buf, typeof(T));
                return size > 0;
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        public static string GetDeviceInfo()
        {
            IntPtr buf = Marshal.AllocHGlobal(1024);
            try
            {
                WTInfoA(WTI_DEVICES, DVC_NAME, buf);
                return Marshal.PtrToStringAnsi(buf);
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        public static CWintabContext GetDefaultDigitizingContext(ECTXOptionValues options)
        {
            return GetDefaultContext(WTI_DEFCONTEXT, options);
        }

        public static CWintabContext GetDefaultSystemContext()
        {
            return GetDefaultContext(WTI_DEFSYSCTX, ECTXOptionValues.CXO_SYSTEM);
        }

        /// <summary>
        /// Gives null when the driver has no default context of that kind. Every packet field is
        /// asked for, in absolute mode, so packets match WintabPacket.
        /// </summary>
        private static CWintabContext GetDefaultContext(uint category, ECTXOptionValues options)
        {
            WintabLogContext lc;
            if (!Info(category, 0, out lc))
            {
                return null;
            }
            lc.lcOptions |= (uint)options;
            lc.lcPktData = (uint)EWintabPacketBit.PK_PKTBITS_ALL;
            lc.lcPktMode = 0;
            lc.lcMoveMask = (uint)EWintabPacketBit.PK_PKTBITS_ALL;
            return new CWintabContext(lc);
        }

        public static uint GetDefaultDeviceIndex()
        {
            uint device;
            Info(WTI_DEFCONTEXT, CTX_DEVICE, out device);
            return device;
        }

        /// <summary>
        /// The axis' maximum on the given device; a negative index means the default device.
        /// </summary>
        public static uint GetDeviceAxis(int devIndex, EAxisDimension dimension)
        {
            uint device = devIndex < 0 ? GetDefaultDeviceIndex() : (uint)devIndex;
            WintabAxis axis;
            Info(WTI_DEVICES + device, (uint)dimension, out axis);
            return (uint)axis.axMax;
        }

        /// <summary>
        /// Left-handed when the device reports its azimuth axis running backwards.
        /// </summary>
        public static void GetDeviceOrientation(out bool isLeftHanded)
        {
            WintabAxisArray axes;
            Info(WTI_DEVICES + GetDefaultDeviceIndex(), DVC_ORIENTATION, out axes);
            isLeftHanded = axes.array != null && axes.array[0].axMax < axes.array[0].axMin;
        }
    }
}
