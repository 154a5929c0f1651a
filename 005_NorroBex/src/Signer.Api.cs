using NorroBex.Classes;
using NorroBex.Classes.Encryption;
using NorroBex.Exceptions;
using NorroBex.Interfaces;
using NLog;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace NorroBex
{
    public partial class Signer: ISigner
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Signer");

        private Func<bool> IsEvaluation;
        private Func<bool> CanSign;
        private Action Update;
        private Func<LicenseTypeStatus> GetLicenseTypeStatus;
        private Delegate Instance;
        private Func<string> GetSystemInfo;
        private Func<string, string, string, bool> ApplyNewLicense;
        private Func<string, string[]> GetProfileNames;
        private Func<string> _GetVersion;
        private Func<byte[], string[]> GetSigners;
        private Func<byte[], int> _GetNumOfScribbles;
        private Func<byte[], byte[]> _ConvertTiffToPDF;

        private Assembly desktopAssembly { get; set; }

        [FlagsAttribute]
        internal enum LicenseTypeStatus : uint
        {
            EVALUATION = 0, BASIC = 1, PROFESSIONAL = 2, AUTOMATION = 4, ALLCERTS = 7, BASIC_ALL_CERTS = 9, PROFESSIONAL_ALL_CERTS = 10, AUTOMATION_ALL_CERTS = 12, EXPIRED = 128, DEACTIVATED = 192
        }

        public Result CheckAutomationLicense() {
            logger.Trace("Check automation license.");
            try {
                Instance.DynamicInvoke();
                logger.Debug("License instance acquired.");

                LicenseTypeStatus licenseType = this.GetLicenseTypeStatus();
                logger.Debug($"Signer License type: {licenseType}");
                if (licenseType != LicenseTypeStatus.AUTOMATION && licenseType != LicenseTypeStatus.EVALUATION) {
                    logger.Error($"Signer License type: {licenseType}. License does not permit automation.");
                    return Result.INSUFFICIENT_LICENSE;
                }

                if (!CanSign()) {
                    logger.Error("Signer License: Cannot sign");
                    return Result.INSUFFICIENT_LICENSE;
                }

                if (licenseType == LicenseTypeStatus.AUTOMATION) {
                    logger.Debug("License permits automation.");
                } else if (licenseType == LicenseTypeStatus.EVALUATION) {
                    logger.Debug("Evaluation license.");
                    if (DateTime.Today > new DateTime(2025,12,23) ) {
                        logger.Error("Cannot use trial license with the Velladex trust certificates chain for signing");
                        return Result.INSUFFICIENT_LICENSE;
                    }
                }
                return Result.SUCCESS;
            } catch (Exception ex) {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        public Result CheckLicense() {
            logger.Trace("Check license.");
            try {
                Instance.DynamicInvoke();
                logger.Debug("License instance acquired.");

                LicenseTypeStatus licenseType = this.GetLicenseTypeStatus();
                logger.Debug($"Signer License type: {licenseType}");
                const LicenseTypeStatus signerLicense = LicenseTypeStatus.AUTOMATION | LicenseTypeStatus.PROFESSIONAL | LicenseTypeStatus.EVALUATION;
                if ((licenseType & signerLicense) == 0) {
                    logger.Error($"Signer License type: {licenseType}. License does not permit signing.");
                    return Result.INSUFFICIENT_LICENSE;
                }

                if (!CanSign()) {
                    logger.Error("Signer License: Cannot sign");
                    return Result.INSUFFICIENT_LICENSE;
                }

                if ((licenseType & LicenseTypeStatus.AUTOMATION) > 0) {
                    logger.Debug("License permits automation.");
                } else if ((licenseType & LicenseTypeStatus.PROFESSIONAL) > 0) {
                    logger.Debug("License permits signing.");
                } else if ((licenseType & LicenseTypeStatus.EVALUATION) > 0) {
                    logger.Debug("Evaluation license.");
                }
                return Result.SUCCESS;
            } catch (Exception ex) {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        public string GetRequestString() {
            logger.Trace("GetRequestString");
            return GetSystemInfo();
        }

        public void SetLicense(string xml) {
            logger.Trace("SetLicense");
            try {
                if (string.IsNullOrEmpty(xml?.Trim())) {
                    logger.Debug("Empty XML provided.");
                    return;
                }

                logger.Debug("Loading license.");
                if (this.Instance.DynamicInvoke() != null) {
                    logger.Debug($"License Instance is not empty");
                    this.ApplyNewLicense(xml, null, null);
                } else {
                    logger.Error("Could not create license object.");
                }
            } catch (Exception ex) {
                logger.Error(ex);
            }
        }

        public Result PreviewPDF([In] byte[] pdfBytes, [In] string profile) {
            logger.Trace("PreviewPDF");
            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }
            retVal = PDF.PreviewPDF(this.desktopAssembly, pdfBytes, profile);
            logger.Debug("Result: " + retVal);
            return retVal;
        }

        public Result PreviewPDFWeb([In] string base64PDF, [In] string profile) {
            logger.Trace("PreviewPDFWeb");
            Result retVal = this.CheckAutomationLicense();
            logger.Debug("Automation license check: " + retVal);
            if (retVal != Result.SUCCESS) {
                return retVal;
            }

            var pdfBytes = Convert.FromBase64String(base64PDF);
            retVal = PDF.PreviewPDF(this.desktopAssembly, pdfBytes, profile);
            logger.Debug("PreviewPDF result: " + retVal);
            return retVal;
        }

        /// <summary>
        /// Get the list of profile names of a given document type.
        /// </summary>
        /// <param name="documentType">Profile type: Word/ Excel/ Powerpoint/ Open Document/ PDF/ Outlook/ Binary.</param>
        public Result GetProfiles([In] string documentType, out string[] profilesList) {
            logger.Trace("GetProfiles");
            profilesList = this.GetProfileNames(documentType);
            return Result.SUCCESS;
        }

        /// <summary>
        /// Load desktop client and configuration files to application folder.
        /// </summary>
        public Result Init() {
            Log.Init();
            logger.Debug("Init");

            Result result;
            try {
                this.desktopAssembly = AssemblyLoader.LoadVelladexTrustAssembly(out result);
                InitMethods(this.desktopAssembly);
            } catch (Exception ex) {
                Log.WriteLog(ex);
                logger.Error(ex);
                result = Result.LICENSE_NOT_ACTIVATED;
            }

            logger.Debug($"Init result: {result}");
            return result;
        }

        /// <summary>
        /// Loads and initializes all needed methods for extension usage.
        /// </summary>
        private void InitMethods(Assembly desktopAssembly) {
            logger.Debug("Initializing methods.");
            try {
                //Get needed types
                Type CLicenseType = desktopAssembly.GetType("CyraLor.CLicense");
                Type ProfileXMLType = desktopAssembly.GetType("CyraLor.classes.ProfileXML");
                Type CTVersionType = desktopAssembly.GetType("CyraLor.classes.CTVersion");
                Type CryptoBouncyType = desktopAssembly.GetType("CyraLor.classes.CryptoBouncy");

                //Instance
                MethodInfo instanceMethod = CLicenseType.GetMethod("Instance");
                var methodType = typeof(Func<>).MakeGenericType(instanceMethod.ReturnType);
                Instance = Delegate.CreateDelegate(methodType, CLicenseType, "Instance");
                logger.Debug("Loading license instance...");
                var instance = Instance.DynamicInvoke();
                logger.Debug("License instance acquired.");

                //Convert our types to delegates.
                this.IsEvaluation = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), instance, "IsEvaluation");
                this.CanSign = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), instance, "CanSign");
                this.Update = (Action)Delegate.CreateDelegate(typeof(Action), instance, "Update");

                //The desktop returns its own LicenseTypeStatus (same uint values); Mono cannot bind that to ours, so it is converted.
                MethodInfo anyLicenseType = instance.GetType().GetMethod("GetAnyLicenseType");
                this.GetLicenseTypeStatus = () => (LicenseTypeStatus)Convert.ToUInt32(anyLicenseType.Invoke(instance, null));
                this.GetSystemInfo = (Func<string>)Delegate.CreateDelegate(typeof(Func<string>), instance, "GetSystemInfo");
                this.ApplyNewLicense = (Func<string, string, string, bool>)Delegate.CreateDelegate(typeof(Func<string, string, string, bool>), instance, "ApplyNewLicense");

                this.GetProfileNames = (Func<string, string[]>)Delegate.CreateDelegate(typeof(Func<string, string[]>), ProfileXMLType, "GetProfileNames");
                this._GetVersion = (Func<string>)Delegate.CreateDelegate(typeof(Func<string>), CTVersionType, "GetVersion");
                this.GetSigners = (Func<byte[], string[]>)Delegate.CreateDelegate(typeof(Func<byte[], string[]>), CryptoBouncyType, "GetSigners");
                this._GetNumOfScribbles = (Func<byte[], int>)Delegate.CreateDelegate(typeof(Func<byte[], int>), CryptoBouncyType, "GetNumOfScribbles");
                this._ConvertTiffToPDF = (Func<byte[], byte[]>)Delegate.CreateDelegate(typeof(Func<byte[], byte[]>), CryptoBouncyType, "ConvertTiffToPDF");
            } catch (Exception ex) {
                logger.Error("Failed to intialize methods", ex);
            }
        }

        /// <summary>
        /// Loads and initializes the desktop client from configured location.
        /// </summary>
        public Result InitFrom(String path) {
            Log.Init();
            logger.Trace("InitFrom");
            Result result;
            try {
                Directory.SetCurrentDirectory(new FileInfo(path).DirectoryName);
                this.desktopAssembly = AssemblyLoader.LoadVelladexTrustAssembly(path, out result);
                InitMethods(this.desktopAssembly);
            } catch (Exception ex) {
                logger.Error(ex);
                result = Result.LICENSE_NOT_ACTIVATED;
            }

            logger.Debug($"Init result: {result}");

            if (this.desktopAssembly != null) {
                logger.Debug("Init operation completed, desktop assembly is loaded");
            } else {
                logger.Error("Init operation completed, desktop assembly is not loaded");
            }
            return result;
        }

        public bool CheckCtdUiClosed() {
            //we don't care, not needed for web enabled
            return true;
        }

        public Result AddFreeText(byte[] pdfBytes, Color penColor, int left, int top, int width, int height, int page, string text, int textSize, bool isLocked, out byte[] resBytes) {
            logger.Trace("AddFreeText");
            return PDF.AddFreeText(this.desktopAssembly, pdfBytes, penColor, left, top, width, height, page, text, textSize, isLocked, out resBytes);
        }

        /// <summary>
        /// Sign PDF document using profile and password if needed
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes </param>
        /// <param name="profile">profile to sign document </param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value  </param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDF([In] byte[] pdfBytes, [In] string profile, [In] string password, [In] string filename, out byte[] resBytes) {
            logger.Trace("SignPDF called, filename: " + filename + ", profile: " + profile );
            resBytes = null;
            
            logger.Debug("ConvertToPdfExtension full name: " + Assembly.GetCallingAssembly().FullName);
            if (Assembly.GetCallingAssembly().FullName == @"ConvertToPdfExtension, Version=1.0.0.0, Culture=neutral, PublicKeyToken=14ad9f25884905ca") {
                if (this.CheckLicense() != Result.SUCCESS) {
                    return Result.INSUFFICIENT_LICENSE;
                }
            } else {
                if (this.CheckAutomationLicense() != Result.SUCCESS) {
                    return Result.INSUFFICIENT_LICENSE;
                }
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (MemoryStream pdfStream = pdfBytes.ToStream()) {
                Result res = PDF.SignPDF(this.desktopAssembly, pdfStream, profile, password, filename, ref resBytes);
                logger.Debug($"SignPDf result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign base64 encrypted PDF files. Used in online signing (browser,web) with profile and password
        /// </summary>
        /// <param name="base64Bytes">PDF file as bytes </param>
        /// <param name="profile">profile to sign document </param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>resulting signed base64 encrypted file</returns>        
        public string SignPDFWeb(string base64Bytes, string profile, string password, string filename) {
            logger.Trace("SignPDFWeb webenabled");
            logger.Debug("Filename: " + filename);
            byte[] resBytes = null;

            byte[] pdfBytes = Convert.FromBase64String(base64Bytes);
            Result res = this.SignPDF(pdfBytes, profile, password, filename, out resBytes);

            if (res != Result.SUCCESS) {
                logger.Error(res.ToString());
                throw new Exception(res.ToString());
            }

            logger.Debug($"Result byte length: {resBytes.Length}");
            return resBytes.ToBase64();
        }


        public string SelectCertificateID() {
            logger.Trace("SelectCertificateID");
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { throw new Exception(Result.INSUFFICIENT_LICENSE.ToString()); }

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.MaxAllowed);

            X509Certificate2Collection certificates = new X509Certificate2Collection();
            foreach (X509Certificate2 cert in store.Certificates) {
                if (cert.Issuer.ToLower().Contains("velladex")) {
                    certificates.Add(cert);
                }
            }

            X509Certificate2Collection chosenCertificates = X509Certificate2UI.SelectFromCollection(certificates, "Please choose a certificate", "Please choose a certificate", X509SelectionFlag.SingleSelection);
            if (chosenCertificates == null || chosenCertificates.Count == 0) {
                logger.Debug("Certificate was not selected.");
                return string.Empty;
            }
            string subject = chosenCertificates[0].Subject;
            string id = string.Empty;
            var match = Regex.Match(subject, "SERIALNUMBER=01-([0-9]*)");
            if (match.Groups.Count > 1) {
                id = match.Groups[1].Value;
                return id;
            }

            match = Regex.Match(subject, "SERIALNUMBER=([0-9]*)");
            if (match.Groups.Count > 1) {
                id = match.Groups[1].Value;
                return id;
            }

            return id;
        }

        public string AddIDNumberToIkul(string base64EncodedXML, string idNumber) {
            logger.Trace("AddIDNumberToIkul");
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { throw new Exception(Result.INSUFFICIENT_LICENSE.ToString()); }

            MemoryStream xmlStream = null;
            try {
                xmlStream = new MemoryStream(Convert.FromBase64String(base64EncodedXML));
            } catch (Exception ex) {
                logger.Error($"Failed to decode XML file.", ex);
                return string.Empty;
            }

            XmlDocument xdoc = new XmlDocument();
            try {
                xdoc.Load(xmlStream);
            } catch (Exception ex) {
                logger.Error("Failed to load XML file.", ex);
            }

            XmlNodeList nodeList = xdoc.GetElementsByTagName("IKUL");
            if (nodeList.Count == 0) {
                logger.Error("No IKUL tag in XML");
                return string.Empty;
            }
            //Problematic chars are red symbols: CR (Carriage Return), NL (Newline)
            string tagIKUL = nodeList[0].InnerXml.Trim(new[] {'\r', '\n'}).TrimStart();
            string updatedTagIKUL = string.Empty;
            updatedTagIKUL += tagIKUL.Substring(0, 141);
            updatedTagIKUL += idNumber.PadLeft(16, '0');
            updatedTagIKUL += tagIKUL.Substring(157);

            nodeList[0].InnerXml = updatedTagIKUL;
            return Convert.ToBase64String(Encoding.GetEncoding(1255).GetBytes(xdoc.OuterXml));
        }

        /// <summary>
        /// Sign PDF document located remote using external URL with profile and password
        /// </summary>
        /// <param name="link">full WEB address to remote PDF document</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>resulting signed base64 encrypted file</returns>
        public string SignPDFWebLink(string link, string profile, string password, string filename) {
            logger.Trace("SignPDFWebLink webenabled");
            logger.Debug("filename" + filename);
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            string tempfile = Path.GetTempFileName();
            var base64BytesResult = string.Empty;
            using (var wc = new WebClient()) {
                try {
                    wc.DownloadFile(link, tempfile);
                    base64BytesResult = Convert.ToBase64String(File.ReadAllBytes(tempfile));
                } catch (Exception ex) {
                    logger.Error(ex);
                    throw new Exception(Result.DOWNLOAD_FAILED.ToString());
                } finally {
                    File.Delete(tempfile);
                }
            }

            return this.SignPDFWeb(base64BytesResult, profile, password, filename);
        }

        /// <summary>
        /// Sign PDF document using profile and password and path to unlock image
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes</param>
        /// <param name="commonName">required ID to sign document </param>
        /// <param name="left">image left position on page - positon in pixels on screen image from left side</param>
        /// <param name="top">image top position on page - positon in pixels on screen image from top</param>
        /// <param name="width">image width on screen in pixels</param>
        /// <param name="height">image height on screen in pixels</param>
        /// <param name="base64Image">path to unlock image as base64 encoded string </param>
        /// <param name="page">page to add image 1.. 0 - means all pages. Negative value checks if the signature visible on _ACTIVE_DOCUMENT (found in text NEGATIVE_PAGE), adds visitbility of signature, signs and removes visibility of signature</param>
        /// <param name="visible">if image is visible on page then set to "1" else "0"</param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value </param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDF_ID(byte[] pdfBytes, String commonName, String left, String top, String width, String height, String base64Image, String page, String visible, String password, String filename, out byte[] resBytes) {
            logger.Debug("SignPDF_ID, CommonName: " + commonName + ", Filename: " + filename);
            resBytes = null;

            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var pdfStream = pdfBytes.ToStream()) {
                //This method acts based on CommonName in the fifth parameter
                Result res = PDF.SignPDFEx_ID(this.desktopAssembly, pdfStream, base64Image, left, top, width, height, commonName, page, visible, "SHA256", "0", string.Empty, password, filename, ref resBytes);
                logger.Debug($"Result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign base64 encrypted PDF files. Used in online signing (browser, web) with profile and password
        /// </summary>
        public string SignPDFWeb_ID(string base64Bytes, string commonName, string left, string top, string width, string height, string base64Image, string page, string visible, string password, string filename) {
            logger.Debug("SignPDFWeb_ID webenabled, CommonName: " + commonName + ", Filename: " + filename);
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            var pdfBytes = base64Bytes.FromBase64();
            byte[] resBytes;
            Result res = this.SignPDF_ID(pdfBytes, commonName, left, top, width, height, base64Image, page, visible, password, filename, out resBytes);
            logger.Debug($"Result: {res}");
            if (res != Result.SUCCESS) {
                throw new Exception(res.ToString());
            }

            return Convert.ToBase64String(resBytes);
        }

        /// <summary>
        /// Sign PDF document using profile and password and path to unlock image
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes</param>
        /// <param name="thumbprint">estamp thumbprint from MY location</param>
        /// <param name="left">image left position on page - positon in pixels on screen image from left side</param>
        /// <param name="top">image top position on page - positon in pixels on screen image from top</param>
        /// <param name="width">image width on screen in pixels</param>
        /// <param name="height">image height on screen in pixels</param>
        /// <param name="base64Image">path to unlock image as base64 encoded string </param>
        /// <param name="page">page to add image 1.. 0 - means all pages. Negative value checks if the signature visible on _ACTIVE_DOCUMENT (found in text NEGATIVE_PAGE), adds visitbility of signature, signs and removes visibility of signature</param>
        /// <param name="visible">if image is visible on page then set to "1" else "0"</param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value </param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDF_Thumbprint([In]byte[] pdfBytes, [In]string thumbprint, [In]string left, [In]string top, [In] string width, [In] string height, [In] string base64Image, [In] string page, [In] string visible, [In] string password, [In] string filename, out byte[] resBytes) {
            logger.Debug("SignPDF_Thumbprint, Thumbprint: " + thumbprint + ", filename: " + filename);
            resBytes = null;

            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var pdfStream = pdfBytes.ToStream()) {
                //This method acts based on Thumbprint found in the fifth parameter
                Result res = PDF.SignPDFEx_Thumbprint(this.desktopAssembly, pdfStream, base64Image, left, top, width, height, thumbprint, page, visible, "SHA256", "0", string.Empty, password, filename, ref resBytes);
                logger.Debug(res.ToString());
                return res;
            }
        }

        /// <summary>
        /// Sign PDF document using profile and password and path to unlock image
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes</param>
        /// <param name="image">image to place signature as bytes array</param>
        /// <param name="page">page to add image 1.. 0 - means all pages. Negated value checks if the signature visible on _ACTIVE_DOCUMENT (found in text NEGATED_PAGE), adds visitbility of signature, signs and removes visibility of signature</param>
        /// <param name="left">image left position on page - positon in pixels on screen image from left side</param>
        /// <param name="width">image width on screen in pixels</param>
        /// <param name="height">image height on screen in pixels</param>
        /// <param name="bottom">image bottom position on page - positon in pixels on screen image from bottom - in case if reverseCoordinates is set to false </param>
        /// <param name="reverseCoordinates">if set to true then bottom position calculated as top vs. bottom using forumla pageheight - top </param>
        /// <param name="filename">original file name, could be set to any value </param>
        /// <param name="isInk">is ink signature</param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDFImage([In]byte[] pdfBytes, [In]byte[] image, [In]string page, [In]string left, [In]string width, [In]string height, [In]string bottom, [In] bool reverseCoordinates, [In]string filename, [In]bool isInk, out byte[] resBytes) {
            logger.Trace("SignPDFImage");
            resBytes = null;

            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var pdfStream = pdfBytes.ToStream()) {
                Result res = PdfImage.SignPDFImage(this.desktopAssembly, pdfStream, filename, image.ToBase64(), left, bottom, width, height, page, reverseCoordinates, isInk, ref resBytes);
                logger.Debug($"Result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign PDF documet with scribble signature on predefined positions.
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes</param>
        /// <param name="rgb">color of signarure as bytes array</param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDFInk([In]byte[] pdfBytes, [In]byte[] rgb, out byte[] resBytes) {
            logger.Trace("SignPDF_Ink");
            resBytes = null;
            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) { return Result.INSUFFICIENT_LICENSE; }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            Color color = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
            Result res = PDF.SignInk(this.desktopAssembly, pdfBytes, color, ref resBytes);
            logger.Debug(res.ToString());
            return res;
        }

        /// <summary>
        /// Sign PDF documet with scribble signature on exact position.
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes</param>
        /// <param name="rgb">color of signarure as bytes array</param>
        /// <param name="left">left signature position</param>
        /// <param name="top">top signature position</param>
        /// <param name="width">width of signature in pixels</param>
        /// <param name="height">height of signature in pixels</param>
        /// <param name="page">page number</param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        public Result SignPDFInkAtPosition([In]byte[] pdfBytes, [In]byte[] rgb, int left, int top, int width, int height, int page, out byte[] resBytes) {
            logger.Trace("SignPDF_InkAtPosition");
            resBytes = null;
            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) { return Result.INSUFFICIENT_LICENSE; }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            Color color = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
            Result res = PDF.SignInk_AtPosition(this.desktopAssembly, pdfBytes, color, left, top, width, height, page, ref resBytes);
            logger.Debug(res.ToString());
            return res;
        }

        /// <summary>
        /// Sign base64 encrypted PDF files. Used in online signing (browser,web) with profile and password
        /// </summary>
        /// <param name="base64Bytes">PDF file as base64 string</param>
        /// <param name="base64Image">path to unlock image as base64 encoded string</param>
        /// <param name="page">page to add image 1.. 0 - means all pages. Negative value checks if the signature visible on _ACTIVE_DOCUMENT (found in text NEGATIVE_PAGE), adds visitbility of signature, signs and removes visibility of signature</param>
        /// <param name="left">image left position on page - positon in pixels on screen image from left side</param>
        /// <param name="top">image top position on page - positon in pixels on screen image from top</param>
        /// <param name="width">image width on screen in pixels</param>
        /// <param name="height">image height on screen in pixels</param>
        /// <param name="reverseCoordinates">if set to true then bottom position calculated as top vs. bottom using forumla pageheight - top </param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <param name="isInk">is ink signature</param>
        /// <returns>base64 encrypted resulting signed file</returns>
        public string SignPDFWebImage([In]string base64Bytes, [In]string base64Image, [In]string page, [In]string left, [In]string top, [In]string width, [In]string height, [In] bool reverseCoordinates, [In]string filename, [In]bool isInk) {
            logger.Trace("SignPDFWebImage webenabled, filename: " + filename);

            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            if (!this.CheckCtdUiClosed()) { return string.Empty; }

            byte[] resBytes = null;
            using (var pdfstream = base64Bytes.FromBase64().ToStream()) {
                Result res = PdfImage.SignPDFImage(this.desktopAssembly, pdfstream, filename, base64Image, left, top, width, height, page, reverseCoordinates, isInk, ref resBytes);
                logger.Debug($"Result: {res}");
                if (res != Result.SUCCESS) {
                    throw new Exception(res.ToString());
                }

                logger.Debug($"Result bytes length: {resBytes.Length}");
                return resBytes.ToBase64();
            }
        }

        /// <summary>
        /// Sign PDF document using profile and password supplied in container with number and status of all PDF files signatures
        /// </summary>
        /// <param name="pdfBytes">PDF file as bytes </param>
        /// <param name="profile">profile to sign document </param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value </param>
        /// <param name="resBytes">resulting signed file as bytes array</param>
        /// <returns>resulting result code</returns>        
        public Result SignPDFContainer(byte[] pdfBytes, string profile, string password, string filename, ref byte[] resBytes) {
            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var pdfStream = pdfBytes.ToStream()) {
                Result res = PdfContainer.SignPDFContainer(this.desktopAssembly, pdfStream, profile, password, filename, ref resBytes);
                logger.Debug($"Result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign supplied document using profile and password and path to unlock image
        /// </summary>
        /// <param name="base64Bytes">base64 encoded document</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open PDF document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>Containe with all signatures file as base64</returns>        
        public string SignPDFContainerWeb(string base64Bytes, string profile, string password, string filename) {
            logger.Trace("SignPDFContainerWeb web enabled");
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            if (!this.CheckCtdUiClosed()) { return string.Empty; }

            byte[] resBytes = null;
            using (var pdfstream = base64Bytes.FromBase64().ToStream()) {
                Result res = PdfContainer.SignPDFContainer(this.desktopAssembly, pdfstream, profile, password, filename, ref resBytes);
                logger.Debug(res.ToString());
                if (res != Result.SUCCESS) {
                    throw new Exception(res.ToString());
                }

                logger.Debug($"result bytes length: {resBytes.Length}");
                return resBytes.ToBase64();
            }
        }

        /// <summary>
        /// Sign Word documents with profile and password
        /// </summary>
        /// <param name="wordBytes">MS Word document as bytes array</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open Word document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <param name="resBytes">Signed MS Word document as bytes array</param>
        /// <returns>resulting result code</returns>        
        public Result SignWord(byte[] wordBytes, string profile, string password, string filename, ref byte[] resBytes) {
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var wordBytesStream = wordBytes.ToStream()) {
                Result res = Word.SignWord(this.desktopAssembly, wordBytesStream, profile, password, filename, ref resBytes);
                logger.Debug($"Result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign Word document with profile and password
        /// </summary>
        /// <param name="base64Bytes">MS Word document supplied as base64 string</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open Word document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>Signed word document as base64 string</returns>        
        public string SignWordWeb(string base64Bytes, string profile, string password, string filename) {
            logger.Trace("SignWordWeb webenabled");
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            if (!this.CheckCtdUiClosed()) { return string.Empty; }

            byte[] resBytes = null;
            logger.Debug("Decoding.");
            byte[] base64bytes = base64Bytes.FromBase64();
            logger.Debug("Successfully decoded.");

            using (var wordstream = base64bytes.ToStream()) {
                Result res = Word.SignWord(this.desktopAssembly, wordstream, profile, password, filename, ref resBytes);
                logger.Debug($"Result: {res}");
                if (res != Result.SUCCESS) {
                    logger.Error(res.ToString());
                    throw new Exception(res.ToString());
                }

                logger.Debug($"result bytes length: {resBytes.Length}");
                return resBytes.ToBase64();
            }
        }

        /// <summary>
        /// Sign excel documents with profile and password
        /// </summary>
        /// <param name="excelBytes">MS excel document as bytes array</param>
        /// <param name="profile">profile to sign document </param>
        /// <param name="password">password to open MS excel document</param>
        /// <param name="filename">original file name, could be set to any value </param>
        /// <param name="resBytes">Signed MS excel document as bytes array</param>
        public Result SignExcel(byte[] excelBytes, string profile, string password, string filename, ref byte[] resBytes) {
            logger.Trace("SignExcel");
            Result retVal = this.CheckAutomationLicense();
            if (retVal != Result.SUCCESS) {
                return Result.INSUFFICIENT_LICENSE;
            }

            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            using (var excelStream = excelBytes.ToStream()) {
                Result res = Excel.SignExcel(this.desktopAssembly, excelStream, profile, password, filename, ref resBytes);
                logger.Debug($"Result: {res}");
                return res;
            }
        }

        /// <summary>
        /// Sign excel document with profile and password
        /// </summary>
        /// <param name="base64Bytes">MS excel document as base64 string</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open MS excel document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>base64 string of signed MS excel document</returns>        
        public string SignExcelWeb(string base64Bytes, string profile, string password, string filename) {
            logger.Trace("SignExcelWeb webenabled");
            Result result = this.CheckAutomationLicense();
            if (result != Result.SUCCESS) { return string.Empty; }

            if (!this.CheckCtdUiClosed()) { return string.Empty; }

            byte[] resBytes = null;
            using (var excelstream = base64Bytes.FromBase64().ToStream()) {
                Result res = Excel.SignExcel(this.desktopAssembly, excelstream, profile, password, filename, ref resBytes);
                if (res != Result.SUCCESS) {
                    logger.Error(res.ToString());
                    throw new Exception(res.ToString());
                }

                logger.Debug($"Result bytes length: {resBytes.Length}");
                return resBytes.ToBase64();
            }
        }

        /// <summary>
        /// Sign OpenOffice documents with profile and password
        /// </summary>
        /// <param name="openOfficeBytes">OpenOffice document as bytes array</param>
        /// <param name="profile">profile to sign document </param>
        /// <param name="password">password to open OpenOffice document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <param name="resBytes">resulting signed OpenOffice document as bytes array</param>
        public Result SignOpenOffice(byte[] openOfficeBytes, string profile, string password, string filename, ref byte[] resBytes) {
            logger.Trace("SignOpenOffice, profile: " + profile);
            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                using (var openofficestream = openOfficeBytes.ToStream()) {
                    return OpenOffice.SignOpenOffice(this.desktopAssembly, openofficestream, profile, password, filename, ref resBytes);
                }
            }

            return Result.INSUFFICIENT_LICENSE;
        }

        /// <summary>
        /// Sign the OpenOffice Document with profile and password
        /// </summary>
        /// <param name="base64Bytes">OpenOffice document supplied as base64 string</param>
        /// <param name="profile">profile to sign document</param>
        /// <param name="password">password to open OpenOffice document</param>
        /// <param name="filename">original file name, could be set to any value</param>
        /// <returns>Resulting signed OpenOffice document as base64 string</returns>        
        public string SignOpenOfficeWeb(string base64Bytes, string profile, string password, string filename) {
            logger.Trace("SignOpenOfficeWeb webenabled, profile: " + profile + ", filename: " + filename);
            if (!this.CheckCtdUiClosed()) { return string.Empty; }

            Result result = this.CheckAutomationLicense();

            if (result == Result.SUCCESS) {
                byte[] openofficebytes = null;
                using (var openofficestream = base64Bytes.FromBase64().ToStream()) {
                    Result res = OpenOffice.SignOpenOffice(this.desktopAssembly, openofficestream, profile, password, filename, ref openofficebytes);

                    if (res != Result.SUCCESS) {
                        throw new Exception(res.ToString());
                    }

                    logger.Debug($"result bytes length: {openofficebytes.Length}");
                    return openofficebytes.ToBase64();
                }
            }

            return string.Empty;
        }

        public Result StartFolderMonitoring(string rule, string password) {
            logger.Trace("StartFolderMonitoring");
            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                result = Folders.StartFolderSigning(desktopAssembly, rule, password);
            }

            return result;
        }

        public Result StopFolderRule(string rule) {
            logger.Trace("StopFolderRule");
            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                Folders.StopFolderSigning(desktopAssembly, rule);
            }

            return Result.SUCCESS;
        }

        public Result SignDetached([In]byte[] detachedBytes, [In]string profile, [In]string password, [In]string filename, out byte[] resBytes) {
            logger.Trace("SignDetached, profile: " + profile + ", filename: " + filename);
            resBytes = null;
            if (!this.CheckCtdUiClosed()) { return Result.ACTION_CANCELED; }

            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                using (var detachedStream = detachedBytes.ToStream()) {
                    return Detached.SignDetached(this.desktopAssembly, detachedStream, profile, password, filename, ref resBytes);
                }
            }

            logger.Error("Insufficient license");
            return Result.INSUFFICIENT_LICENSE;
        }

        public Result SignDetached_ID([In]byte[] detachedBytes, [In]string signaturePosition, [In]string commonName, [In]string digestAlg, [In]string useTsa, [In]string tsaServer, [In]string password, [In]string filename, out byte[] resBytes) {
            logger.Trace("SignedDetached_ID");
            logger.Debug("commonName: " + commonName + ", filename: " + filename + ", digestAlg: " + digestAlg);
            resBytes = null;
            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                using (var detachedStream = detachedBytes.ToStream()) {
                    return Detached.SignDetached_ID(this.desktopAssembly, detachedStream, signaturePosition, commonName, digestAlg, useTsa, tsaServer, password, filename, ref resBytes);
                }
            } else {
                return Result.INSUFFICIENT_LICENSE;
            }
        }

        public string SignDetachedWeb([In] string base64Bytes, [In]string profile, [In]string password, [In]string filename) {
            logger.Trace("SignDetachedWeb webenabled, profile: " + profile + ", filename: " + filename);
            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                byte[] resBytes = null;
                using (var detachedStream = base64Bytes.FromBase64().ToStream()) {
                    logger.Debug("Detached.SignDetached");
                    Result res = Detached.SignDetached(this.desktopAssembly, detachedStream, profile, password, filename, ref resBytes);
                    if (res != Result.SUCCESS) {
                        return res.ToString();
                    }

                    logger.Debug($"Result size: {resBytes.Length}");
                    return resBytes.ToBase64();
                }
            }

            return string.Empty;
        }

        public string SignDetachedWeb_ID([In]string base64Bytes, [In]string commonName, [In]string signaturePosition, [In]string digestAlg, [In]string useTsa, [In]string tsaServer, [In]string password, [In]string filename) {
            logger.Trace("SignDetachedWeb_ID webenabled, commonName: " + commonName + ", filename: " + filename);
            Result result = this.CheckAutomationLicense();
            if (result == Result.SUCCESS) {
                byte[] resBytes = null;
                using (var detachedStream = base64Bytes.FromBase64().ToStream()) {
                    Result res = Detached.SignDetached_ID(this.desktopAssembly, detachedStream, signaturePosition, commonName, digestAlg, useTsa, tsaServer, password, filename, ref resBytes);
                    if (res != Result.SUCCESS) {
                        throw new Exception(res.ToString());
                    }

                    logger.Debug($"Result size: {resBytes.Length}");
                    return Convert.ToBase64String(resBytes);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Detached Verify
        /// </summary>
        public Result DetachedVerify(byte[] content, byte[] signature, bool verifySigner, out bool signatureValid, out bool signerValid, out string signerSubject) {
            signerValid = false;
            signatureValid = false;
            signerSubject = string.Empty;

            try {
                var signedCms = new System.Security.Cryptography.Pkcs.SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(content), true);
                signedCms.Decode(signature);

                try {
                    logger.Debug($"DetachedVerify checking signature...");
                    if (verifySigner) {
                        logger.Debug($"DetachedVerify full check with signer validation.");
                        try {
                            signedCms.CheckSignature(false);
                            signerValid = true;
                        } catch (Exception e) {
                            logger.Error(e);
                        }
                    }

                    signedCms.CheckSignature(true);
                    signerSubject = signedCms.SignerInfos[0].Certificate.Subject;
                    signatureValid = true;
                } catch (Exception e) {
                    logger.Error(e);
                }
            } catch (Exception ex) {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }

            return Result.SUCCESS;
        }

        /// <summary>
        /// Add SigningTime
        /// </summary>
        public string AddSigningTime([In] string base64Bytes, [In] string date) {
            try {
                logger.Trace("AddSigningTime");
                byte[] p7s = base64Bytes.FromBase64();
                var doc = new XmlDocument();
                using (var stream = p7s.ToStream()) {
                    doc.Load(stream);

                    var signedSginaturePropertiesEl = doc.CreateElement("SignedSignatureProperties", "http://www.w3.org/2009/09/xmldsig#");
                    var signigngTimeEl = doc.CreateElement("SigningTime", "http://www.w3.org/2009/09/xmldsig#");
                    signigngTimeEl.InnerText = date;
                    signedSginaturePropertiesEl.AppendChild(signigngTimeEl);

                    doc.DocumentElement.AppendChild(signedSginaturePropertiesEl);

                    var outStream = new MemoryStream();
                    doc.Save(outStream);
                    return outStream.ToArray().ToBase64();
                }
            } catch (Exception ex) {
                logger.Error(ex);
                return string.Empty;
            }
        }

        public string GetCardInfo(string idNumber, string PIN) {
            logger.Debug("GetCardInfo, idNumber: " + idNumber);
            X509Store store = null;
            X509Certificate2 certificate = null;
            X509Certificate2Collection nameBasedCertCollection = null;
            Match match = null;
            try {
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.MaxAllowed);

                nameBasedCertCollection = store.Certificates.Find(X509FindType.FindBySubjectName, idNumber, true);
                if (nameBasedCertCollection.Count == 0) {
                    logger.Warn("No certificates in store with that subject name.");
                    store.Close();
                    return null;
                } else {
                    certificate = nameBasedCertCollection[0];
                }

                if (!string.IsNullOrEmpty(PIN)) {
                    if (!SignatureType.SetPassword(this.desktopAssembly, PIN, "", certificate.Thumbprint)) {
                        logger.Error("Failed to set PIN");
                        return null;
                    }
                } else {
                    if (certificate.PrivateKey == null) {
                        logger.Error("No private key for certificate.");
                        return null;
                    }

                    byte[] signedBytes = null;
                    var rsa = certificate.GetRSAPrivateKey() as System.Security.Cryptography.RSACng;
                    if (rsa != null) {
                        signedBytes = rsa.SignData(new byte[1], new System.Security.Cryptography.HashAlgorithmName("SHA1"), System.Security.Cryptography.RSASignaturePadding.Pkcs1);
                    } else {
                        signedBytes = ((System.Security.Cryptography.RSACryptoServiceProvider)certificate.PrivateKey).SignData(new byte[1], "SHA1");
                    }

                    if (signedBytes == null) {
                        return null;
                    }
                }

                using (MemoryStream ms = new MemoryStream()) {
                    System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(ms, new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding(false) });
                    xw.WriteStartDocument(true);
                    xw.WriteStartElement("root");

                    var regex = new Regex ("G=(.*?),", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    match = regex.Match (certificate.Subject);
                    if (match.Groups.Count > 1) {
                        String firstname = match.Groups[1].Value;
                        xw.WriteStartElement ("FirstName");
                        xw.WriteValue(firstname);
                        xw.WriteEndElement ();

                        regex = new Regex ("SN=(.*?),", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        match = regex.Match (certificate.Subject);
                        if (match.Groups.Count > 1) {
                            String lastname = match.Groups[1].Value;
                            xw.WriteStartElement ("LastName");
                            xw.WriteValue(lastname);
                            xw.WriteEndElement ();

                            xw.WriteStartElement ("IdNumber");
                            xw.WriteValue(idNumber);
                            xw.WriteEndElement ();
                        }
                    }
                    xw.WriteEndElement ();
                    xw.Flush(); // flush to the underlying ms.
                    var xmlstr = Encoding.UTF8.GetString(ms.ToArray());

                    logger.Debug("Returning: " + xmlstr);
                    return xmlstr;
                }
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return null;
        }

        public void SaveFileWeb([In]string base64Bytes) {
            logger.Trace("SaveFileWeb");
            logger.Debug("Input size: " + base64Bytes.Length.ToString());
            try {
                var saveFileDialog = new SaveFileDialog();
                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    logger.Debug("Opening file...");
                    var fileStream = saveFileDialog.OpenFile();
                    if (fileStream == null)
                        logger.Error("Failed to open file stream...");
                    else
                        logger.Debug("Successfully opened file stream...");
                    var bytes = Convert.FromBase64String(base64Bytes);
                    logger.Debug("Buffer Length: " + bytes.Length.ToString());
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Flush();
                    fileStream.Close();
                } else {
                    logger.Debug("Canceled action.");
                }
            } catch (Exception ex) {
                logger.Error(ex);
            }
        }

        public string OpenFileWeb() {
            logger.Trace("OpenFileWeb");
            try {
                var openFileDialog = new OpenFileDialog();
                if (openFileDialog.ShowDialog() == DialogResult.OK) {
                    var fileStream = openFileDialog.OpenFile();
                    var bytes = new byte[fileStream.Length];
                    fileStream.Read(bytes, 0, bytes.Length);
                    fileStream.Close();
                    return Convert.ToBase64String(bytes);
                }
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return string.Empty;
        }

        public string GetVersion() {
            logger.Trace("GetVersion");
            try {
                return this._GetVersion();
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return string.Empty;
        }

        public string[] GetPDFSigners(byte[] fileBytes) {
            logger.Trace("GetPDFSigners");
            try {
                return this.GetSigners(fileBytes);
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return null;
        }

        public int GetNumOfScribbles(byte[] fileBytes) {
            logger.Trace("GetNumOfScribbles");
            try {
                return this._GetNumOfScribbles(fileBytes);
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return 0;
        }

        public byte[] ConvertTiffToPDF(byte[] tiff) {
            logger.Trace("ConvertTiffToPDF");
            try {
                return this._ConvertTiffToPDF(tiff);
            } catch (Exception ex) {
                logger.Error(ex);
            }

            return null;
        }
    }
}
