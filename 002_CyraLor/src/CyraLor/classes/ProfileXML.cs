/*
 * Base of the document-type profiles kept in the local config file, with GetProfile dispatching a
 * type string to the matching subclass loader. Queries load the config afresh and run XPath over
 * it, while loaded profiles can be kept in a locked dictionary keyed by type and name. Any save,
 * through Save or RecreateNode, clears that whole cache. Writing replaces a profile's node as a
 * whole, and loading fills the public string fields by reflection from child elements of the same
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using NLog;

namespace CyraLor.classes
{
    /// <summary>
    /// Base of the profile classes. A profile is a node //profile[@type][@name] of the local
    /// config.xml; its fields are child elements holding text.
    /// </summary>
    public class ProfileXML
    {
        private static readonly Logger logger = LogManager.GetLogger("ProfileXML");

        /// <summary>
        /// Keyed as "type|name", e.g. "pdf|Default"; every access locks the dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, ProfileXML> s_cache = new Dictionary<string, ProfileXML>();

        public string name = string.Empty;
        public string certificate = string.Empty;
        public string csp = string.Empty;
        /// <summary>
        /// Flags held as text, "0" by default.
        /// </summary>
        public string useEmail = "0";
        public string mailAccount = string.Empty;
        public string digestAlgorithm = string.Empty;
        public string toExtract = "0";
        public string password = string.Empty;

        public ProfileXML()
        {
        }

        /// <summary>
        /// The subclasses write their node after calling this; the cached copies are dropped so
        /// the next read sees what was saved.
        /// </summary>
        public virtual void Save()
        {
            // Clears every cached profile, not just this one.
            ClearCache();
        }

        public virtual bool IsConnectionCheckRequired()
        {
            // The base class always asks for a connection check; being virtual, a subclass can
            // return otherwise.
            return true;
        }

        public override string ToString()
        {
            return name;
        }

        public static ProfileXML GetProfile(string name, string type)
        {
            // These type names are the same list CardActions.SetDefaultProfilesCertificate walks;
            // any other type is logged and gives null.
            switch (type)
            {
                case "pdf": return PDFProfileXML.GetPDFProfile(name);
                case "pdf envelope": return PDFContainerProfileXML.GetPDFContainerProfile(name);
                case "word": return WordProfileXML.GetWordProfile(name);
                case "excel": return ExcelProfileXML.GetExcelProfile(name);
                case "powerpoint": return PowerPointProfileXML.GetPowerPointProfile(name);
                case "xml": return XMLProfileXML.GetXMLProfile(name);
                case "xps": return XpsProfileXML.GetXpsProfile(name);
                case "openoffice": return OpenOfficeProfileXML.GetOpenOfficeProfile(name);
                case "detached": return DetachedProfileXML.GetDetachedProfile(name);
            }
            logger.AuditDebug("Unknown profile type: " + type);
            return null;
        }

        public static bool DoesProfileExist(string name)
        {
            // Matches a profile of any type, comparing the name exactly and with case.
            return LoadConfig().SelectNodes("//profile[@name]").Cast<XmlNode>().Any(n => n.Attributes["name"].Value == name);
        }

        public static string[] GetProfileNames(string type)
        {
            // A node without a type attribute yields null and matches no non-null type.
            return LoadConfig().SelectNodes("//profile[@name]").Cast<XmlNode>()
                .Where(n => SafeXML.GetAttributeValue(n, "type", null) == type)
                .Select(n => n.Attributes["name"].Value).ToArray();
        }

        public static ProfileXML GetCachedProfile(string name, string type)
        {
            ProfileXML profile;
            lock (s_cache)
            {
                // A miss leaves profile null, which is returned.
                s_cache.TryGetValue(type + "|" + name, out profile);
            }
            return profile;
        }

        public static void AddProfileToCache(string name, string type, ProfileXML profile)
        {
            lock (s_cache)
            {
                s_cache[type + "|" + name] = profile;
            }
        }

        internal static void ClearCache()
        {
            lock (s_cache)
            {
                s_cache.Clear();
            }
        }

        /// <summary>
        /// Replaces the node found by xpath (or adds one under parentXpath) with a new element
        /// carrying the given attributes and one child element per name, then saves the file.
        /// </summary>
        public static void RecreateNode(string xpath, string parentXpath, string nodeName, string[] attrNames, string[] attrValues, string[] childNames, string[] childValues)
        {
            string path = CTLocalSettings.GetLocalConfigPath();
            XmlDocument doc = SafeXML.LoadXML(path);

            XmlElement node = doc.CreateElement(nodeName);
            // attrValues must be at least as long as attrNames; a null value is written as an
            // empty attribute.
            for (int i = 0; i < attrNames.Length; i++)
            {
                node.SetAttribute(attrNames[i], attrValues[i] ?? string.Empty);
            }
            for (int i = 0; i < childNames.Length; i++)
            {
                XmlElement child = doc.CreateElement(childNames[i]);
                // A null or empty value leaves an empty element, which LoadProfileFromNode reads
                // back as an empty string.
                if (!string.IsNullOrEmpty(childValues[i]))
                    child.InnerText = childValues[i];
                node.AppendChild(child);
            }

            XmlNode old = doc.SelectSingleNode(xpath);
            if (old != null)
            {
                // Only the first node matching xpath is replaced, keeping its place among its
                // siblings.
                old.ParentNode.ReplaceChild(node, old);
            }
            else
            {
                // When parentXpath matches nothing the node goes under the document's root
                // element.
                XmlNode parent = doc.SelectSingleNode(parentXpath) ?? doc.DocumentElement;
                parent.AppendChild(node);
            }

            SafeXML.SaveXML(doc, path);
            // Cleared after the file is written, so a read between the two can still leave a stale
            // cache entry only until this line.
            ClearCache();
        }

        /// <summary>
        /// Fills the public string fields named in propertyNames from the child elements of node;
        /// a field whose element is missing becomes empty.
        /// </summary>
        public void LoadProfileFromNode(string[] propertyNames, XmlNode node)
        {
            foreach (string property in propertyNames)
            {
                // Each property name is used as an XPath relative to node, so it must match the
                // child element's name.
                XmlNode child = node.SelectSingleNode(property);
                SetField(property, child != null ? child.InnerText : string.Empty);
            }
        }

        public void SetField(string name, string value)
        {
            // Only public instance fields of type string are set; any other name is logged and
            // skipped.
            FieldInfo field = GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null || field.FieldType != typeof(string))
            {
                logger.AuditDebug("Profile field not found: " + name);
                return;
            }
            field.SetValue(this, value);
        }

        protected static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                return "''";
            }
            // Example: O'Brien gives "O'Brien"; a'b"c, holding both quotes, gives
            // concat('a',"'",'b"c').
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static XmlDocument LoadConfig()
        {
            // Loads the file on each call; the document itself is not cached.
            return SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
        }
    }
}
