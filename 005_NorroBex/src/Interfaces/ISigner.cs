/*
 * Declares the members a COM client can call on the signer. Because the interface is dual, each
 * member is reachable both through its vtable slot and by name through IDispatch. About half the
 * members report a Result code, and several of them pass a byte array back through an out or ref
 * parameter. The signing members with Web in their names return one string and have no Result or
 * out parameter. The last few members return their value directly.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace NorroBex.Interfaces
{
    /// <summary>
    /// The COM interface of NorroBex.Signer: every public method of the class.
    /// </summary>
    [ComVisible(true)]
    [Guid("5E0B7C3A-2D41-4F8E-9A6C-71B2D4E8F013")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISigner
    {
        /// <summary>
        /// Member order fixes the vtable slots of a dual interface, so inserting, removing or
        /// reordering members breaks clients bound to the earlier layout unless the Guid changes as
        /// well.
        /// </summary>
        Result CheckAutomationLicense();
        Result CheckLicense();
        string GetRequestString();
        void SetLicense(string xml);
        Result PreviewPDF(byte[] pdfBytes, string profile);
        Result PreviewPDFWeb(string base64PDF, string profile);
        Result GetProfiles(string documentType, out string[] profilesList);
        Result Init();
        Result InitFrom(String path);
        bool CheckCtdUiClosed();
        Result AddFreeText(byte[] pdfBytes, Color penColor, int left, int top, int width, int height, int page, string text, int textSize, bool isLocked, out byte[] resBytes);
        /// <summary>
        /// resBytes is out, so the method supplies the array and callers need not allocate one.
        /// </summary>
        Result SignPDF(byte[] pdfBytes, string profile, string password, string filename, out byte[] resBytes);
        string SignPDFWeb(string base64Bytes, string profile, string password, string filename);
        string SelectCertificateID();
        string AddIDNumberToIkul(string base64EncodedXML, string idNumber);
        string SignPDFWebLink(string link, string profile, string password, string filename);
        /// <summary>
        /// Position, size and page arrive as strings here and in the other _ID, _Thumbprint and
        /// Image signing members, while AddFreeText and SignPDFInkAtPosition take them as ints.
        /// </summary>
        Result SignPDF_ID(byte[] pdfBytes, String commonName, String left, String top, String width, String height, String base64Image, String page, String visible, String password, String filename, out byte[] resBytes);
        string SignPDFWeb_ID(string base64Bytes, string commonName, string left, string top, string width, string height, string base64Image, string page, string visible, string password, string filename);
        Result SignPDF_Thumbprint(byte[] pdfBytes, string thumbprint, string left, string top, string width, string height, string base64Image, string page, string visible, string password, string filename, out byte[] resBytes);
        Result SignPDFImage(byte[] pdfBytes, byte[] image, string page, string left, string width, string height, string bottom, bool reverseCoordinates, string filename, bool isInk, out byte[] resBytes);
        Result SignPDFInk(byte[] pdfBytes, byte[] rgb, out byte[] resBytes);
        Result SignPDFInkAtPosition(byte[] pdfBytes, byte[] rgb, int left, int top, int width, int height, int page, out byte[] resBytes);
        /// <summary>
        /// SignPDFImage takes page, left, width, height and bottom, but this member takes page,
        /// left, top, width and height, so the two do not share a parameter list.
        /// </summary>
        string SignPDFWebImage(string base64Bytes, string base64Image, string page, string left, string top, string width, string height, bool reverseCoordinates, string filename, bool isInk);
        /// <summary>
        /// resBytes is ref here, unlike SignPDF's out, so it is marshalled both ways: the caller
        /// must pass an assigned variable (null is allowed) and may get back a different array.
        /// </summary>
        Result SignPDFContainer(byte[] pdfBytes, string profile, string password, string filename, ref byte[] resBytes);
        string SignPDFContainerWeb(string base64Bytes, string profile, string password, string filename);
        Result SignWord(byte[] wordBytes, string profile, string password, string filename, ref byte[] resBytes);
        string SignWordWeb(string base64Bytes, string profile, string password, string filename);
        Result SignExcel(byte[] excelBytes, string profile, string password, string filename, ref byte[] resBytes);
        string SignExcelWeb(string base64Bytes, string profile, string password, string filename);
        Result SignOpenOffice(byte[] openOfficeBytes, string profile, string password, string filename, ref byte[] resBytes);
        string SignOpenOfficeWeb(string base64Bytes, string profile, string password, string filename);
        Result StartFolderMonitoring(string rule, string password);
        Result StopFolderRule(string rule);
        Result SignDetached(byte[] detachedBytes, string profile, string password, string filename, out byte[] resBytes);
        Result SignDetached_ID(byte[] detachedBytes, string signaturePosition, string commonName, string digestAlg, string useTsa, string tsaServer, string password, string filename, out byte[] resBytes);
        string SignDetachedWeb(string base64Bytes, string profile, string password, string filename);
        /// <summary>
        /// commonName comes before signaturePosition here, the reverse of SignDetached_ID; both are
        /// strings, so a swap is not caught at compile time.
        /// </summary>
        string SignDetachedWeb_ID(string base64Bytes, string commonName, string signaturePosition, string digestAlg, string useTsa, string tsaServer, string password, string filename);
        Result DetachedVerify(byte[] content, byte[] signature, bool verifySigner, out bool signatureValid, out bool signerValid, out string signerSubject);
        string AddSigningTime(string base64Bytes, string date);
        string GetCardInfo(string idNumber, string PIN);
        void SaveFileWeb(string base64Bytes);
        string OpenFileWeb();
        string GetVersion();
        /// <summary>
        /// These members return their value directly, with no Result code to check.
        /// </summary>
        string[] GetPDFSigners(byte[] fileBytes);
        int GetNumOfScribbles(byte[] fileBytes);
        byte[] ConvertTiffToPDF(byte[] tiff);
    }
}
