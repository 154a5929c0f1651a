/*
 * Puts an image or ink stamp into a PDF through the desktop's PdfImageSlot, with no certificate or
 * password. SignPDFImage builds a PDFImageProfileXML from the caller's values. Sign runs the slot
 * on the input stream with a fresh output stream and returns the bytes only on success.
 * PDF.SignInk_AtPosition also calls Sign directly with an ink profile it built.
 */
using System;
using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Image or ink stamp through the desktop's PdfImageSlot (no certificate).
    /// </summary>
    public static class PdfImage
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("PdfImage");

        public static Result SignPDFImage(Assembly desktopAssembly, MemoryStream pdfStream, string filename, string base64Image, string left, string top, string width, string height, string page, bool reverseCoordinates, bool isInk, ref byte[] resBytes)
        {
            try
            {
                object imageProfile = AssemblyLoader.Create(desktopAssembly, "CyraLor.PDFImageProfileXML");
                AssemblyLoader.Set(imageProfile, "base64Image", base64Image);
                AssemblyLoader.Set(imageProfile, "left", left);
                AssemblyLoader.Set(imageProfile, "top", top);
                AssemblyLoader.Set(imageProfile, "width", width);
                AssemblyLoader.Set(imageProfile, "height", height);
                AssemblyLoader.Set(imageProfile, "page", page);
                // These two flags are stored as bools; every other member here takes the caller's
                // string unchanged.
                AssemblyLoader.Set(imageProfile, "reverseCoordinates", reverseCoordinates);
                AssemblyLoader.Set(imageProfile, "isInk", isInk);
                return Sign(desktopAssembly, pdfStream, filename, imageProfile, ref resBytes);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        internal static Result Sign(Assembly desktopAssembly, MemoryStream pdfStream, string filename, object imageProfile, ref byte[] resBytes)
        {
            var output = new MemoryStream();
            // The profile object is passed straight to the constructor, so no profile name is
            // looked up.
            object slot = AssemblyLoader.Create(desktopAssembly, "CyraLor.slots.PdfImageSlot", filename, null, pdfStream, output, imageProfile, true);
            // Exceptions from creating or running the slot are not caught here; each caller
            // catches and logs them.
            Result res = AssemblyLoader.ToResult(AssemblyLoader.Call(slot, "TrySign"));
            if (res == Result.SUCCESS)
            {
                // On failure resBytes keeps whatever value the caller passed in.
                resBytes = output.ToArray();
            }
            return res;
        }
    }
}
