/*
 * Answers the application's questions about what the current license allows by reading named
 * properties from one shared LMSLicense store. Instance() lazily creates a single ILicense: it
 * first forces the user-details dialog if no user data is stored, then picks an offline, token or
 * eToken implementation from the locally stored license type and calls Init. The protected
 * constructor creates the static store with trial defaults the first time any CLicense is built.
 * The static helpers read that store, so they depend on a construction having happened. Capability
 * checks treat a failed property lookup as not allowed.
 */
using CyraLor.classes;
using CyraLor.license;
using LMS;
using NLog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// Adds no behavior of its own: it is plain CLicense behavior behind a public constructor,
    /// chosen for the OFFLINE type and for any unrecognized type.
    /// </summary>
    public class COfflineLicense : CLicense, ILicense
    {
        public COfflineLicense() { }
    }

    /// <summary>
    /// Most members are virtual, so subclasses such as CTokenLicense and ETokenLicense can replace
    /// individual checks.
    /// </summary>
    public class CLicense : ILicense
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("CLicense");
        /// <summary>
        /// Cached result of Instance(); once assigned, it is returned to every later caller.
        /// </summary>
        protected static ILicense m_instance = null;
        /// <summary>
        /// Static, so every CLicense and every static helper reads and changes the same store. It
        /// is created only once, by the first constructor call.
        /// </summary>
        private static LMSLicense LMSLicense;
       
        /// <summary>
        /// Becomes the Value of the trial default "sign" entry built in the constructor.
        /// </summary>
        public const int FIRST_TIME_USE_DAYS = 30;

        // Dictionary of trial license properties.
        private static Dictionary<string, LicenseParameters> DEFAULT_TRIAL_LICENSE_PROPERTY;

        // Dictionary of automation license properties.
        private Dictionary<string, LicenseParameters> DEFAULT_AUTOMATION_LICENSE_PROPERTY;

        // Dictionary of professional license properties.
        private Dictionary<string, LicenseParameters> DEFAULT_PROFESSIONAL_LICENSE_PROPERTY = new Dictionary<string, LicenseParameters>
        {
            { "sign", new LicenseParameters { Value = FREE_COUNTER.ToString() } },
            { "can_send_mail", new LicenseParameters { Value = "true" } },
            { "can_folder_sign", new LicenseParameters { Value = "true" } },
            { "can_run_cmd", new LicenseParameters { Value = "false" } },
            { "type", new LicenseParameters { Value = "ctd" } }
        };
        // -5 means unlimtited signatures
        public const int FREE_COUNTER = -5;

        protected bool m_canSign;

        /// <summary>
        /// Refreshed as a side effect of each GetLicenseTypeStatus call, from the flag that
        /// LMSLicense.Validate reports.
        /// </summary>
        public static bool ConnectedToTheNetwork = false;
        /// <summary>
        /// Rebuilds the static trial defaults on every construction, but hands them to LMSLicense
        /// only while the shared store is still null; later constructions reuse the existing store
        /// unchanged.
        /// </summary>
        protected CLicense()
        {
            DEFAULT_TRIAL_LICENSE_PROPERTY = new Dictionary<string, LicenseParameters>
            {
                { "sign", new LicenseParameters { Value = FIRST_TIME_USE_DAYS.ToString() } },
                { "can_send_mail", new LicenseParameters { Value = "true" } },
                { "can_folder_sign", new LicenseParameters { Value = "true" } },
                { "can_run_cmd", new LicenseParameters { Value = "false" } },
                { "type", new LicenseParameters { Value = "ctd" } }
            };

            if (LMSLicense == null)
            {
                LMSLicense = LMS.LMSLicense.GetInstance(DEFAULT_TRIAL_LICENSE_PROPERTY);
            }
        }

        public static ILicense Instance()
        {

            logger.AuditDebug("Instance");
            if (m_instance == null)
            {
                // Without stored user data, the user must fill in the dialog. Closing it without
                // saving ends the process with exit code 1, so a license is never returned without
                // user data.
                if (!UserInformation.LicenseUserDataExists())
                {
                    new UserInformation().ShowDialog();
                    if (!UserInformation.LicenseUserDataExists()) Environment.Exit(1); // User exits the application input window
                }

                string licenseType = CTLocalSettings.GetLocalSettingsLicenseType();
                logger.AuditDebug("The License type is : " + licenseType);
                // Matching is exact and case-sensitive; "OFFLINE" and any unlisted value both
                // produce COfflineLicense.
                switch (licenseType)
                {
                    case "OFFLINE":
                        logger.AuditDebug("Creating offline license instance....");
                        m_instance = new COfflineLicense();
                        break;
                    case "TOKEN":
                        m_instance = new CTokenLicense();
                        break;
                    case "ETOKEN":
                        m_instance = new ETokenLicense();
                        break;
                    default:
                        logger.AuditDebug("Creating offline license instance.");
                        m_instance = new COfflineLicense();
                        break;
                }

                try
                {
                    logger.AuditDebug("Initializing license type.");
                    // Init is called through the virtual slot, so a subclass runs its own setup;
                    // the base version only logs.
                    m_instance.Init();
                }
                catch (Exception e)
                {
                    // Failures are logged and passed on to the caller.
                    logger.AuditError(e, "Failed to initialize license. ");
                    throw e;
                }
            }
            return m_instance;
        }

        public virtual bool IsTokenLicense() { return false; }

        /// <summary>
        /// Evaluation takes precedence: a trial reports EVALUATION even when can_run_cmd is true.
        /// Otherwise can_run_cmd decides between AUTOMATION and PROFESSIONAL.
        /// </summary>
        public virtual LicenseType GetLicenseType() => IsEvaluation() ? LicenseType.EVALUATION : CanRunCMD() ? LicenseType.AUTOMATION : LicenseType.PROFESSIONAL;

        public virtual void Init()
        {
            logger.AuditDebug("Initialiazing...");
        }

        /// <summary>
        /// Before the fixed cutoff day, signing is allowed without consulting the store. After that
        /// day, a missing sign property means no signing; otherwise signing is allowed when the
        /// maximum equals FREE_COUNTER or is still above the current count. Example: maximum 10
        /// with current 10 gives false, and maximum 10 with current 9 gives true.
        /// </summary>
        public virtual bool CanSign()
        {
            if (DateTime.Today <= new DateTime(2026, 1, 1))
                return true;

            if (LMSLicense.GetProperty("sign", out Property p) != LMSResult.Success)
            {
                return false;
            }

            return int.Parse(p.MaxValue) == FREE_COUNTER || int.Parse(p.MaxValue) > int.Parse(p.CurrentValue);
        }

        public virtual bool CanSendMail()
        {
            if (LMSLicense.GetProperty("can_send_mail", out Property p) != LMSResult.Success)
            {
                return false;
            }

            // The comparison ignores case, so "True" and "TRUE" also enable mail.
            return p.MaxValue.ToLower() == "true";
        }

        public virtual bool CanFolderSign()
        {
            if (LMSLicense.GetProperty("can_folder_sign", out Property p) != LMSResult.Success)
            {
                return false;
            }

            return p.MaxValue.ToLower() == "true";
        }

        /// <summary>
        /// Static so that GetLicenseTypeStatus can use it without an instance. Unlike the mail and
        /// folder checks, the comparison is exact, so only lower-case "true" enables command runs.
        /// </summary>
        public static bool _CanRunCMD()
        {
            if (LMSLicense.GetProperty("can_run_cmd", out Property p) != LMSResult.Success)
            {
                return false;
            }

            return p.MaxValue == "true";
        }

        public virtual bool CanRunCMD()
        {
            return _CanRunCMD();
        }

        /// <summary>
        /// The checks run in order, and the first one that fails decides. A trial license with a
        /// certificate from one of three listed issuers is refused after the cutoff day; next comes
        /// an exhausted sign count; then the locally stored status. Any of the four listed status
        /// flags gives Success; otherwise a status other than EXPIRED still allows certificates
        /// whose issuer contains the same issuer word.
        /// </summary>
        public virtual ErrorNumbers CanSignCert(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            if (LMSLicense.IsTrial())
            {
                // Issuer names are lower-cased before the substring test, so the match ignores
                // case.
                if (cert.Issuer.ToLower().Contains("velladex professionals ca")
                || cert.Issuer.ToLower().Contains("velladex corporations ca")
                || cert.Issuer.ToLower().Contains("personalid"))
                {
                    if (DateTime.Today > new DateTime(2026, 1, 1))
                    {
                        logger.AuditError("Cannot use trial license with the Velladex trust certificates chain for signing");
                        return ErrorNumbers.TrialLicenseCannotSign;
                    }
                }
            }
            if (!CanSign())
            {
                logger.AuditError("The given license maximum signs limit has been reached");
                return ErrorNumbers.LicenseOutOfSigns;
            }
            // Status values are tested as bit flags. This calls GetLocalStorageLicenseType, which
            // validates offline and logs, and the next condition calls it a second time.
            if ((int)(GetLocalStorageLicenseType() & (LicenseTypeStatus.PROFESSIONAL | LicenseTypeStatus.AUTOMATION | LicenseTypeStatus.EVALUATION | LicenseTypeStatus.OFFLINE)) > 0)
                return ErrorNumbers.Success;
            if ((GetLocalStorageLicenseType() != LicenseTypeStatus.EXPIRED) && (cert.Issuer.ToLower().Contains("velladex")))
                return ErrorNumbers.Success;
            else
            {
                logger.AuditError("License is expired or deactivated");
                return ErrorNumbers.LicenseExpiredOrDeactivated;
            }
        }

        public virtual bool IsLawyer()
        {
            if (LMSLicense.GetProperty("type", out Property p) != LMSResult.Success)
            {
                return false;
            }

            // Any successfully read type other than "ctd" counts as lawyer here; the comparison
            // ignores case.
            return p.MaxValue.ToLower() != "ctd";
        }

        /// <summary>
        /// Paired with IsLawyer: "ctd" gives IsLawyer false and CanRunCtd true, "law" gives the
        /// reverse, and any other type value makes both true.
        /// </summary>
        public virtual bool CanRunCtd()
        {
            if (LMSLicense.GetProperty("type", out Property p) != LMSResult.Success)
            {
                return false;
            }

            return p.MaxValue.ToLower() != "law";
        }

        /// <summary>
        /// Counts one signature by adding 1 to the sign property, unless SignaturesLeft returns the
        /// unlimited marker.
        /// </summary>
        public virtual void Update()
        {
            if (SignaturesLeft() == FREE_COUNTER)
                return;
            LMSLicense.AddToProperty("sign", 1);
        }

        /// <summary>
        /// A failed lookup reads as zero signatures left, and a maximum of 0 is reported as
        /// FREE_COUNTER. Otherwise the result is maximum minus current: for example, 10 and 4 give
        /// 6. A maximum of FREE_COUNTER with current 0 also yields -5, which Update treats as
        /// unlimited.
        /// </summary>
        public virtual int SignaturesLeft()
        {
            if (LMSLicense.GetProperty("sign", out Property p) != LMSResult.Success)
            {
                return 0;
            }

            if (int.Parse(p.MaxValue) == 0) return FREE_COUNTER;
            return int.Parse(p.MaxValue) - int.Parse(p.CurrentValue);
        }

        public virtual string SubscriptionDate()
        {
            // Formats the expiration as the full month name, a two-digit day and a four-digit
            // year, using the current culture.
            return LMSLicense.GetExpirationTime().ToString("MMMM dd yyyy");
        }

        protected virtual bool IsActivated()
        {
            // The expiration time is compared with UTC now.
            return LMSLicense.GetExpirationTime() > DateTime.UtcNow;
        }

        public virtual bool IsEvaluation()
        {
            return LMSLicense.IsTrial();
        }

        public virtual string GetSystemInfo()
        {
            // Returns the string the store builds from the client details that UserInformation
            // gathers.
            LMSLicense.TestGenerateLicenseString(UserInformation.GetClientDetails(), out string s);
            return s;
        }

        public static string GetLicenseTypeName() => LMSLicense.GetLicenseTypeName();

        public static bool SubmitLicenseRequest()
        {
            logger.AuditDebug("SubmitLicenseRequest 1");
            Request req = UserInformation.GetRequestDetails();
            // Lets a request be submitted before any CLicense has been constructed; the first
            // construction then hands the trial defaults on.
            if (LMSLicense == null)
            {
                return LMS.LMSLicense.GetInstance(DEFAULT_TRIAL_LICENSE_PROPERTY).SubmitLicenseRequest(req);
            }
            return LMSLicense.SubmitLicenseRequest(req);
        }

        /// <summary>
        /// Returns the next reset of the sign counter as day-month hour:minute. DateTime.MinValue
        /// yields a prompt to go online, while DateTime.MaxValue or a failed lookup yields an empty
        /// string.
        /// </summary>
        public static string GetSignResetsEvery()
        {
            if (LMSLicense.GetResetsEvery("sign", out DateTime d) == LMSResult.Success)
            {
                if (d == DateTime.MinValue) return "[Please connect your PC to Internet]";
                else if (d != DateTime.MaxValue) return d.ToString("dd-MM HH:mm");
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates in offline mode only, and logs expired and deactivated states before returning
        /// them unchanged.
        /// </summary>
        public virtual LicenseTypeStatus GetLocalStorageLicenseType()
        {
            LicenseTypeStatus status = GetLicenseTypeStatus(LMS.CheckLicenseOnlineOrOffline.OfflineCheck);
            if (status == LicenseTypeStatus.EXPIRED)
            {
                logger.AuditError("License status is expired");
            }
            else if (status == LicenseTypeStatus.DEACTIVATED)
            {
                logger.AuditError("License status is deactivated");
            }
            return status;
        }

        public static void TestLicense(DateTime actvationDate, DateTime lastPing, int numberOfAttempts)
        {
            LMSLicense.Test_ChangeWebLicensesData(actvationDate, lastPing, numberOfAttempts);
        }

        public virtual LicenseTypeStatus GetAnyLicenseType()
        {

            // Same classification as GetLocalStorageLicenseType, but in the mode that checks
            // network time presence, and without logging.
            return GetLicenseTypeStatus(LMS.CheckLicenseOnlineOrOffline.ConnectedToTheNetworkTimePresenceCheck);
        }

        /// <summary>
        /// Classification order: Expired wins first. A trial with Success is EVALUATION. Any other
        /// non-Success result is DEACTIVATED after the cutoff day and EVALUATION before it. A
        /// non-trial Success is AUTOMATION when can_run_cmd is "true", otherwise PROFESSIONAL.
        /// Example: a trial whose validation fails lands in the non-Success branch, not the trial
        /// one.
        /// </summary>
        public static LicenseTypeStatus GetLicenseTypeStatus(LMS.CheckLicenseOnlineOrOffline checkLicenseMode)
        {
            LMSResult state = LMSLicense.Validate(out bool connectedToTheNetwork, checkLicenseMode);
            // Updated on every call, including calls that end in EXPIRED.
            ConnectedToTheNetwork = connectedToTheNetwork;
            if (state == LMSResult.Expired)
                return LicenseTypeStatus.EXPIRED;

            if (LMSLicense.IsTrial())
            {
                if (state == LMSResult.Success)
                    return LicenseTypeStatus.EVALUATION;
            }

            if (state != LMSResult.Success)
            {
                if (DateTime.Today > new DateTime(2026, 1, 1))
                    return LicenseTypeStatus.DEACTIVATED;
                else
                    return LicenseTypeStatus.EVALUATION;
            }
            else
            {
                if (_CanRunCMD())
                    return LicenseTypeStatus.AUTOMATION;
                else
                    return LicenseTypeStatus.PROFESSIONAL;
            }
        }

        public string GetDeactivationCode(UsageInformation license, bool deactivate)
        {
            // An LMS failure yields an empty string instead of a code.
            if (LMSLicense.DeactivateLicense(license, deactivate, out string deactivation) != LMSResult.Success)
                return string.Empty;
            return deactivation;
        }

        public UsageInformation GetCurrentLicense()
        {
            DateTime utcNow = LMS.Helpers.CtdTime.Now();
            return SavingLicense.GetInstance(LMSLicense, utcNow);
        }

        public int DaysLeftBeforeLockingOnlineLicense()
        {
            // The time is taken once, and the same value goes to both the usage snapshot and the
            // calculation, so both refer to the same moment.
            DateTime utcNow = LMS.Helpers.CtdTime.Now();
            UsageInformation usageLicense = SavingLicense.GetInstance(LMSLicense, utcNow);
            return LMSLicense.DaysLeftBeforeLockingOnlineLicense(usageLicense, utcNow);
        }

        /// <summary>
        /// Results come back through the out parameters: the attempt limit, the attempts remaining,
        /// and the wait until the next online attempt split into hh, mm and sec.
        /// </summary>
        public void NextAttemptToConnectOnlineInterval(out int maxAttempts, out int leftAttempts,  out int hh, out int mm, out int sec)
        {
            DateTime utcNow = LMS.Helpers.CtdTime.Now();
            UsageInformation usageLicense = SavingLicense.GetInstance(LMSLicense, utcNow);
            LMSLicense.NextAttemptToConnectOnlineInterval(usageLicense, utcNow, out maxAttempts, out leftAttempts, out hh, out mm, out sec);
        }

        public void SetDeactivationCode(string deactivation)
        {
            throw new Exception("???");
        }

        public virtual bool ApplyNewLicense(string licenseData, string activationKey, string encryptedText)
        {
            // Returns the store's activation result for licenseData.
            return LMSLicense.ActivateLicense(licenseData);
        }

        /// <summary>
        /// Empty hooks and defaults that subclasses may override.
        /// </summary>
        public virtual void Stop() { }
        public virtual void Refresh() { }

        public virtual string GetError() { return ""; }

        public virtual string GetCustomSettingsPath() { return string.Empty; }
    }
}
