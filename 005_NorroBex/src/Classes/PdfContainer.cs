using System;
using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Signs through the desktop's PdfContainerSlot with a "pdf envelope" profile. The container is
    /// signed with the pdf profile the envelope profile names, so the password goes to that one.
    /// </summary>
    public static class PdfContainer
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("PdfContainer");

        public static Result SignPDFContainer(Assembly desktopAssembly, MemoryStream stream, string profile, string password, string filename, ref byte[] resBytes)
        {
            try
            {
                object container = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.PDFContainerProfileXML", "GetPDFContainerProfile", profile);
                Result res = DesktopSlot.SetProfilePassword(desktopAssembly, (string)AssemblyLoader.Get(container, "pdfContainerProfile"), "pdf", password);
                if (res != Result.SUCCESS)
                {
                    return res;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.PROFILE_NOT_FOUND;
            }
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.PdfContainerSlot", null, stream, profile, password, filename, false, ref resBytes);
        }
    }
}
