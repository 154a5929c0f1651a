/*
 * Converts license and deactivation-key JSON to objects with DataContractJsonSerializer, carries
 * usage counters over from the previous license state, turns reset-period text into TimeSpans and
 * checks RSA signatures over serialized payloads. Deserialize reads the new JSON. If the JSON has
 * no usage entries, it builds one PropertyUses per LicenseProperty key, either fresh at timeNow or
 * copied from prevLicenseData when the license id is unchanged. String2Time supplies the reset
 * periods for those entries. Serialize produces the text that Verify hashes, so a signature only
 * checks out when serializing the payload object yields exactly the text it covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
namespace LMS
{
    class Json
    {
        internal static UsageInformation Deserialize(string curLicenseJson, DateTime timeNow, UsageInformation prevLicenseData)
        {
            var usageInfo = new UsageInformation();
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(curLicenseJson));
            // The empty instance above only supplies the type; ReadObject's result replaces it.
            usageInfo = new DataContractJsonSerializer(usageInfo.GetType()).ReadObject(stream) as UsageInformation;
            stream.Close();
            // Usage entries already present in the JSON are kept as they are; only a missing or
            // empty map is rebuilt.
            if (usageInfo.LicensePropertyUses == null || usageInfo.LicensePropertyUses.Count == 0)
            {
                usageInfo.LicensePropertyUses = new Dictionary<string, PropertyUses>();

                foreach (var Resource in usageInfo.LicenseProperty) // create a ResourceUses object for each resource regardless of free, member, premium, etc..
                {
                    // An empty or unparseable ResetsEvery yields TimeSpan.MaxValue, which stands
                    // for "never resets".
                    var currentResourceResetEvery = String2Time(Resource.Value.ResetsEvery);
                    if (prevLicenseData == null)
                        usageInfo.LicensePropertyUses.Add(Resource.Key,
                            new PropertyUses() { StartTime = timeNow, ResetEvery = currentResourceResetEvery, CurrentValue = null });
                    else
                    {
                        // Whenever previous data exists, each key of the new license must also be
                        // in prevLicenseData.LicensePropertyUses, because the indexer throws
                        // KeyNotFoundException otherwise; this lookup runs even before the license
                        // id check.
                        var prevResourceReserEvery = prevLicenseData.LicensePropertyUses[Resource.Key].ResetEvery;
                        // A different LicenseId means a different license: counters restart at
                        // timeNow with the new period and no carried value.
                        if (prevLicenseData.LicenseId != usageInfo.LicenseId)
                        {
                            usageInfo.LicensePropertyUses.Add(Resource.Key,
                                new PropertyUses() { StartTime = timeNow, ResetEvery = currentResourceResetEvery, CurrentValue = null });
                        }
                        else
                        {
                            // For the same license, an unlimited previous period gives way to a
                            // finite new one, but a finite previous period is kept even if the new
                            // one differs. For example, previous MaxValue with new "3d" gives 3
                            // days, while previous 7 days with new "3d" stays 7 days.
                            if (prevResourceReserEvery == TimeSpan.MaxValue && currentResourceResetEvery < TimeSpan.MaxValue)
                                prevResourceReserEvery = currentResourceResetEvery;
                            // StartTime and CurrentValue are copied so that usage counted under
                            // the same license survives a refresh.
                            usageInfo.LicensePropertyUses.Add(Resource.Key, new PropertyUses
                            {
                                StartTime = prevLicenseData.LicensePropertyUses[Resource.Key].StartTime,
                                ResetEvery = prevResourceReserEvery,
                                CurrentValue = prevLicenseData.LicensePropertyUses[Resource.Key].CurrentValue
                            });

                        }

                    }
                }
            }
            // Web ping state is carried over only when the new JSON lacks it; a new object
            // receives copies of the three fields instead of sharing the previous instance.
            if (usageInfo.WebLicenseUses == null && prevLicenseData != null && prevLicenseData.WebLicenseUses != null)
            {
                usageInfo.WebLicenseUses = new WebLicenseUses();
                usageInfo.WebLicenseUses.LastPing = prevLicenseData.WebLicenseUses.LastPing;
                usageInfo.WebLicenseUses.LastActiveLicense = prevLicenseData.WebLicenseUses.LastActiveLicense;
                usageInfo.WebLicenseUses.NumberOfAttempts = prevLicenseData.WebLicenseUses.NumberOfAttempts;
            }
            // MinValue means the JSON had no UpdateTime; the fallback is DateTime.UtcNow, not the
            // timeNow argument.
            if (usageInfo.UpdateTime == DateTime.MinValue)
                usageInfo.UpdateTime = DateTime.UtcNow;
            return usageInfo;
        }

        internal static DeactivationKeyInfo DeserializeDeactivationKey(string json)
        {
            var DKI = new DeactivationKeyInfo();
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
            var deactivationKeyInfoObj = new DataContractJsonSerializer(DKI.GetType()).ReadObject(stream) as DeactivationKeyInfo;
            stream.Close();
            return deactivationKeyInfoObj;

        }


        /// <summary>
        /// Accepts a number followed by a unit letter, as in "3d", or a number, a space and a word
        /// whose first letter is the unit, as in "2 weeks". An unknown unit, a bad number or any
        /// exception yields MaxValue.
        /// </summary>
        internal static TimeSpan String2Time(string resetsEvery)
        {
            if (string.IsNullOrEmpty(resetsEvery))
            {
                return TimeSpan.MaxValue;
            }
            try
            {
                var number = -1;
                if (int.TryParse(resetsEvery.Substring(0, resetsEvery.Length - 1), out number))  // "3d" is the new CTSigner's format for "Resets Every" field in license: number followed by either: day(d) / week(w) / month(m) / year(y)
                    return resetsEveryNormalized(number, resetsEvery);
                else
                {
                    // Fallback example: "2 weeks" gives number 2 and unit 'w', which is 14 days.
                    // Without a space, IndexOf returns -1 and Substring throws, and the catch
                    // turns that into MaxValue.
                    var indexOfSpaceChar = resetsEvery.IndexOf(' ');
                    number = int.Parse(resetsEvery.Substring(0, indexOfSpaceChar));
                    return resetsEveryOriginal(number, resetsEvery[indexOfSpaceChar + 1]);
                }
            }
            catch { }
            return TimeSpan.MaxValue;
        }

        private static TimeSpan resetsEveryNormalized(int number, string resetsEvery)
        {
            // Adding to now and subtracting now gives months and years their real length from
            // today. For example, "1m" taken in January is 31 days and in February 28 or 29.
            var now = DateTime.Now;
            if (resetsEvery.EndsWith("d"))
                return now.AddDays(number).Subtract(now);
            if (resetsEvery.EndsWith("w"))
                return now.AddDays(number * 7).Subtract(now);
            if (resetsEvery.EndsWith("m"))
                return now.AddMonths(number).Subtract(now);
            if (resetsEvery.EndsWith("y"))
                return now.AddYears(number).Subtract(now);
            return TimeSpan.MaxValue;
        }

        /// <summary>
        /// Same mapping as above with the unit passed as one character; units are case-sensitive,
        /// so 'D' gives MaxValue.
        /// </summary>
        private static TimeSpan resetsEveryOriginal(int number, char resetsEvery)
        {
            var now = DateTime.Now;
            if (resetsEvery == 'd') return now.AddDays(number).Subtract(now);
            if (resetsEvery == 'w') return now.AddDays(number * 7).Subtract(now);
            if (resetsEvery == 'm') return now.AddMonths(number).Subtract(now);
            if (resetsEvery == 'y') return now.AddYears(number).Subtract(now);
            return TimeSpan.MaxValue;
        }

        /// <summary>
        /// Uses the runtime type, not the static type. A UsageInformation passed as
        /// LMSResponsePayload therefore serializes its extra usage fields too.
        /// </summary>
        internal static string Serialize(object obj)
        {
            var memoryStream = new MemoryStream();
            new DataContractJsonSerializer(obj.GetType()).WriteObject(memoryStream, obj);
            var serializedByte = memoryStream.ToArray();
            memoryStream.Close();
            return Encoding.UTF8.GetString(serializedByte, 0, serializedByte.Length);
        }

        /// <summary>
        /// A malformed base64 signature makes FromBase64String throw FormatException instead of
        /// returning false.
        /// </summary>
        internal static bool VerifySignedData(LMSResponsePayload lmsPayloadObject, string base64Signature, X509Certificate2 certificate)
        {
            return Verify(Json.Serialize(lmsPayloadObject), Convert.FromBase64String(base64Signature), certificate);
        }




        internal static bool Verify(string text, byte[] signature, X509Certificate2 certificate)
        {
            // The cast throws InvalidCastException if the certificate's key object is not an
            // RSACryptoServiceProvider.
            var rsa = ((RSACryptoServiceProvider)certificate.PublicKey.Key);
            // The text is encoded as UTF-16, not UTF-8, then hashed. VerifyData hashes that
            // 32-byte digest again with SHA-256, so the signature must be over the digest bytes,
            // not over the text.
            byte[] textToHash = SHA256.Create().ComputeHash(new UnicodeEncoding().GetBytes(text));
            bool verifyResult = rsa.VerifyData(textToHash, CryptoConfig.MapNameToOID("SHA256"), signature);
            return verifyResult;
        }
    }
}
