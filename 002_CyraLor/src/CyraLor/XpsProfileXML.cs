/*
 * Loads, caches and saves XPS signing profiles stored as profile elements of type xps in the local
 * configuration XML. Besides the signature settings and the shared certificate and mail fields,
 * they carry intent, location and restriction. Save writes the same ten keys, in the same order,
 * that loading reads. Lookup checks for an empty name and for "New", then the shared cache, then
 * the file, and caches only profiles found there.
 */
using NLog;
using CyraLor.classes;
using System;
using System.Xml;

namespace CyraLor
{
    public class XpsProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetLogger("XpsProfileXML");

        /// <summary>
        /// A "New" profile starts with sigLevel and useTSA at "0" and empty strings for tsaURL,
        /// intent, location and restriction.
        /// </summary>
        public string sigLevel = "0", useTSA = "0", tsaURL = String.Empty, intent = string.Empty, location = string.Empty, restriction = String.Empty;

        public XpsProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();
            // base.Save runs first. The ten names and ten values pair by index, so both arrays
            // must change together.
            RecreateNode("//profile[@type='xps'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "xps", this.name }, new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount", "intent", "location", "restriction" }, new string[] { this.sigLevel, useTSA, tsaURL, this.certificate, this.csp, this.useEmail, this.mailAccount, this.intent, this.location, this.restriction });
        }

        public static XpsProfileXML GetXpsProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new XpsProfileXML();

            XpsProfileXML cachedProfile = GetCachedProfile(profileName, "xps") as XpsProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            // When no xps node has this name the method returns null and caches nothing.
            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='xps'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            XpsProfileXML profile = new XpsProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount", "intent", "location", "restriction" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "xps", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis xps
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            return GetProfileNames("xps");
        }
    }
}
