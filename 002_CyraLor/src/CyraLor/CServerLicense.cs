using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Windows.Forms;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using CyraLor.classes;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using CyraLor.CTDLicenseServer;
using System.ServiceModel.Channels;

namespace CyraLor
{
    public class CServerLicense : CLicense, ILicense
    {
        protected Thread m_licenseThread;
        protected DateTime m_leaseDate = DateTime.Now;
        protected bool m_canSendMail;
        protected bool m_canFolderSign;
        protected bool m_canRunCMD;

        // Error info to track. Not mandatory to get...
        protected string m_lastError = string.Empty;
        private int m_sign;
        private int sign_mone;

        protected string pro = "0";
        static private NLog.Logger logger = NLog.LogManager.GetLogger("CServerLicense");
        
      
        // An AutoResetEvent to signal to the timeout thread to terminate at the destructor.
        private AutoResetEvent m_StopEvent = new AutoResetEvent(false);
        private AutoResetEvent m_LicenseAcquired = new AutoResetEvent(false);
        private Thread m_UpdateServerThread;

        /// <summary>
        /// Runs in its own thread every second to retrieve the license server state
        /// </summary>
        private void PollingThread()
        {
            while (!m_StopEvent.WaitOne(1000))
            {
                // Timeout event to update the state of license to the state of license server
                if (m_canSign && m_leaseDate < DateTime.Now)
                {
                    try
                    {
                        UpdateServerLicense();
                    }
                    catch (Exception e)
                    {
                        logger.AuditError(e, "Could not connect to the license server.");
                        m_canSign = false;
                        break;
                    }
                }
            }
        }
       
        #region Public Methods

        /// <summary>
        /// Returns the last error that occurred
        /// </summary>
        /// <returns>last occurred error</returns>
        public override string GetError()
        {
            return m_lastError;
        }

        /// <summary>
        /// Reports the used signatures to the license server when closing, if any were used.
        /// </summary>
        public void UpdateServerLicenseOnClosing()
        {
            if (sign_mone > 0) UpdateServerLicense();
        }

        private void UpdateServerLicense()
        {
            DateTime timestampBefore = DateTime.Now;
            string cryptoMessage = Crypto.EncryptString(Environment.MachineName + "#" + sign_mone.ToString() + "#" + timestampBefore.ToString(new CultureInfo("he-IL")), "ENCRYPTION_KEY_PLACEHOLDER");
            logger.AuditDebug("Sending cryptoMessage: " + cryptoMessage);
            SendMessageToServerLicense(cryptoMessage, timestampBefore);
           
        }
      
        private void SendMessageToServerLicense(string cryptoMessage, DateTime timestampBefore)
        {
            logger.AuditDebug("UpdateServerLicense");
            CTDLicenseWCFClient client = new CTDLicenseWCFClient(new WSHttpBinding(SecurityMode.None), new EndpointAddress(CTLocalSettings.LicenseServer()));
            string license = string.Empty;
            try
            {
                license = client.GetLicense(Environment.MachineName, cryptoMessage);
                logger.AuditDebug("Encrypted reply: " + license);
            }
            catch (Exception e)
            {
                logger.AuditError(e, "GetLicense method failed.");
                logger.AuditError(e.Message);
                m_canSign = false;

                m_LicenseAcquired.Set();
                return;
            }

            string decryptedLicense = Crypto.DecryptString(license, Crypto.DKey);
            string numberOfSignsLeft = decryptedLicense.Split('#')[0];
            if (Math.Abs((DateTime.Parse(decryptedLicense.Split('#')[decryptedLicense.Split('#').Length - 1],new CultureInfo("he-IL")) - timestampBefore).TotalMinutes) < 10)
            {
                // decryptedLicense= Approved#PFXMacAddressHash#18#true#true#true#06/05/2019 12:58:12
                // decryptedLicense= Approved#testComputer#18#true#true#true#06/05/2019 12:58:12
                if (numberOfSignsLeft.StartsWith("Approved"))
                {
                    logger.Debug("Server license request approved.");
                    m_canSign = true;
                    // extend the lease by 50 hours
                    m_leaseDate = DateTime.Now.AddHours(50);
                    m_LicenseAcquired.Set();

                    // if can send mail - set permission
                    if (decryptedLicense.Contains("CanSendMail"))
                    {
                        m_canSendMail = true;
                    }
                    // if can folder sign - set permission
                    if (decryptedLicense.Contains("CanFolderSign"))
                    {
                        m_canFolderSign = true;
                    }
                    // if can run command line - set permission
                    if (decryptedLicense.Contains("CanRunCMD"))
                    {
                        m_canRunCMD = true;
                    }

                    // server signs tolerance
                    m_sign = int.Parse(decryptedLicense.Split('#')[decryptedLicense.Split('#').Length - 2]);
                    sign_mone = 0;
                    return;
                }
                else
                {
                    logger.AuditError("Answer: " + numberOfSignsLeft);
                }
            }
            else
            {
                logger.AuditError("Timestamp Error");
            }

            m_LicenseAcquired.Set();
        }

