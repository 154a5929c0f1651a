using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Signs through the desktop's ExcelSlot with a "excel" profile.
    /// </summary>
    public static class Excel
    {
        public static Result SignExcel(Assembly desktopAssembly, MemoryStream stream, string profile, string password, string filename, ref byte[] resBytes)
        {
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.ExcelSlot", "excel", stream, profile, password, filename, true, ref resBytes);
        }
    }
}
