using System;
using System.Collections.Generic;

namespace CyraLor.Ini
{
    /// <summary>
    /// Error parsing exception.
    /// </summary>
    public class ParsingException : Exception
    {
        /// <inheritdoc />
        public ParsingException()
        { }

        /// <inheritdoc />
        public ParsingException(string msg) : base(msg) { }

        /// <inheritdoc />
        public ParsingException(string msg, Exception innerException) : base(msg, innerException) { }
    }

    internal static class Assert
    {
        internal static bool StringHasNoBlankSpaces(string s)
        {
            // This checks only for the space character. Tabs and other whitespace pass.
            return !(s.Contains(" "));
        }
    }

    /// <summary>
    /// Contains both the comment and key data from a section. 
    /// </summary>
    public class SectionData : ICloneable
    {
        /// <summary>
        /// Class contstructor, requires the section name
        /// </summary>
        /// <param name="sectionName">Section name to use</param>
        public SectionData(string sectionName)
        {
            _comments = new List<string>();
            _keyDataCollection = new KeyDataCollection();
            SectionName = sectionName;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="ori">Instantiates a new SectionData class using the specified instance</param>
        public SectionData(SectionData ori)
        {
            // The comments and key collection are copied, so changes to the clone do not affect
            // the original.
            this._comments = new List<string>(ori._comments);
            this._keyDataCollection = new KeyDataCollection(ori._keyDataCollection);
            this._sectionName = ori._sectionName;
        }

        /// <summary>
        /// The section name
        /// </summary>
        public string SectionName
        {
            get
            {
                return _sectionName;
            }
            set
            {
                // An empty name is ignored and the old name is kept. For a new section that means
                // it stays null. A null value is still assigned.
                if (value != string.Empty)
                    _sectionName = value;
            }
        }

        /// <summary>
        /// The comment list.
        /// </summary>
        public List<string> Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                // The setter copies the list so the caller's list is not shared. The getter
                // returns the live list.
                _comments = new List<string>(value);
            }
        }

        /// <summary>
        /// The key/value collection.
        /// </summary>
        public KeyDataCollection Keys
        {
            get
            {
                return _keyDataCollection;
            }
            set
            {
                // Unlike Comments, the collection is stored by reference, so a clone shares it if
                // Keys is assigned later.
                _keyDataCollection = value;
            }
        }

        // Clone SectionData
        /// <summary>
        /// Performs a "deep clone" of the object.
        /// </summary>
        /// <returns>The copied object</returns>
        public object Clone()
        {
            return new SectionData(this);
        }

        #region Private
        private List<string> _comments;
        private KeyDataCollection _keyDataCollection;
        private string _sectionName;
        #endregion
    }
}
