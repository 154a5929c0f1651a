/*
 * Loads, caches and saves Word signing profiles stored as profile elements of type word in the
 * local configuration XML. A profile describes a signature image and a handwritten image, their
 * placement and page, visibility and signature settings, plus the shared certificate and mail
 * fields. Save writes the same fifteen keys, in the same order, that loading reads. Lookup checks
 * for an empty name and for "New", then the shared cache, then the file.
 */
using System.Xml;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    public class WordProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetLogger("WordProfileXML");

        /// <summary>
        /// Defaults for a "New" profile: a 200 by 120 box at 0,0 on page "First" with visible "1",
        /// all kept as strings the way Save writes them.
        /// </summary>
        public string image = string.Empty, left = "0", top = "0", width = "200", height = "120", visible = "1", handWrittenImage = string.Empty, page = "First";
        public string sigLevel = string.Empty, useTSA = string.Empty, tsaURL = string.Empty;

        public WordProfileXML() : base()
        {
            
        }

        public override void Save()
        {
            base.Save();
            // base.Save runs first. The fifteen names and fifteen values pair by index, so both
            // arrays must change together.
            RecreateNode("//profile[@type='word'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "word", this.name }, new string[] { "image", "handWrittenImage", "left", "top", "width", "height", "page", "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "visible", "useEmail", "mailAccount" }, new string[] { image, handWrittenImage, left, top, width, height, page, sigLevel, useTSA, tsaURL, this.certificate, this.csp, visible, this.useEmail, this.mailAccount });
        }

        public static WordProfileXML GetWordProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new WordProfileXML();

            // The as cast leaves null unless the cache returns a WordProfileXML, and null falls
            // through to the file lookup.
            WordProfileXML cachedProfile = GetCachedProfile(profileName, "word") as WordProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='word'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                // A missing node returns null and is not cached.
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            WordProfileXML profile = new WordProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "image", "handWrittenImage", "left", "top", "width", "height", "page", "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "visible", "useEmail", "mailAccount" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "word", profile);

            return profile;
        } 

        /// <summary>
        /// Obter a lista de nomes de perfis word
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            // The "word" type string must match the one used in the XPath queries and in Save.
            return GetProfileNames("word");
        }

        
    }
}
