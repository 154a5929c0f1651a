/*
 * Loads, caches and saves XML-document signing profiles stored as profile elements of type xml in
 * the local configuration XML. They carry sigLevel, useTSA and tsaURL alongside certificate, csp,
 * useEmail and mailAccount. Save writes the same seven keys that loading reads. Lookup checks for
 * an empty name and for "New", then the shared cache, then the file, and caches only profiles it
 * finds.
 */
using NLog;
using CyraLor.classes;
using System;
using System.Xml;

namespace CyraLor
{
    public class XMLProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetLogger("XMLProfileXML");

        /// <summary>
        /// A "New" profile has an empty sigLevel, useTSA "0" and an empty tsaURL.
        /// </summary>
        public string sigLevel = String.Empty, useTSA = "0", tsaURL = String.Empty;

        public XMLProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();
            // base.Save runs first. The seven names and seven values pair by position under the
            // node of type xml and this name.
            RecreateNode("//profile[@type='xml'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "xml", this.name }, new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount" }, new string[] { this.sigLevel, useTSA, tsaURL, this.certificate, this.csp, this.useEmail, this.mailAccount });
        }

        public static XMLProfileXML GetXMLProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new XMLProfileXML();

            XMLProfileXML cachedProfile = GetCachedProfile(profileName, "xml") as XMLProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            // The name is passed through ToXPathLiteral before it is placed in the predicate. No
            // match returns null and nothing is cached.
            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='xml'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            XMLProfileXML profile = new XMLProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "xml", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis xml
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            return GetProfileNames("xml");
        }
    }
}
