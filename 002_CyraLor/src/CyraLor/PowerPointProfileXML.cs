/*
 * Loads, caches and saves PowerPoint signing profiles stored as profile elements of type
 * powerpoint in the local configuration XML. The three signature settings sigLevel, useTSA and
 * tsaURL travel with certificate, csp, useEmail and mailAccount. Save writes the same seven keys,
 * in the same order, that loading reads. Lookup checks for an empty name and for "New", then the
 * shared cache, then the file, and caches only profiles it finds.
 */
using NLog;
using CyraLor.classes;
using System;
using System.Xml;

namespace CyraLor
{
    public class PowerPointProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A "New" profile starts with sigLevel and useTSA at "0" and an empty tsaURL. All three
        /// are strings that Save writes unchanged.
        /// </summary>
        public string sigLevel = "0", useTSA = "0", tsaURL = String.Empty;

        public PowerPointProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();

            // base.Save runs first. The seven names and seven values pair by index, so a field
            // added to one array must be added to the other at the same position.
            RecreateNode("//profile[@type='powerpoint'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "powerpoint", this.name }, new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount" }, new string[] { this.sigLevel, useTSA, tsaURL, this.certificate, this.csp, this.useEmail, this.mailAccount });
        }

        public static PowerPointProfileXML GetPowerPointProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new PowerPointProfileXML();

            PowerPointProfileXML cachedProfile = GetCachedProfile(profileName, "powerpoint") as PowerPointProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            // When no powerpoint node has this name the method returns null and caches nothing.
            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='powerpoint'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            PowerPointProfileXML profile = new PowerPointProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "useEmail", "mailAccount" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "powerpoint", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis powerpoint
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            return GetProfileNames("powerpoint");
        }
    }
}