        /// <summary>
        /// Acquires the license from the license server and starts the polling thread.
        /// </summary>
        public override void Init()
        {
            logger.AuditDebug("Initializing...");

            m_UpdateServerThread = new Thread(UpdateServerLicense);
            m_UpdateServerThread.IsBackground = true;
            m_UpdateServerThread.Start();
            if (!m_LicenseAcquired.WaitOne(10000))
            {
                if (!m_canSign) Message.Show(Program.s_ResourceManager.GetString("FAILED_TO_ACQUIRE_LICENSE"));
            }

            m_licenseThread = new Thread(PollingThread); // Timer thread to check the state of the server each second
            m_licenseThread.IsBackground = true;
            m_licenseThread.Start();

            string dirName = Path.GetDirectoryName(CTLocalSettings.GetGlobalConfigPath());
            if (Directory.Exists(dirName))
            {
                Directory.SetCurrentDirectory(dirName); // Unmanaged dlls that are loaded are in the CWD and not in the program files directory.
            }
        }

        /// <summary>
        /// Checks if the current configuration of the license can sign a document or not.
        /// Each document signature will require the license to update its server and local states
        /// and eventually re-check if the license is still activated. After that, it will check
        /// the number of signature left, if any. If none, this method will return false.
        /// </summary>
        /// <remarks>
        /// This class updates the server in a single thread.
        /// </remarks>
        /// <returns>True if can sign a document, false otherwise.</returns>
        public override bool CanSign()
        {
            return m_canSign && (m_sign == -5 || m_sign - sign_mone > 0);
        }
        public override void Update()
        {
            sign_mone++;
            if (m_sign - sign_mone == 0) UpdateServerLicense();
        }

        public override bool CanSendMail()
        {
            return m_canSendMail;
        }

        public override bool CanFolderSign()
        {
            return m_canFolderSign;
        }

        public override bool CanRunCMD()
        {
            return m_canRunCMD;
        }

        /// <summary>
        /// Returns the number of signatures left from the client to use.
        /// </summary>
        /// <returns>Number of signatures left</returns>
        public override int SignaturesLeft()
        {
            return 0;
        }
       
        /// <summary>
        /// Returns the subscription date object to present the client what's the
        /// subscription threshold. When current date is passed this date the client
        /// will be asked to update its subscription.
        /// </summary>
        /// <returns>Subscription date string</returns>
        public override string SubscriptionDate()
        {
            return m_leaseDate.ToString();
        }

        protected override bool IsActivated()
        {
            return CanSign();
        }

        public override LicenseType GetLicenseType()
        {
            return LicenseType.AUTOMATION;
        }

        public override void Refresh()
        {

        }

        public override void Stop()
        {
            m_StopEvent.Set(); // Stop the license server timer thread
        }

        #endregion
    }
}
