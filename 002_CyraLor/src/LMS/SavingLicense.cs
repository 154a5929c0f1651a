using System;
using System.Collections.Generic;
using System.IO;

namespace LMS
{
    /// <summary>
    /// Keeps the licence with its usage in the user's application data folder. Without that file
    /// a trial starts from the library's trial defaults.
    /// </summary>
    public static class SavingLicense
    {
        internal static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyraLor", "license.lic");

        public static UsageInformation GetInstance(LMSLicense lmsLicense, DateTime utcNow)
        {
            if (!File.Exists(FilePath))
            {
                UsageInformation trial = new UsageInformation
                {
                    CreationTime = utcNow,
                    ExpirationTime = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc),
                    IsTrial = true,
                    LicenseTypeName = "Evaluation",
                    LicenseProperty = lmsLicense.TrialDefaults ?? new Dictionary<string, LicenseParameters>()
                };
                trial = Json.Deserialize(Json.Serialize(trial), utcNow, null);
                if (lmsLicense.TrialDefaults != null)
                {
                    Save(trial);
                }
                return trial;
            }

            UsageInformation license = Json.Deserialize(File.ReadAllText(FilePath), utcNow, null);
            if (license.IsTrial && lmsLicense.TrialDefaults != null)
            {
                // The trial's limits are the program's; only its usage is kept in the file.
                license.LicenseProperty = lmsLicense.TrialDefaults;
            }
            bool reset = false;
            foreach (PropertyUses uses in license.LicensePropertyUses.Values)
            {
                // A usage period that has passed starts again from zero.
                while (uses.ResetEvery != TimeSpan.MaxValue && uses.ResetEvery > TimeSpan.Zero && uses.StartTime + uses.ResetEvery <= utcNow)
                {
                    uses.StartTime += uses.ResetEvery;
                    uses.CurrentValue = null;
                    reset = true;
                }
            }
            if (reset)
            {
                Save(license);
            }
            return license;
        }

        internal static void Save(UsageInformation license)
        {
            license.File = new FileDetails { FilePath = FilePath, SaveType = SaveType.LocalStorage };
            license.UpdateTime = Helpers.CtdTime.Now();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Json.Serialize(license));
        }
    }
}
