/*
 * Hosts a net.tcp WCF service that lets other applications sign PDF, Word, Excel and plain
 * (detached) data with a stored signing profile, list profiles, edit a profile's image placement,
 * verify a detached signature and ask the application to restart. InitializeWCFHosting reads the
 * "webservice" node of the local configuration XML, reads and logs the license type, and calls
 * InitializeStandardWCF only when the node's isEnabled is "1". InitializeStandardWCF builds and
 * opens the static ServiceHost kept in m_host, and WCF creates SignWebService instances from the
 * type given to that host. The four sign methods share one pattern: check the profile exists,
 * cache and apply the certificate password, run a format-specific slot's TrySign into a
 * MemoryStream, and return the output Base64-encoded in a Response carrying an ErrorNumbers code.
 * Restart hands off to AfterRestartThread, which stops hosting and other subsystems before
 * relaunching the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

using CyraLor.classes;

using NLog;

namespace CyraLor
{
    /// <summary>
    /// Web Service for Web signing Applications
    /// </summary>
    public class WebService
    {
        /// <summary>
        /// Every method in this file, including the nested service class, logs through this one
        /// named logger.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("WebService");

        #region WCF Architecture
        /// <summary>
        /// Set by InitializeStandardWCF, closed by InitializeWCFHosting before the configuration is
        /// re-read and by StopWCFHosting; it stays null if hosting was never enabled, and it keeps
        /// its value if Open later fails.
        /// </summary>
        public static ServiceHost m_host = null;

        public static void InitializeStandardWCF(string ip, int port)
        {
            try
            {
                m_host = new ServiceHost(typeof(SignWebService), new Uri[] { new Uri("net.tcp://" + ip + ":" + port + "/") });
                // SecurityMode.None turns off both transport and message security on this binding.
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);

                // Documents travel whole as byte arrays in requests and as Base64 strings in
                // responses, so the buffer, message and connection limits are raised to
                // int.MaxValue instead of the WCF defaults (65536 bytes for a received message).
                binding.MaxBufferPoolSize = int.MaxValue;
                binding.MaxBufferSize = int.MaxValue;
                binding.MaxConnections = int.MaxValue;
                binding.MaxReceivedMessageSize = int.MaxValue;

                // Reader quotas are raised separately because a large byte[] parameter is bounded
                // by MaxArrayLength and a long string by MaxStringContentLength, regardless of the
                // message size limit.
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                binding.ReaderQuotas.MaxDepth = int.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

                // The relative address "SignService" is resolved against the net.tcp base address
                // given to the host.
                m_host.AddServiceEndpoint(typeof(ISignService), binding, "SignService");

                // HTTP GET metadata stays off because the host has no http base address; metadata
                // is only published through the mex endpoint added below.
                ServiceMetadataBehavior mexbehavior = new ServiceMetadataBehavior();
                mexbehavior.HttpGetEnabled = false;
                m_host.Description.Behaviors.Add(mexbehavior);

                // Add MEX endpoint
                var mx = MetadataExchangeBindings.CreateMexTcpBinding();
                // An absolute address is used here so metadata listens on port + 1 and not on the
                // service port.
                m_host.AddServiceEndpoint(typeof(IMetadataExchange), mx, $"net.tcp://{ip}:{port + 1}/mex");



                // Open must come after every endpoint and behavior is added, because a ServiceHost
                // description cannot be changed once it is opened.
                m_host.Open();
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, "InitializeStandardWCF: " + ex.Message);
            }
        }

        /// <summary>
        /// Stays true until an InitializeWCFHosting call reaches its end; an early return on a
        /// config failure or a missing node leaves it true.
        /// </summary>
        static bool m_isFirstRun = true;
        /// <summary>
        /// Can be called again to reload: an open host is closed first, then the config is re-read
        /// and hosting is reopened only if it is still enabled.
        /// </summary>
        public static void InitializeWCFHosting()
        {
            logger.Debug("InitializeWCFHosting");

            try
            {

                // Only an Opened host is closed here; a host left in the Created or Faulted state
                // is not closed, and a close failure is logged without stopping the reload.
                if (m_host != null && m_host.State == CommunicationState.Opened)
                {
                    m_host.Close();
                }
            }
            catch (Exception e1)
            {
                logger.AuditError(e1);
            }

            XmlDocument xmlDoc = null;
            try
            {
                // If the configuration cannot be loaded, the method returns without starting
                // hosting and without clearing m_isFirstRun.
                xmlDoc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            }
            catch (Exception e2)
            {
                logger.AuditError(e2);
                return;
            }


            // The "//webservice" XPath matches the first element of that name anywhere in the
            // document, not only at the root.
            XmlNode node = xmlDoc.SelectSingleNode("//webservice");
            if (node == null)
            {
                logger.AuditDebug("Webservice node not found...");
                return;
            }

            // Only the exact string "1" enables hosting; a missing attribute falls back to "0",
            // and values such as "true" leave it disabled.
            bool isEnabled = SafeXML.GetAttributeValue(node, "isEnabled", "0") == "1" ? true : false;
            // int.Parse sits outside any try block, so a non-numeric port attribute throws
            // FormatException to the caller; a missing attribute gives 8001.
            int port = int.Parse(SafeXML.GetAttributeValue(node, "port", "8001"));
            string ip = SafeXML.GetAttributeValue(node, "ip", "127.0.0.1");

            logger.Debug($"{CTLocalSettings.GetLocalConfigPath()} || isEnabled = {isEnabled}, port = {port}, ip = {ip}");

            logger.AuditDebug("Checking license type.");

            // Only the first call updates the splash screen status; later reloads skip it.
            if (m_isFirstRun)
                SplashScreenThreaded.SplashScreen.UdpateStatusTextWithStatus("Loading license", SplashScreenThreaded.TypeOfMessage.INFO, 5);

            // The license type is read and logged but, in this method, does not decide whether
            // hosting starts.
            LicenseTypeStatus status = CLicense.Instance().GetLocalStorageLicenseType();

            logger.AuditWarning($"The license type is : {status}");

            // When disabled, a previously opened host was already closed above and m_host still
            // refers to it.
            if (isEnabled)
            {
                InitializeStandardWCF(ip, port);
            }

            m_isFirstRun = false;
        }
        /// <summary>
        /// If hosting never started, m_host is null and the resulting exception is caught and
        /// logged like any close failure.
        /// </summary>
        public static void StopWCFHosting()
        {
            try
            {
                m_host.Close();
            }
            catch (Exception e)
            {
                logger.AuditError(e);
            }
        }

        /// <summary>
        /// Returns a fresh instance that is not attached to the WCF host, for calling the same
        /// operations directly in process.
        /// </summary>
        public static SignWebService GetSignWebService()
        {
            return new SignWebService();
        }
        #endregion

        /// <summary>
        /// The response class for the web service
        /// </summary>
        [DataContract(Name="Response")]
        public class Response
        {
            /// <summary>
            /// Base64 text of the signed output on success; set to null on every failure path of
            /// the sign methods.
            /// </summary>
            [DataMember]
            public string FileData { get; set; }
            
            /// <summary>
            /// Success on success, otherwise the code of the first check that failed or the code
            /// returned by the signing slot.
            /// </summary>
            [DataMember]
            public ErrorNumbers ResCode { get; set; }
        }

        /// <summary>
        /// The profile data
        /// </summary>
        [DataContract(Name = "ProfileData")]
        public class ProfileData
        {
            [DataMember]
            public string ProfileName { get; set; }

            [DataMember]
            public string CspName { get; set; }

            /// <summary>
            /// Result of the device check taken at the moment the list was built.
            /// </summary>
            [DataMember]
            public bool IsConnected { get; set; }

            [DataMember]
            public string CertificateDN { get; set; }
        }

        /// <summary>
        /// The Profile details class
        /// </summary>
        [DataContract(Name = "ProfileDetails")]
        public class ProfileDetails
        {
            /// <summary>
            /// Base64 image data; null or empty still produces an image file, of zero bytes.
            /// </summary>
            [DataMember]
            public string base64EncodedImage;
            /// <summary>
            /// The position, size and page values are stored in the profile as decimal strings,
            /// e.g. a width of 120 becomes "120".
            /// </summary>
            [DataMember]
            public int left;
            [DataMember]
            public int top;
            [DataMember]
            public int width;
            [DataMember]
            public int height;
            [DataMember]
            public int page;
        }


        
        /// <summary>
        /// The sign web service.
        /// </summary>
        public class SignWebService : MarshalByRefObject, ISignService
        {
            /// <summary>
            /// A delegate for ui thread invoke
            /// </summary>
            public delegate void voidDelegate();

           
            /// <summary>
            /// The set profile data.
            /// </summary>
            /// <param name="type">
            /// The type.
            /// </param>
            /// <param name="profileName">
            /// The profile name.
            /// </param>
            /// <param name="profileDetails">
            /// The profile details.
            /// </param>
            /// <returns>
            /// The <see cref="Response"/>.
            /// </returns>
            public WebService.Response SetProfileData(string type, string profileName, ProfileDetails profileDetails)
            {
                logger.AuditDebug("SetProfileData");

                // ResCode is only set on return, so the caller always gets Success,
                // ProfileDoesNotExist or ImageNotOK; other exceptions, such as from the file write
                // or Save, propagate to WCF.
                Response response = new Response();

                // The type is passed as given here, while GetProfilesList lowercases it before
                // looking profiles up.
                ProfileXML profile = ProfileXML.GetProfile(profileName, type);

                if (profile == null)
                {
                    response.ResCode = ErrorNumbers.ProfileDoesNotExist;
                    return response;
                }

                logger.AuditDebug("Profile found");

                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Builds a path under the roaming AppData folder, CyraLor\images, with a unique
                // file name: GetTempFileName creates an empty file in the temp folder and only its
                // name, with the extension changed to .jpg, is kept. WriteAllBytes throws if the
                // images folder does not exist.
                path = $"{path}{Path.DirectorySeparatorChar}CyraLor{Path.DirectorySeparatorChar}images{Path.DirectorySeparatorChar}{Path.GetFileName(Path.ChangeExtension(Path.GetTempFileName(), ".jpg"))}";

                // Starts empty so that a request without an image still writes a file and updates
                // the profile fields.
                byte[] rawImage = new byte[0];

                if (!String.IsNullOrEmpty(profileDetails.base64EncodedImage))
                {
                    try
                    {
                        // Invalid Base64 throws FormatException, which returns ImageNotOK before
                        // any file is written or field changed.
                        rawImage = Convert.FromBase64String(profileDetails.base64EncodedImage);
                    }
                    catch (Exception ex)
                    {
                        logger.AuditError(ex, "Error in image");
                        response.ResCode = ErrorNumbers.ImageNotOK;
                        return response;
                    }
                }

                logger.AuditDebug("Saving image...");

                File.WriteAllBytes(path, rawImage);

                logger.AuditDebug("Image saved!");


                logger.AuditDebug("Setting profile values...");

                // Fields are set only after the image file exists, so the stored path points to a
                // written file.
                profile.SetField("image", path);
                profile.SetField("height", profileDetails.height.ToString());
                profile.SetField("width", profileDetails.width.ToString());
                profile.SetField("left", profileDetails.left.ToString());
                profile.SetField("top", profileDetails.top.ToString());
                profile.SetField("page", profileDetails.page.ToString());

                logger.AuditDebug("Saving profile...");

                // Nothing reaches the stored profile until Save runs; the SetField calls above
                // only prepare it.
                profile.Save();

                logger.AuditDebug("Profile saved!");

                response.ResCode = ErrorNumbers.Success;

                return response;
            }

            /// <summary>
            /// The get profiles list.
            /// </summary>
            /// <param name="type">
            /// The type.
            /// </param>
            /// <returns>
            /// The <see cref="ProfileData[]"/>.
            /// </returns>
            public ProfileData[] GetProfilesList(string type)
            {
                // Returns an empty array when no profile names match the type; a null type throws
                // on ToLower.
                List<ProfileData> list = new List<ProfileData>();
                type = type.ToLower();

                foreach (string profileName in ProfileXML.GetProfileNames(type))
                {
                    ProfileXML temp = ProfileXML.GetProfile(profileName, type);

                    // Each profile costs two calls on the CardActions instance, one for the
                    // connection check and one for the certificate subject DN.
                    bool isConnected = CardActions.Instance().IsDeviceConencted(temp);

                    ProfileData data = new ProfileData();
                    data.ProfileName = profileName;
                    data.CspName = temp.csp;
                    data.IsConnected = isConnected;
                    data.CertificateDN = CardActions.Instance().GetCertificateDN(temp.certificate);

                    list.Add(data);
                }

                return list.ToArray();
            }

            /// <summary>
            /// The sign pdf.
            /// </summary>
            /// <param name="buffer">
            /// The buffer.
            /// </param>
            /// <param name="profile">
            /// The profile.
            /// </param>
            /// <param name="password">
            /// The password.
            /// </param>
            /// <param name="filename">
            /// The filename.
            /// </param>
            /// <returns>
            /// The <see cref="Response"/>.
            /// </returns>
            public Response SignPDF(byte[] buffer, string profile, string password, string filename)
            {
                // Order matters: profile check, password caching, device check, password applied
                // to the device, then signing; each step that fails returns at once with FileData
                // null.
                Response retVal = new Response();
                logger.AuditDebug("Request to sign on: " + filename);

                if (!ProfileXML.DoesProfileExist(profile))
                {
                    logger.AuditDebug("Profile <" + profile + "> does not exist.");
                    retVal.FileData = null;
                    retVal.ResCode = ErrorNumbers.ProfileDoesNotExist;
                    return retVal;
                }

                logger.AuditDebug("The profile exits");

                PDFProfileXML pdfProfile = PDFProfileXML.GetPDFProfile(profile);

                // The password is cached for the session before the device check, so it is stored
                // even when the device turns out to be disconnected.
                PasswordsCache.SetCertificatePassword(pdfProfile.certificate, password, PasswordsCache.PasswordPolicyEnum.USE_FOR_SESSION);

                // Of the four sign methods, only SignPDF checks that the profile's device is
                // connected before signing.
                if (!CardActions.Instance().IsDeviceConencted(pdfProfile))
                {
                    retVal.FileData = null;
                    retVal.ResCode = ErrorNumbers.DeviceIsDisconnected;
                    return retVal;
                }

                logger.AuditDebug("The device is connected");

                try
                {
                    // A CTDException returns its own ErrorNumber to the caller; any other
                    // exception type propagates out of the operation.
                    CardActions.Instance().SetCertificatePassword(pdfProfile.certificate, pdfProfile.csp, password);
                }
                catch (CTDException ex)
                {
                    retVal.FileData = null;
                    retVal.ResCode = ex.ErrorNumber;
                    return retVal;
                }

                // The input is copied into its own stream and rewound to position 0 so the slot
                // reads from the start; the signed PDF goes to the separate msWriter.
                MemoryStream reader = new MemoryStream();
                reader.Write(buffer, 0, buffer.Length);
                reader.Seek(0, SeekOrigin.Begin);

                MemoryStream msWriter = new MemoryStream();

                slots.PdfSlot currSlot = new slots.PdfSlot(filename, filename, reader, msWriter, null, profile, true);

                // TrySign reports failure through its return value, which is passed back unchanged
                // as ResCode.
                ErrorNumbers err = currSlot.TrySign();
                if (err != ErrorNumbers.Success)
                {
                    logger.AuditDebug("Error in signing on pdf: " + err.ToString());
                    retVal.FileData = null;
                    retVal.ResCode = err;
                    return retVal;
                }
                // The whole writer content is encoded; Base64 turns each 3 bytes into 4
                // characters, so a 3000-byte PDF returns 4000 characters.
                string fileData = Convert.ToBase64String(msWriter.ToArray());

                retVal.FileData = fileData;
                retVal.ResCode = ErrorNumbers.Success;
                return retVal;
            }

            /// <summary>
            /// The sign word.
            /// </summary>
            /// <param name="buffer">
            /// The buffer.
            /// </param>
            /// <param name="profile">
            /// The profile.
            /// </param>
            /// <param name="password">
            /// The password.
            /// </param>
            /// <param name="filename">
            /// The filename.
            /// </param>
            /// <returns>
            /// The <see cref="Response"/>.
            /// </returns>
            public Response SignWord(byte[] buffer, string profile, string password, string filename)
            {
                Response retVal = new Response();
                logger.AuditDebug("Request to sign on: " + filename);

                if (!ProfileXML.DoesProfileExist(profile))
                {
                    logger.AuditDebug("Profile <" + profile + "> does not exist.");
                    retVal.FileData = null;
                    retVal.ResCode = ErrorNumbers.ProfileDoesNotExist;
                    return retVal;
                }

                WordProfileXML wordProfile = WordProfileXML.GetWordProfile(profile);

                PasswordsCache.SetCertificatePassword(wordProfile.certificate, password, PasswordsCache.PasswordPolicyEnum.USE_FOR_SESSION);

                try
                {
                    CardActions.Instance().SetCertificatePassword(wordProfile.certificate, wordProfile.csp, password);
                }
                catch (CTDException ex)
                {
                    retVal.FileData = null;
                    retVal.ResCode = ex.ErrorNumber;
                    return retVal;
                }

                // Unlike SignPDF, one stream holds the input and is passed as the slot's writer
                // with a null reader, so the slot works on that stream and its whole content
                // afterwards is returned.
                MemoryStream msWriter = new MemoryStream();
                msWriter.Write(buffer, 0, buffer.Length);
                msWriter.Seek(0, SeekOrigin.Begin);

                slots.WordSlot currSlot = new slots.WordSlot(filename, filename, null, msWriter, null, profile, true);

                ErrorNumbers err = currSlot.TrySign();
                if (err != ErrorNumbers.Success)
                {
                    logger.AuditDebug("Error in signing on word: " + err.ToString());
                    retVal.FileData = null;
                    retVal.ResCode = err;
                    return retVal;
                }
                // ToArray is taken before Close; on the failure path above the stream is left
                // unclosed.
                byte[] fileData = msWriter.ToArray();
                msWriter.Close();

                retVal.FileData = Convert.ToBase64String(fileData);
                retVal.ResCode = ErrorNumbers.Success;
                return retVal;
            }

            /// <summary>
            /// The sign excel.
            /// </summary>
            /// <param name="buffer">
            /// The buffer.
            /// </param>
            /// <param name="profile">
            /// The profile.
            /// </param>
            /// <param name="password">
            /// The password.
            /// </param>
            /// <param name="filename">
            /// The filename.
            /// </param>
            /// <returns>
            /// The <see cref="Response"/>.
            /// </returns>
            public Response SignExcel(byte[] buffer, string profile, string password, string filename)
            {
                Response retVal = new Response();
                logger.AuditDebug("Request to sign on: " + filename);

                if (!ProfileXML.DoesProfileExist(profile))
                {
                    logger.AuditDebug("Profile <" + profile + "> does not exist.");
                    retVal.FileData = null;
                    retVal.ResCode = ErrorNumbers.ProfileDoesNotExist;
                    return retVal;
                }

                ExcelProfileXML excelProfile = ExcelProfileXML.GetExcelProfile(profile);

                PasswordsCache.SetCertificatePassword(excelProfile.certificate, password, PasswordsCache.PasswordPolicyEnum.USE_FOR_SESSION);

                try
                {
                    CardActions.Instance().SetCertificatePassword(excelProfile.certificate, excelProfile.csp, password);
                }
                catch (CTDException ex)
                {
                    retVal.FileData = null;
                    retVal.ResCode = ex.ErrorNumber;
                    return retVal;
                }

                // Same single-stream arrangement as SignWord: the input is written, rewound, and
                // the slot gets a null reader and this stream as its writer.
                MemoryStream msWriter = new MemoryStream();
                msWriter.Write(buffer, 0, buffer.Length);
                msWriter.Seek(0, SeekOrigin.Begin);

                slots.ExcelSlot currSlot = new slots.ExcelSlot(filename, filename, null, msWriter, null, profile, true);

                ErrorNumbers err = currSlot.TrySign();
                if (err != ErrorNumbers.Success)
                {
                    logger.AuditError(null, "Error in signing on word: " + err.ToString());
                    retVal.FileData = null;
                    retVal.ResCode = err;
                    return retVal;
                }
                // The returned bytes are the full stream content after TrySign, read before the
                // stream is closed.
                byte[] fileData = msWriter.ToArray();
                msWriter.Close();

                retVal.FileData = Convert.ToBase64String(fileData);
                retVal.ResCode = ErrorNumbers.Success;
                return retVal;
            }

            /// <summary>
            /// The sign plain.
            /// </summary>
            /// <param name="buffer">
            /// The buffer.
            /// </param>
            /// <param name="profile">
            /// The profile.
            /// </param>
            /// <param name="password">
            /// The password.
            /// </param>
            /// <param name="filename">
            /// The filename.
            /// </param>
            /// <returns>
            /// The <see cref="Response"/>.
            /// </returns>
            public Response SignPlain(byte[] buffer, string profile, string password, string filename)
            {
                Response retVal = new Response();
                logger.AuditDebug("Request to sign on: " + filename);

                if (!ProfileXML.DoesProfileExist(profile))
                {
                    logger.AuditDebug("Profile <" + profile + "> does not exist.");
                    retVal.FileData = null;
                    retVal.ResCode = ErrorNumbers.ProfileDoesNotExist;
                    return retVal;
                }

                DetachedProfileXML detachedProfile = DetachedProfileXML.GetDetachedProfile(profile);

                PasswordsCache.SetCertificatePassword(detachedProfile.certificate, password, PasswordsCache.PasswordPolicyEnum.USE_FOR_SESSION);

                // Unlike the other sign methods, a CTDException here is also logged before its
                // ErrorNumber is returned.
                try
                {
                    CardActions.Instance().SetCertificatePassword(detachedProfile.certificate, detachedProfile.csp, password);
                }
                catch (CTDException ex)
                {
                    logger.AuditError(ex);
                    retVal.FileData = null;
                    retVal.ResCode = ex.ErrorNumber;
                    return retVal;
                }

                // As in SignPDF, input and output use separate streams; the reader is rewound so
                // signing starts at byte 0.
                MemoryStream reader = new MemoryStream();
                reader.Write(buffer, 0, buffer.Length);
                reader.Seek(0, SeekOrigin.Begin);

                MemoryStream msWriter = new MemoryStream();

                slots.DetachedSlot currSlot = new slots.DetachedSlot(filename, filename, reader, msWriter, null, profile, true);

                ErrorNumbers signResult = currSlot.TrySign();

                if (signResult != ErrorNumbers.Success)
                {
                    logger.AuditError(null, "Failed to sign plain text: " + signResult.ToString());
                    retVal.FileData = null;
                    retVal.ResCode = signResult;
                    return retVal;
                }

                // The output is copied out before closing, since the two closes below come after
                // it.
                byte[] fileData = msWriter.ToArray();

                // A closed MemoryStream reports CanWrite and CanRead as false, so these checks
                // skip a stream that has already been closed.
                if (msWriter.CanWrite)
                {
                    msWriter.Close();
                }

                if (reader.CanRead)
                {
                    reader.Close();
                }

                retVal.FileData = Convert.ToBase64String(fileData);
                retVal.ResCode = ErrorNumbers.Success;
                return retVal;
            }

            /// <summary>
            /// The verify plain.
            /// </summary>
            /// <param name="buffer">
            /// The buffer.
            /// </param>
            /// <param name="profile">
            /// The profile.
            /// </param>
            /// <param name="filename">
            /// The filename.
            /// </param>
            /// <returns>
            /// The <see cref="bool"/>.
            /// </returns>
            public bool VerifyPlain(byte[] buffer, string profile, string filename)
            {
                logger.AuditDebug("Request to verify: " + filename);

                if (!ProfileXML.DoesProfileExist(profile))
                {
                    logger.AuditDebug("Profile <" + profile + "> does not exist.");
                    return false;
                }

                // A false result is returned both for a missing profile and for a failed
                // verification, so callers cannot tell the two apart.
                return DetachedSignature.VerifyXML(new MemoryStream(buffer), profile, filename);
            }

            /// <summary>
            /// The restart.
            /// </summary>
            public void Restart()
            {
                logger.AuditDebug("Restarting application");

                // The work runs on a background thread so this WCF call can return before the host
                // it is running in is closed; IsBackground keeps that thread from holding the
                // process open.
                new Thread(new ThreadStart(AfterRestartThread)) { IsBackground = true, }.Start();
            }

            /// <summary>
            /// The after restart thread.
            /// </summary>
            public void AfterRestartThread()
            {
                // Any exception in the shutdown sequence is logged and ends it, so later steps,
                // including the restart itself, are skipped.
                try
                {
                    logger.AuditDebug("Closing all threads...");
                    FolderSign.CloseThreads();

                    logger.AuditDebug("Stopping license...");
                    CLicense.Instance().Stop();

                    logger.AuditDebug("Stopping signing queue...");
                    // Only sets a flag; the queue's thread is left to notice it and stop by
                    // itself.
                    SigningQueue.Instance().StopThread = true;



                    logger.AuditDebug("Stopping remoting...");
                    // The host is stopped after the other subsystems, just before the forms are
                    // closed.
                    StopWCFHosting();

                    // ToList takes a copy first because closing a form removes it from
                    // Application.OpenForms, which would break enumeration of the live collection.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        try
                        {
                            // This code runs on the background thread, so a form owned by the UI
                            // thread is closed through Invoke; a failure on one form is logged and
                            // the loop goes on to the next.
                            if (form.InvokeRequired)
                            {
                                form.Invoke(new voidDelegate(form.Close));
                            }
                            else
                            {
                                form.Close();
                            }
                        }
                        catch (Exception exx)
                        {
                            logger.AuditError(exx);
                        }
                    }

                    logger.AuditDebug("Restarting application...");

                    try
                    {
                        // Writes a DWORD value isRestarting = 1 under a key in HKEY_CURRENT_USER,
                        // creating the key if needed; a registry failure is logged and does not
                        // stop the restart.
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Torrelia\\CyraLor").SetValue("isRestarting", 1, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    catch (Exception ex)
                    {
                        logger.AuditError(ex);
                    }

                    // Application.Restart shuts the application down and starts a new instance;
                    // Exit follows as a final call to end the current one.
                    Application.Restart();
                    logger.AuditDebug("Exiting application...");
                    Application.Exit();

                }
                catch (Exception ex)
                {
                    logger.AuditError(ex);
                }
            }
        }

        /// <summary>
        /// The sign service.
        /// </summary>
        [ServiceContractAttribute()]
        public interface ISignService
        {
            /// <summary>
            /// Each operation below is implemented by SignWebService under the same name and
            /// parameters; the contract is what the net.tcp endpoint and its metadata expose.
            /// </summary>
            [OperationContractAttribute()]
            WebService.Response SignPDF(byte[] buffer, string profile, string password, string filename);

            [OperationContractAttribute()]
            WebService.Response SignPlain(byte[] buffer, string profile, string password, string filename);

            [OperationContractAttribute()]
            WebService.Response SignWord(byte[] buffer, string profile, string password, string filename);

            [OperationContractAttribute()]
            WebService.Response SignExcel(byte[] buffer, string profile, string password, string filename);

            [OperationContractAttribute()]
            bool VerifyPlain(byte[] buffer, string profile, string filename);

            [OperationContractAttribute()]
            ProfileData[] GetProfilesList(string type);

            /// <summary>
            /// The only operation taking a data contract parameter, ProfileDetails, in addition to
            /// plain types.
            /// </summary>
            [OperationContractAttribute()]
            Response SetProfileData(string type, string profileName, ProfileDetails profileDetails);

            /// <summary>
            /// Returns as soon as the restart thread is started, before shutdown begins.
            /// </summary>
            [OperationContractAttribute()]
            void Restart();
        }
    }
}
