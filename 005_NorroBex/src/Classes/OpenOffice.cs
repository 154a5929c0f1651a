using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Signs through the desktop's OpenOfficeSlot with a "openoffice" profile.
    /// </summary>
    public static class OpenOffice
    {
        public static Result SignOpenOffice(Assembly desktopAssembly, MemoryStream stream, string profile, string password, string filename, ref byte[] resBytes)
        {
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.OpenOfficeSlot", "openoffice", stream, profile, password, filename, false, ref resBytes);
        }
    }
}
