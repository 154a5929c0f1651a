/*
 * Loads, caches and saves PDF envelope profiles, stored as profile elements whose type attribute
 * is the two-word string "pdf envelope". A profile carries three text fields: pdfContainerProfile,
 * pdfText and attachmentDesc. These are the keys read on load and the keys written by Save.
 * GetPDFContainerProfile checks for an empty name and for "New", then the cache, then the
 * configuration file. GetProfileNames queries the file directly for every node of that type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    public class PDFContainerProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public string pdfContainerProfile, pdfText, attachmentDesc;

        public PDFContainerProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();

            logger.AuditDebug("Saving PDFContainer profile...");
            // Only the three container fields are passed to RecreateNode; certificate and csp are
            // not among them.
            ProfileXML.RecreateNode("//profile[@type='pdf envelope'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "pdf envelope", this.name }, new string[] { "pdfContainerProfile", "pdfText", "attachmentDesc" }, new string[] { this.pdfContainerProfile, this.pdfText, this.attachmentDesc });
            logger.AuditDebug("PDFContainer profile saved!");
        }
        
        public static PDFContainerProfileXML GetPDFContainerProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new PDFContainerProfileXML();

            // The type string "pdf envelope", space included, must be identical in the cache key,
            // the XPath queries and Save, or lookups miss.
            PDFContainerProfileXML cachedProfile = GetCachedProfile(profileName, "pdf envelope") as PDFContainerProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='pdf envelope'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                // A missing node returns null without caching, so a later call checks the file
                // again.
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            PDFContainerProfileXML profile = new PDFContainerProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "pdfContainerProfile", "pdfText", "attachmentDesc" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "pdf envelope", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis PDFContainer existentes
        /// </summary>
        /// <returns>Lista de nomes de perfis PDFContainer</returns>
        public static string[] GetProfileNames()
        {
            // With no matching nodes the result is an empty array. Each node is expected to have a
            // name attribute, because Attributes["name"] is null otherwise.
            XmlNodeList list = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath()).SelectNodes("//profile[@type='pdf envelope']");

            List<string> profileNames = new List<string>();
            foreach (XmlNode profileNode in list)
            {
                profileNames.Add((profileNode.Attributes["name"].Value));
            }

            return profileNames.ToArray();
        }
    }
}
