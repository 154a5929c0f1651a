/*
 * Loads, caches and saves "detached" signing profiles kept as profile elements in the local
 * configuration XML, and lists their names. GetDetachedProfile tries the shared cache first. On a
 * miss it selects the node by type and name, copies its attributes onto a new instance through
 * LoadProfileFromNode, fills in defaults, derives the output extension and caches the result. Save
 * calls the base Save and then RecreateNode to write the fields back under the root element. The
 * extension field is never written; it is recomputed from signaturePosition on every load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NLog;
using CyraLor.classes;

namespace CyraLor
{
    public class DetachedProfileXML : classes.ProfileXML
    {
        /// <summary>
        /// Attached and Enveloping positions both map to ".signed", while Detached maps to ".sig".
        /// </summary>
        public const string ATTACHED_EXTENSION = ".signed";
        public const string GOVIL_EXTENSION = ".signed";

        private static readonly Logger logger = LogManager.GetLogger("DetachedProfileXML");

        public const string DETACHED_EXTENSION = ".sig";
        public const string XML_EXTENSION = ".xml";

        /// <summary>
        /// Expected to hold Attached, Enveloping or Detached; any other value leaves extension
        /// empty after loading.
        /// </summary>
        public string signaturePosition;
        public string extension;
        

        public string useTsa;
        public string tsaServer;

        public DetachedProfileXML() : base()
        {
            this.signaturePosition = "Detached";
            this.digestAlgorithm = "SHA256";
            this.extension = DETACHED_EXTENSION;
        }

        public static DetachedProfileXML GetDetachedProfile(string profileName)
        {
            // An empty name yields null, and "New" yields an unsaved instance with constructor
            // defaults and no name; neither case touches the cache or the file.
            if (profileName == string.Empty)
                return null;
            if (profileName == "New")
                return new DetachedProfileXML();

            // The as cast leaves null unless the cache yields a DetachedProfileXML, and null falls
            // through to reading the file.
            DetachedProfileXML cachedProfile = GetCachedProfile(profileName, "detached") as DetachedProfileXML;
            if (cachedProfile != null)
                return cachedProfile;

            logger.AuditDebug("Getting detached profile...");

            // The name passes through ToXPathLiteral before it is placed in the predicate, and
            // only the first matching node is used.
            XmlNode node = classes.SafeXML.LoadXML(classes.CTLocalSettings.GetLocalConfigPath()).SelectSingleNode("//profile[@type='detached'][@name=" + ToXPathLiteral(profileName) + "]");
            if (node == null)
            {
                logger.AuditDebug("Profile does not exist!");
                return null;
            }

            DetachedProfileXML profile = new DetachedProfileXML();
            profile.name = profileName;
            string[] properties = new string[] { "certificate", "csp", "outputFolder", "toExtract", "useEmail", "mailAccount", "digestAlgorithm", "signaturePosition", "useTsa", "tsaServer" };

            logger.AuditDebug("Setting profile properties...");
            profile.LoadProfileFromNode(properties, node);

            // If loading left digestAlgorithm null or empty, SHA1 is used; a "New" profile instead
            // keeps the constructor's SHA256.
            if (string.IsNullOrEmpty(profile.digestAlgorithm))
                profile.digestAlgorithm = "SHA1";

            if (String.IsNullOrEmpty(profile.signaturePosition))
                profile.signaturePosition = "Detached";

            // Example: "Enveloping" gives ".signed", "Detached" gives ".sig" and "Other" gives an
            // empty extension.
            if (profile.signaturePosition == "Attached")
                profile.extension = ATTACHED_EXTENSION;
            else if (profile.signaturePosition == "Enveloping")
                profile.extension = GOVIL_EXTENSION;
            else if (profile.signaturePosition == "Detached")
                profile.extension = DETACHED_EXTENSION;
            else
                profile.extension = String.Empty;

            // Only profiles found in the file are cached; misses and the empty-name and "New"
            // cases are not.
            AddProfileToCache(profileName, "detached", profile);

            return profile;
        }

        /// <summary>
        /// Obter a lista de nomes de perfis detached
        /// </summary>
        /// <returns>Lista de nomes</returns>
        public static string[] GetProfileNames()
        {
            // Queries the configuration through SafeXML.LoadXML on every call instead of the
            // profile cache; with no matching nodes it returns an empty array. Each node is
            // expected to carry a name attribute, because Attributes["name"] is null otherwise.
            XmlNodeList list = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath()).SelectNodes("//profile[@type='detached']");

            List<string> profileNames = new List<string>();
            foreach (XmlNode profileNode in list)
            {
                profileNames.Add((profileNode.Attributes["name"].Value));
            }

            return profileNames.ToArray();
        }

        public override void Save()
        {
            // base.Save runs before the node is rewritten. The name and value arrays pair by
            // position, so a new field needs an entry in both at the same index.
            base.Save();

            RecreateNode("//profile[@type='detached'][@name=" + ToXPathLiteral(this.name) + "]", "//root", "profile", new string[] { "type", "name" }, new string[] { "detached", this.name }, new string[] { "certificate", "csp", "toExtract", "useEmail", "mailAccount", "digestAlgorithm", "signaturePosition", "useTsa", "tsaServer" }, new string[] { this.certificate, this.csp, this.toExtract, this.useEmail, this.mailAccount, this.digestAlgorithm, this.signaturePosition, this.useTsa, this.tsaServer });
        }
    }
}
