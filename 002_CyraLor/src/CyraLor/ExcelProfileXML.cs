/*
 * Loads, caches and saves Excel signing profiles held as profile elements of type excel in the
 * local configuration XML. GetExcelProfile returns null for an empty name and a default instance
 * for "New". It returns a cached instance when one of this type exists, and otherwise builds one
 * from the matching node and caches it. Save writes the same fifteen keys, in the same order, that
 * loading reads, so a saved profile reads back with the same fields.
 */
using System.Xml;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    public class ExcelProfileXML : classes.ProfileXML
    {
        private static readonly Logger logger = LogManager.GetLogger("ExcelProfileXML");

        /// <summary>
        /// Placement, sheet and visibility defaults are kept as strings, the same form Save hands
        /// to RecreateNode, and a "New" profile carries them unchanged.
        /// </summary>
        public string image = string.Empty; 
        public string left = "0"; 
        public string top = "0"; 
        public string width = "5"; 
        public string height = "7";
        public string spreadsheet = "signature";
        public string visible = "1";
        public string sigLevel = string.Empty, useTSA = string.Empty, tsaURL = string.Empty;

        public string handWrittenImage;

        public ExcelProfileXML() : base()
        {
        }

        public override void Save()
        {
            base.Save();
            // base.Save runs first. The fifteen names and fifteen values pair by index, so both
            // arrays must grow together.
            RecreateNode("//profile[@type='excel'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "excel", this.name }, new string[] { "image", "left", "top", "width", "height", "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "spreadsheet", "visible", "handWrittenImage", "useEmail", "mailAccount" }, new string[] { this.image, this.left, this.top, this.width, this.height, this.sigLevel, useTSA, tsaURL, this.certificate, this.csp, this.spreadsheet, this.visible, this.handWrittenImage, this.useEmail, this.mailAccount });
        }

        public static ExcelProfileXML GetExcelProfile(string profileName)
        {
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new ExcelProfileXML();

            // The as cast leaves null unless the cache holds an ExcelProfileXML under this name,
            // and null falls through to the file lookup.
            ExcelProfileXML cachedProfile = GetCachedProfile(profileName, "excel") as ExcelProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            // When no excel node has this name the method returns null and caches nothing.
            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='excel'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            ExcelProfileXML profile = new ExcelProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "image", "left", "top", "width", "height", "sigLevel", "useTSA", "tsaURL", "certificate", "csp", "spreadsheet", "visible", "handWrittenImage", "useEmail", "mailAccount" };

            profile.LoadProfileFromNode(properties, node);

            AddProfileToCache(profileName, "excel", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis excel
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            // Delegates to the base lookup by type string, which has to match the "excel" used in
            // the XPath queries and in Save.
            return GetProfileNames("excel");
        }

        
    }
}
