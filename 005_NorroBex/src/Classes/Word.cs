using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Signs through the desktop's WordSlot with a "word" profile.
    /// </summary>
    public static class Word
    {
        public static Result SignWord(Assembly desktopAssembly, MemoryStream stream, string profile, string password, string filename, ref byte[] resBytes)
        {
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.WordSlot", "word", stream, profile, password, filename, true, ref resBytes);
        }
    }
}
