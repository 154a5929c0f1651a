/*
 * Fingerprints the machine by collecting several identifiers, hashing each one and comparing them
 * with the hashes in a license. A static dictionary maps labels to UniqueID subclasses whose Get
 * returns one identifier. GetMachineDataHashArray runs them in the dictionary's enumeration order,
 * stores the truncated hashes once in LMSLicense.MachineUniqueID and returns that cached array
 * afterwards. VerifyMachineUniqueID recomputes the hashes in the same order and counts matches
 * against the license. UseWmicCmd supplies the flag passed to each Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Management;
using CyraLor.classes;
using CyraLor;
using NLog;
namespace LMS
{
    /// <summary>
    /// Returns the first Ethernet adapter that is up, as "MAC_ADDRESS[" plus its hex address plus
    /// "]". It returns an empty string when no adapter qualifies or on error, and it ignores the
    /// wmic flag.
    /// </summary>
    class MacAddressUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in nics)
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet && adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        return "MAC_ADDRESS[" + adapter.GetPhysicalAddress().ToString() + "]";
                    }
                }
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }


    abstract class UniqueID
    {
        protected static Logger logger = LogManager.GetLogger("UniqueID");
        /// <summary>
        /// Built once by the static initializer; its order fixes which index each identifier takes
        /// in Hash and VerifiedAgainst.
        /// </summary>
        private static Dictionary<string, UniqueID> Inheritors = FilInheritors();

        abstract internal string Get(bool useWmicCmd);

        internal static string[] GetMachineDataHashArray()
        {
            try
            {
                // After the first successful pass the cached array is returned without touching
                // hardware again.
                if (LMSLicense.MachineUniqueID == null)
                {
                    UniqueID.logger.AuditDebug("Creating MachineUniqueID started");
                    string[] machineIDArr = new string[Inheritors.Count];
                    int i = 0;
                    bool flag = UniqueID.UseWmicCmd();
                    foreach (KeyValuePair<string, UniqueID> inheritor in Inheritors)
                    {
                        try
                        {
                            // A failing Get, including a null result that makes GetBytes throw,
                            // leaves an empty slot instead of aborting. Because i++ runs in both
                            // branches, the array always has exactly Inheritors.Count aligned
                            // slots.
                            machineIDArr[i++] = ComputeSha256Hash(inheritor.Value?.Get(flag));
                        }
                        catch (Exception ex)
                        {
                            UniqueID.logger.AuditError("Failed to get " + inheritor.Value?.GetType().Name);
                            UniqueID.logger.AuditError(ex);
                            machineIDArr[i++] = string.Empty;
                        }
                    }
                    LMSLicense.MachineUniqueID = machineIDArr;
                    UniqueID.logger.AuditDebug("Creating MachineUniqueID finished");
                }
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return LMSLicense.MachineUniqueID;
        }
        /// <summary>
        /// Six 10-character hashes give a 60-character string, shorter when some slots are empty.
        /// </summary>
        internal static string GetMachineDataHashString()
        {
            string[] machineHashes = UniqueID.GetMachineDataHashArray();
            string machineUniqueID = "";

            for (int i = 0; i < machineHashes.Length; i++)
            {
                machineUniqueID += machineHashes[i];

            }
            return machineUniqueID;
        }


        /// <summary>
        /// Hex of a SHA-256 digest is 64 characters; only the first 10 are kept.
        /// </summary>
        private static string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData));
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString().Substring(0, 10);
            }
        }

        /// <summary>
        /// A slot counts when VerifiedAgainst is null or empty, or when its flag is set and its
        /// stored hash matches the recomputed one. For example, with strength 4 and all flags true,
        /// a changed MAC and machine name still leave 4 matches, so the result is true. When
        /// VerifiedAgainst is non-empty, it and Hash need an entry for every identifier, or the
        /// indexing throws. Exceptions from Get are not caught here.
        /// </summary>
        internal static bool VerifyMachineUniqueID(LMSResponsePayload License)
        {
            int cnt = 0;
            int i = 0;
            var useWmicCmd = UniqueID.UseWmicCmd();
            foreach (KeyValuePair<string, UniqueID> inheritor in Inheritors)
            {
                if (License.VerifiedAgainst == null || License.VerifiedAgainst.Length == 0 || (License.VerifiedAgainst[i] && !string.IsNullOrEmpty(License.Hash[i]) && License.Hash[i] == UniqueID.ComputeSha256Hash(inheritor.Value.Get(useWmicCmd))))
                {
                    cnt++;
                }
                i++;
            }
            return cnt >= License.LicenseStrength;
        }

        /// <summary>
        /// Only the values and their order are used; the string keys serve as labels.
        /// </summary>
        private static Dictionary<string, UniqueID> FilInheritors()
        {
            return new Dictionary<string, UniqueID>()
            {
                {
                    "PROCESSOR_ID",
                    (UniqueID) new ProcessorUniqueID()
                },
                {
                    "MOTHERBOARD_ID",
                    (UniqueID) new MotherboardUniqueID()
                },
                {
                    "MACHINE_NAME",
                    (UniqueID) new MachineNameUniqueID()
                },
                {
                    "USER_SID",
                    (UniqueID) new UserSidUniqueID()
                },
                {
                    "UUID",
                    (UniqueID) new UUIDUniqueID()
                },
                {
                    "MAC_ADDRESS",
                    (UniqueID) new MacAddressUniqueID()
                }
            };
        }

        public static bool UseWmicCmd()
        {
            bool retVal = false;
            try
            {
                // Constructing the class is just a probe; an exception means WMI is unusable here,
                // so the result becomes true.
                new ManagementClass("win32_processor");
            }
            catch (Exception)
            {
                UniqueID.logger.AuditError("Contoso.License | Wmic will be used");
                retVal = true;
            }
            return retVal;
        }
    }
}
