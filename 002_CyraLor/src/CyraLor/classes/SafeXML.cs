/*
 * Keeps one parsed XmlDocument per file path in static caches and parses a file again only after
 * SaveXML has marked it changed, alongside helpers that read or write attributes and child values
 * with fallbacks instead of exceptions. Every caller loading the same path gets the same document
 * instance, so edits made through one are seen by all.
 */
using System.Xml;
using System.Collections.Generic;

namespace CyraLor.classes
{
    public class SafeXML
    {
        /// <summary>
        /// Keys are the exact path strings, so two spellings of one file get separate entries.
        /// </summary>
        private static Dictionary<string, XmlDocument> s_cachedXmls = new Dictionary<string, XmlDocument>();
        private static Dictionary<string, bool> s_modifiedXmls = new Dictionary<string, bool>();

        public static XmlDocument LoadXML(string path)
        {
            if (s_cachedXmls.ContainsKey(path))
            {
                // A true flag, set by SaveXML, drops both entries so the file is parsed again
                // below.
                if (!s_modifiedXmls[path])
                {
                    // if we don't have to reload this xml and its in the cache
                    // then use the cached one..
                    return s_cachedXmls[path];
                }
                else
                {
                    // ok the file has been modified, so we need to reload
                    s_modifiedXmls.Remove(path);
                    s_cachedXmls.Remove(path);
                }
            }
            XmlDocument xml = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xml.XmlResolver = null;

            xml.Load(path);

            // Entries are added only after Load succeeds, so a failed parse leaves nothing cached.
            s_cachedXmls.Add(path, xml);
            s_modifiedXmls.Add(path, false);
            return xml;
        }

        public static void SaveXML(XmlDocument xdoc, string path)
        {
            // flag our modification
            if (s_modifiedXmls.ContainsKey(path))
            {
                // A path never loaded has no flag, so saving it marks nothing and the next LoadXML
                // parses it fresh.
                s_modifiedXmls[path] = true;
            }
            xdoc.Save(path);
        }


        public static string GetAttributeValue(XmlNode node, string attribute, string defaultValue)
        {
            try
            {
                // A missing attribute or null node throws here, and the catch turns that into
                // defaultValue.
                return node.Attributes[attribute].Value;
            }
            catch
            {
                return defaultValue;
            }
        }

        public static void SetAttributeValue(XmlNode node, string attribute, string value)
        {
            try
            {
                node.Attributes[attribute].Value = value;
            }
            catch { 
                //create new attribute
                XmlAttribute _attrib = node.OwnerDocument.CreateAttribute(attribute);
                _attrib.Value = value;
                node.Attributes.Append(_attrib);
            }
        }

        public static void SetValue(XmlNode parent, string nodeName, string nodeValue)
        {
            // nodeName is an XPath expression relative to parent; only the first match is changed.
            XmlNode currentNode = parent.SelectSingleNode(nodeName);
            if (currentNode != null)
            {
                // InnerXml parses the value as markup, so text with '<' or '&' must be well-formed
                // XML.
                currentNode.InnerXml = nodeValue;
            }
            else
            {
                currentNode = parent.OwnerDocument.CreateElement(nodeName);
                currentNode.InnerXml = nodeValue;
                parent.AppendChild(currentNode);
            }
        }

        public static string GetValue(XmlNode node, string defaultValue)
        {
            if (node == null)
            {
                return (defaultValue);
            }
            return (node.InnerXml);
        }
    }
}
