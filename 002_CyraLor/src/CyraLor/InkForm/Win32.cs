/*
 * Declares the user32 mouse_event call and its flag values, which the ink form uses to press and
 * release the left button.
 */
using System;
using System.Runtime.InteropServices;

namespace CyraLor.InkForm
{
  public class Win32
  {
    [DllImport("user32.dll")]
    public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

    [Flags]
    public enum MouseEventFlags
    {
      LEFTDOWN = 0x00000002,
      LEFTUP = 0x00000004,
      MIDDLEDOWN = 0x00000020,
      MIDDLEUP = 0x00000040,
      MOVE = 0x00000001,
      ABSOLUTE = 0x00008000,
      RIGHTDOWN = 0x00000008,
      RIGHTUP = 0x00000010
    }
  }
}
