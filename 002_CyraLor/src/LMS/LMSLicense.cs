using CyraLor.classes;
using LMS.Helpers;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace LMS
{
    /// <summary>
    /// The licence library. The licence and its usage are kept on this machine (SavingLicense);
    /// without an activated licence the caller's trial defaults apply. Online checks and licence
    /// requests go to the licence server at the LicenseUrl setting.
    /// </summary>
    public class LMSLicense
    {
        private static Logger logger = LogManager.GetLogger("LMSLicense");
        private static LMSLicense s_instance;
        private const string ProductID = "CyraLor";

        public static string[] MachineUniqueID { get; set; }

        internal Dictionary<string, LicenseParameters> TrialDefaults { get; private set; }

        /// <summary>
        /// One instance per process; defaults given later replace missing ones.
        /// </summary>
        public static LMSLicense GetInstance(Dictionary<string, LicenseParameters> defaults)
        {
            if (s_instance == null)
            {
                s_instance = new LMSLicense();
            }
            if (defaults != null)
            {
                s_instance.TrialDefaults = defaults;
            }
            return s_instance;
        }

        private UsageInformation Current()
        {
            return SavingLicense.GetInstance(this, CtdTime.Now());
        }

        public LMSResult GetProperty(string name, out Property p)
        {
            p = null;
            UsageInformation license = Current();
            if (!license.LicenseProperty.TryGetValue(name, out LicenseParameters parameters))
            {
                return LMSResult.License_Not_Found;
            }
            p = new Property { MaxValue = parameters.Value, CurrentValue = license.LicensePropertyUses[name].CurrentValue ?? "0" };
            return LMSResult.Success;
        }

        public void AddToProperty(string name, int delta)
        {
            UsageInformation license = Current();
            if (license.LicensePropertyUses.TryGetValue(name, out PropertyUses uses))
            {
                uses.CurrentValue = (int.Parse(uses.CurrentValue ?? "0") + delta).ToString();
                SavingLicense.Save(license);
            }
        }

        public bool IsTrial() => Current().IsTrial;

        public DateTime GetExpirationTime() => Current().ExpirationTime;

        public string GetLicenseTypeName() => Current().LicenseTypeName;

        /// <summary>
        /// The next reset time of a property; DateTime.MaxValue when it never resets.
        /// </summary>
        public LMSResult GetResetsEvery(string name, out DateTime resetTime)
        {
            resetTime = DateTime.MinValue;
            if (!Current().LicensePropertyUses.TryGetValue(name, out PropertyUses uses))
            {
                return LMSResult.License_Not_Found;
            }
            resetTime = uses.ResetEvery == TimeSpan.MaxValue ? DateTime.MaxValue : uses.StartTime + uses.ResetEvery;
            return LMSResult.Success;
        }

        /// <summary>
        /// Validates the stored licence on this machine; any mode but OfflineCheck first contacts
        /// the licence server.
        /// </summary>
        public LMSResult Validate(out bool connected, CheckLicenseOnlineOrOffline mode)
        {
            connected = false;
            DateTime utcNow = CtdTime.Now();
            UsageInformation license = SavingLicense.GetInstance(this, utcNow);
            if (mode != CheckLicenseOnlineOrOffline.OfflineCheck)
            {
                try
                {
                    CallLicenseServer("validate", Json.Serialize(new LMSRequest { Id = license.LicenseId, productID = ProductID, CreationTime = utcNow, Hash = UniqueID.GetMachineDataHashArray() }));
                    connected = true;
                }
                catch (Exception ex)
                {
                    logger.AuditError("Not connected to the licence server: " + ex.Message);
                }
            }
            if (!license.IsTrial)
            {
                // A licence other than the trial carries the licence issuer's signature, which this
                // build cannot verify (see ActivateLicense).
                return LMSResult.VerifySignatureFailure;
            }
            if (license.IsDeactivated)
            {
                return LMSResult.Deactivated;
            }
            if (license.ExpirationTime < utcNow)
            {
                return LMSResult.Expired;
            }
            return LMSResult.Success;
        }

        /// <summary>
        /// Sends the request to the licence server. Throws when the server cannot be reached, that
        /// is when the request was not sent.
        /// </summary>
        public bool SubmitLicenseRequest(Request req)
        {
            CallLicenseServer("request?machine=" + UniqueID.GetMachineDataHashString(), Json.Serialize(req));
            return true;
        }

        /// <summary>
        /// Licences are signed by the licence issuer. This build holds no issuer certificate to
        /// verify that signature with, so no licence data is taken.
        /// </summary>
        public bool ActivateLicense(string data)
        {
            try
            {
                UsageInformation license = Json.Deserialize(Encoding.UTF8.GetString(Convert.FromBase64String(data)), CtdTime.Now(), Current());
                logger.AuditError("Licence not applied: " + (string.IsNullOrEmpty(license.Signature) ? LMSResult.NoSignature : LMSResult.VerifySignatureFailure));
            }
            catch (Exception ex)
            {
                logger.AuditError("Licence not applied: " + LMSResult.Invalid_License + ", " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The deactivation code (Base64 JSON of DeactivationKeyInfo) proves the deactivation to
        /// the licence issuer; with deactivate the stored licence is deactivated first.
        /// </summary>
        public LMSResult DeactivateLicense(UsageInformation license, bool deactivate, out string code)
        {
            code = string.Empty;
            if (license == null)
            {
                return LMSResult.License_Not_Found;
            }
            if (deactivate)
            {
                license.IsDeactivated = true;
                SavingLicense.Save(license);
            }
            code = Convert.ToBase64String(Encoding.UTF8.GetBytes(Json.Serialize(new DeactivationKeyInfo { DeactivationDate = CtdTime.Now(), LicenseID = license.LicenseId, CustomerID = license.CustumerId })));
            return LMSResult.Success;
        }

        public int DaysLeftBeforeLockingOnlineLicense(UsageInformation license, DateTime utcNow)
        {
            if (license.WebLicenseDetails == null || license.WebLicenseUses == null)
            {
                return int.MaxValue;
            }
            return license.WebLicenseDetails.DaysToCheckActiveLicense - (int)(utcNow - license.WebLicenseUses.LastActiveLicense).TotalDays;
        }

        public void NextAttemptToConnectOnlineInterval(UsageInformation license, DateTime utcNow, out int maxAttempts, out int leftAttempts, out int hh, out int mm, out int sec)
        {
            maxAttempts = license.WebLicenseDetails?.MaxFailedAttempts ?? 0;
            leftAttempts = Math.Max(0, maxAttempts - (license.WebLicenseUses?.NumberOfAttempts ?? 0));
            TimeSpan wait = TimeSpan.Zero;
            if (license.WebLicenseDetails != null && license.WebLicenseUses != null)
            {
                wait = license.WebLicenseUses.LastPing.AddDays(license.WebLicenseDetails.DaysToCheckNonActiveLicense) - utcNow;
            }
            if (wait < TimeSpan.Zero) wait = TimeSpan.Zero;
            hh = (int)wait.TotalHours;
            mm = wait.Minutes;
            sec = wait.Seconds;
        }

        public void Test_ChangeWebLicensesData(DateTime activation, DateTime lastPing, int attempts)
        {
            UsageInformation license = Current();
            license.WebLicenseUses = new WebLicenseUses { LastActiveLicense = activation, LastPing = lastPing, NumberOfAttempts = attempts };
            SavingLicense.Save(license);
        }

        /// <summary>
        /// The licence request of this machine (Base64 JSON of LMSRequest), to send to the issuer.
        /// </summary>
        public void TestGenerateLicenseString(Client client, out string request)
        {
            LMSRequest lmsRequest = new LMSRequest
            {
                Company = client.Company, Name = client.Name, Id = client.Id, Email = client.Email, Phone = client.Phone, LicenseType = client.LicenseType,
                productID = ProductID, CreationTime = CtdTime.Now(), Hash = UniqueID.GetMachineDataHashArray()
            };
            request = Convert.ToBase64String(Encoding.UTF8.GetBytes(Json.Serialize(lmsRequest)));
        }

        private static string CallLicenseServer(string path, string json)
        {
            Uri uri = new Uri(new Uri(CTLocalSettings.LicenseUrl()), path);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = 15000;
                byte[] body = Encoding.UTF8.GetBytes(json);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response == null)
            {
                throw new WebException("Not connected to the licence server " + uri.GetLeftPart(UriPartial.Authority) + " (" + ex.Message + ")", ex, ex.Status, null);
            }
        }
    }
}
