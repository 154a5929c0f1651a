using System.IO;

namespace NorroBex.Exceptions
{
    /// <summary>
    /// Thrown by AssemblyLoader when the desktop application (CyraLor.exe) is neither beside
    /// NorroBex.dll nor at the registry's DesktopPath.
    /// </summary>
    public class DesktopNotFoundException : FileNotFoundException
    {
        public DesktopNotFoundException(string message, string fileName) : base(message, fileName)
        {
        }
    }
}
