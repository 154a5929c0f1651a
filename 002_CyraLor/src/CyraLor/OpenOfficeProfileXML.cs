/*
 * Loads, caches and saves OpenOffice signing profiles stored as profile elements of type
 * openoffice in the local configuration XML. Beyond the name, only certificate, csp, useEmail and
 * mailAccount are carried, and Save writes the same four keys that loading reads.
 * GetOpenOfficeProfile checks for an empty name and for "New" first, then the shared cache, then
 * the file. It caches a profile only after finding it there.
 */
using NLog;
using CyraLor.classes;
using System.Xml;

namespace CyraLor
{
    public class OpenOfficeProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public OpenOfficeProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();

            // base.Save runs first. RecreateNode then rewrites the node selected by type and name
            // under the root element, pairing the four keys with the four values by position.
            RecreateNode("//profile[@type='openoffice'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "openoffice", this.name }, new string[] { "certificate", "csp", "useEmail", "mailAccount" }, new string[] { this.certificate, this.csp, this.useEmail, this.mailAccount });
        }

        public static OpenOfficeProfileXML GetOpenOfficeProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new OpenOfficeProfileXML();

            // The as cast leaves null unless the cache returns an OpenOfficeProfileXML, and null
            // falls through to the file lookup.
            OpenOfficeProfileXML cachedProfile = GetCachedProfile(profileName, "openoffice") as OpenOfficeProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='openoffice'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            OpenOfficeProfileXML profile = new OpenOfficeProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "certificate", "csp", "useEmail", "mailAccount" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "openoffice", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis openoffice
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            return GetProfileNames("openoffice");
        }
    }
}
