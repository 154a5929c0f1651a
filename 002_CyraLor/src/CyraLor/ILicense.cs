/*
 * Licence contract that the signing application queries: signatures left, permissions for mail,
 * folder signing and the command line, the licence type, and activation, deactivation and refresh
 * of the stored licence.
 */
using System.Security.Cryptography.X509Certificates;

namespace CyraLor
{
    public interface ILicense
    {
        void Init();
        bool CanSign();
        void Update();
        int SignaturesLeft();
        string SubscriptionDate();
        bool IsEvaluation();
        string GetSystemInfo();
        LicenseTypeStatus GetLocalStorageLicenseType();
        string GetDeactivationCode(LMS.UsageInformation license, bool deactivate);
        void SetDeactivationCode(string deactivation);
        bool ApplyNewLicense(string unlockKey, string activationKey, string encryptedText);
        void Stop();
        void Refresh();
        string GetError();
        bool IsTokenLicense();
        string GetCustomSettingsPath();
        LMS.UsageInformation GetCurrentLicense();
        bool CanSendMail();
        bool CanFolderSign();
        bool CanRunCMD();
        /// <summary>
        /// Returns an ErrorNumbers code rather than a bool, so the caller learns why a certificate
        /// may not sign.
        /// </summary>
        ErrorNumbers CanSignCert(X509Certificate2 cert);
        bool IsLawyer();
        bool CanRunCtd();
        int DaysLeftBeforeLockingOnlineLicense();
        /// <summary>
        /// Five results come back through out parameters.
        /// </summary>
        void NextAttemptToConnectOnlineInterval(out int maxAttempts, out int leftAttempts, out int hh, out int mm, out int sec);
    }
}
