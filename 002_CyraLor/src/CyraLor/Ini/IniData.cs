using System;
using System.Collections.Generic;
using System.IO;

namespace CyraLor.Ini
{
    /// <summary>
    /// The keys of one section and their values. A missing key reads as null.
    /// </summary>
    public class KeyDataCollection
    {
        private readonly Dictionary<string, string> _keyData;

        public KeyDataCollection()
        {
            _keyData = new Dictionary<string, string>();
        }

        public KeyDataCollection(KeyDataCollection ori)
        {
            _keyData = new Dictionary<string, string>(ori._keyData);
        }

        public string this[string keyName]
        {
            get
            {
                string value;
                return _keyData.TryGetValue(keyName, out value) ? value : null;
            }
            set
            {
                AddKey(keyName, value);
            }
        }

        public bool ContainsKey(string keyName)
        {
            return _keyData.ContainsKey(keyName);
        }

        /// <summary>
        /// Adds or replaces a key. Key names may not hold blanks.
        /// </summary>
        public void AddKey(string keyName, string keyValue)
        {
            if (!Assert.StringHasNoBlankSpaces(keyName))
            {
                throw new ArgumentException("Key name is not valid: " + keyName);
            }
            _keyData[keyName] = keyValue;
        }
    }

    /// <summary>
    /// The sections of an ini file. A missing section reads as null.
    /// </summary>
    public class IniData
    {
        private readonly Dictionary<string, SectionData> _sections = new Dictionary<string, SectionData>();

        public KeyDataCollection this[string sectionName]
        {
            get
            {
                SectionData section;
                return _sections.TryGetValue(sectionName, out section) ? section.Keys : null;
            }
        }

        internal SectionData GetOrAddSection(string sectionName)
        {
            SectionData section;
            if (!_sections.TryGetValue(sectionName, out section))
            {
                section = new SectionData(sectionName);
                _sections.Add(sectionName, section);
            }
            return section;
        }
    }

    /// <summary>
    /// Reads ini files: "[section]" headers, "key = value" lines (names and values trimmed),
    /// blank lines, and comments starting with ';' or '#'. Keys before the first section go to
    /// a section with an empty name. A malformed line or a key repeated within a section throws
    /// ParsingException.
    /// </summary>
    public class FileIniDataParser
    {
        public IniData LoadFile(string filePath)
        {
            IniData data = new IniData();
            SectionData section = null;
            int lineNumber = 0;
            foreach (string rawLine in File.ReadAllLines(filePath))
            {
                lineNumber++;
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("["))
                {
                    if (!line.EndsWith("]") || line.Length < 3)
                    {
                        throw new ParsingException(string.Format("Invalid section header at line {0}: {1}", lineNumber, rawLine));
                    }
                    string name = line.Substring(1, line.Length - 2).Trim();
                    section = data.GetOrAddSection(name);
                    continue;
                }

                int separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    throw new ParsingException(string.Format("Invalid line {0}: {1}", lineNumber, rawLine));
                }
                string key = line.Substring(0, separator).Trim();
                string value = line.Substring(separator + 1).Trim();
                if (section == null)
                {
                    section = data.GetOrAddSection(string.Empty);
                }
                if (section.Keys.ContainsKey(key))
                {
                    throw new ParsingException(string.Format("Duplicate key '{0}' in section '{1}' at line {2}", key, section.SectionName, lineNumber));
                }
                try
                {
                    section.Keys.AddKey(key, value);
                }
                catch (ArgumentException ex)
                {
                    throw new ParsingException(string.Format("Invalid key at line {0}: {1}", lineNumber, rawLine), ex);
                }
            }
            return data;
        }
    }
}
