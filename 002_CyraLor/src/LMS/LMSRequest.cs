/*
 * Plain data classes for the license service: client and request contact details, the response
 * payload, and the local usage state derived from it. UsageInformation extends LMSResponsePayload
 * with per-property counters (PropertyUses), web ping tracking (WebLicenseUses), a file location
 * and a signature string. Json.Deserialize builds UsageInformation and Json.Serialize turns
 * objects back into text, with public members mapped by name to JSON members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.UI;
using System.Management;

namespace LMS
{
    public class LMSRequest : Client
    {

        public string productID { get; set; }
        public DateTime CreationTime { get; set; } // when the Lms Server sent back the response
        public string[] Hash { get; set; }
    }

    public class Client
    {
        public string Company { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public LicenseType LicenseType { get; set; }
    }

    public class Request
    {
        public string Company { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Comments { get; set; }
    }

    /// <summary>
    /// Json.Deserialize rebuilds LicensePropertyUses from LicenseProperty, under the same keys,
    /// whenever the map is missing or empty.
    /// </summary>
    public class UsageInformation : LMSResponsePayload
    {
        /// <summary>
        /// A MinValue left after reading the JSON is replaced with the UTC time of reading.
        /// </summary>
        public DateTime UpdateTime { get; set; }
        public string Signature { get; set; }
        public FileDetails File { get; set; }
        public Dictionary<string, PropertyUses> LicensePropertyUses { get; set; }
        public bool IsDeactivated { get; set; }
        /// <summary>
        /// Stays null when neither the new JSON nor the previous state carries it.
        /// </summary>
        public WebLicenseUses WebLicenseUses { get; set; }


    }
    public class DeactivationKeyInfo
    {
        public DateTime DeactivationDate { get; set; }
        public string LicenseID { get; set; }
        public string CustomerID { get; set; }
    }

    public class WebLicenseUses
    {
        public WebLicenseUses()
        {

        }
        /// <summary>
        /// Seeds both timestamps with the given time and sets the attempt count to zero; the
        /// parameterless constructor leaves DateTime.MinValue and 0.
        /// </summary>
        public WebLicenseUses(DateTime timeNow)
        {
            this.LastActiveLicense = timeNow;
            this.LastPing = timeNow;
            this.NumberOfAttempts = 0;
        }

        public DateTime LastActiveLicense { get; set; }
        public DateTime LastPing { get; set; }
        public int NumberOfAttempts { get; set; }
    }

    public class WebLicenseDetails
    {
        public int DaysToCheckActiveLicense { get; set; }
        public int DaysToCheckNonActiveLicense { get; set; }
        public int MaxFailedAttempts { get; set; }
    }

    /// <summary>
    /// Resources of a certain property
    /// </summary>
    public class PropertyUses
    {
        /// <summary>
        /// Null for a counter that Json.Deserialize has just started fresh.
        /// </summary>
        public string CurrentValue { get; set; }
        /// <summary>
        /// Kept unchanged when the same license is reloaded; restarted at the load time when the
        /// license id changes.
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// TimeSpan.MaxValue means the property never resets.
        /// </summary>
        public TimeSpan ResetEvery { get; set; }

    }


    /// <summary>
    /// Signed file whose Signature attribute will be continuously modified, not CopyLicenseWithDetails 
    /// </summary>
    public class FileDetails
    {
        public string FilePath { get; set; }
        public SaveType SaveType { get; set; }
    }


    public class UpdateParameter
    {
        /// <summary>
        /// Public fields rather than properties; DataContractJsonSerializer includes public fields
        /// as well.
        /// </summary>
        public string PropertyName;
        public object NewValue;
        public Action Action;
        public DateTime Time;
    }

    public class UserHashArray
    {
        public string[] Hash { get; set; }
    }

    /// <summary>
    /// Common properties of the three json objects that are delievered from the lms server.
    /// </summary>
    public class LMSResponsePayload
    {
        public LMSResponsePayload() { }
        /// <summary>
        /// Copies only the payload members out of a UsageInformation, so the result serializes
        /// without the usage fields. Reference members such as the dictionary, the arrays and
        /// WebLicenseDetails are shared, not cloned.
        /// </summary>
        public LMSResponsePayload(UsageInformation LMSResponse)
        {
            this.CreationTime = LMSResponse.CreationTime;
            this.LicenseProperty = LMSResponse.LicenseProperty;
            this.ExpirationTime = LMSResponse.ExpirationTime;
            this.DeactivationKey = LMSResponse.DeactivationKey;
            this.Hash = LMSResponse.Hash;
            this.Type = LMSResponse.Type;
            this.IsTrial = LMSResponse.IsTrial;
            this.VerifiedAgainst = LMSResponse.VerifiedAgainst;
            this.LicenseStrength = LMSResponse.LicenseStrength;
            this.LicenseTypeName = LMSResponse.LicenseTypeName;
            this.CustumerId = LMSResponse.CustumerId;
            this.LicenseId = LMSResponse.LicenseId;
            this.ConnectedToTheNetwork = LMSResponse.ConnectedToTheNetwork;
            this.WebLicenseDetails = LMSResponse.WebLicenseDetails;
        }

        public bool ConnectedToTheNetwork {get; set;}
        public DateTime CreationTime { get; set; } // when the Lms Server sent back the response
        public Dictionary<string, LicenseParameters> LicenseProperty { get; set; }
        public DateTime ExpirationTime { get; set; }
        public string CustumerId { get; set; }
        public string LicenseId { get; set; }
        public string DeactivationKey { get; set; }
        /// <summary>
        /// Parallel to VerifiedAgainst: entry i belongs to the i-th identifier in UniqueID's list
        /// and holds its 10-character hash.
        /// </summary>
        public string[] Hash { get; set; }
        public int Type { get; set; }
        public bool IsTrial { get; set; }
        /// <summary>
        /// An entry that is true makes UniqueID.VerifyMachineUniqueID compare that slot; a null or
        /// empty array makes every slot count as matched.
        /// </summary>
        public bool[] VerifiedAgainst { get; set; }
        /// <summary>
        /// Minimum number of matching slots VerifyMachineUniqueID needs to accept the machine.
        /// </summary>
        public int LicenseStrength { get; set; }
        public string LicenseTypeName { get; set; }
        public WebLicenseDetails WebLicenseDetails { get; set; }
    }

    public class LicenseParameters
    {
        public string Value { get; set; }
        /// <summary>
        /// Parsed by Json.String2Time, for example "3d" or "3 days"; empty means the property never
        /// resets.
        /// </summary>
        public string ResetsEvery { get; set; }
    }

    /// <summary>
    /// A property object that can be used with a slider
    /// </summary>
    public class Property
    {
        public string MaxValue { get; set; }
        public string CurrentValue { get; set; }

    }

}
