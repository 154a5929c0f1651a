using System;
using System.Runtime.InteropServices;

namespace CyraLor.Wacom
{

    /// <summary>
    /// Handle of an open Wintab context. Zero means no context.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HCTX
    {
        public IntPtr value;

        public HCTX(IntPtr handle)
        {
            value = handle;
        }

        public static implicit operator long(HCTX hctx)
        {
            return hctx.value.ToInt64();
        }
    }
}
