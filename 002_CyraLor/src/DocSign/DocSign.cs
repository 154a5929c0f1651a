using System;
using System.IO;
using System.IO.Packaging;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace DocSign
{
    /// <summary>
    /// Signature levels. The profiles and screens spell several levels in two ways; each pair names
    /// the same level.
    /// </summary>
    public enum SIGLEVEL
    {
        None = 0,
        HANDWRITTEN = 1,
        XMLDsig = 2,
        XMLDSIG = XMLDsig,
        XAdES_BES = 3,
        XAdES_EPES = 4,
        XADES_EPES = XAdES_EPES,
        XAdES_T = 5,
        XADES_T = XAdES_T,
        XAdES_C = 6,
        XADES_C = XAdES_C,
        XAdES_X = 7,
        XADES_X = XAdES_X,
        XAdES_X_L = 8,
        XADES_X_L = XAdES_X_L
    }

    /// <summary>Parts of an XPS document that the signature also covers, so they cannot change afterwards.</summary>
    [Flags]
    public enum XpsRestrictions
    {
        None = 0,
        CoreMetadata = 1,
        Annotations = 2,
        SignatureOrigin = 4
    }

    public class WordClass
    {
        /// <summary>Where in the document the signature picture goes.</summary>
        public enum SIG_POS { FIRST, LAST }
    }

    /// <summary>
    /// A package signed in place: the signature part is written, and closing WorkingPackage writes
    /// the package back into the stream it was opened on.
    /// </summary>
    public class SignatureState
    {
        public Package WorkingPackage { get; set; }
        public Uri SignatureUri { get; set; }
    }

    /// <summary>
    /// Signs Office Open XML and XPS packages (Open Packaging Conventions digital signatures) and XML
    /// documents (enveloped XML-DSig), with XAdES qualifying properties for the XAdES levels.
    /// </summary>
    public class DocSign
    {
        private readonly bool replaceSignatures;

        public DocSign() : this(false) { }

        /// <param name="replaceSignatures">true removes the package's existing signatures before signing; false adds one more.</param>
        public DocSign(bool replaceSignatures)
        {
            this.replaceSignatures = replaceSignatures;
        }

        /// <summary>
        /// Signs the .docx in stream. The profile's picture (and the handwritten picture, when there is one)
        /// is placed at left/top (points from the page corner), width x height points, in a paragraph at
        /// the start or the end of the document.
        /// </summary>
        public SignatureState SignWord(Stream stream, X509Certificate2 cert, string imagePath, string comments, int left, int top, int width, int height,
            string handWrittenImagePath, SIGLEVEL level, string sigMethodUri, string tsaUrl, WordClass.SIG_POS position)
        {
            SignatureImages.AddToWord(stream, new[] { imagePath, handWrittenImagePath }, left, top, width, height, position == WordClass.SIG_POS.LAST);
            return OpcSignature.Sign(stream, cert, level, sigMethodUri, tsaUrl, comments, true, XpsRestrictions.None, null, false, replaceSignatures);
        }

        /// <summary>
        /// Signs the .xlsx in stream. The profile's picture covers the cells from column left, row top
        /// (0-based), width columns and height rows, on the named sheet (added when the workbook lacks it).
        /// </summary>
        public SignatureState SignExcel(Stream stream, X509Certificate2 cert, string imagePath, string comments, string spreadsheet, int left, int top, int width, int height,
            SIGLEVEL level, string sigMethodUri, string tsaUrl)
        {
            SignatureImages.AddToExcel(stream, imagePath, spreadsheet, left, top, width, height);
            return OpcSignature.Sign(stream, cert, level, sigMethodUri, tsaUrl, comments, true, XpsRestrictions.None, null, false, replaceSignatures);
        }

        /// <summary>Signs any Office Open XML package (.pptx, .docx, .xlsx) in stream.</summary>
        public SignatureState SignOpenXML(Stream stream, X509Certificate2 cert, SIGLEVEL level, string sigMethodUri, string tsaUrl)
        {
            return OpcSignature.Sign(stream, cert, level, sigMethodUri, tsaUrl, string.Empty, true, XpsRestrictions.None, null, false, replaceSignatures);
        }

        /// <summary>
        /// Signs the XPS package in stream. Intent and location go into a signed signature property.
        /// The signature value may be made again by the caller (see GetHashToResign).
        /// </summary>
        public SignatureState SignXPS(Stream stream, X509Certificate2 cert, SIGLEVEL level, string sigMethodUri, string tsaUrl, string intent, string location, XpsRestrictions restrictions)
        {
            return OpcSignature.Sign(stream, cert, level, sigMethodUri, tsaUrl, null, false, restrictions, new[] { intent, location }, true, replaceSignatures);
        }

        /// <summary>The signature part's stream, open for reading and writing, to make its signature value again.</summary>
        public Stream GetHashToResign(Package package, Uri signatureUri)
        {
            return package.GetPart(signatureUri).GetStream(FileMode.Open, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Makes an enveloped signature of the XML document and returns the ds:Signature element as
        /// text; the caller appends it to the document element.
        /// </summary>
        public string SignXML(string xml, X509Certificate2 cert, SIGLEVEL level, string sigMethodUri, string tsaUrl)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return OpcSignature.SignEnveloped(doc, cert, level, sigMethodUri, tsaUrl).OuterXml;
        }
    }
}
