/*
 * Loads and saves a PDF signing profile, whose settings are kept as string fields, to and from a
 * profile element of type pdf in the local XML configuration file. Save writes those fields by
 * position against the property-name list. GetPDFProfile first checks the shared profile cache
 * and, on a miss, reads the file, fills a new instance from the matching node and caches it.
 * IsConnectionCheckRequired depends only on the LTV flag.
 */
using System.IO;
using System.Xml;
using NLog;
using CyraLor.classes;
using CyraLor;

namespace CyraLor
{
    using CyraLor.classes;

    public class PDFProfileXML : ProfileXML
    {
        /// <summary>
        /// Every setting is held as a string, with flags written as "0" or "1"; a profile created
        /// through "New" keeps these initial values.
        /// </summary>
        public string image = string.Empty;
        public string left = "0";
        public string top = "0";
        public string width = "100";
        public string height = "100";
        public string visible = "1";
        public string page = "1";
        public string appendable = "0";
        public string useTsa = "0";
        public string useTimeStampLabel = "0";
        public string saveSignedNearOriginal = "0";
        public string tsaServer = string.Empty;
        public string handWrittenImage = string.Empty;
        public string reason = string.Empty;
        public string contact = string.Empty;
        public string location = string.Empty;
        public string certification = "0";
        public string sigFilterType = "1";
        public string ltvEnable = "0";
        public string ltvVerificationType = "1";
        public string ltvVerificationLevel = "0";
        public string ltvCertificateInclusion = "1";
        /// <summary>
        /// Save and LoadProfileFromNode both use this list, so its order must match the values
        /// array in Save item for item. Names such as certificate, csp and digestAlgorithm refer to
        /// fields that this class does not declare.
        /// </summary>
        private static string[] m_properties = new string[] { "image", "left", "top", "width", "height", "certificate", "csp", "page", "visible", "useEmail", "mailAccount", "appendable", "digestAlgorithm", "useTsa", "tsaServer", "handWrittenImage", "reason", "contact", "location", "certification", "sigFilterType", "ltvEnable", "ltvVerificationType", "ltvVerificationLevel", "ltvCertificateInclusion", "useTimeStampLabel", "saveSignedNearOriginal" };

        private static NLog.Logger logger = NLog.LogManager.GetLogger("PDFProfileXML");

        public PDFProfileXML()
            : base()
        {
        }

        public override void Save()
        {
            // The base save runs before the pdf element is written.
            base.Save();
            logger.AuditDebug("Saving PDF profile...");

            // The name goes through ToXPathLiteral so quotes in it cannot break the expression.
            // Names and values are passed as parallel arrays, so index 5 pairs "certificate" with
            // certificate.
            ProfileXML.RecreateNode("//profile[@type='pdf'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "pdf", this.name }, PDFProfileXML.m_properties,
                new string[] { image, left, top, width, height, certificate, csp, page, visible, useEmail, mailAccount, appendable, digestAlgorithm, useTsa, tsaServer, handWrittenImage, reason, contact, location, certification, sigFilterType, ltvEnable, ltvVerificationType, ltvVerificationLevel, ltvCertificateInclusion, useTimeStampLabel, saveSignedNearOriginal });

            logger.AuditDebug("PDF profile saved!");
        }

        public static PDFProfileXML GetPDFProfile(string profileName)
        {
            logger.AuditDebug("GetPDFProfile: " + profileName);

            // An empty name gives null, while "New" gives an unnamed default profile that is not
            // cached and not read from disk.
            if (profileName == string.Empty)
            {
                return null;
            }
            else if (profileName == "New")
            {
                return new PDFProfileXML();
            }

            // A cache hit returns the stored instance without reading the file.
            PDFProfileXML profile = ProfileXML.GetCachedProfile(profileName, "pdf") as PDFProfileXML;
            if (profile != null)
            {
                return profile;
            }

            string path = CTLocalSettings.GetLocalConfigPath();
            logger.AuditDebug("Loading profile from path: " + path);

            if (!File.Exists(path))
            {
                logger.AuditError("The configuration file was not found: " + path);
                return null;
            }

            XmlDocument document = SafeXML.LoadXML(path);
            logger.AuditDebug("Successfully loaded XML from path: " + path);

            // This uses the same XPath as Save, so a saved profile is found again by its name.
            XmlNode node = document.SelectSingleNode("//profile[@type='pdf'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditError(null, "Profile does not exist!");
                return null;
            }
            else
            {
                profile = new PDFProfileXML();
                profile.name = profileName;
                logger.AuditDebug("Setting profile properties for: " + profileName);
                profile.LoadProfileFromNode(m_properties, node);

                ProfileXML.AddProfileToCache(profileName, "pdf", profile);

                return profile;
            }
        }

        public static string[] GetProfileNames()
        {
            return ProfileXML.GetProfileNames("pdf");
        }

        public override bool IsConnectionCheckRequired()
        {
            // Only the exact string "1" skips the check, so a value such as "true" still requires
            // it.
            if (this.ltvEnable.Equals("1"))
            {
                return false;
            }
            return true;
        }
    }
}
