/*
 * Runs PDF jobs on the desktop's classes. There are signing jobs by named profile or by
 * certificate, free-text comments, a preview that saves the signature box the user places, and ink
 * signatures. Certificate-based signing finds the certificate in the user's store and sets its
 * password on the card first. It then builds an in-memory profile, which DesktopSlot.Sign uses
 * without lookup. Ink signing takes the box from a profile or from the caller, gets the points
 * from the pen pad and passes an image profile to PdfImage.Sign. FindCertificate, GetCsp and Int
 * are shared helpers; Detached.cs also calls the first two.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace NorroBex.Classes
{
    /// <summary>
    /// PDF jobs on the desktop's classes: PdfSlot (profile), PdfSlotEx (certificate and box given
    /// by the caller), PdfCommentSlot (free text), PdfImageSlot (ink) and PreviewForm2.
    /// </summary>
    public static class PDF
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("PDF");

        public static Result SignPDF(Assembly desktopAssembly, MemoryStream pdfStream, string profile, string password, string filename, ref byte[] resBytes)
        {
            return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.PdfSlot", "pdf", pdfStream, profile, password, filename, false, ref resBytes);
        }

        /// <summary>
        /// Signs with the certificate whose subject holds commonName (CurrentUser\My).
        /// </summary>
        public static Result SignPDFEx_ID(Assembly desktopAssembly, MemoryStream pdfStream, string base64Image, string left, string top, string width, string height, string commonName, string page, string visible, string digestAlg, string useTsa, string tsaServer, string password, string filename, ref byte[] resBytes)
        {
            // The thumbprint of the first matching certificate is passed on, and the overload
            // looks the certificate up again by that thumbprint.
            X509Certificate2 certificate = FindCertificate(X509FindType.FindBySubjectName, commonName);
            if (certificate == null)
            {
                return Result.CERTIFICATE_NOT_FOUND;
            }
            return SignPDFEx_Thumbprint(desktopAssembly, pdfStream, base64Image, left, top, width, height, certificate.Thumbprint, page, visible, digestAlg, useTsa, tsaServer, password, filename, ref resBytes);
        }

        /// <summary>
        /// PdfSlotEx takes digest and TSA from the first PDF profile; the certificate, box, page,
        /// visibility, password and image come from here.
        /// </summary>
        public static Result SignPDFEx_Thumbprint(Assembly desktopAssembly, MemoryStream pdfStream, string base64Image, string left, string top, string width, string height, string thumbprint, string page, string visible, string digestAlg, string useTsa, string tsaServer, string password, string filename, ref byte[] resBytes)
        {
            try
            {
                X509Certificate2 certificate = FindCertificate(X509FindType.FindByThumbprint, thumbprint);
                if (certificate == null)
                {
                    return Result.CERTIFICATE_NOT_FOUND;
                }
                // The password goes to the session cache and the card before the slot runs, and is
                // also stored on the profile below.
                if (!DesktopSlot.SetCertificatePassword(desktopAssembly, certificate.Thumbprint, GetCsp(certificate), password))
                {
                    return Result.PASSWORD_INCORRECT;
                }

                object profileXml = AssemblyLoader.Create(desktopAssembly, "CyraLor.PDFProfileXML");
                AssemblyLoader.Set(profileXml, "certificate", certificate.Thumbprint);
                AssemblyLoader.Set(profileXml, "left", left);
                AssemblyLoader.Set(profileXml, "top", top);
                AssemblyLoader.Set(profileXml, "width", width);
                AssemblyLoader.Set(profileXml, "height", height);
                AssemblyLoader.Set(profileXml, "page", page);
                AssemblyLoader.Set(profileXml, "visible", visible);
                AssemblyLoader.Set(profileXml, "password", password);
                // All box values stay as the caller's strings; none of them is parsed or checked
                // here.
                AssemblyLoader.Set(profileXml, "image", base64Image);

                // A null profile type makes DesktopSlot skip the profile check and use this object
                // as the profile.
                return DesktopSlot.Sign(desktopAssembly, "CyraLor.slots.PdfSlotEx", null, pdfStream, profileXml, null, filename, false, ref resBytes);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        public static Result AddFreeText(Assembly desktopAssembly, byte[] pdfBytes, Color penColor, int left, int top, int width, int height, int page, string text, int textSize, bool isLocked, out byte[] resBytes)
        {
            resBytes = null;
            try
            {
                object commentSlot = AssemblyLoader.Create(desktopAssembly, "CyraLor.slots.PdfCommentSlot");
                // The last entry is the out parameter for the result bytes. Reflection writes it
                // back into this array, which is why the array is kept and read after Invoke.
                object[] args = { pdfBytes, penColor, left, top, width, height, page, text, textSize, isLocked, null };
                // GetMethod finds public instance methods only, and this call does not go through
                // Unwrap. A failure inside AddFreeText therefore arrives as
                // TargetInvocationException and is caught below.
                bool added = (bool)commentSlot.GetType().GetMethod("AddFreeText").Invoke(commentSlot, args);
                resBytes = (byte[])args[10];
                return added ? Result.SUCCESS : Result.GENERAL_FAILURE;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        /// <summary>
        /// Shows the PDF in the desktop's preview with the profile's signature box; OK saves the
        /// box the user placed into the profile.
        /// </summary>
        public static Result PreviewPDF(Assembly desktopAssembly, byte[] pdfBytes, string profile)
        {
            // The preview loads from a path, so the bytes are written to a temporary file with a
            // unique name. The finally block deletes it whatever the outcome.
            string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            try
            {
                File.WriteAllBytes(tempFile, pdfBytes);
                object profileXml = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.PDFProfileXML", "GetPDFProfile", profile);
                var form = (Form)AssemblyLoader.Create(desktopAssembly, "CyraLor.PreviewForm2");
                AssemblyLoader.Call(form, "LoadFile", tempFile);
                AssemblyLoader.Set(form, "ImageLocation", AssemblyLoader.Get(profileXml, "image"));
                // Int parses the profile's stored strings, in the order left, top, width, height,
                // page.
                AssemblyLoader.Call(form, "SetPosition", Int(profileXml, "left"), Int(profileXml, "top"), Int(profileXml, "width"), Int(profileXml, "height"), Int(profileXml, "page"));
                AssemblyLoader.Call(form, "HideLoadButton");
                // ShowDialog blocks until the form closes; any result other than OK returns
                // ACTION_CANCELED and leaves the saved profile as it was.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return Result.ACTION_CANCELED;
                }

                // The box the user placed is written back as strings, the same form the profile
                // stores, and Save then persists it.
                AssemblyLoader.Set(profileXml, "left", AssemblyLoader.Get(form, "PictureLeft").ToString());
                AssemblyLoader.Set(profileXml, "top", AssemblyLoader.Get(form, "PictureTop").ToString());
                AssemblyLoader.Set(profileXml, "width", AssemblyLoader.Get(form, "PictureWidth").ToString());
                AssemblyLoader.Set(profileXml, "height", AssemblyLoader.Get(form, "PictureHeight").ToString());
                AssemblyLoader.Set(profileXml, "page", AssemblyLoader.Get(form, "PdfPage").ToString());
                AssemblyLoader.Call(profileXml, "Save");
                return Result.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
            finally
            {
                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Scribble at the signature box of the first PDF profile.
        /// </summary>
        public static Result SignInk(Assembly desktopAssembly, byte[] pdfBytes, Color penColor, ref byte[] resBytes)
        {
            try
            {
                // An empty list makes profiles[0] throw, and a null list fails the same way; both
                // end as GENERAL_FAILURE below.
                string[] profiles = (string[])AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.ProfileXML", "GetProfileNames", "pdf");
                object profileXml = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.PDFProfileXML", "GetPDFProfile", profiles[0]);
                return SignInk_AtPosition(desktopAssembly, pdfBytes, penColor, Int(profileXml, "left"), Int(profileXml, "top"), Int(profileXml, "width"), Int(profileXml, "height"), Int(profileXml, "page"), ref resBytes);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        /// <summary>
        /// Takes the scribble from the pen pad (the desktop's InkForm) and adds it as an ink
        /// annotation at the box.
        /// </summary>
        public static Result SignInk_AtPosition(Assembly desktopAssembly, byte[] pdfBytes, Color penColor, int left, int top, int width, int height, int page, ref byte[] resBytes)
        {
            try
            {
                // The box values are passed as floats. A null result means the pen pad gave no
                // ink, which is reported as ACTION_CANCELED.
                object inkPoints = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.slots.PdfImageSlot", "AcquireInk", (float)left, (float)top, (float)height, (float)width);
                if (inkPoints == null)
                {
                    return Result.ACTION_CANCELED;
                }

                object imageProfile = AssemblyLoader.Create(desktopAssembly, "CyraLor.PDFImageProfileXML");
                AssemblyLoader.Set(imageProfile, "inkPoints", inkPoints);
                AssemblyLoader.Set(imageProfile, "penColor", penColor);
                AssemblyLoader.Set(imageProfile, "isInk", true);
                AssemblyLoader.Set(imageProfile, "page", page.ToString());
                // PdfImage.Sign fills resBytes only when the slot reports success; its exceptions
                // are caught here.
                return PdfImage.Sign(desktopAssembly, pdfBytes.ToStream(), string.Empty, imageProfile, ref resBytes);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        /// <summary>
        /// Searches CurrentUser\My read-only, with validOnly false, so expired or untrusted
        /// certificates also match. It returns the first match, or null when none is found, and the
        /// store is closed in every case.
        /// </summary>
        internal static X509Certificate2 FindCertificate(X509FindType findType, string value)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection found = store.Certificates.Find(findType, value, false);
                return found.Count > 0 ? found[0] : null;
            }
            finally
            {
                store.Close();
            }
        }

        internal static string GetCsp(X509Certificate2 certificate)
        {
            try
            {
                // Keys that are not CSP keys give null and then an empty string. Reading
                // PrivateKey can also throw, for example when there is no usable key; that case
                // also returns an empty string.
                return (certificate.PrivateKey as System.Security.Cryptography.ICspAsymmetricAlgorithm)?.CspKeyContainerInfo.ProviderName ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static int Int(object profileXml, string field)
        {
            // Parsed as double and cast, so the fraction is cut toward zero: "12.7" gives 12 and
            // "-3.5" gives -3. double.Parse uses the current culture's decimal separator.
            return (int)double.Parse((string)AssemblyLoader.Get(profileXml, field));
        }
    }
}
